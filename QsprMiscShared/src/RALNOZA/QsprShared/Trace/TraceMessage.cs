using System;
using System.IO;
using System.Xml;
using RALNOZA.QsprShared.GlobalData;

namespace RALNOZA.QsprShared.Trace
{
    /// <summary>
    /// Process-wide trace log. Entries go to an XML file in the trace directory
    /// (FeatureConfig.TraceMsgDirectory beside the program unless TraceDirectory is set):
    /// QSPRTrace_*.xml for trace entries, SuppressedMessages_*.xml for messages a dialog did not
    /// show. A file is started on the first entry and finished by EndXMLLogging or
    /// EndSuppressedMsgLogging; the next entry starts a new file.
    /// </summary>
    public static class TraceMessage
    {
        private static readonly object sync = new object();
        private static bool enableTracing = false;
        private static string traceDirectory;
        private static XmlWriter traceWriter;
        private static XmlWriter suppressedWriter;
        private static string traceLogFile;
        private static string suppressedMsgLogFile;

        /// <summary>
        /// Write only logs while this is on; WriteAlways and WriteSuppressedMsg always log.
        /// </summary>
        public static bool EnableTracing
        {
            get { return enableTracing; }
            set { enableTracing = value; }
        }

        /// <summary>
        /// Folder of the log files. Relative paths are taken from the program's folder.
        /// </summary>
        public static string TraceDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(traceDirectory))
                {
                    return Path.Combine(
                        Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),
                        QTMData.FeatureConfigInfo.TraceMsgDirectory);
                }
                return traceDirectory;
            }
            set { traceDirectory = value; }
        }

        /// <summary>
        /// File of the current (or last) trace log; null before the first entry.
        /// </summary>
        public static string TraceLogFile
        {
            get { return traceLogFile; }
        }

        /// <summary>
        /// File of the current (or last) suppressed-messages log; null before the first entry.
        /// </summary>
        public static string SuppressedMsgLogFile
        {
            get { return suppressedMsgLogFile; }
        }

        public static void Write(string source, string message)
        {
            Write(source, message, TraceMessageType.Trace);
        }

        public static void Write(string source, string message, TraceMessageType type)
        {
            if (enableTracing)
            {
                WriteAlways(source, message, type);
            }
        }

        public static void WriteAlways(string source, string message, TraceMessageType type)
        {
            lock (sync)
            {
                try
                {
                    if (traceWriter == null)
                    {
                        // Reading the folder can load the feature config, which may itself trace.
                        string dir = TraceDirectory;
                        if (traceWriter == null)
                            traceWriter = StartLog(dir, "QSPRTrace", "TraceLog", out traceLogFile);
                    }
                    traceWriter.WriteStartElement("Trace");
                    traceWriter.WriteAttributeString("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    traceWriter.WriteAttributeString("Type", type.ToString());
                    traceWriter.WriteAttributeString("Source", source ?? "");
                    traceWriter.WriteString(message ?? "");
                    traceWriter.WriteEndElement();
                    traceWriter.Flush();
                }
                catch (Exception e)
                {
                    // Tracing must never stop the caller; the entry goes to the console instead.
                    Console.Error.WriteLine("TraceMessage: " + e.Message + " (" + source + ": " + message + ")");
                }
            }
        }

        /// <summary>
        /// Logs a message that was not shown to the user, with the heading of its kind.
        /// </summary>
        public static void WriteSuppressedMsg(string heading, string message, TraceMessageType type)
        {
            lock (sync)
            {
                try
                {
                    if (suppressedWriter == null)
                    {
                        // Reading the folder can load the feature config, which may itself trace.
                        string dir = TraceDirectory;
                        if (suppressedWriter == null)
                            suppressedWriter = StartLog(dir, "SuppressedMessages", "SuppressedMessages", out suppressedMsgLogFile);
                    }
                    suppressedWriter.WriteStartElement("Message");
                    suppressedWriter.WriteAttributeString("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    suppressedWriter.WriteAttributeString("Type", type.ToString());
                    suppressedWriter.WriteAttributeString("Heading", heading ?? "");
                    suppressedWriter.WriteString(message ?? "");
                    suppressedWriter.WriteEndElement();
                    suppressedWriter.Flush();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("TraceMessage: " + e.Message + " (" + heading + ": " + message + ")");
                }
            }
        }

        /// <summary>
        /// Finishes the trace log file; the next entry starts a new one.
        /// </summary>
        public static void EndXMLLogging()
        {
            lock (sync)
            {
                EndLog(ref traceWriter);
            }
        }

        /// <summary>
        /// Writes what the trace log holds so far to disk and keeps the file open, so a run's
        /// trace can be read while logging goes on.
        /// </summary>
        public static void EndXMLLoggingTemp()
        {
            lock (sync)
            {
                if (traceWriter != null)
                {
                    traceWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Finishes the suppressed-messages file; the next suppressed message starts a new one.
        /// </summary>
        public static void EndSuppressedMsgLogging()
        {
            lock (sync)
            {
                EndLog(ref suppressedWriter);
            }
        }

        private static XmlWriter StartLog(string dir, string filePrefix, string rootName, out string fileName)
        {
            Directory.CreateDirectory(dir);
            fileName = Path.Combine(dir, filePrefix + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".xml");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            XmlWriter writer = XmlWriter.Create(fileName, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement(rootName);
            return writer;
        }

        private static void EndLog(ref XmlWriter writer)
        {
            if (writer != null)
            {
                try
                {
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("TraceMessage: " + e.Message);
                }
                writer = null;
            }
        }
    }
}
