/*
 * Builds the application's translation table. Textos owns an Idiomas object, registers three
 * language names on it and loads the pair table for the selected language. The constructor runs
 * CargarIdiomas once, and calling CargarIdiomas again replaces Idiomas with a new object for
 * another language. Each row of a table is a pair: the Spanish text in the first column is the key
 * and the display text is in the second, so the Spanish table maps every text to itself. A block
 * adds its pairs only when its name equals Idiomas.GetIdioma(); the other blocks are skipped.
 */
using System.Linq;

namespace Aplicacion.Recursos
{
    /// <summary>
    /// Holds the active translation object and two fixed device-name strings. It does no lookup
    /// itself, and translated text is reached through the public Idiomas field.
    /// </summary>
    public class Textos
    {
        #region TEXTOS

        /// <summary>
        /// CargarIdiomas replaces this with a new instance on each call, so a reference copied from
        /// this field earlier still points to the previous language's object, not the new one.
        /// </summary>
        public Librerias.Clases.Idiomas Idiomas;
        /// <summary>
        /// Fixed model text; it is not a key in any table below, so it reads the same whatever
        /// language is loaded.
        /// </summary>
        public string AppNombre = "M1DL3-MID / M1DL3T-MID";
        /// <summary>
        /// Holds the same text as AppNombre; both are separate plain fields, so changing one leaves
        /// the other as it was.
        /// </summary>
        public string AppModeloDispositivo = "M1DL3-MID / M1DL3T-MID";

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Loads the requested language during construction, so Idiomas is set as soon as a Textos
        /// exists; changing language later means calling CargarIdiomas again with the new name.
        /// </summary>
        public Textos(string pIdiomaActual)
        {
            CargarIdiomas(pIdiomaActual);
        }

        #endregion

        #region OTROS MÉTODOS

        /// <summary>
        /// Método que carga los idiomas
        /// </summary>
        /// <param name="pIdioma">Elemento id del idioma seleccionado</param>
        public void CargarIdiomas(string pIdioma)
        {
            Idiomas = null;
            // A fresh Idiomas is built with the requested language. The checks below compare its
            // GetIdioma() result with each language name, so that value must be spelled exactly
            // "Español", "English" or "Français" for any table to load.
            Idiomas = new Librerias.Clases.Idiomas(pIdioma);
                        

            // Registration runs whether or not Spanish is selected, so every call registers all
            // three names in the order Español, English, Français, while a table is added only in
            // the block whose name matches.
            Idiomas.AddIdioma("Español");
            // String == is ordinal and case-sensitive, so a value such as "español" or "Espanol"
            // matches no block and no pairs are added at all.
            if(Idiomas.GetIdioma() == "Español"){
                // Each row is {key, text}, and Spanish keeps the key as its own text. The keys are
                // whole Spanish phrases, including full sentences such as the viewing-time range
                // message, so changing the wording of one means changing that key in the same way
                // in all three tables.
                Idiomas.Add(new string[,]{
                    { "Puerto", "Puerto" },
                    { "Baudios", "Baudios" },
                    { "Modo", "Modo" },
                    { "Identidad", "Identidad" },
                    { "CONECTAR", "CONECTAR" },

                    { "MENÚ PRINCIPAL", "MENÚ PRINCIPAL" },
                    { "Valores Fases/Potencias", "Valores Fases/Potencias" },
                    { "Valores Tarifas", "Valores Tarifas" },
                    { "Configuración", "Configuración" },
                    { "Salir", "Salir" }, 

                    { "VALORES FASES / POTENCIAS", "VALORES FASES / POTENCIAS" },
                    { "Frecuencia", "Frecuencia" },
                    { "Voltaje", "Voltaje" },
                    { "Corriente", "Corriente" },
                    { "Potencia Activa", "Potencia Activa" },
                    { "Potencia Reactiva", "Potencia Reactiva" },
                    { "Potencia Aparente", "Potencia Aparente" },
                    { "Factor de Potencia", "Factor de Potencia" },
                    { "SALIR", "SALIR" },

                    { "VALORES TARIFAS", "VALORES TARIFAS" },
                    { "Potencia activa total actual", "Potencia activa total actual" },
                    { "Potencia reactiva total actual", "Potencia reactiva total actual" },
                    { "Tarifa activa 1", "Tarifa activa 1" },
                    { "Tarifa activa 2", "Tarifa activa 2" },
                    { "Tarifa activa 3", "Tarifa activa 3" },
                    { "Tarifa activa 4", "Tarifa activa 4" },
                    { "Tarifa reactiva 1", "Tarifa reactiva 1" },
                    { "Tarifa reactiva 2", "Tarifa reactiva 2" },
                    { "Tarifa reactiva 3", "Tarifa reactiva 3" },
                    { "Tarifa reactiva 4", "Tarifa reactiva 4" },

                    { "CONFIGURACIÓN", "CONFIGURACIÓN" },
                    { "ID Modbus", "ID Modbus" },
                    { "Dígito de Visualización", "Dígito de Visualización" },
                    { "Tiempo de Visualización", "Tiempo de Visualización" },
                    { "Configurar Tarifas", "Configurar Tarifas" },
                    { "Sincronizar Fecha y Hora", "Sincronizar Fecha y Hora" },
                    { "GUARDAR", "GUARDAR" },
                    { "CANCELAR", "CANCELAR" },

                    { "SINCRONIZACIÓN DE TIEMPO", "SINCRONIZACIÓN DE TIEMPO" },
                    { "Fecha", "Fecha" },
                    { "Hora", "Hora" },

                    { "Enero", "Enero"},
                    { "Febrero", "Febrero"},
                    { "Marzo", "Marzo"},
                    { "Abril", "Abril"},
                    { "Mayo", "Mayo"},
                    { "Junio", "Junio"},
                    { "Julio", "Julio"},
                    { "Agosto", "Agosto"},
                    { "Septiembre", "Septiembre"},
                    { "Octubre", "Octubre"},
                    { "Noviembre", "Noviembre"},
                    { "Diciembre", "Diciembre"},

                    { "Alerta", "Alerta" },
                    { "No se pudo conectar al dispositivo", "No se pudo conectar al dispositivo" },

                    { "DATOS ACTUALIZADOS", "DATOS ACTUALIZADOS" },
                    { "Campo Tiempo Visualización no cumple rango de 0 a 10 segundos", "Campo Tiempo Visualización no cumple rango de 0 a 10 segundos" },
                    { "NO SE PUDO GUARDAR", "NO SE PUDO GUARDAR" },

                    { "CONFIGURACIÓN DE TARIFAS", "CONFIGURACIÓN DE TARIFAS" },
                    { "Tiempo", "Tiempo" },
                    { "Períodos", "Períodos" },
                    { "Período 1", "Período 1" },
                    { "Período 2", "Período 2" },
                    { "Período 3", "Período 3" },
                    { "Período 4", "Período 4" },
                    { "Período 5", "Período 5" },
                    { "Período 6", "Período 6" },
                    { "Período 7", "Período 7" },
                    { "Período 8", "Período 8" },
                    { "Festivo 1", "Festivo 1" },
                    { "Festivo 2", "Festivo 2" },
                    { "Festivo 3", "Festivo 3" },
                    { "Festivo 4", "Festivo 4" },
                    { "Festivo 5", "Festivo 5" },
                    { "Festivo 6", "Festivo 6" },
                    { "Festivo 7", "Festivo 7" },
                    { "Festivo 8", "Festivo 8" },
                    { "Festivo 9", "Festivo 9" },
                    { "Festivo 10", "Festivo 10" },
                    { "Festivo 11", "Festivo 11" },
                    { "Festivo 12", "Festivo 12" },
                    { "Fines de semana", "Fines de semana" },
                    { "Festivos", "Festivos" },
                    { "Tarifas", "Tarifas" },
                    { "Tarifa", "Tarifa" },
                    { "Festivos Fechas", "Festivos Fechas" },

                    { "Hora Inicio", "Hora Inicio" },
                    { "Idioma", "Idioma" },
                    { "ACTUALIZAR", "ACTUALIZAR" },
                    { "Campos vacíos", "Campos vacíos" }                   

                });
            }

            // Example: when pIdioma is "English" and GetIdioma() returns it, the Spanish block is
            // skipped, this block runs and the French block is skipped, so the pair loaded for
            // "Puerto" is "Port" and the pair for "Campos vacíos" is "Empty fields".
            Idiomas.AddIdioma("English");
            if (Idiomas.GetIdioma() == "English")
            {
                // Rows follow the same key order as the Spanish table. Keeping the three tables
                // aligned row by row makes a missing key easy to spot, and a new text needs a row
                // in every table so that each language defines it.
                Idiomas.Add(new string[,]{
                    { "Puerto", "Port" },
                    { "Baudios", "Baud" },
                    { "Modo", "Mode" },
                    { "Identidad", "Identity" },
                    { "CONECTAR", "CONNECT" },

                    { "MENÚ PRINCIPAL", "MAIN MENU" },
                    { "Valores Fases/Potencias", "Phase / Power Values" },
                    { "Valores Tarifas", "Rates Values" },
                    { "Configuración", "Setting" },
                    { "Salir", "Exit" },

                    { "VALORES FASES / POTENCIAS", "PHASE / POWER VALUES" },
                    { "Frecuencia", "Frequency" },
                    { "Voltaje", "Voltage" },
                    { "Corriente", "Current" },
                    { "Potencia Activa", "Active Power" },
                    { "Potencia Reactiva", "Reactive Power" },
                    { "Potencia Aparente", "Apparent Power" },
                    { "Factor de Potencia", "Power Factor" },
                    { "SALIR", "EXIT" },

                    { "VALORES TARIFAS", "RATE VALUES" },
                    { "Potencia activa total actual", "Current total active power" },
                    { "Potencia reactiva total actual", "Current total reactive power" },
                    { "Tarifa activa 1", "Active rate 1" },
                    { "Tarifa activa 2", "Active rate 2" },
                    { "Tarifa activa 3", "Active rate 3" },
                    { "Tarifa activa 4", "Active rate 4" },
                    { "Tarifa reactiva 1", "Reactive rate 1" },
                    { "Tarifa reactiva 2", "Reactive rate 2" },
                    { "Tarifa reactiva 3", "Reactive rate 3" },
                    { "Tarifa reactiva 4", "Reactive rate 4" },

                    { "CONFIGURACIÓN", "SETTING" },
                    { "ID Modbus", "Modbus ID" },
                    { "Dígito de Visualización", "Display Digit" },
                    { "Tiempo de Visualización", "Viewing Time" },
                    { "Configurar Tarifas", "Set Rates" },
                    { "Sincronizar Fecha y Hora", "Synchronize Date and Time" },
                    { "GUARDAR", "SAVE" },
                    { "CANCELAR", "CANCEL" },

                    { "SINCRONIZACIÓN DE TIEMPO", "TIME SYNCHRONIZATION" },
                    { "Fecha", "Date" },
                    { "Hora", "Hour" },

                    { "Enero", "January"},
                    { "Febrero", "February"},
                    { "Marzo", "March"},
                    { "Abril", "April"},
                    { "Mayo", "May"},
                    { "Junio", "June"},
                    { "Julio", "July"},
                    { "Agosto", "August"},
                    { "Septiembre", "September"},
                    { "Octubre", "October"},
                    { "Noviembre", "November"},
                    { "Diciembre", "December"},

                    { "Alerta", "Alert" },
                    { "No se pudo conectar al dispositivo", "Could not connect to device" },

                    { "DATOS ACTUALIZADOS", "UPDATED DATA" },
                    { "Campo Tiempo Visualización no cumple rango de 0 a 10 segundos", "Field Time Display does not meet range from 0 to 10 seconds" },
                    { "NO SE PUDO GUARDAR", "COULD NOT SAVE" },

                    { "CONFIGURACIÓN DE TARIFAS", "RATES CONFIGURATION" },
                    { "Tiempo", "Time" },
                    { "Períodos", "Periods" },
                    { "Período 1", "Period 1" },
                    { "Período 2", "Period 2" },
                    { "Período 3", "Period 3" },
                    { "Período 4", "Period 4" },
                    { "Período 5", "Period 5" },
                    { "Período 6", "Period 6" },
                    { "Período 7", "Period 7" },
                    { "Período 8", "Period 8" },
                    { "Festivo 1", "Festive 1" },
                    { "Festivo 2", "Festive 2" },
                    { "Festivo 3", "Festive 3" },
                    { "Festivo 4", "Festive 4" },
                    { "Festivo 5", "Festive 5" },
                    { "Festivo 6", "Festive 6" },
                    { "Festivo 7", "Festive 7" },
                    { "Festivo 8", "Festive 8" },
                    { "Festivo 9", "Festive 9" },
                    { "Festivo 10", "Festive 10" },
                    { "Festivo 11", "Festive 11" },
                    { "Festivo 12", "Festive 12" },
                    { "Fines de semana", "Weekends" },
                    { "Festivos", "Festives" },
                    { "Tarifas", "Rates" },
                    { "Tarifa", "Rate" },
                    { "Festivos Fechas", "Festives Dates" },

                    { "Hora Inicio", "Start Time" },
                    { "Idioma", "Language" },
                    { "ACTUALIZAR", "UPDATE" },
                    { "Campos vacíos", "Empty fields" }


                });
            }

            // Last language registered. A fourth language would follow the same pattern: an
            // AddIdioma call, a name check, and an Add with a table that has the same keys.
            Idiomas.AddIdioma("Français");
            if (Idiomas.GetIdioma() == "Français")
            {
                // Some French rows have the same text as English ("Port", "Baud", "Mode", "Date")
                // but are still listed, because only the matching block runs and French must
                // therefore supply its whole table on its own.
                Idiomas.Add(new string[,]{
                    { "Puerto", "Port" },
                    { "Baudios", "Baud" },
                    { "Modo", "Mode" },
                    { "Identidad", "Identité" },
                    { "CONECTAR", "RELIER" },

                    { "MENÚ PRINCIPAL", "MENU PRINCIPAL" },
                    { "Valores Fases/Potencias", "Valeurs Phase/Puissance" },
                    { "Valores Tarifas", "Les taux Valeurs" },
                    { "Configuración", "Réglage" },
                    { "Salir", "Sortir" },

                    { "VALORES FASES / POTENCIAS", "VALEURS DE PHASE / PUISSANCE" },
                    { "Frecuencia", "La Fréquence" },
                    { "Voltaje", "Tension" },
                    { "Corriente", "Courant" },
                    { "Potencia Activa", "Puissance Active" },
                    { "Potencia Reactiva", "Puissance Réactive" },
                    { "Potencia Aparente", "Puissance Apparente" },
                    { "Factor de Potencia", "Facteur de Puissance" },
                    { "SALIR", "SORTIR" },

                    { "VALORES TARIFAS", "VALEURS TARIFAIRES" },
                    { "Potencia activa total actual", "Puissance active totale actuelle" },
                    { "Potencia reactiva total actual", "Puissance réactive totale actuelle" },
                    { "Tarifa activa 1", "Taux actif 1" },
                    { "Tarifa activa 2", "Taux actif 2" },
                    { "Tarifa activa 3", "Taux actif 3" },
                    { "Tarifa activa 4", "Taux actif 4" },
                    { "Tarifa reactiva 1", "Taux réactif 1" },
                    { "Tarifa reactiva 2", "Taux réactif 2" },
                    { "Tarifa reactiva 3", "Taux réactif 3" },
                    { "Tarifa reactiva 4", "Taux réactif 4" },

                    { "CONFIGURACIÓN", "RÉGLAGE" },
                    { "ID Modbus", "Identifiant Modbus" },
                    { "Dígito de Visualización", "Chiffre d'affichage" },
                    { "Tiempo de Visualización", "Temps de visionnage" },
                    { "Configurar Tarifas", "Fixer les tarifs" },
                    { "Sincronizar Fecha y Hora", "Synchroniser la date et l'heure" },
                    { "GUARDAR", "SAUVEGARDER" },
                    { "CANCELAR", "ANNULER" },

                    { "SINCRONIZACIÓN DE TIEMPO", "SYNCHRONISATION HORAIRE" },
                    { "Fecha", "Date" },
                    { "Hora", "Heure" },

                    { "Enero", "Janvier"},
                    { "Febrero", "Février"},
                    { "Marzo", "Mars"},
                    { "Abril", "Avril"},
                    { "Mayo", "Mai"},
                    { "Junio", "Juin"},
                    { "Julio", "Juillet"},
                    { "Agosto", "Août"},
                    { "Septiembre", "Septembre"},
                    { "Octubre", "Octobre"},
                    { "Noviembre", "Novembre"},
                    { "Diciembre", "Décembre"},

                    { "Alerta", "Alerte" },
                    { "No se pudo conectar al dispositivo", "Impossible de se connecter à l'appareil" },

                    { "DATOS ACTUALIZADOS", "DONNÉES À JOUR" },
                    { "Campo Tiempo Visualización no cumple rango de 0 a 10 segundos", "L'affichage du temps de champ ne correspond pas à la plage de 0 à 10 secondes" },
                    { "NO SE PUDO GUARDAR", "IMPOSSIBLE D'ENREGISTRER" },

                    { "CONFIGURACIÓN DE TARIFAS", "CONFIGURATION DES TARIFS" },
                    { "Tiempo", "Temps" },
                    { "Períodos", "Périodes" },
                    { "Período 1", "Période 1" },
                    { "Período 2", "Période 2" },
                    { "Período 3", "Période 3" },
                    { "Período 4", "Période 4" },
                    { "Período 5", "Période 5" },
                    { "Período 6", "Période 6" },
                    { "Período 7", "Période 7" },
                    { "Período 8", "Période 8" },
                    { "Festivo 1", "De fête 1" },
                    { "Festivo 2", "De fête 2" },
                    { "Festivo 3", "De fête 3" },
                    { "Festivo 4", "De fête 4" },
                    { "Festivo 5", "De fête 5" },
                    { "Festivo 6", "De fête 6" },
                    { "Festivo 7", "De fête 7" },
                    { "Festivo 8", "De fête 8" },
                    { "Festivo 9", "De fête 9" },
                    { "Festivo 10", "De fête 10" },
                    { "Festivo 11", "De fête 11" },
                    { "Festivo 12", "De fête 12" },
                    { "Fines de semana", "Fins de semaine" },
                    { "Festivos", "Vacances" },
                    { "Tarifas", "Les taux" },
                    { "Tarifa", "Le taux" },
                    { "Festivos Fechas", "Jours Fériés" },

                    { "Hora Inicio", "Heure de Début" },
                    { "Idioma", "Langage" },
                    { "ACTUALIZAR", "RÉACTUALISER" },
                    { "Campos vacíos", "Champs vides" }


                });
            }
        }

        #endregion
    }
}
