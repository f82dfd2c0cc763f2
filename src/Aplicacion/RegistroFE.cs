/*
 * Sends the FE library's log calls to the host ILogger and raises OnRegister for each entry.
 */
using System;
using System.Threading.Tasks;
using FE.Logger;
using Microsoft.Extensions.Logging;

namespace Aplicacion
{
    /// <summary>
    /// Registro de las operaciones de la libreria FE en el log del programa: cada operacion recibe un id
    /// y cada registro se anota con ese id como un FE.Dominio.Log
    /// </summary>
    public class RegistroFE : ILog
    {
        private readonly ILogger logger;

        public event EventHandler OnRegister;

        public RegistroFE(ILogger<RegistroFE> logger)
        {
            this.logger = logger;
        }

        public string CreateLog(string data, string Operation, string relatedOperationID)
        {
            // Each call gets a new Guid; the returned string is the id that later Register calls
            // pass back to tie their entries to this operation.
            var log = new FE.Dominio.Log { ID = Guid.NewGuid(), Operation = Operation, RelatedOperationID = relatedOperationID, FechaCreacion = DateTime.Now, Fecgra = DateTime.Now, Data = data };
            Anotar(log, Logging.LogLevel.Info);
            return log.ID.ToString();
        }

        public Task Register(string data, string LogID)
        {
            return Register(data, LogID, Logging.LogLevel.Info);
        }

        public Task Register(string data, string logID, Logging.LogLevel logLevel)
        {
            // If logID does not parse, id keeps its default value and the entry is still written.
            Guid.TryParse(logID, out Guid id);
            Anotar(new FE.Dominio.Log { ID = id, Fecgra = DateTime.Now, Data = data }, logLevel);
            return Task.CompletedTask;
        }

        private void Anotar(FE.Dominio.Log log, Logging.LogLevel nivel)
        {
            // Error maps to Error and Warn maps to Warning; any other level is logged as
            // Information.
            var nivelHost = nivel == Logging.LogLevel.Error ? LogLevel.Error : nivel == Logging.LogLevel.Warn ? LogLevel.Warning : LogLevel.Information;
            logger.Log(nivelHost, "FE {ID} {Operation}: {Data}", log.ID, log.Operation, log.Data);
            // The log object is passed as the sender, so handlers cast sender to FE.Dominio.Log;
            // entries from Register carry no Operation.
            OnRegister?.Invoke(log, EventArgs.Empty);
        }
    }
}
