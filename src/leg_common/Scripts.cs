using System.IO;
using NWN2Toolset;
using NWN2Toolset.NWN2.Data;
using NWN2Toolset.NWN2.Data.Campaign;
using NWN2Toolset.NWN2.Data.TypedResources.NWScript;
using OEIShared.IO;
using OEIShared.Utils;

namespace leg_common
{
    /// <summary>
    /// Scripts of the open module and of the active campaign.
    /// </summary>
    public static class Scripts
    {
        /// <summary>
        /// The script's resource in the module, else in the active campaign, else null.
        /// </summary>
        public static IResourceEntry GetScriptResource(string sName)
        {
            OEIResRef oResRef = new OEIResRef(sName);
            ushort iType = BWResourceTypes.GetResourceType("nss");
            IResourceEntry oEntry = NWN2ToolsetMainForm.App.Module.Repository.FindResource(oResRef, iType);
            NWN2Campaign myCampaign = NWN2CampaignManager.Instance.ActiveCampaign;
            if (oEntry == null && myCampaign != null)
            {
                oEntry = myCampaign.Repository.FindResource(oResRef, iType);
            }
            return oEntry;
        }

        /// <summary>
        /// The script of that resource, or null when there is no such resource.
        /// </summary>
        public static NWN2GameScript GetGameScript(string sName)
        {
            IResourceEntry oEntry = GetScriptResource(sName);
            return (oEntry == null) ? null : new NWN2GameScript(oEntry);
        }

        /// <summary>
        /// True when the module's or the active campaign's script palette holds the script.
        /// </summary>
        public static bool ScriptExistsInPallete(string sName)
        {
            NWN2Campaign myCampaign = NWN2CampaignManager.Instance.ActiveCampaign;
            System.Predicate<NWN2GameScript> oNamed = delegate(NWN2GameScript oScript) { return oScript.Name == sName; };
            return NWN2ToolsetMainForm.App.Module.Scripts.Exists(oNamed) || (myCampaign != null && myCampaign.Scripts.Exists(oNamed));
        }

        /// <summary>
        /// Writes lg_&lt;kind&gt;_&lt;original&gt;.nss into the module folder: it runs the original
        /// script, then sLegendsScript. The new script goes into the module's palette once.
        /// </summary>
        public static string CreateLegendsScript(IResourceEntry oOriginal, string sLegendsScript, string sKind)
        {
            string sName = "lg_" + sKind + "_" + oOriginal;
            NWN2GameModule mod = NWN2ToolsetMainForm.App.Module;
            IResourceEntry oEntry = mod.Repository.CreateResource(new OEIResRef(sName), BWResourceTypes.GetResourceType("nss"));
            File.WriteAllLines(Path.Combine(mod.Repository.DirectoryName, sName + ".nss"), new string[]
            {
                "// Made by the Legends plugin: runs " + oOriginal + ", then " + sLegendsScript + ".",
                "void main()",
                "{",
                "    ExecuteScript(\"" + oOriginal + "\", OBJECT_SELF);",
                "    ExecuteScript(\"" + sLegendsScript + "\", OBJECT_SELF);",
                "}"
            });
            if (!ScriptExistsInPallete(sName))
            {
                mod.Scripts.Add(new NWN2GameScript(oEntry));
            }
            return sName;
        }
    }
}
