/*
 * Maps the ValdeRel domain types onto the database through Entity Framework Core. Each type is
 * exposed as a DbSet and bound in OnModelCreating either to a keyed table or to a keyless table or
 * view. Keyless sets are DETPC, every V_ view, Cabecera, Detalle and MovimientosResponse. EF Core
 * never tracks keyless entities, so these can be queried but not inserted or updated through
 * SaveChanges. The provider and connection arrive through the constructor's options.
 */
using Dominio;
using Microsoft.EntityFrameworkCore;

namespace Persistencia;

public class ValdeRelDBContext : DbContext
{
    public ValdeRelDBContext(DbContextOptions<ValdeRelDBContext> options)
        : base(options)
    {
    }

    public DbSet<USUARIO> usuario { get; set; }
    public DbSet<CONTROLADOR> Controlador { get; set; }
    public DbSet<V_SERIAL> V_Serial { get; set; }
    public DbSet<SUCURSAL> Sucursal { get; set; }
    public DbSet<TIPOCOMPROBANTE> TipoComprobante { get; set; }
    public DbSet<DETPC> DetPC { get; set; }
    public DbSet<V_LISTAINVENTARIOPORCONTROLADOR> V_ListaInventarioPorControlador { get; set; }
    public DbSet<V_PRODUCTOSINVENTARIADOS> V_ProductosInventariados { get; set; }
    public DbSet<V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA> V_ListaProductosInventarioPorApertura { get; set; }
    public DbSet<V_LISTAINVENTARIO_APERTURA> V_ListaInventarioApertura { get; set; }
    public DbSet<V_CONSULTALISTAINVENTARIO> V_ConsultaListaInventario { get; set; }
    public DbSet<V_PRODUCTO_INVENTARIO_APERTURA> V_PRODUCTO_INVENTARIO_APERTURA { get; set; }
    public DbSet<Cabecera> cabecera { get; set; }
    public DbSet<Detalle> detalle { get; set; }
    public DbSet<MovimientosResponse> movimientosResponse { get; set; }
    public DbSet<TRANSACCIONBANCARD> TransaccionBancard { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Keys are named explicitly because properties such as CODUSUARIO or codsucursal do not
        // follow EF Core's Id or TypeNameId convention, so these types would otherwise have no
        // key.
        modelBuilder.Entity<USUARIO>(u => { u.ToTable("USUARIO"); u.HasKey(x => x.CODUSUARIO); });
        modelBuilder.Entity<CONTROLADOR>(c => { c.ToTable("CONTROLADOR"); c.HasKey(x => x.CODCONTROLADOR); });
        modelBuilder.Entity<SUCURSAL>(s => { s.ToTable("SUCURSAL"); s.HasKey(x => x.codsucursal); });
        modelBuilder.Entity<TIPOCOMPROBANTE>(t => { t.ToTable("TIPOCOMPROBANTE"); t.HasKey(x => x.codcomprobante); });
        // DETPC is bound as a table but declared keyless, so its rows are read-only through this
        // context.
        modelBuilder.Entity<DETPC>(d => { d.ToTable("DETPC"); d.HasNoKey(); });
        modelBuilder.Entity<V_SERIAL>(v => { v.ToView("V_Serial"); v.HasNoKey(); });
        modelBuilder.Entity<V_LISTAINVENTARIOPORCONTROLADOR>(v => { v.ToView("V_LISTAINVENTARIOPORCONTROLADOR"); v.HasNoKey(); });
        modelBuilder.Entity<V_PRODUCTOSINVENTARIADOS>(v => { v.ToView("V_PRODUCTOSINVENTARIADOS"); v.HasNoKey(); });
        modelBuilder.Entity<V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA>(v => { v.ToView("V_LISTAPRODUCTOSINVENTARIO_POR_APERTURA"); v.HasNoKey(); });
        modelBuilder.Entity<V_LISTAINVENTARIO_APERTURA>(v => { v.ToView("V_LISTAINVENTARIO_APERTURA"); v.HasNoKey(); });
        modelBuilder.Entity<V_CONSULTALISTAINVENTARIO>(v => { v.ToView("V_CONSULTALISTAINVENTARIO"); v.HasNoKey(); });
        modelBuilder.Entity<V_PRODUCTO_INVENTARIO_APERTURA>(v => { v.ToView("V_PRODUCTO_INVENTARIO_APERTURA"); v.HasNoKey(); });
        // These three types are bound with ToView, so EF Core migrations do not try to create
        // objects named CABECERA, DETALLE or MovimientosResponse.
        modelBuilder.Entity<Cabecera>(v => { v.ToView("CABECERA"); v.HasNoKey(); });
        modelBuilder.Entity<Detalle>(v => { v.ToView("DETALLE"); v.HasNoKey(); });
        modelBuilder.Entity<MovimientosResponse>(v => { v.ToView("MovimientosResponse"); v.HasNoKey(); });
        // This is the only table given no key here, so its key must come from convention or
        // attributes on the type. Without one, building the model fails, because the type is not
        // marked keyless.
        modelBuilder.Entity<TRANSACCIONBANCARD>(t => t.ToTable("TRANSACCIONBANCARD"));
    }
}
