/*
 * Shows a small settings dialog for the info plugin and, on Finish, saves a crier count and a
 * table prefix. It writes them to leg_info.ini in the module folder and to a generated NWScript
 * constants file in the module or campaign folder. It then creates or renames the two MySQL tables
 * named from the prefix and adds the constants script to the palette if it is missing. On load it
 * shows the stored InfoConfig values when a settings file is found, and fixed defaults otherwise.
 * Whether the script goes to the campaign or the module depends on the master configuration's
 * CampaignLevel flag.
 */
using NWN2Toolset;
using NWN2Toolset.NWN2.Data;
using NWN2Toolset.NWN2.Data.Campaign;
using NWN2Toolset.NWN2.Data.TypedResources.NWScript;
using NWN2Toolset.NWN2.Views;
using System;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;
using OEIShared.Utils;
using OEIShared.IO;
using leg_common;

namespace Legends_Info_Plugin
{
    public class Configuration : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonConfigurationCancel;
        private System.Windows.Forms.Button buttonConfigurationFinish;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.MaskedTextBox textboxCrierCount;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textboxTablePrefix;
        private System.Windows.Forms.Label label6;

        /// <summary>
        /// Supplies the connection string for TableExists; the table-changing statements go through
        /// the static SQLConnect.SQLExecDirect instead.
        /// </summary>
        private SQLConnect mysConnect = new SQLConnect();
        private InfoConfig myConfig = new InfoConfig();
        private MasterConfig myMasterConfig = new MasterConfig();
        /// <summary>
        /// Set by Configuration_Load to the settings file that was found, or to empty when none
        /// exists; empty makes the form show defaults.
        /// </summary>
        private string sReadConfigFile = "";
        /// <summary>
        /// Always the module folder's leg_info.ini, even when the settings were found in the
        /// fallback file, so saving always writes to the module folder.
        /// </summary>
        private string sWriteConfigFile = "";
        /// <summary>
        /// Counts the information_schema rows for the master-config database and the given table
        /// name, returning true only for a count of exactly 1. The connection and command are
        /// disposed by the using blocks. A connect failure throws a MySqlException, which
        /// buttonConfigurationFinish_Click catches.
        /// </summary>
        bool TableExists(string sTableName)
        {
            string sQuery = "SELECT count(*) FROM information_schema.tables WHERE table_schema = @schema AND table_name = @table";
            using (MySqlConnection myConn = new MySqlConnection(mysConnect.ConString))
            {
                using (MySqlCommand mySqlCommand = new MySqlCommand(sQuery, myConn))
                {
                    mySqlCommand.Parameters.AddWithValue("@schema", myMasterConfig.Database);
                    mySqlCommand.Parameters.AddWithValue("@table", sTableName);
                    myConn.Open();
                    return Convert.ToInt32(mySqlCommand.ExecuteScalar()) == 1;
                }
            }
        }

        public Configuration()
        {
            this.InitializeComponent();
        }


        private void Configuration_Load(System.Object sender, System.EventArgs e)
        {
            NWN2GameModule mod = NWN2ToolsetMainForm.App.Module;
            this.sReadConfigFile = System.IO.Path.Combine(mod.Repository.DirectoryName, "leg_info.ini");
            this.sWriteConfigFile = System.IO.Path.Combine(mod.Repository.DirectoryName, "leg_info.ini");
            if (!System.IO.File.Exists(this.sReadConfigFile))
            {
                // Falls back to a file in the process working directory named after the module
                // tag; for example, tag "mymod" gives "leg_info_mymod.ini".
                if (System.IO.File.Exists("leg_info_" + ModuleInfo.GetModuleTag() + ".ini"))
                {
                    this.sReadConfigFile = "leg_info_" + ModuleInfo.GetModuleTag() + ".ini";
                }
                else
                {
                    this.sReadConfigFile = "";
                }
            }
            // Only whether a file was found is tested here; the values shown come from the
            // InfoConfig object, not from reading sReadConfigFile in this method.
            if (this.sReadConfigFile != "")
            {
                this.textboxCrierCount.Text = this.myConfig.CrierCount;
                this.textboxTablePrefix.Text = this.myConfig.InfoDBPrefix;
            }
            else
            {
                // Defaults used when no settings file is found: three criers and the prefix
                // "leg_info".
                this.textboxCrierCount.Text = "3";
                this.textboxTablePrefix.Text = "leg_info";
            }
        }


        private void buttonConfigurationFinish_Click(object sender, EventArgs e)
        {
            string sScriptInfo = "leg_info_constants.nss";
            string sScriptNameInfo = "leg_info_constants";
            OEIResRef OEIScriptName = new OEIShared.Utils.OEIResRef(sScriptNameInfo);
            // The resource is registered with the nss type so the repository treats it as NWScript
            // source.
            ushort OEIScriptType = OEIShared.Utils.BWResourceTypes.GetResourceType("nss");

            // The count goes into an integer constant, so nothing is written until the box holds a number.
            int iCrierCount;
            if (!int.TryParse(this.textboxCrierCount.Text, out iCrierCount))
            {
                MessageBox.Show("You must enter a Crier Count first.", "No Crier Count", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            NWN2GameScript myScript;

            NWN2GameModule mod = NWN2ToolsetMainForm.App.Module;
            string sFile = "";

            // An exact, case-sensitive compare with "TRUE"; any other value, including null, sends
            // the script to the module repository.
            if (this.myMasterConfig.CampaignLevel == "TRUE")
            {
                NWN2Campaign myCampaign = NWN2CampaignManager.Instance.ActiveCampaign;
                myCampaign.Repository.CreateResource(OEIScriptName, OEIScriptType);
                sFile = System.IO.Path.Combine(myCampaign.Repository.DirectoryName, sScriptInfo);
            }
            else
            {
                sFile = System.IO.Path.Combine(mod.Repository.DirectoryName, sScriptInfo);
                mod.Repository.CreateResource(OEIScriptName, OEIScriptType);
            }

            // Opening the writer truncates any existing leg_info.ini, so it opens only once the
            // script resource is made.
            System.IO.TextWriter tw = new System.IO.StreamWriter(this.sWriteConfigFile);
            System.IO.StreamWriter outs = new System.IO.StreamWriter(sFile);

            string sUseVersion = "";

            // Every branch ends with the plugin's major.minor version, because the stored version
            // is kept only when it already equals that value. For example, a stored "1.2" with
            // plugin "1.3" writes VERSION=1.3, and a stored "abc" or null also writes 1.3.
            if (this.myConfig.Version != null)
            {
                if (System.Text.RegularExpressions.Regex.Match(this.myConfig.Version, @"^[0-9]").Success)
                {
                    if (this.myConfig.Version != PluginInfo.GetPluginVersionMajMin())
                    {
                        sUseVersion = PluginInfo.GetPluginVersionMajMin();
                        tw.WriteLine("VERSION=" + sUseVersion);
                    }
                    else
                    {
                        sUseVersion = this.myConfig.Version;
                        tw.WriteLine("VERSION=" + sUseVersion);
                    }
                }
                else
                {
                    sUseVersion = PluginInfo.GetPluginVersionMajMin();
                    tw.WriteLine("VERSION=" + sUseVersion);
                }
            }
            else
            {
                sUseVersion = PluginInfo.GetPluginVersionMajMin();
                tw.WriteLine("VERSION=" + sUseVersion);
            }

            // The raw textbox text is saved under the DBINFOTPREFIX and CRIERCOUNT keys.
            tw.WriteLine("DBINFOTPREFIX=" + this.textboxTablePrefix.Text);
            tw.WriteLine("CRIERCOUNT=" + this.textboxCrierCount.Text);

            // The constants file repeats the same prefix and count as the ini, so scripts and the
            // plugin see matching values.
            outs.WriteLine("// Plugin Generated CONSTANTS FILE");
            outs.WriteLine("// Plugin Version: " + sUseVersion);
            outs.WriteLine("const string INFOPREFIX = \"" + this.textboxTablePrefix.Text + "\";\t\t\t\t\t\t\t// A PC always has this chance to learn on successes.");
            outs.WriteLine("const int CRIERCOUNT = " + this.textboxCrierCount.Text + ";\t\t\t\t\t\t\t// The PC can never have a greater chance to learn than this.");

            // Both files are closed, and so flushed, before the database work, so they are saved
            // even if the MySQL step fails.
            tw.Close();
            outs.Close();

            // Handle the database portion.
            try
            {
                // Okay MySql check
                bool bCriers = this.TableExists(this.myConfig.InfoDBPrefix + "_criers");
                // Both checks use the stored prefix, so they test the tables as they were named
                // before any edit in this dialog.
                bool bUniquetrigs = this.TableExists(this.myConfig.InfoDBPrefix + "_unqiuetrigs");

                // When the prefix has changed, existing tables are renamed rather than recreated,
                // which keeps their rows. For example, changing leg_info to town_info turns
                // leg_info_criers into town_info_criers; an old table that does not exist is
                // created fresh under the new name.
                if (this.myConfig.InfoDBPrefix != this.textboxTablePrefix.Text)
                {
                    // This is the CHANGING of a table
                    if (bCriers == true)
                    {
                        // Each backtick is doubled so the prefix stays inside its backtick-quoted
                        // MySQL identifier.
                        SQLConnect.SQLExecDirect("RENAME TABLE `" + this.myConfig.InfoDBPrefix.Replace("`", "``") + "_criers` TO `" + this.textboxTablePrefix.Text.Replace("`", "``") + "_criers`;", 0);
                    }
                    else
                    {
                        SQLConnect.SQLExecDirect("CREATE TABLE IF NOT EXISTS `" + this.textboxTablePrefix.Text.Replace("`", "``") + "_criers` (`crierposttag` varchar(64) NOT NULL) ENGINE=InnoDB DEFAULT CHARSET=utf8", 0);
                    }

                    if (bUniquetrigs == true)
                    {
                        SQLConnect.SQLExecDirect("RENAME TABLE `" + this.myConfig.InfoDBPrefix.Replace("`", "``") + "_unqiuetrigs` TO `" + this.textboxTablePrefix.Text.Replace("`", "``") + "_unqiuetrigs`;", 0);
                    } else {
                        SQLConnect.SQLExecDirect("CREATE TABLE IF NOT EXISTS `" + this.textboxTablePrefix.Text.Replace("`", "``") + "_unqiuetrigs` (`player` varchar(64) NOT NULL DEFAULT '~',`tag` varchar(64) NOT NULL DEFAULT '~',`name` varchar(64) NOT NULL DEFAULT '~',`val` text,`expire` int(11) DEFAULT NULL,`last` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP,PRIMARY KEY (`player`,`tag`,`name`)) ENGINE=InnoDB DEFAULT CHARSET=utf8;", 0);
                    }

            // Then make sure they exist
            }
            else
            {
                    // With the prefix unchanged, only missing tables are created; existing ones
                    // are left as they are.
                    if (bCriers == false)
                    {
                        SQLConnect.SQLExecDirect("CREATE TABLE IF NOT EXISTS `" + this.textboxTablePrefix.Text.Replace("`", "``") + "_criers` (`crierposttag` varchar(64) NOT NULL) ENGINE=InnoDB DEFAULT CHARSET=utf8", 0);
                    }

                    if (bUniquetrigs == false)
                    {
                        SQLConnect.SQLExecDirect("CREATE TABLE IF NOT EXISTS `" + this.textboxTablePrefix.Text.Replace("`", "``") + "_unqiuetrigs` (`player` varchar(64) NOT NULL DEFAULT '~',`tag` varchar(64) NOT NULL DEFAULT '~',`name` varchar(64) NOT NULL DEFAULT '~',`val` text,`expire` int(11) DEFAULT NULL,`last` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP,PRIMARY KEY (`player`,`tag`,`name`)) ENGINE=InnoDB DEFAULT CHARSET=utf8;", 0);
                    }
                }
            }
            catch(MySqlException oError)
            {
                // Error number 0 and UnableToConnectToHost are treated as "no database configured"
                // rather than as a failure.
                if(oError.Number == 0 || oError.Number == (int)MySqlErrorCode.UnableToConnectToHost)
                {
                    MessageBox.Show("NOTE: A database has not been configured in the master configurator.  This legends plugin has some features that require a database.  Some features may still work without one.\r\n\r\nIMPORTANT: If you add a database later you will need to come back here and click FINISH to complete THIS configuration to setup the database.");
                }
                else
                {
                    MessageBox.Show("Error " + oError.Number.ToString() + " has occurred: " + oError.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }

            // Load Scripts
            // Utility DLL to check for existance of a script
            myScript = Scripts.GetGameScript(sScriptNameInfo);

            // The script is added only when it is absent from the palette, which avoids a second
            // entry when Finish is clicked again. The target follows the same CampaignLevel flag
            // used when the resource was created.
            if (Scripts.ScriptExistsInPallete(sScriptNameInfo) == false)
            {
                if(this.myMasterConfig.CampaignLevel == "TRUE")
                {
                    NWN2Campaign myCampaign = NWN2CampaignManager.Instance.ActiveCampaign;
                    myCampaign.Scripts.Add(myScript);
                }
                else
                {
                    mod = NWN2ToolsetMainForm.App.Module;
                    mod.Scripts.Add(myScript);
                }
            }

            // Close the configuration screen.
            this.Hide();
            this.Close();
        }

        /// <summary>
        /// Cancel closes the form without writing the ini, the script or any table.
        /// </summary>
        private void buttonConfigurationCancel_Click(object sender, System.EventArgs e)
        {
            this.Hide();
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the form layout; the crier count box uses the mask "000", which takes digits in
        /// three positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonConfigurationCancel = new System.Windows.Forms.Button();
            this.buttonConfigurationFinish = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textboxCrierCount = new System.Windows.Forms.MaskedTextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textboxTablePrefix = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonConfigurationCancel
            // 
            this.buttonConfigurationCancel.Location = new System.Drawing.Point(24, 140);
            this.buttonConfigurationCancel.Name = "buttonConfigurationCancel";
            this.buttonConfigurationCancel.Size = new System.Drawing.Size(106, 33);
            this.buttonConfigurationCancel.TabIndex = 2;
            this.buttonConfigurationCancel.Text = "&Cancel";
            this.buttonConfigurationCancel.UseVisualStyleBackColor = true;
            this.buttonConfigurationCancel.Click += new System.EventHandler(this.buttonConfigurationCancel_Click);
            // 
            // buttonConfigurationFinish
            // 
            this.buttonConfigurationFinish.Location = new System.Drawing.Point(465, 140);
            this.buttonConfigurationFinish.Name = "buttonConfigurationFinish";
            this.buttonConfigurationFinish.Size = new System.Drawing.Size(106, 33);
            this.buttonConfigurationFinish.TabIndex = 3;
            this.buttonConfigurationFinish.Text = "&Finish";
            this.buttonConfigurationFinish.UseVisualStyleBackColor = true;
            this.buttonConfigurationFinish.Click += new System.EventHandler(this.buttonConfigurationFinish_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textboxCrierCount);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Location = new System.Drawing.Point(24, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(547, 56);
            this.groupBox2.TabIndex = 66;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Info Settings";
            // 
            // textboxCrierCount
            // 
            this.textboxCrierCount.Location = new System.Drawing.Point(117, 22);
            this.textboxCrierCount.Mask = "000";
            this.textboxCrierCount.Name = "textboxCrierCount";
            this.textboxCrierCount.Size = new System.Drawing.Size(25, 20);
            this.textboxCrierCount.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(44, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(62, 13);
            this.label7.TabIndex = 64;
            this.label7.Text = "Crier Count:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textboxTablePrefix);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Location = new System.Drawing.Point(24, 74);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(547, 60);
            this.groupBox1.TabIndex = 65;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Database Options";
            // 
            // textboxTablePrefix
            // 
            this.textboxTablePrefix.Location = new System.Drawing.Point(117, 22);
            this.textboxTablePrefix.Name = "textboxTablePrefix";
            this.textboxTablePrefix.Size = new System.Drawing.Size(175, 20);
            this.textboxTablePrefix.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(40, 25);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(66, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Table Prefix:";
            // 
            // Configuration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(595, 189);
            this.Controls.Add(this.buttonConfigurationCancel);
            this.Controls.Add(this.buttonConfigurationFinish);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "Configuration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuration";
            this.Load += new System.EventHandler(this.Configuration_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
