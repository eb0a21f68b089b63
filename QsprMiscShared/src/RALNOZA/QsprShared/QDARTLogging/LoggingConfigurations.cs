/*
 * Builds a log file path from a fixed XML configuration file by filling the placeholders in its
 * folder and file name templates with values from a LogConfigInput. UseGlobalConfiguration reports
 * whether the file exists and has global settings turned on. GetLogFilePath is meant to be called
 * after it and joins a folder and a file name that are worked out separately. Each of those steps
 * loads the XML again, and a failure inside either one is swallowed and turns that part into an
 * empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using RALNOZA.GlobalVariableManager;
using System.Xml.Linq;

namespace RALNOZA.QsprShared.QDARTLogging
{
    public class LoggingConfigurations
    {
        //default config file
        private string logFilePath = @"C:\Talvavan\QDART\LogConfig";
        private string logFileName = "QDART_Logging_Configuration.xml";

        public LoggingConfigurations()
        {
        }

        //after calling this function,user should call the GetLogFilePath to get log file path
        public bool UseGlobalConfiguration()
        {
            //config file is not there
            if (!File.Exists(Path.Combine(logFilePath, logFileName)))
                return false;

            //judge use global configuration flag
            try
            {
                //load file
                XDocument xdoc = XDocument.Load(Path.Combine(logFilePath, logFileName));
                // A missing element throws a NullReferenceException, and a value other than true
                // or false (any case) throws a FormatException; the catch below turns both into
                // false.
                string useGlobalConfig = xdoc.Root.Element("LogSettings").Element("UseGlobalSettings").Value;
                //can use global setting
                if (Convert.ToBoolean(useGlobalConfig))
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        public string GetLogFilePath(LogConfigInput input)
        {
            string folderPath = GetFolderPath(input);
            string fileName = GetFileName(input);

            // Path.Combine skips empty parts, so a failed folder lookup leaves a bare relative
            // file name, and if both lookups fail the result is "".
            return Path.Combine(folderPath, fileName);
        }

        private string GetFolderPath(LogConfigInput input)
        {
            try
            {
                //load file
                XDocument xdoc = XDocument.Load(Path.Combine(logFilePath, logFileName));

                string baseFolder = xdoc.Root.Element("LogSettings").Element("FolderSettings").Element("BaseFolder").Value;
                string subFolderTemplate = xdoc.Root.Element("LogSettings").Element("FolderSettings").Element("FolderNameTemplate").Value;
                string subFolder = GetSubFolder(subFolderTemplate, input);

                //create sub folder by log type
                string logFileSubFolder = "";
                bool createSubFolderFlag = Convert.ToBoolean(xdoc.Root.Element("LogSettings").Element("FolderSettings").Element("CreateFolderForEachLogFlag").Value);
                if (createSubFolderFlag)
                {
                    IEnumerable<XElement> temp_LogFlags = xdoc.Root.Element("LogSettings").Element("LogFlags").Elements("LogFlag");
                    IEnumerable<XElement> LogFlags = from _flag in temp_LogFlags
                                                     where _flag.Attribute("name").Value == input.LOG_TYPE
                                                     select _flag;

                    // First throws when no LogFlag has a name matching the log type, and the catch
                    // then returns "" for the whole folder, not just the sub folder.
                    if (Convert.ToBoolean( LogFlags.First().Attribute("value").Value))
                        logFileSubFolder = input.LOG_TYPE;
                }

                // With the flag off, logFileSubFolder stays "" and the path is just the base
                // folder plus the filled template.
                return Path.Combine(baseFolder, subFolder, logFileSubFolder);
            }
            catch
            {
                return "";
            }
        }

        private string GetSubFolder(string subFolderTemplate, LogConfigInput input)
        {
            StringBuilder tempTemplate = new StringBuilder(subFolderTemplate);
            tempTemplate = GetReplacedTemplateValue(input, tempTemplate);

            return tempTemplate.ToString();
        }

        private string GetFileName(LogConfigInput input)
        {
            try
            {
                //load file
                XDocument xdoc = XDocument.Load(Path.Combine(logFilePath, logFileName));
                string fileName = xdoc.Root.Element("LogSettings").Element("FileNameSettings").Element("FileNameTemplate").Value;
                StringBuilder tempTemplate = new StringBuilder(fileName);

                tempTemplate = GetReplacedTemplateValue(input, tempTemplate);

                return tempTemplate.ToString();
            }
            catch
            {
                return "";
            }
        }        

        public StringBuilder GetReplacedTemplateValue(LogConfigInput input, StringBuilder template)
        {
            // Replace edits the builder in place, and the same instance is returned. %DATE% does
            // not match inside %DATE_TIME%, so the order of these two steps does not matter.
            // Example: the template "%PCNAME%_%SN%.log" on machine PC01 with SN absent becomes
            // "PC01_.log".
            template.Replace("%DATE%", input.DATE);
            template.Replace("%DATE_TIME%", input.DATE_TIME);
            template.Replace("%DUT_ID%", input.DUT_INDEX);
            template.Replace("%PCNAME%", input.PCNAME);
            template.Replace("%SN%", input.SN);
            template.Replace("%TECHNOLOGIES%", input.TECHNOLOGIES);
            template.Replace("%TREENAME%", input.TREENAME);

            return template;
        }

    }    
}
