namespace Aplicacion.GestionDocente.Models
{
    /// <summary>
    /// Clase de los datos de un docente
    /// </summary>
    public class RequestDocente
    {
        /// <summary>
        /// Propiedad del cargo del docente en la institucion
        /// </summary>
        public string cargo { get; set; }

        /// <summary>
        /// Propiedad del numero celular del docente
        /// </summary>
        public string celular { get; set; }

        /// <summary>
        /// Propiedad del correo electronico del docente
        /// </summary>
        public string correo { get; set; }

        /// <summary>
        /// Propiedad de la direccion del docente
        /// </summary>
        public string direccion { get; set; }

        /// <summary>
        /// Propiedad del DNI del docente
        /// </summary>
        public string dni { get; set; }

        /// <summary>
        /// Propiedad de la fecha de nacimiento del docente
        /// </summary>
        public string fechaNacimiento { get; set; }

        /// <summary>
        /// Propiedad del genero del docente F o M
        /// </summary>
        public string genero { get; set; }

        /// <summary>
        /// Propiedad del apellido materno
        /// </summary>
        public string materno { get; set; }

        /// <summary>
        /// Propiedad del apellido paterno
        /// </summary>
        public string paterno { get; set; }

        /// <summary>
        /// Propiedad del nombre
        /// </summary>
        public string nombres { get; set; }

        /// <summary>
        /// Propiedad del tiempo de tenencia de un docente
        /// </summary>
        public string tiempo { get; set; }

        /// <summary>
        /// Propiedad del responsable que autoriza
        /// </summary>
        public string responsable { get; set; }
    }

}
