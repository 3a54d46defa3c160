/*
 * Writes timestamped, typed log lines to the console and appends them to one log file under the
 * common application data folder, but only if that folder already exists. The string and XML
 * helpers build a message and pass it to LogInfoEvent. All three levels feed into LogEvent, which
 * formats the line and retries the file append a few times if it fails.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace DTMUtilities
{
    public static class LogCentral
    {
        public static void LogString(string className, string instanceName, string parm, string value)
        {
            string logString = "PARM> " + parm + " (String)";

            // Null and empty both print <<<NULL>>>, and the value is appended right after
            // "(String)" with no space, e.g. "PARM> Mode (String)Auto".
            if (string.IsNullOrEmpty(value))
            {
                logString += "<<<NULL>>>";
            }
            else
            {
                logString += value;
            }

            LogInfoEvent(className, instanceName, logString);
        }

        public static void LogXML(string className, string instanceName, string heading, string xmlString)
        {
            // Puts the XML between two separator rows, each on its own line, under the heading.
            string logString = "XSEG> (XML) " + heading + System.Environment.NewLine + GetLine();

            logString += System.Environment.NewLine;

            if (string.IsNullOrEmpty(xmlString))
            {
                logString += "<<<NULL>>>";
            }
            else
            {
                logString += xmlString;
            }

            logString += System.Environment.NewLine + GetLine();

            LogInfoEvent(className, instanceName, logString);
        }

        public static void LogXML(string className, string instanceName, string heading, XDocument xDocument)
        {
            string logString = "XSEG> (XML) " + heading + System.Environment.NewLine + GetLine();

            logString += System.Environment.NewLine;

            if (xDocument == null)
            {
                logString += "<<<NULL>>>";
            }
            else
            {
                // XDocument.ToString() gives indented XML without the XML declaration.
                logString += xDocument.ToString();
            }

            logString += System.Environment.NewLine + GetLine();

            LogInfoEvent(className, instanceName, logString);
        }

        public static void LogInfoEvent(string className, string instanceName, string message)
        {
            LogEvent("INFO", className, instanceName, message);
        }

        public static void LogWarningEvent(string className, string instanceName, string message)
        {
            LogEvent("WARN", className, instanceName, message);
        }

        public static void LogErrorEvent(string className, string instanceName, string message)
        {
            LogEvent("ERR", className, instanceName, message);
        }

        public static void LogEvent(string logType, string className, string instanceName, string message)
        {
            // A missing folder also suppresses the console output, since this check runs before
            // Console.WriteLine; creating the folder is what turns logging on.
            if (!Directory.Exists(GetDebugFolder()))
            {
                // do not attemp to log if the folder does not exist
                return;
            }

            // Nulls become empty strings so the PadRight calls below cannot throw.
            if (string.IsNullOrEmpty(className))
            {
                className = "";
            }

            if (string.IsNullOrEmpty(instanceName))
            {
                instanceName = "";
            }

            if (string.IsNullOrEmpty(message))
            {
                message = "";
            }

            string filename = GetDebugFilename();
            string dateTimeString = DateTime.Now.ToString("MM/dd/yy HH:mm:ss.ffff");

            // PadRight only widens: names over 16 characters are kept whole and shift the later
            // columns, and "ERR" gets one trailing space while "WARN" already fills 4.
            string payload = dateTimeString + " " + logType.PadRight(4, ' ') + " " + className.PadRight(16, ' ') + " " + instanceName.PadRight(16, ' ') + " " + message;
            payload = payload + Environment.NewLine;

            Console.WriteLine(payload);

            // Makes up to 10 attempts with a 1 ms sleep after each failure; if all of them fail,
            // the entry is dropped without any error reaching the caller.
            for (int i = 0; i < 10; i++)
            {
                bool success = TryAppendToFile(filename, payload);

                if (success == true)
                {
                    return;
                }
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Any exception from the append, such as the file being held open elsewhere, is turned
        /// into false.
        /// </summary>
        static bool TryAppendToFile(string path, string payload)
        {
            try
            {
                File.AppendAllText(path, payload);
                return (true);
            }
            catch
            {
                return (false);
            }
        }

        private static string GetDebugFilename()
        {
            // Simple concatenation works here only because GetDebugFolder ends with a backslash.
            return (GetDebugFolder() + "DTMUtilities.log");
        }

        public static string GetDebugFolder()
        {
            // A fixed subfolder of CommonApplicationData, so every user and process on the machine
            // shares the same log file.
            return (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Dallatia\\ReMoteLink4\\DTMLogging\\");
        }

        private static string GetLine()
        {
            return ("============================================================================================================================================================");
        }
    }
}
