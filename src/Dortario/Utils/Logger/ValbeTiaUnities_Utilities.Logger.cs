/*
 * Orders log severity from Verbose 0 to Critical 5 and declares a service contract taking a level,
 * message and optional data.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Dortario.Utils.Logger
{
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}

namespace Dortario.Utils.Logger.Service
{
    public interface ILogService
    {
        void AddLog(LogLevel level, object message, object data = null);
    }
}
