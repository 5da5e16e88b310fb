using System;
using System.Windows.Forms;
using NWN2Toolset.Plugins;

namespace Legends_Info_Plugin
{
    /// <summary>
    /// The class the toolset creates: its "Legends Info" menu opens the two dialogs.
    /// </summary>
    public class Plugin : INWN2Plugin
    {
        private ToolStripMenuItem menuLegendsInfo = new ToolStripMenuItem("Legends Info");

        public Plugin()
        {
            this.menuLegendsInfo.DropDownItems.Add("Configuration", null, delegate(object sender, EventArgs e) { new Configuration().ShowDialog(); });
            this.menuLegendsInfo.DropDownItems.Add("Creature", null, delegate(object sender, EventArgs e) { new Creature().ShowDialog(); });
        }

        public ToolStripMenuItem PluginMenuItem
        {
            get { return this.menuLegendsInfo; }
        }
    }
}
