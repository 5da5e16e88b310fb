// Stand-in for the toolset program that hosts the plug-in: its main window, module, campaign,
// scripts, creature blueprints and plug-in contract, with only the members that the plug-in and
// the example host call.
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NWN2Toolset.NWN2.Data;
using NWN2Toolset.NWN2.Views;
using OEIShared.IO;
using OEIShared.Utils;

namespace NWN2Toolset
{
    /// <summary>
    /// The main window: a Plugins menu, where the plug-ins' menus go, over the blueprint list.
    /// </summary>
    public class NWN2ToolsetMainForm : Form
    {
        public static NWN2ToolsetMainForm App;

        public NWN2GameModule Module;
        public NWN2BlueprintView BlueprintView = new NWN2BlueprintView();
        public ToolStripMenuItem PluginsMenu = new ToolStripMenuItem("&Plugins");

        public NWN2ToolsetMainForm()
        {
            MenuStrip oMenu = new MenuStrip();
            oMenu.Items.Add(this.PluginsMenu);
            this.BlueprintView.Dock = DockStyle.Fill;
            this.BlueprintView.SelectionMode = SelectionMode.MultiExtended;
            this.Controls.Add(this.BlueprintView);
            this.Controls.Add(oMenu);
            this.MainMenuStrip = oMenu;
            this.Text = "Toolset";
            App = this;
        }
    }
}

namespace NWN2Toolset.Plugins
{
    /// <summary>
    /// What the toolset asks of a plug-in that it has created: the menu it puts up.
    /// </summary>
    public interface INWN2Plugin
    {
        ToolStripMenuItem PluginMenuItem { get; }
    }
}

namespace NWN2Toolset.NWN2.Views
{
    /// <summary>
    /// The blueprint list. Its selected items are the selection.
    /// </summary>
    public class NWN2BlueprintView : ListBox
    {
        public ListBox.SelectedObjectCollection Selection
        {
            get { return this.SelectedItems; }
        }
    }
}

namespace NWN2Toolset.NWN2.Data
{
    using NWN2Toolset.NWN2.Data.TypedResources.NWScript;

    /// <summary>
    /// A module is a folder. Its tag is the folder's name.
    /// </summary>
    public class NWN2GameModule
    {
        public DirectoryResourceRepository Repository;
        public List<NWN2GameScript> Scripts = new List<NWN2GameScript>();
        public string Tag;

        public NWN2GameModule(string sDirectoryName)
        {
            this.Repository = new DirectoryResourceRepository(sDirectoryName);
            this.Tag = Path.GetFileName(Path.GetFullPath(sDirectoryName).TrimEnd(Path.DirectorySeparatorChar));
        }
    }
}

namespace NWN2Toolset.NWN2.Data.Campaign
{
    using NWN2Toolset.NWN2.Data.TypedResources.NWScript;

    public class NWN2Campaign
    {
        public DirectoryResourceRepository Repository;
        public List<NWN2GameScript> Scripts = new List<NWN2GameScript>();
    }

    public class NWN2CampaignManager
    {
        public static NWN2CampaignManager Instance = new NWN2CampaignManager();

        public NWN2Campaign ActiveCampaign;
    }
}

namespace NWN2Toolset.NWN2.Data.TypedResources.NWScript
{
    /// <summary>
    /// A script of the script palette, named as its resource.
    /// </summary>
    public class NWN2GameScript
    {
        public string Name;

        public NWN2GameScript(IResourceEntry oResource)
        {
            this.Name = oResource.ToString();
        }
    }
}

namespace NWN2Toolset.NWN2.Data.Blueprints
{
    public class NWN2ScriptVariable
    {
        public string Name;
        public string VariableType;
        public string Value;
    }

    /// <summary>
    /// A creature blueprint. The blueprint list shows its name.
    /// </summary>
    public class NWN2CreatureBlueprint
    {
        public OEIExoLocString LocalizedName = new OEIExoLocString();
        public IResourceEntry OnDeath;
        public List<NWN2ScriptVariable> Variables = new List<NWN2ScriptVariable>();

        public override string ToString()
        {
            return this.LocalizedName.ToString();
        }
    }
}
