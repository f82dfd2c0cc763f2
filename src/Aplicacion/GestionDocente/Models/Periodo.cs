namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de Periodo
    /// </summary>
    public class Periodo
    {
       /// <summary>
       /// Single value returned by Proyeccion.ConsultarPeriodoActivo through buscarPeriodoActivo.
       /// </summary>
       public string Resultado { get; set; }
    }
}
