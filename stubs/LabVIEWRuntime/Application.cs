// STAND-IN for the LabVIEW runtime (an outside host), not the project's own code.
// It offers only the calls that RALNOZA.QTMLabViewKernel makes: open a VI, set its controls, run it,
// read its indicators, quit. A "VI" here is a text file of lines "NAME=VALUE": running it sets
// indicator NAME to VALUE, where each "{CONTROL}" in VALUE is replaced by that control's value.
// Example:   Echo={A}
//            Result=True
using System;
using System.Collections;
using System.IO;

namespace LabVIEW
{
    public class Application
    {
        ArrayList openVIs = new ArrayList();

        /// <summary>Opens the VI file; a missing file throws FileNotFoundException.</summary>
        public VirtualInstrument GetVIReference(string viPath)
        {
            if (!File.Exists(viPath))
                throw new FileNotFoundException("VI not found: " + viPath, viPath);
            VirtualInstrument vi = new VirtualInstrument(viPath);
            openVIs.Add(vi);
            return vi;
        }

        /// <summary>Closes every VI reference this runtime handed out.</summary>
        public void Quit()
        {
            foreach (VirtualInstrument vi in openVIs)
                vi.Close();
            openVIs.Clear();
        }
    }

    public class VirtualInstrument
    {
        readonly string path;
        readonly Hashtable values = new Hashtable();
        bool closed;

        internal VirtualInstrument(string path)
        {
            this.path = path;
        }

        public void SetControlValue(string name, object value)
        {
            values[name] = value;
        }

        /// <summary>An unknown control or indicator throws, as the runtime reports an error.</summary>
        public object GetControlValue(string name)
        {
            if (!values.ContainsKey(name))
                throw new ArgumentException("No control or indicator named " + name);
            return values[name];
        }

        /// <summary>Runs the VI to its end before returning.</summary>
        public void Run()
        {
            if (closed)
                throw new InvalidOperationException("The VI reference is closed");
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    continue;
                string value = line.Substring(eq + 1).Trim();
                foreach (DictionaryEntry control in new Hashtable(values))
                    value = value.Replace("{" + control.Key + "}", Convert.ToString(control.Value));
                values[line.Substring(0, eq).Trim()] = value;
            }
        }

        internal void Close()
        {
            closed = true;
        }
    }
}
