namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase que obtiene el codigo de un salon despues de haber registrado
    /// </summary>
    public class ResponseHorario
    {
        /// <summary>
        /// Propiedad del codigo del salon
        /// </summary>
        public int cod_saltem { get; set; }
    }
}
