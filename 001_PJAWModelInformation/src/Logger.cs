/*
 * Trace log of the application: one line a message, written to PJAW.log beside the program.
 */
using System;
using System.IO;

namespace PJAW
{
    /// <summary>
    /// One shared instance; the lock makes concurrent callers append whole lines one at a time.
    /// </summary>
    public class Logger
    {
        private static readonly Logger _instance = new Logger();
        private readonly object _lock = new object();

        public static Logger Instance => _instance;

        /// <summary>
        /// The path is read on every write, so changing it takes effect with the next message.
        /// </summary>
        public string FilePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PJAW.log");

        /// <summary>
        /// Exception text comes from ToString, so the stack trace is logged as well.
        /// </summary>
        public void WriteTrace(Exception e) => write("ERROR", e.ToString());
        public void WriteTrace(string message, Exception e) => write("ERROR", message + " " + e);
        public void WriteInfoTrace(string message) => write("INFO", message);
        public void WriteErrorTrace(string message, object code) => write("ERROR", message + " " + code);
        public void WriteWarningTrace(string message, object code) => write("WARN", message + " " + code);

        private void write(string level, string message)
        {
            lock (_lock)
            {
                // Each call opens, appends to and closes the file: local time with milliseconds,
                // the level in brackets, then the message.
                File.AppendAllText(FilePath, string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
