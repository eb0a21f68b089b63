using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace EvdaTra
{
    /// <summary>
    /// Station program: EvdaTra.exe [SETTINGS.xml]. Reads the CysaZa settings (by default
    /// CysaZa_Integration_Setting.xml beside the program), sets up one MITAVIKIntegration per DUT
    /// with the native test manager and shows the station window. Relative paths in the settings
    /// are taken from the settings file's folder.
    /// </summary>
    public static class Program
    {
        public const string DEFAULT_SETTINGS_FILE = "CysaZa_Integration_Setting.xml";
        /// <summary>
        /// The settings file holds per-DUT fields for this many DUTs.
        /// </summary>
        private const int MAX_DUTS = 4;

        [STAThread]
        public static void Main(string[] args)
        {
            string settingsFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DEFAULT_SETTINGS_FILE);
            CysaZa_Integration_Setting settings;
            try
            {
                settings = ReadSettings(settingsFile);
            }
            catch (Exception e)
            {
                MessageBox.Show("Cannot read the settings file " + settingsFile + ": " + e.Message, "EvdaTra");
                return;
            }

            Application.EnableVisualStyles();
            MITAVIKIntegration[] duts = new MITAVIKIntegration[Math.Min(Math.Max(settings.Number_DUTs, 1), MAX_DUTS)];
            for (int i = 0; i < duts.Length; i++)
                duts[i] = new MITAVIKIntegration();
            MainForm form = new MainForm(duts);
            string folder = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
            for (int i = 0; i < duts.Length; i++)
                SetUp(duts[i], i + 1, settings, folder, form);
            Application.Run(form);
        }

        public static CysaZa_Integration_Setting ReadSettings(string settingsFile)
        {
            using (StreamReader reader = new StreamReader(settingsFile))
            {
                return (CysaZa_Integration_Setting)new XmlSerializer(typeof(CysaZa_Integration_Setting)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Configures the integration of DUT number dut (from 1) from the settings, initialises
        /// the native test manager for it and registers its callback.
        /// </summary>
        public static void SetUp(MITAVIKIntegration integration, int dut, CysaZa_Integration_Setting settings, string folder, MainForm ui)
        {
            bool samePlan = settings.UseSameTestPlan();
            integration.ui = ui;
            integration.m_DUT_Index = dut;
            integration.SimulationMode = settings.IsSimulationMode();
            integration.XTT = FullPath(folder, samePlan ? settings.XTT : DutSetting(settings, dut, "XTT"));
            integration.RFCAL_XTT = samePlan ? settings.RFCAL_XTT : DutSetting(settings, dut, "RFCAL_XTT");
            integration.RFVERIFY_XTT = samePlan ? settings.RFVERIFY_XTT : DutSetting(settings, dut, "RFVERIFY_XTT");
            integration.COM_Port = DutSetting(settings, dut, "COM_Port");
            integration.Multiplex_Manager_Config_File = FullPath(folder, settings.MULTIPLEX_MANAGER_CONFIG_FILE);
            integration.DataBasePath = FullPath(folder, settings.DATABASES_FOLDER);
            integration.XTT_TIMEOUT = settings.XTT_TIMEOUT;
            integration.XTT_TIMEOUT_OFFSET = settings.XTT_TIMEOUT_OFFSET;
            integration.Voltage = settings.PowerSupplyVoltageV;
            integration.CurrentLimit = settings.PowerSupplyCurrentLimit;
            integration.Initialize(FullPath(folder, settings.RFCal_Server_DLL_Path), FullPath(folder, settings.RFVerify_Server_DLL_Path));
            integration.RegisterCallBack();
        }

        /// <summary>
        /// The settings field DUT{dut}_{name}, e.g. DUT2_COM_Port.
        /// </summary>
        private static string DutSetting(CysaZa_Integration_Setting settings, int dut, string name)
        {
            return (string)typeof(CysaZa_Integration_Setting).GetField("DUT" + dut + "_" + name).GetValue(settings);
        }

        private static string FullPath(string folder, string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path) || path.IndexOf(':') >= 0)
                return path;
            return Path.GetFullPath(Path.Combine(folder, path));
        }
    }
}
