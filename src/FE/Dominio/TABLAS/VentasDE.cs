/*
 * Four empty subclasses of DE that add no members and differ only in type name.
 */
using FE.Schema.DE;

namespace FE.Dominio.TABLAS
{
    public class DevolucionDE : DE
    {

    }

    public class NotaDebitoDE : DE
    {

    }

    public class RemisionDE : DE
    {

    }

    public class VentasDE : DE
    {

    }
}
