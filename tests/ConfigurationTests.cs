/*
 * Drives the Configuration dialog as a shown form: the tests fill its text boxes, press its
 * buttons, and then check the settings file, the constants script, the script palettes and the
 * MySQL tables it leaves behind. Each test first opens a fresh module with Toolset.OpenModule and
 * uses the returned folder path. The text that Press returns is expected to be null on success and
 * to hold the message otherwise. Tests that touch tables need a local leg_test database that the
 * Query connection can reach.
 */
using System;
using System.IO;
using MySql.Data.MySqlClient;
using NWN2Toolset;
using NWN2Toolset.NWN2.Data.Campaign;
using OEIShared.IO;
using System.Windows.Forms;
using Xunit;

namespace Legends_Info_Plugin.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// This is "t" plus eight hex digits of a new GUID, such as "t3f9a0c1d". xUnit creates a
        /// new instance for each test, so each test gets its own table names.
        /// </summary>
        private string sPrefix = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Show is used instead of ShowDialog so the test is not blocked and can reach the
        /// controls.
        /// </summary>
        private static Configuration Open()
        {
            Configuration myDialog = new Configuration();
            myDialog.Show();
            return myDialog;
        }

        /// <summary>
        /// The values are set after Show, so they replace whatever the dialog loaded from the
        /// settings when it opened.
        /// </summary>
        private static Configuration OpenWith(string sCrierCount, string sPrefix)
        {
            Configuration myDialog = Open();
            Toolset.Find<MaskedTextBox>(myDialog, "textboxCrierCount").Text = sCrierCount;
            Toolset.Find<TextBox>(myDialog, "textboxTablePrefix").Text = sPrefix;
            return myDialog;
        }

        /// <summary>
        /// Each query opens and disposes its own connection, and ExecuteScalar returns the first
        /// column of the first row.
        /// </summary>
        private static object Query(string sQuery)
        {
            using (MySqlConnection myConn = new MySqlConnection("Server=localhost;User ID=leg_test;Password=leg_test;Database=leg_test"))
            {
                myConn.Open();
                return new MySqlCommand(sQuery, myConn).ExecuteScalar();
            }
        }

        /// <summary>
        /// The result runs from 0 to 2, and count(*) comes back from MySQL as a long.
        /// </summary>
        private static long Tables(string sPrefix)
        {
            return (long)Query("SELECT count(*) FROM information_schema.tables WHERE table_schema = 'leg_test' AND table_name IN ('" + sPrefix + "_criers', '" + sPrefix + "_unqiuetrigs')");
        }

        /// <summary>
        /// With no settings file, the dialog shows 3 and leg_info, and Cancel leaves no
        /// leg_info.ini.
        /// </summary>
        [Fact]
        public void OpenShowsDefaultsThenTheSavedSettingsAndCancelWritesNothing()
        {
            string sModule = Toolset.OpenModule(null);
            Configuration myDialog = Open();
            Assert.Equal("3", Toolset.Find<MaskedTextBox>(myDialog, "textboxCrierCount").Text);
            Assert.Equal("leg_info", Toolset.Find<TextBox>(myDialog, "textboxTablePrefix").Text);
            Toolset.Press(myDialog, "buttonConfigurationCancel");
            Assert.False(File.Exists(Path.Combine(sModule, "leg_info.ini")));

            // This is ConfigFile's fallback in the working directory: for a module folder named
            // m1, the file is leg_info_m1.ini.
            string sTagFile = "leg_info_" + Path.GetFileName(sModule) + ".ini";
            File.WriteAllText(sTagFile, "CRIERCOUNT=7\nDBINFOTPREFIX=fromtag\n");
            myDialog = Open();
            // The file is removed right after opening, because the dialog has already read it and
            // later tests must not see it.
            File.Delete(sTagFile);
            Assert.Equal("7", Toolset.Find<MaskedTextBox>(myDialog, "textboxCrierCount").Text);
            Assert.Equal("fromtag", Toolset.Find<TextBox>(myDialog, "textboxTablePrefix").Text);
            myDialog.Close();

            // A leg_info.ini in the module folder comes before the tag-named file, as ConfigFile
            // checks it first.
            File.WriteAllText(Path.Combine(sModule, "leg_info.ini"), "VERSION=1.0\nDBINFOTPREFIX=saved\nCRIERCOUNT=12\n");
            myDialog = Open();
            Assert.Equal("12", Toolset.Find<MaskedTextBox>(myDialog, "textboxCrierCount").Text);
            Assert.Equal("saved", Toolset.Find<TextBox>(myDialog, "textboxTablePrefix").Text);
            myDialog.Close();
        }

        [Fact]
        public void FinishWritesBothFilesCreatesTablesAndRegistersTheScriptOnce()
        {
            string sModule = Toolset.OpenModule(Toolset.DatabaseSettings);
            Assert.Null(Toolset.Press(OpenWith("5", this.sPrefix), "buttonConfigurationFinish"));

            // The lines are written in the order VERSION, DBINFOTPREFIX, CRIERCOUNT, and VERSION
            // is the assembly's Major.Minor.
            Assert.Equal(new[] { "VERSION=" + PluginInfo.GetPluginVersionMajMin(), "DBINFOTPREFIX=" + this.sPrefix, "CRIERCOUNT=5" }, File.ReadAllLines(Path.Combine(sModule, "leg_info.ini")));
            string sConstants = File.ReadAllText(Path.Combine(sModule, "leg_info_constants.nss"));
            Assert.Contains("const string INFOPREFIX = \"" + this.sPrefix + "\";", sConstants);
            Assert.Contains("const int CRIERCOUNT = 5;", sConstants);
            Assert.Equal(2L, Tables(this.sPrefix));

            // An empty crier count rejects Finish, and the files from the earlier Finish are left
            // unchanged.
            Configuration myDialog = OpenWith("", this.sPrefix);
            Assert.Equal("You must enter a Crier Count first.", Toolset.Press(myDialog, "buttonConfigurationFinish"));
            myDialog.Close();
            Assert.Contains("CRIERCOUNT=5", File.ReadAllLines(Path.Combine(sModule, "leg_info.ini")));
            Assert.Contains("const int CRIERCOUNT = 5;", File.ReadAllText(Path.Combine(sModule, "leg_info_constants.nss")));

            Assert.Null(Toolset.Press(OpenWith("5", this.sPrefix), "buttonConfigurationFinish"));
            // A second successful Finish must not add leg_info_constants to the module palette
            // again.
            Assert.Single(NWN2ToolsetMainForm.App.Module.Scripts, oScript => oScript.Name == "leg_info_constants");
        }

        [Fact]
        public void FinishWithAChangedPrefixRenamesTheTablesAndKeepsTheirRows()
        {
            Toolset.OpenModule(Toolset.DatabaseSettings);
            Toolset.Press(OpenWith("3", this.sPrefix), "buttonConfigurationFinish");
            // The row goes into the old table so the test can check that it is kept after the
            // rename.
            Query("INSERT INTO `" + this.sPrefix + "_criers` VALUES ('crier_1')");

            Assert.Null(Toolset.Press(OpenWith("3", this.sPrefix + "b"), "buttonConfigurationFinish"));

            Assert.Equal(0L, Tables(this.sPrefix));
            Assert.Equal(2L, Tables(this.sPrefix + "b"));
            Assert.Equal("crier_1", Query("SELECT crierposttag FROM `" + this.sPrefix + "b_criers`"));
        }

        [Fact]
        public void FinishWithoutADatabaseSaysSoAndStillWritesIntoTheCampaign()
        {
            // The settings text given here sets CAMPAIGNLEVEL but no server, so Finish finds no
            // database.
            string sModule = Toolset.OpenModule("CAMPAIGNLEVEL=TRUE\n");
            string sCampaign = Directory.CreateDirectory(sModule + "_campaign").FullName;
            NWN2CampaignManager.Instance.ActiveCampaign = new NWN2Campaign();
            NWN2CampaignManager.Instance.ActiveCampaign.Repository = new DirectoryResourceRepository(sCampaign);

            // Even without a database, leg_info.ini still goes to the module folder, while the
            // constants script goes only to the campaign folder and the campaign palette.
            Assert.StartsWith("NOTE: A database has not been configured", Toolset.Press(OpenWith("3", this.sPrefix), "buttonConfigurationFinish"));

            Assert.True(File.Exists(Path.Combine(sModule, "leg_info.ini")));
            Assert.True(File.Exists(Path.Combine(sCampaign, "leg_info_constants.nss")));
            Assert.False(File.Exists(Path.Combine(sModule, "leg_info_constants.nss")));
            Assert.Single(NWN2CampaignManager.Instance.ActiveCampaign.Scripts, oScript => oScript.Name == "leg_info_constants");
            Assert.Empty(NWN2ToolsetMainForm.App.Module.Scripts);
        }
    }
}
