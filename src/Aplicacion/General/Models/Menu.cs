namespace Aplicacion.General.Models
{
    /// <summary>
    /// Clase de una opcion del menu, con sus opciones hijas
    /// </summary>
    public class Menu
    {
        /// <summary>
        /// padre is the parent's id, 0 for roots. hijos starts empty, so leaves never hold null.
        /// </summary>
        public int id { get; set; }
        public int padre { get; set; }
        public string nombre { get; set; }
        public string ruta { get; set; }
        public string icono { get; set; }
        public int orden { get; set; }
        public List<Menu> hijos { get; set; } = new List<Menu>();
    }
}
