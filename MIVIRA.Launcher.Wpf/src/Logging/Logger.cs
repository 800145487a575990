/*
 * Appends timestamped lines to one log file, dropping debug lines unless debug mode is on and
 * ignoring write failures.
 */
using System;
using System.IO;
using MIVIRA.Launcher.Core.Logging;

namespace MIVIRA.Launcher.Wpf.Logging
{
    public class Logger : ILogger
    {
        /// <summary>
        /// Static, so every Logger instance in the process writes one line at a time, even to
        /// different files.
        /// </summary>
        private static readonly object WriteLock = new object();
        private readonly string _filePath;
        private readonly bool _debugMode;

        public Logger(string filePath, bool debugMode)
        {
            _filePath = filePath;
            _debugMode = debugMode;
        }

        public void Debug(string message)
        {
            if (_debugMode)
                Write("DEBUG", message);
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(Exception exception, string message)
        {
            // A null exception logs the message alone; otherwise the exception's text follows on a
            // new line.
            Write("ERROR", exception == null ? message : message + Environment.NewLine + exception);
        }

        private void Write(string level, string message)
        {
            lock (WriteLock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                    // Line format: local time as yyyy-MM-dd HH:mm:ss.fff, the level in brackets,
                    // then the message; the folder is created on every write.
                    File.AppendAllText(_filePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
                catch (Exception)
                {
                    // A log that cannot be written must not stop the launcher; the window reports an unwritable folder.
                }
            }
        }
    }
}
