namespace Librerias.Clases.DispositivoExtension
{
    /// <summary>
    /// Espacio de nombres que importan las pantallas de valores; no tiene miembros en uso
    /// </summary>
    public static class DispositivoExtension { }
}
