/*
 * Builds a bare toolset window from the command line, loads it with a module, an optional campaign
 * and named creature blueprints, then adds the plug-in's menu and runs the window. The window is
 * constructed first because its constructor sets NWN2ToolsetMainForm.App, which the plug-in's
 * settings and script lookups read.
 */
using System;
using System.Windows.Forms;
using NWN2Toolset;
using NWN2Toolset.NWN2.Data;
using NWN2Toolset.NWN2.Data.Blueprints;
using NWN2Toolset.NWN2.Data.Campaign;
using OEIShared.IO;
using OEIShared.Utils;

namespace ToolsetHost
{
    /// <summary>
    /// Does the toolset's part: ToolsetHost MODULE_FOLDER [--campaign FOLDER] [NAME[:ONDEATH] ...]
    /// opens the module, lists the creature blueprints, creates the plug-in and shows its menu.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            NWN2ToolsetMainForm myToolset = new NWN2ToolsetMainForm();
            myToolset.Module = new NWN2GameModule(args[0]);
            // Arguments after the module folder are read in order, and "--campaign" consumes the
            // following argument as its folder through ++i.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--campaign")
                {
                    NWN2CampaignManager.Instance.ActiveCampaign = new NWN2Campaign();
                    NWN2CampaignManager.Instance.ActiveCampaign.Repository = new DirectoryResourceRepository(args[++i]);
                    continue;
                }
                // For example, "Goblin:nw_c2_default7" gives the name "Goblin" and the OnDeath
                // script nw_c2_default7; any part after a second colon is ignored.
                string[] aParts = args[i].Split(':');
                NWN2CreatureBlueprint myCreature = new NWN2CreatureBlueprint();
                myCreature.LocalizedName.SetString(aParts[0], BWLanguages.CurrentLanguage, BWLanguages.Gender.Male);
                if (aParts.Length > 1)
                {
                    // The script is looked up only in the module folder, so OnDeath stays null
                    // when that folder has no such .nss file.
                    myCreature.OnDeath = myToolset.Module.Repository.FindResource(new OEIResRef(aParts[1]), BWResourceTypes.GetResourceType("nss"));
                }
                myToolset.BlueprintView.Items.Add(myCreature);
            }
            myToolset.PluginsMenu.DropDownItems.Add(new Legends_Info_Plugin.Plugin().PluginMenuItem);
            Application.Run(myToolset);
        }
    }
}
