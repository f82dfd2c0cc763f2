/*
 * Flat set of fields attached to a header as a single object through Cabecera.datosRemision, not
 * as a collection, and subclassed without changes by V_NOTAREMISION_DATOSREMISION. Coded values
 * are int?, and texts and dates are strings; nothing here parses or validates them.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FE.Schema.DE.EnvioDE
{
    public partial class DE_Request
    {        
        /// <summary>
        /// The ID_DE key is excluded from JSON, so the block serializes without it even though it
        /// is the mapped key.
        /// </summary>
        public class DatosRemisionElectronica
        {
            //Campo consolidado en la factura
            [Key]
            [JsonIgnore]
            public string ID_DE { get; set; }

            public int? iMotEmiNR { get; set; }
            public string dDesMotEmiNR { get; set; }
            public int? iRespEmiNR { get; set; }
            public int? dKmR { get; set; }
            /// <summary>
            /// dFecEm, dIniTras and dFinTras are strings, so any date format passes through as
            /// given.
            /// </summary>
            public string dFecEm { get; set; }
            public int? iTipTrans { get; set; }
            public int? iModTrans { get; set; }
            public int? iRespFlete { get; set; }
            public int? cCondNeg { get; set; }
            public string dNuManif { get; set; }
            public string dNuDespImp { get; set; }
            public string dIniTras { get; set; }
            public string dFinTras { get; set; }
            public string dTiVehTras { get; set; }
            public string dMarVeh { get; set; }
            public int? dTipIdenVeh { get; set; }
            public string dNroMatVeh { get; set; }
            public string dNroVuelo { get; set; }
            /// <summary>
            /// iNatTrans is a string while the other i-prefixed fields here are int?, so it
            /// serializes as text.
            /// </summary>
            public string iNatTrans { get; set; }
            public string dNomTrans { get; set; }
            public string dRucTrans { get; set; }
            public int? iTipIDTrans { get; set; }
            public string dNumIDTrans { get; set; }
            public string cNacTrans { get; set; }
            public string dDomFisc { get; set; }
            public string dNumIDChof { get; set; }
            public string dNomChof { get; set; }
            public string dDirChof { get; set; }
            public string dDirLocSal { get; set; }
            /// <summary>
            /// dNumCasSal and dNumCasEnt are int? and serialize as JSON numbers, unlike the string
            /// address lines.
            /// </summary>
            public int? dNumCasSal { get; set; }

            public int? cDepSal { get; set; }
            public string dDesDepSal { get; set; }
            public int? cCiuSal { get; set; }
            public string dDesCiuSal { get; set; }
            public string dDirLocEnt { get; set; }
            public int? dNumCasEnt { get; set; }
            //Codigo no es requerido
            public int? cDepEnt { get; set; }
            public string dDesDepEnt { get; set; }
            public int? cCiuEnt { get; set; }
            public string dDesCiuEnt { get; set; }
        }
    }
}
