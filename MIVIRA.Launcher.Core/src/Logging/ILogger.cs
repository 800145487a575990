/*
 * Three-level log sink; Error carries the exception alongside the message.
 */
using System;

namespace MIVIRA.Launcher.Core.Logging
{
    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Error(Exception exception, string message);
    }
}
