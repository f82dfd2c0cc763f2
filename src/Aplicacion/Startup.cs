/*
 * Sets up the web API. ConfigureServices registers controllers, Conexion, two EF contexts,
 * MediatR, AutoMapper, JWT bearer validation, two Swagger documents and CORS policies, and
 * Configure builds the request pipeline. The database engine comes from the Proveedor setting,
 * which is read in three places: the Conexion factory, the static ZendaTra.Motor.Proveedor and
 * UsarMotor. Configure also fills the static FE.Ws.DEConfig.config before the pipeline is built.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Datos;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using System.Text;
using Aplicacion.ManejadorError;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Persistencia;

namespace Aplicacion
{
    /// <summary>
    /// Configuracion de los metodos del API
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Propiedad que obtiene la configuracion del aplicativo
        /// </summary>
        public IConfiguration Configuration { get; }
        
        /// <summary>
        /// Constructor del API
        /// </summary>
        /// <param name="configuration">Propiedad que se vincula con la implementacion de la interfaz <b>IConfiguration</b></param>
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Metodo para configurar los servicios disponibles en el aplicativo
        /// </summary>
        /// <param name="services">Propiedadades que indica el contenedore de servicios para el contenedor de inversion y control <b>IoC</b></param>
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddControllers();
            // Registered as transient, so every constructor that asks for Conexion gets a new one
            // built from DefaultConnection and Proveedor.
            services.AddTransient<Conexion>(x => new Conexion(Configuration.GetConnectionString("DefaultConnection"), Configuration["Proveedor"]));
            // A static, process-wide copy of the same setting, written once during service
            // registration, before any request is served.
            ZendaTra.Motor.Proveedor = Configuration["Proveedor"];
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);   // PostgreSQL: fechas locales, como en SQL Server
            // Both EF contexts go through UsarMotor, so they always use the same connection string
            // as Conexion.
            services.AddDbContext<ValdeRelDBContext>(UsarMotor);
            services.AddDbContext<ElrivoContext>(UsarMotor);
            // Scoped, meaning one instance per request, shared by everything resolved within that
            // request.
            services.AddScoped<Persistencia.DEService.NotaDebito>();
            services.AddScoped<Persistencia.DEService.NotaRemision>();
            // Registers only the MediatR handlers found in this assembly.
            services.AddMediatR(c => c.RegisterServicesFromAssembly(typeof(Startup).Assembly));
            services.AddAutoMapper(typeof(MappingProfile));
            services.AddTransient<Seguridad.TokenManager>();
            // A token is accepted only when issuer, audience, lifetime and signature all check out
            // against the JWT settings. The signing key is the UTF-8 bytes of JWT:ClaveSecreta, so
            // a missing setting makes GetBytes throw when these options are built.
            services.AddAuthentication("Bearer").AddJwtBearer(options =>
            {
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,
                    ValidateIssuerSigningKey = true,
                    ValidIssuer = Configuration["JWT:Issuer"],
                    ValidAudience = Configuration["JWT:Audience"],
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.
                                GetBytes(Configuration["JWT:ClaveSecreta"]))
                };
            });

            // The document names v1 and v2 must match the {documentname} paths that the Swagger
            // endpoints use in Configure.
            services.AddSwaggerGen(c =>{

                c.SwaggerDoc("v1", new OpenApiInfo 
                { 
                    Title = "Api Rest Academico",
                    Version = "v1",
                    Description = "Documentacion de End Point - Api REST CALREVEL",
                    Contact = new OpenApiContact {
                        Name = "Equipo de Desarrollo",
                        Email = "contacto@desarrollo.example",
                        Url = new Uri("https://desarrollo.example"),
                    }
                });

                c.SwaggerDoc("v2", new OpenApiInfo 
                { 
                    Title = "Api Rest Gestion Docente",
                    Version = "v2",
                    Description = "Documentacion de End Point - Api REST CALREVEL",
                    Contact = new OpenApiContact {
                        Name = "Equipo de Desarrollo",
                        Email = "contacto@desarrollo.example",
                        Url = new Uri("https://desarrollo.example"),
                    }
                });

            });

            // UseCors() in Configure applies only the default policy, which allows any origin,
            // header and method. The named policies take effect only on endpoints that ask for
            // them by name.
            services.AddCors(opcion =>{
                opcion.AddDefaultPolicy(policy =>{
                    policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod();
                });

                opcion.AddPolicy("Aplicacion", policy =>
                {
                    policy.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod();
                });

                opcion.AddPolicy("Grados", policy =>
                {
                    // Allows four listed origins, any header, and the GET method only.
                    policy.WithOrigins("https://verificacion.calrevel.example", "https://grados.calrevel.example", "http://localhost:5174", "http://localhost:5173")
                    .AllowAnyHeader().WithMethods("GET");
                });
                
                opcion.AddPolicy("Diplomas", policy =>
                {
                    policy.WithOrigins("https://grados.calrevel.example/")
                    .AllowAnyHeader().WithMethods("GET");
                });
            });
  
        }

        /// <summary>
        /// Motor de base de datos de los contextos EF segun la configuracion "Proveedor": SQL Server (por defecto) o PostgreSQL
        /// </summary>
        private void UsarMotor(DbContextOptionsBuilder opciones)
        {
            string cadena = Configuration.GetConnectionString("DefaultConnection");
            // The comparison is case-insensitive, so postgresql selects Npgsql. Any other value,
            // or none, falls back to SQL Server.
            if (string.Equals(Configuration["Proveedor"], "PostgreSQL", StringComparison.OrdinalIgnoreCase))
                opciones.UseNpgsql(cadena);
            else
                opciones.UseSqlServer(cadena);
        }

        /// <summary>
        /// Metodo para configurar las opciones HTTP
        /// </summary>
        /// <param name="app">Propiedad que configurar lar respuestas HTTP para su XML o JSON</param>
        /// <param name="env">Propiedad que indica el entorno de como se ejecutra el API</param>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Runs once, before any middleware is added. It gives the static config the FE base
            // URL, a RegistroFE using a logger from the root provider, and a token manager built
            // from FE:Usuario and FE:Clave.
            FE.Ws.DEConfig.config = new FE.Ws.DEConfig(Configuration["FE:BASE_URL"], new RegistroFE(app.ApplicationServices.GetRequiredService<ILogger<RegistroFE>>()),
                new FE.Ws.Envio.TokenManager(Configuration["FE:Usuario"], Configuration["FE:Clave"]));
            // Development shows the detailed exception page. Other environments send unhandled
            // errors to /Error and add HSTS.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Error");
                app.UseHsts();
            }
            // Added after the exception handler, so it sits inside it and sees exceptions from
            // every later component first.
            app.UseMiddleware<ManejadorErrorMiddleware>();
            // Runs before routing, so every request is authenticated, whether or not it matches an
            // endpoint.
            app.UseAuthentication();
            app.UseRouting();
            // Sits between UseRouting and UseAuthorization, the position where endpoint-specific
            // CORS policies can apply.
            app.UseCors();
            app.UseAuthorization();
            // Static files are served only after authentication, CORS and authorization have run.
            app.UseStaticFiles();
            // The JSON for each document is served under repositorioCalrevel/swagger, and the UI
            // endpoints below must use these same paths.
            app.UseSwagger(c => {
                c.RouteTemplate = "repositorioCalrevel/swagger/{documentname}/swagger.json";
            });
            app.UseSwaggerUI(c =>{
                c.SwaggerEndpoint("/repositorioCalrevel/swagger/v1/swagger.json", "Academico");
                c.SwaggerEndpoint("/repositorioCalrevel/swagger/v2/swagger.json", "Gestion Docente");
                // The UI shares the repositorioCalrevel/swagger prefix with the JSON documents.
                c.RoutePrefix = "repositorioCalrevel/swagger";
            });

            app.UseEndpoints(endpoints =>
            {
                // Maps attribute-routed controllers; no conventional routes are added.
                endpoints.MapControllers();
            });
        }
    }
}
