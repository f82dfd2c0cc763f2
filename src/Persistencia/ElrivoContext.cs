/*
 * An Entity Framework Core context that maps invoice, credit note, debit note and remission
 * document views as keyless read-only entities, alongside the tables that record sent documents,
 * events and pending responses. After the explicit mappings, OnModelCreating walks every entity
 * and rewrites names. It shortens long table or view names, optionally upper-cases column names,
 * and shortens column names, adding numeric suffixes where shortened names collide. It also
 * applies a configured column type to string columns named XML_FIRMADO. The static settings are
 * read only while the model is built, so they must be set before the first context is used.
 */
using System.Reflection;
using FE;
using FE.Dominio.TABLAS;
using static FE.Dominio.VISTAS.V_FACTURA;
using static FE.Dominio.VISTAS.V_NOTACREDITO;
using static FE.Dominio.VISTAS.V_NOTADEBITO;
using static FE.Dominio.VISTAS.V_NOTAREMISION;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualBasic;

namespace Persistencia;

public class ElrivoContext : DbContext
{
    /// <summary>
    /// When true, each column name is upper-cased before length limiting and collision checks. It
    /// is static, so it affects every instance of the context.
    /// </summary>
    public static bool UpperCase = false;
    /// <summary>
    /// An empty string means no column type override is applied; set it through setVarcharType
    /// before the model is built.
    /// </summary>
    private static String VarcharType = "";
    public static void setVarcharType(String varchar_type)
    {
        ElrivoContext.VarcharType = varchar_type;
    }

    /// <summary>
    /// The longest column name allowed; longer names are cut, and numeric collision suffixes must
    /// fit inside this length.
    /// </summary>
    public static int MAX_PROPERTY_LENGTH = 1024;
    /// <summary>
    /// The longest table or view name allowed before it is cut to this length.
    /// </summary>
    public static int MAX_ENTITY_LENGTH = 1024;

    /// <summary>
    /// Provider and connection come only from these options, since OnConfiguring adds nothing.
    /// </summary>
    public ElrivoContext(DbContextOptions options)
        : base(options)
    {
    }

    public DbSet<HISTORICO_ENVIO> HISTORICO_ENVIO { get; set; }

    public DbSet<DE_PENDIENTE_RESPUESTA> DE_PENDIENTE_RESPUESTA { get; set; }

    public DbSet<V_FACTURA_CABECERA> V_FACTURA_CABECERA { get; set; }

    public DbSet<V_FACTURA_DETALLE> V_FACTURA_DETALLE { get; set; }

    public DbSet<V_FACTURA_CUOTAS> V_FACTURA_CUOTAS { get; set; }

    public DbSet<V_FACTURA_PAGOS> V_FACTURA_PAGOS { get; set; }

    public DbSet<VentasDE> VENTASDE { get; set; }

    public DbSet<EventosDE> EVENTOSDE { get; set; }

    public DbSet<V_Random> V_RANDOM { get; set; }

    public DbSet<V_NOTAREMISION_CABECERA> V_NOTAREMISION_CABECERA { get; set; }

    public DbSet<V_NOTAREMISION_DETALLE> V_NOTAREMISION_DETALLE { get; set; }

    public DbSet<V_NOTAREMISION_DOCUMENTOASOCIADO> V_NOTAREMISION_DOCUMENTOASOCIADO { get; set; }

    public DbSet<V_NOTAREMISION_DATOSREMISION> V_NOTAREMISION_DATOSREMISION { get; set; }

    public DbSet<RemisionDE> RemisionDE { get; set; }

    public DbSet<V_NOTACREDITO_CABECERA> V_NOTACREDITO_CABECERA { get; set; }

    public DbSet<V_NOTACREDITO_DETALLE> V_NOTACREDITO_DETALLE { get; set; }

    public DbSet<V_NOTACREDITO_DOCUMENTOASOCIADO> V_NOTACREDITO_DOCUMENTOASOCIADO { get; set; }

    public DbSet<DevolucionDE> DEVOLUCIONDE { get; set; }

    public DbSet<V_NOTADEBITO_CABECERA> V_NOTADEBITO_CABECERA { get; set; }

    public DbSet<V_NOTADEBITO_DETALLE> V_NOTADEBITO_DETALLE { get; set; }

    public DbSet<V_NOTADEBITO_DOCUMENTOASOCIADO> V_NOTADEBITO_DOCUMENTOASOCIADO { get; set; }

    public DbSet<NotaDebitoDE>NOTADEBITODE { get; set; }


    /// <summary>
    /// A keyless shape mapped to the V_RANDOM view.
    /// </summary>
    public class V_Random
    {
        public int abcd { get; set; }
        public string? bcde { get; set; }
        public decimal cdef { get; set; }
        public string? defg { get; set; }
    }


    /// <summary>
    /// Left empty so that all configuration arrives through the constructor options.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<V_FACTURA_CABECERA>(
            fc =>{
                fc.ToView("V_FACTURA_CABECERA");
                // Without a key, rows can be queried but not tracked or saved through SaveChanges;
                // the same applies to every view mapping below.
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_FACTURA_DETALLE>(
            fc =>{
                fc.ToView("V_FACTURA_DETALLE");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_FACTURA_CUOTAS>(
            fc =>{
                fc.ToView("V_FACTURA_CUOTAS");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_FACTURA_PAGOS>(
            fc =>{
                fc.ToView("V_FACTURA_PAGOS");
                fc.HasNoKey();
            });

        modelBuilder.Entity<VentasDE>(
            fc =>{
                fc.ToTable("VENTASDE");
            });

        modelBuilder.Entity<V_NOTACREDITO_CABECERA>(
            fc =>{
                fc.ToView("V_NOTACREDITO_CABECERA");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTACREDITO_DETALLE>(
            fc =>{
                fc.ToView("V_NOTACREDITO_DETALLE");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTACREDITO_DOCUMENTOASOCIADO>(
            fc =>{
                fc.ToView("V_NOTACREDITO_DOCUMENTOASOCIADO");
                fc.HasNoKey();
            });

        modelBuilder.Entity<DevolucionDE>(
            fc =>{
                fc.ToTable("DEVOLUCIONDE");
            });

        modelBuilder.Entity<V_NOTADEBITO_CABECERA>(
            fc =>{
                fc.ToView("V_NOTADEBITO_CABECERA");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTADEBITO_DETALLE>(
            fc =>{
                fc.ToView("V_NOTADEBITO_DETALLE");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTADEBITO_DOCUMENTOASOCIADO>(
            fc =>{
                fc.ToView("V_NOTADEBITO_DOCUMENTOASOCIADO");
                fc.HasNoKey();
            });

        modelBuilder.Entity<NotaDebitoDE>(
            fc =>{
                fc.ToTable("NOTADEBITODE");
            });

        modelBuilder.Entity<V_NOTAREMISION_CABECERA>(
            fc =>{
                fc.ToView("V_NOTAREMISION_CABECERA");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTAREMISION_DETALLE>(
            fc =>{
                fc.ToView("V_NOTAREMISION_DETALLE");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTAREMISION_DOCUMENTOASOCIADO>(
            fc =>{
                fc.ToView("V_NOTAREMISION_DOCUMENTOASOCIADO");
                fc.HasNoKey();
            });

        modelBuilder.Entity<V_NOTAREMISION_DATOSREMISION>(
            fc =>{
                fc.ToView("V_NOTAREMISION_DATOSREMISION");
                fc.HasNoKey();
            });

        modelBuilder.Entity<RemisionDE>(
            fc =>{
                fc.ToTable("REMISIONDE");
            });

        modelBuilder.Entity<HISTORICO_ENVIO>(
            fc =>{
                fc.ToTable("HISTORICO_ENVIO");
            });

        // Un registro por documento de cada envio: la operacion sola no lo identifica
        modelBuilder.Entity<DE_PENDIENTE_RESPUESTA>(
            fc =>{
                fc.ToTable("DE_PENDIENTE_RESPUESTA");
                fc.HasKey(p => new { p.OperationID, p.CODIGO });
            });

        modelBuilder.Entity<V_Random>(
            fc =>{
                fc.ToView("V_RANDOM");
                fc.HasNoKey();
            });

        modelBuilder.Entity<EventosDE>(
            fc =>{
                fc.ToTable("EVENTOSDE");
            });

        // Runs after all explicit mappings so that conventions and ToTable/ToView names are
        // already in place.
        foreach (var entity in modelBuilder.Model.GetEntityTypes())
        {
            string tableName = entity.GetTableName();

            // Entities with no table name skip shortening but still get their columns processed.
            if (tableName != null)
            {
                if (tableName.Length > MAX_ENTITY_LENGTH)
                {
                    string shortTableName = Strings.Left(tableName, MAX_ENTITY_LENGTH);
                    // If the entity also has a view name, the shortened name replaces the view
                    // name rather than the table name.
                    if (entity.GetViewName() != null)
                    {
                        entity.SetViewName(shortTableName);
                    }
                    else
                    {
                        entity.SetTableName(shortTableName);
                    }
                }
            }
            IEnumerable<Microsoft.EntityFrameworkCore.Metadata.IMutableProperty> properties = entity.GetProperties();
            // Collision tracking is per entity, so two entities may share a column name.
            HashSet<String> used_shortnames = new HashSet<string>();
            foreach (Microsoft.EntityFrameworkCore.Metadata.IMutableProperty property in properties)
            {

                string column_name = property.GetColumnName();
                if (ElrivoContext.UpperCase)
                {
                    column_name = column_name.ToUpper();
                }

                // Truncation comes after upper-casing, so the collision check sees the final form.
                if (column_name.Length > MAX_PROPERTY_LENGTH)
                {
                    column_name = Strings.Left(column_name, MAX_PROPERTY_LENGTH);
                }
                // Example with MAX_PROPERTY_LENGTH 10 and "ABCDEFGHIJ" already used: cont 1 gives
                // Left(base, 9) + "1" = "ABCDEFGHI1". If that is also taken, cont 2 gives
                // "ABCDEFGHI2". At cont 10 the suffix has two digits, so Left(base, 8) + "10"
                // keeps the length at 10.
                if (used_shortnames.Contains(column_name))
                {
                    int cont = 0;
                    string base_name = column_name;
                    do
                    {
                        cont++;
                        column_name = Strings.Left(base_name, MAX_PROPERTY_LENGTH - cont.ToString().Length) + cont;
                    } while (used_shortnames.Contains(column_name));
                }

                // The match reads the property's current column name before SetColumnName runs.
                // Upper-casing it makes the comparison case-insensitive whatever UpperCase is set
                // to.
                if (property.ClrType.Equals(typeof(String)) && !VarcharType.Equals(""))
                {
                    if(property.GetColumnName().ToUpper().Equals("XML_FIRMADO"))
                    {
                         property.SetColumnType(ElrivoContext.VarcharType);
                    }
                    
                }

                // The name is recorded only after it is applied, so later properties of the same
                // entity get a suffix when they collide with it.
                property.SetColumnName(column_name);
                used_shortnames.Add(column_name); 


            }



        }

    }
}
