/*
 * Checks the plug-in menu's title, its two items in order, and that clicking Configuration opens a
 * window whose message or title reads Configuration.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Legends_Info_Plugin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void MenuHoldsBothDialogsAndOpensConfiguration()
        {
            // Opens a fresh temporary module without leg_master.ini before the plug-in is built.
            Toolset.OpenModule(null);
            ToolStripMenuItem oMenu = new Plugin().PluginMenuItem;

            Assert.Equal("Legends Info", oMenu.Text);
            Assert.Equal(new[] { "Configuration", "Creature" }, oMenu.DropDownItems.Cast<ToolStripItem>().Select(oItem => oItem.Text));
            Assert.Equal("Configuration", Toolset.Answer(delegate { oMenu.DropDownItems[0].PerformClick(); }));
        }
    }
}
