/*
 * Logging contract: CreateLog returns a string synchronously, both Register overloads return
 * tasks, one also taking a LogLevel, and OnRegister is an event.
 */
using System;
using System.Threading.Tasks;

namespace FE.Logger
{
    public interface ILog
    {
        Task Register(string data, string logID, Logging.LogLevel logLevel);
        Task Register(string data, string LogID);
        string CreateLog(string data, string Operation, string relatedOperationID);
        event EventHandler OnRegister;
    }
}
