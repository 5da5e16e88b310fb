using System.Collections.Generic;
using System.IO;
using NWN2Toolset;

namespace leg_common
{
    /// <summary>
    /// Reads a settings file of KEY=VALUE lines: &lt;name&gt;.ini in the module folder, else
    /// &lt;name&gt;_&lt;module tag&gt;.ini in the working directory. No file gives no values.
    /// </summary>
    public class ConfigFile
    {
        private Dictionary<string, string> dValues = new Dictionary<string, string>();

        public ConfigFile(string sName)
        {
            string sFile = Path.Combine(NWN2ToolsetMainForm.App.Module.Repository.DirectoryName, sName + ".ini");
            if (!File.Exists(sFile))
            {
                sFile = sName + "_" + ModuleInfo.GetModuleTag() + ".ini";
            }
            if (File.Exists(sFile))
            {
                foreach (string sLine in File.ReadAllLines(sFile))
                {
                    int iEquals = sLine.IndexOf('=');
                    if (iEquals > 0)
                    {
                        this.dValues[sLine.Substring(0, iEquals).Trim()] = sLine.Substring(iEquals + 1).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// The key's value, or null when the file has none.
        /// </summary>
        public string Get(string sKey)
        {
            string sValue;
            return this.dValues.TryGetValue(sKey, out sValue) ? sValue : null;
        }
    }
}
