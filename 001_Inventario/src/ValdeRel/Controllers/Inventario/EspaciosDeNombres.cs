// Espacios de nombres que importa InventarioController; no se usa nada de ellos
namespace Dominio.Entradas { }
namespace Aplicacion.Administracion.V_SUCURSAL_SATRA { }
namespace Aplicacion.TablasSistemas { }
