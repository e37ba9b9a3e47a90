/*
 * Appends tab-separated log lines to a per-session file under a Logs folder, opening the file
 * lazily on the first write. Every write and EndSession share one lock, so calls from several
 * threads interleave only by whole lines.
 */
using System;
using System.IO;

namespace Norvolix.Support
{
    /// <summary>
    /// Writes one log file per upload session under the Logs folder. Thread-safe; a session
    /// starts with the first line written after construction or after EndSession.
    /// </summary>
    public class UploadLogger
    {
        readonly object sync = new object();
        StreamWriter writer;

        internal UploadLogger(string appDataPath)
        {
            AppDataPath = appDataPath;
        }

        internal string AppDataPath { get; set; }

        /// <summary>
        /// The open session's file, or the one closed last.
        /// </summary>
        public string CurrentSessionLogFilePath { get; private set; }

        public void LogError(string path, string message, Exception ex)
        {
            Write("ERROR", path, ex == null ? message : string.Format("{0} ({1})", message, ex.Message));
        }

        public void LogWarning(string path, string message)
        {
            Write("WARNING", path, message);
        }

        public void LogInfo(string path, string message)
        {
            Write("INFO", path, message);
        }

        /// <summary>
        /// With no open session this still creates a file and closes it at once, so
        /// CurrentSessionLogFilePath is set afterwards.
        /// </summary>
        public void EndSession()
        {
            lock (sync)
            {
                if (writer == null)
                    StartSession();
                writer.Close();
                writer = null;
            }
        }

        void Write(string level, string path, string message)
        {
            lock (sync)
            {
                if (writer == null)
                    StartSession();
                writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}", DateTime.Now, level, path, message);
                // Flushed per line so the file holds every line even if the process ends without
                // EndSession.
                writer.Flush();
            }
        }

        void StartSession()
        {
            string folder = Path.Combine(AppDataPath ?? Path.GetTempPath(), "Logs");
            Directory.CreateDirectory(folder);
            // Named to the second; a second session started within the same second gets the same
            // name and, opened for append, continues that file.
            CurrentSessionLogFilePath = Path.Combine(folder, string.Format("Upload-{0:yyyyMMdd-HHmmss}.log", DateTime.Now));
            writer = new StreamWriter(CurrentSessionLogFilePath, true);
        }
    }
}
