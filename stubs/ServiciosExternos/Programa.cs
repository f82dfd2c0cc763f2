// Stand-in for two outside servers that cannot be had here, on loopback:
// - the electronic-invoice API (SIFEN gateway) that the FE library calls: /login and /comprobantes/* (see Comprobantes.cs);
// - the DNI/RUC look-up service that GeneralController calls: /api/dni/{dni} and /api/ruc/{ruc}.
// Users, RUCs and persons come from servicios.json. Start: dotnet run --project stubs/ServiciosExternos --urls http://127.0.0.1:5090
using System.Collections.Concurrent;
using System.Text.Json;

namespace ServiciosExternos
{
    public class Programa
    {
        public static void Main(string[] args)
        {
            Crear(args).Run();
        }

        public static WebApplication Crear(string[] args)
        {
            var datos = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "servicios.json"))).RootElement;
            var tokens = new ConcurrentDictionary<string, string>();
            var app = WebApplication.CreateBuilder(args).Build();

            // Inicio de sesion del API de comprobantes: el usuario y la clave configurados reciben un token
            app.MapPost("/login", (JsonElement credenciales) =>
            {
                if (Texto(credenciales, "username") != datos.GetProperty("Usuario").GetString() || Texto(credenciales, "password") != datos.GetProperty("Clave").GetString())
                    return Results.Json(new { error = "Usuario o contraseña incorrectos" }, statusCode: 401);
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = Texto(credenciales, "username");
                return Results.Json(new { accessToken = token, requestToken = Guid.NewGuid().ToString("N") });
            });

            // Sin un token emitido por /login, /comprobantes responde 401
            app.Use(async (contexto, siguiente) =>
            {
                string autorizacion = contexto.Request.Headers.Authorization.ToString();
                if (contexto.Request.Path.StartsWithSegments("/comprobantes") && !(autorizacion.StartsWith("Bearer ") && tokens.ContainsKey(autorizacion[7..])))
                {
                    contexto.Response.StatusCode = 401;
                    await contexto.Response.WriteAsJsonAsync(new { error = "Token invalido" });
                    return;
                }
                await siguiente();
            });

            new Comprobantes(datos).Mapear(app);

            // Servicio de consulta DNI/RUC: success false para un numero que no tiene
            app.MapGet("/api/dni/{dni}", (string dni) =>
            {
                var persona = Buscar(datos.GetProperty("Dni"), "numero", dni);
                if (persona is not JsonElement p)
                    return Results.Json(new { success = false, message = "No se encontraron resultados" });
                string nombres = Texto(p, "nombres"), paterno = Texto(p, "apellido_paterno"), materno = Texto(p, "apellido_materno");
                return Results.Json(new
                {
                    success = true,
                    data = new { numero = dni, nombre_completo = $"{paterno} {materno}, {nombres}", nombres, apellido_paterno = paterno, apellido_materno = materno }
                });
            });
            app.MapGet("/api/ruc/{ruc}", (string ruc) => Buscar(datos.GetProperty("RucPeru"), "ruc", ruc) is JsonElement empresa
                ? Results.Json(new { success = true, data = empresa })
                : Results.Json(new { success = false, message = "No se encontraron resultados" }));
            return app;
        }

        public static string Texto(JsonElement objeto, string propiedad)
        {
            return objeto.ValueKind == JsonValueKind.Object && objeto.TryGetProperty(propiedad, out var valor) && valor.ValueKind != JsonValueKind.Null
                ? (valor.ValueKind == JsonValueKind.String ? valor.GetString() : valor.GetRawText()) : null;
        }

        public static JsonElement? Buscar(JsonElement lista, string propiedad, string valor)
        {
            foreach (var elemento in lista.EnumerateArray())
                if (Texto(elemento, propiedad) == valor)
                    return elemento;
            return null;
        }
    }
}
