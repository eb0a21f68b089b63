using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace EvdaTra
{
    /// <summary>
    /// Settings file for MITAVIK_TestServer integration.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("CysaZa", Namespace = "", IsNullable = false)]
    public class CysaZa_Integration_Setting
    {
        /// <summary>
        /// Find if the Simulation mode setting value is true or false.
        /// </summary>
        /// <returns>True, if simulation mode setting is true, otherwise returns false.</returns>
        public bool IsSimulationMode()
        {
            // Any value other than "FALSE" in any letter case counts as simulation mode, so an
            // empty string or a typo turns simulation on. ToUpper uses the current culture, and a
            // null value throws NullReferenceException here rather than returning false.
            if (this.SimulationMode.ToUpper() == "FALSE")
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// To check whether UseSameTestPlanForMUTs setting value is true or false
        /// </summary>
        /// <returns>Returns true if UseSameTestPlanForMUTs is true, otherwise returns false</returns>
        public bool UseSameTestPlan()
        {
            // Defaults to true in the same way: only "FALSE" in any letter case disables sharing
            // one test plan across devices, so an empty or misspelled value keeps it enabled. A
            // null value throws.
            if (this.UseSameTestPlanForMUTs.ToUpper() == "FALSE")
            {
                return false;
            }
            else
            {
                return true;
            }
            
        }

        /// <summary>
        /// To check whether DisplayHTML setting value is true or false
        /// </summary>
        /// <returns>Returns true if the HTML output is to be displayed, otherwise returns false</returns>
        public bool ToDisplayHTML()
        {
            // The opposite default from the two checks above: only "TRUE" in any letter case shows
            // the HTML output, so an empty or misspelled value hides it. A null value throws.
            if (this.DisplayHTML.ToUpper() == "TRUE")
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Cal or full XTT XTT file path
        /// </summary>
        [XmlElement]
        public string XTT = "";

        /// <summary>
        /// Cal XTT XTT file path
        /// </summary>
        [XmlElement]
        public string RFCAL_XTT = "";

        /// <summary>
        /// Verify XTT XTT file path
        /// </summary>
        [XmlElement]
        public string RFVERIFY_XTT = @"C:\Program Files (x86)\Qualcomm\QDART\XTT\SubSysVFS\QSEQ_NSVFS_AllTechnologies_AllBands_V2.0_mitavik_demo.xtt";

        /// <summary>
        /// The element name comes from the field name, so renaming this field changes the XML
        /// element that existing settings files are matched against. Its default is "DLL" and the
        /// inline note gives "COM" as the other value.
        /// </summary>
        [XmlElement]
        public string intrerface = "DLL"; //COM / DLL

        /// <summary>
        /// Cal XTT RF Cal DLL Path. If filled in, this is used over common setting
        /// </summary>
        [XmlElement]
        public string RFCal_Server_DLL_Path = @"C:\Program Files (x86)\Qualcomm\QDART\bin\SubSysRFCalibration_Server.dll";

        /// <summary>
        /// Verify XTT RF Verify DLL Path. If filled in, this is used over common setting
        /// </summary>
        [XmlElement]
        public string RFVerify_Server_DLL_Path = @"C:\Program Files (x86)\Qualcomm\QDART\bin\QSEQ_Core_Server.dll";

        /// <summary>
        /// Number of Devices under test to be enabled for test.
        /// </summary>
        [XmlElement]
        public int Number_DUTs = 2;

        /// <summary>
        /// User Device_1 Iteration setting.
        /// </summary>
        [XmlElement]
        public string DUT1_Iteration = "1";

        /// <summary>
        /// User Device_2 Iteration setting.
        /// </summary>
        [XmlElement]
        public string DUT2_Iteration = "2";

        /// <summary>
        /// Device_1 COM Port setting.
        /// </summary>
        [XmlElement]
        public string DUT1_COM_Port = "15";

        /// <summary>
        /// Device_2 COM Port setting.
        /// </summary>
        [XmlElement]
        public string DUT2_COM_Port = "6";

        /// <summary>
        /// Device_3 COM Port setting.
        /// </summary>
        [XmlElement]
        public string DUT3_COM_Port = "39";

        /// <summary>
        /// Device_4 COM Port setting.
        /// </summary>
        [XmlElement]
        public string DUT4_COM_Port = "40";

        /// <summary>
        /// Folder holding the database files. The multiplex manager configuration file below
        /// defaults to a path inside this folder, but the two settings are stored separately, so
        /// changing one does not move the other.
        /// </summary>
        [XmlElement]
        public string DATABASES_FOLDER = @"C:\Program Files (x86)\Qualcomm\QDART\Databases";
        
        /// <summary>
        /// Multiplex Manager Configuration file.
        /// </summary>
        [XmlElement]
        public string MULTIPLEX_MANAGER_CONFIG_FILE = @"C:\Program Files (x86)\Qualcomm\QDART\Databases\MultiplexManagerConfigFile.xml";
        
        /// <summary>
        /// XTT Time out setting.
        /// </summary>
        [XmlElement]
        public string XTT_TIMEOUT = "100";

        /// <summary>
        /// XTT Time out offset setting.
        /// </summary>
        [XmlElement]
        public string XTT_TIMEOUT_OFFSET = "5";

        /// <summary>
        /// User simulation mode setting.
        /// </summary>
        [XmlElement]
        public string SimulationMode = "FALSE";

        /// <summary>
        /// QSPR path setting.
        /// </summary>
        [XmlElement]
        public string QSPR_Path = @"C:\program files (x86)\Qualcomm\QDART\bin\QSPR.exe";

        /// <summary>
        /// Notepad Path Setting. 
        /// </summary>
        [XmlElement]
        public string Notepad_Path = @"Notepad.exe"; 

        /// <summary>
        /// To check whether to use same testplan for all DUTs or not.
        /// </summary>
        [XmlElement]
        public string UseSameTestPlanForMUTs = "TRUE";

        /// <summary>
        /// Device_1 Cal or full XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT1_XTT = "";

        /// Device_1 Cal XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT1_RFCAL_XTT = "";

        /// Device_1 Verify XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT1_RFVERIFY_XTT = "";

        /// <summary>
        /// Device_2 Cal or full XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT2_XTT = "";

        /// Device_2 Cal XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT2_RFCAL_XTT = "";

        /// Device_2 Verify XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT2_RFVERIFY_XTT = "";

        /// <summary>
        /// Device_3 Cal or full XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT3_XTT = "";

        /// Device_3 Cal XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT3_RFCAL_XTT = "";

        /// Device_3 Verify XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT3_RFVERIFY_XTT = "";

        /// <summary>
        /// Device_4 Cal or full XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT4_XTT = "";

        /// Device_4 Cal XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT4_RFCAL_XTT = "";

        /// Device_4 Verify XTT XTT file path.
        /// </summary>
        [XmlElement]
        public string DUT4_RFVERIFY_XTT = "";

        /// <summary>
        /// Web Idle URL.
        /// </summary>
        [XmlElement]
        public string Web_IDLE_URL = @"https://portal.example/dashboard/public/landing";

        /// <summary>
        /// Tool power supply voltage setting.
        /// </summary>
        [XmlElement]
        public string PowerSupplyVoltageV = "3.7";

        /// <summary>
        /// Tool power supply current limit setting.
        /// </summary>
        [XmlElement]
        public string PowerSupplyCurrentLimit = "4.5";

        /// <summary>
        /// Whether to display combined sequence html output after every test.
        /// </summary>
        [XmlElement]
        public string DisplayHTML = "FALSE";

    }
}
