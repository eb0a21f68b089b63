using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QsprShared.Utilities
{
    /// <summary>
    /// Small helpers shared by the test objects.
    /// </summary>
    public static class QTMUtility
    {
        /// <summary>
        /// Writes an entry to the Application event log under the given source, and always to the
        /// trace log (the event log is not available on every system).
        /// </summary>
        public static void WriteToEventLog(string source, string message)
        {
            TraceMessage.WriteAlways(source, message, TraceMessageType.Information);
            try
            {
                if (!EventLog.SourceExists(source))
                    EventLog.CreateEventSource(source, "Application");
                EventLog.WriteEntry(source, message, EventLogEntryType.Information);
            }
            catch (Exception e)
            {
                TraceMessage.Write("QTMUtility", "WriteToEventLog " + e.Message, TraceMessageType.Warning);
            }
        }

        /// <summary>
        /// Reads a time stamp sent by a kernel, in the current or the invariant culture; a stamp
        /// that reads as neither gives the time it was received.
        /// </summary>
        public static DateTime GetDateFromString(string value)
        {
            DateTime result;
            if (!string.IsNullOrEmpty(value))
            {
                if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out result) ||
                    DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                {
                    return result;
                }
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Keeps letters, digits, '_' and spaces. Returns true when something was removed.
        /// </summary>
        public static bool RemoveSpecialCharacter(string value, out string converted)
        {
            StringBuilder sb = new StringBuilder();
            if (value != null)
            {
                foreach (char c in value)
                {
                    if (char.IsLetterOrDigit(c) || c == '_' || c == ' ')
                        sb.Append(c);
                }
            }
            converted = sb.ToString();
            return value != null && converted.Length != value.Length;
        }

        /// <summary>
        /// True when every ';'-separated constraint is an item=value pair.
        /// </summary>
        public static bool IsAllConstraintsHaveTwoParts(string constraints)
        {
            if (string.IsNullOrEmpty(constraints) || constraints.Trim().Length == 0)
                return false;
            foreach (string item in constraints.Trim().Split(';'))
            {
                if (item.Trim().Length == 0)
                    continue;
                string[] parts = item.Split('=');
                if (parts.Length != 2 || parts[0].Trim().Length == 0 || parts[1].Trim().Length == 0)
                    return false;
            }
            return true;
        }
    }
}
