/*
 * Drives the Creature dialog on a blueprint selected in the toolset's blueprint list, and checks
 * the local variables, name and OnDeath script that it reads and writes. The variables are set up
 * and read back through BlueprintVars, which matches them by name and type.
 */
using System.IO;
using System.Windows.Forms;
using NWN2Toolset;
using NWN2Toolset.NWN2.Data.Blueprints;
using OEIShared.Utils;
using leg_common;
using Xunit;

namespace Legends_Info_Plugin.Tests
{
    public class CreatureTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test opens its own module, and this
        /// field is that module's folder.
        /// </summary>
        private string sModule = Toolset.OpenModule(null);

        private NWN2CreatureBlueprint Select(string sOnDeath)
        {
            NWN2CreatureBlueprint myCreature = new NWN2CreatureBlueprint();
            // The quotes around the name are stored here, yet the dialog is expected to show it as
            // Goblin without them.
            myCreature.LocalizedName.SetString("\"Goblin\"", BWLanguages.CurrentLanguage, BWLanguages.Gender.Male);
            if (sOnDeath != null)
            {
                // GetScriptResource searches the module and then the active campaign, and gives
                // null when neither has the .nss file.
                myCreature.OnDeath = Scripts.GetScriptResource(sOnDeath);
            }
            NWN2ToolsetMainForm.App.BlueprintView.Items.Add(myCreature);
            // The list is new for each test, so the blueprint is at index 0, and selecting it
            // makes it the view's Selection.
            NWN2ToolsetMainForm.App.BlueprintView.SetSelected(0, true);
            return myCreature;
        }

        private Creature Open()
        {
            Creature myDialog = new Creature();
            myDialog.Show();
            return myDialog;
        }

        private static string Variable(NWN2CreatureBlueprint myCreature, string sName, string sType)
        {
            // The lookup ignores "NPC" and matches only the name and the type, and it gives ""
            // when the variable is absent.
            return BlueprintVars.GetBluePrintVariable(myCreature, sName, sType, "NPC");
        }

        [Fact]
        public void OpenWithoutCreatureSaysSoAndCloses()
        {
            Creature myDialog = new Creature();
            // With nothing selected, showing the dialog produces this text and the dialog disposes
            // itself.
            Assert.Equal("You must select a Creature Blueprint first.", Toolset.Answer(delegate { myDialog.Show(); }));
            Assert.True(myDialog.IsDisposed);
        }

        [Fact]
        public void OpenShowsAndFinishStoresTheCreature()
        {
            NWN2CreatureBlueprint myCreature = this.Select(null);
            BlueprintVars.UpdateBluePrintVariable(myCreature, "LEG_INFO_Text", "String", "It falls.", "NPC");
            BlueprintVars.UpdateBluePrintVariable(myCreature, "LEG_INFO_NoChatBox", "Integer", "1", "NPC");
            Creature myDialog = this.Open();

            Assert.Equal("Goblin", Toolset.Find<TextBox>(myDialog, "textBoxName").Text);
            Assert.Equal("It falls.", Toolset.Find<TextBox>(myDialog, "textBoxText").Text);
            Assert.True(Toolset.Find<CheckBox>(myDialog, "checkBoxNoChatChannel").Checked);
            Assert.False(Toolset.Find<CheckBox>(myDialog, "checkBoxShoutMessage").Checked);

            Toolset.Find<TextBox>(myDialog, "textBoxName").Text = "Goblin Chief";
            // Clearing the text box is expected to keep the stored LEG_INFO_Text rather than blank
            // it.
            Toolset.Find<TextBox>(myDialog, "textBoxText").Text = "";
            Toolset.Find<CheckBox>(myDialog, "checkBoxPartyInfo").Checked = true;
            Assert.Null(Toolset.Press(myDialog, "buttonCreatureFinish"));

            // The ID is leg_info_id_ followed by exactly seven letters or digits.
            Assert.Matches("^leg_info_id_[A-Za-z0-9]{7}$", Variable(myCreature, "LEG_INFO_ID", "String"));
            Assert.Equal("It falls.", Variable(myCreature, "LEG_INFO_Text", "String"));
            // ShoutChat was unset before opening, and Finish adds it as 0 from the unchecked box.
            Assert.Equal("0", Variable(myCreature, "LEG_INFO_ShoutChat", "Integer"));
            Assert.Equal("1", Variable(myCreature, "LEG_INFO_NoChatBox", "Integer"));
            Assert.Equal("1", Variable(myCreature, "LEG_INFO_PartyInfo", "Integer"));
            Assert.Equal("Goblin Chief", myCreature.LocalizedName.ToString());
            // A creature with no OnDeath script gets leg_all_masterdeath directly, without a
            // wrapper script.
            Assert.Equal("leg_all_masterdeath", myCreature.OnDeath.ToString());
            Assert.True(myDialog.IsDisposed);
        }

        [Fact]
        public void FinishHooksAnotherScriptAndLeavesAHookedOne()
        {
            NWN2CreatureBlueprint myCreature = this.Select("nw_c2_default7");
            Toolset.Press(this.Open(), "buttonCreatureFinish");

            // Another OnDeath script is replaced by the wrapper lg_dth_<original> that
            // CreateLegendsScript writes, which runs the original script and then
            // leg_all_masterdeath.
            Assert.Equal("lg_dth_nw_c2_default7", myCreature.OnDeath.ToString());
            string sScript = File.ReadAllText(Path.Combine(this.sModule, "lg_dth_nw_c2_default7.nss"));
            Assert.Matches("ExecuteScript\\(\"nw_c2_default7\", OBJECT_SELF\\);\\s*ExecuteScript\\(\"leg_all_masterdeath\", OBJECT_SELF\\);", sScript);
            Assert.True(Scripts.ScriptExistsInPallete("lg_dth_nw_c2_default7"));

            // A second Finish keeps the existing wrapper instead of wrapping it again.
            Toolset.Press(this.Open(), "buttonCreatureFinish");
            Assert.Equal("lg_dth_nw_c2_default7", myCreature.OnDeath.ToString());
            // Only the wrapper was added, and it was added once, so the module palette holds
            // exactly one script.
            Assert.Single(NWN2ToolsetMainForm.App.Module.Scripts);
        }

        [Fact]
        public void UpdateScriptsReportsNewScriptsThenNone()
        {
            NWN2CreatureBlueprint myCreature = this.Select("nw_c2_default7");
            Creature myDialog = this.Open();

            // The first press hooks the creature and reports it; the second press finds nothing
            // left to hook.
            Assert.StartsWith("Script update complete.", Toolset.Press(myDialog, "buttonUpdateScripts"));
            Assert.Equal("lg_dth_nw_c2_default7", myCreature.OnDeath.ToString());
            Assert.Equal("Updates complete.", Toolset.Press(myDialog, "buttonUpdateScripts"));
            myDialog.Close();
        }
    }
}
