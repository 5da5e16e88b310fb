/*
 * Edits the Legends info settings stored as local variables on a creature blueprint chosen in the
 * toolset's blueprint view, and hooks a death script into that blueprint. On load it finds the
 * first creature blueprint in the selection and fills the form from its LEG_INFO_ variables and
 * name. If there is none, it closes at once. Finish writes the variables and name back, creates an
 * ID when needed and sets OnDeath. Update Scripts runs only the OnDeath step and reports whether a
 * new wrapper script was made.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NWN2Toolset.NWN2.Data.Blueprints;
using NWN2Toolset;
using NWN2Toolset.NWN2.Data;
using NWN2Toolset.NWN2.Data.Campaign;
using NWN2Toolset.NWN2.Data.TypedResources.NWScript;
using NWN2Toolset.NWN2.Views;
using OEIShared.Utils;
using OEIShared.IO;
using leg_common;

namespace Legends_Info_Plugin
{
    public class Creature : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCreatureFinish;
        private System.Windows.Forms.Button buttonCreatureCancel;
        private System.Windows.Forms.Button buttonUpdateScripts;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBoxPartyInfo;
        private System.Windows.Forms.CheckBox checkBoxNoChatChannel;
        private System.Windows.Forms.CheckBox checkBoxShoutMessage;
        private System.Windows.Forms.TextBox textBoxText;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Set by Creature_Load to the selected blueprint; Finish and Update Scripts change this
        /// object in place.
        /// </summary>
        NWN2CreatureBlueprint myCreatureBlueprint = new NWN2CreatureBlueprint();
        /// <summary>
        /// The LEG_INFO_ID value read on load; Finish replaces it when it is empty or equals the
        /// value checked there.
        /// </summary>
        string sUniqueID = "";

        public Creature()
        {
            InitializeComponent();
        }

        private void Creature_Load(object sender, EventArgs e)
        {
            IEnumerator MultiSelect = NWN2ToolsetMainForm.App.BlueprintView.Selection.GetEnumerator();

            MultiSelect.Reset();

            for (; MultiSelect.MoveNext(); )
            {
                // Tests against a NWN2Toolset.NWN2.Data.Blueprints.NWN2CreatureBlueprint
                if (MultiSelect.Current.GetType() == typeof(NWN2CreatureBlueprint))
                {
                    NWN2CreatureBlueprint myCreatureSelected = MultiSelect.Current as NWN2CreatureBlueprint;
                    if (myCreatureSelected != null)
                    {
                        this.sUniqueID = BlueprintVars.GetBluePrintVariable(myCreatureSelected, "LEG_INFO_ID", "String", "NPC");

                        OEIExoLocString locString = myCreatureSelected.LocalizedName;
                        this.textBoxName.Text = Utility.StripQuotes(locString.ToString());

                        this.textBoxText.Text = BlueprintVars.GetBluePrintVariable(myCreatureSelected, "LEG_INFO_Text", "String", "NPC");

                        // The flags are stored as Integer variables, and only the string "1" ticks
                        // a box; any other value leaves it unticked.
                        if (BlueprintVars.GetBluePrintVariable(myCreatureSelected, "LEG_INFO_ShoutChat", "Integer", "NPC") == "1")
                        {
                            this.checkBoxShoutMessage.Checked = true;
                        }

                        if (BlueprintVars.GetBluePrintVariable(myCreatureSelected, "LEG_INFO_NoChatBox", "Integer", "NPC") == "1")
                        {
                            this.checkBoxNoChatChannel.Checked = true;
                        }

                        if (BlueprintVars.GetBluePrintVariable(myCreatureSelected, "LEG_INFO_PartyInfo", "Integer", "NPC") == "1")
                        {
                            this.checkBoxPartyInfo.Checked = true;
                        }

                        this.myCreatureBlueprint = myCreatureSelected;

                        return;
                    }
                }
            }

            // Reached only when no creature blueprint was found in the selection.
            MessageBox.Show("You must select a Creature Blueprint first.", "No Creature", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            this.Hide();
            this.Close();
            return;
        }

        private void buttonCreatureFinish_Click(object sender, EventArgs e)
        {
            string sInfo = this.textBoxText.Text;

            // An empty ID, or one equal to the literal "legendsinfoarea_infobox_1", is replaced by
            // "leg_info_id_" followed by seven random characters.
            if (this.sUniqueID == "" || this.sUniqueID == "legendsinfoarea_infobox_1")
            {
                this.sUniqueID = "leg_info_id_" + Utility.RandomString(7);
            }

            string sID = this.sUniqueID;

            // After the step above the ID is never empty, so the LEG_INFO_ID variable is always
            // written.
            if (sID != "")
            {
                BlueprintVars.UpdateBluePrintVariable(this.myCreatureBlueprint, "LEG_INFO_ID", "String", sID, "NPC");
            }

            // An empty message box does not clear LEG_INFO_Text; the old value stays on the
            // blueprint.
            if (sInfo != "")
            {
                BlueprintVars.UpdateBluePrintVariable(this.myCreatureBlueprint, "LEG_INFO_Text", "String", sInfo, "NPC");
            }

            // Each flag is written on every Finish as "1" or "0", so clearing a box overwrites the
            // stored 1.
            BlueprintVars.UpdateBluePrintVariable(this.myCreatureBlueprint, "LEG_INFO_ShoutChat", "Integer", (this.checkBoxShoutMessage.Checked == true) ? "1" : "0", "NPC");
            BlueprintVars.UpdateBluePrintVariable(this.myCreatureBlueprint, "LEG_INFO_NoChatBox", "Integer", (this.checkBoxNoChatChannel.Checked == true) ? "1" : "0", "NPC");
            BlueprintVars.UpdateBluePrintVariable(this.myCreatureBlueprint, "LEG_INFO_PartyInfo", "Integer", (this.checkBoxPartyInfo.Checked == true) ? "1" : "0", "NPC");

            // Only the current-language, male string of the localized name is set.
            this.myCreatureBlueprint.LocalizedName.SetString(this.textBoxName.Text, BWLanguages.CurrentLanguage, BWLanguages.Gender.Male);

            string sOnDeath = "";
            IResourceEntry oLegScript = Scripts.GetScriptResource("leg_all_masterdeath");
            IResourceEntry oNewScript = null;

            if (this.myCreatureBlueprint.OnDeath != null)
            {
                sOnDeath = this.myCreatureBlueprint.OnDeath.ToString();
            }

            // A blueprint with no death script gets leg_all_masterdeath directly.
            if (sOnDeath == "")
            {
                this.myCreatureBlueprint.OnDeath = oLegScript;
            }
            else
            {
                // The names are matched as substrings, so a script already made by the plugin is
                // left alone. For example, "my_dth" gets wrapped, while "leg_ai_boss" or
                // "lg_dth_x" stays as it is.
                if (Regex.Match(sOnDeath, @"lg_dth").Success == false && Regex.Match(sOnDeath, @"leg_all_masterdeath").Success == false && Regex.Match(sOnDeath, @"leg_ai_").Success == false)
                {
                    // CreateLegendsScript builds a new script from the existing OnDeath and the
                    // master death script and returns its name, which is then resolved to a
                    // resource and assigned.
                    oNewScript = Scripts.GetScriptResource(Scripts.CreateLegendsScript(this.myCreatureBlueprint.OnDeath, "leg_all_masterdeath", "dth"));
                    this.myCreatureBlueprint.OnDeath = oNewScript;
                }
            }

            this.Hide();
            this.Close();
        }

        private void buttonCreatureCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
            this.Close();
        }

        /// <summary>
        /// Repeats Finish's OnDeath step without touching the variables or the name, then tells the
        /// user whether a new wrapper script was made.
        /// </summary>
        private void buttonUpdateScripts_Click(object sender, EventArgs e)
        {
            bool bChanges = false;
            if (this.myCreatureBlueprint != null)
            {

                string sOnDeath = "";
                IResourceEntry oLegScript = Scripts.GetScriptResource("leg_all_masterdeath");
                IResourceEntry oNewScript = null;

                if (this.myCreatureBlueprint.OnDeath != null)
                {
                    sOnDeath = this.myCreatureBlueprint.OnDeath.ToString();
                }

                // Assigning the master script to an empty OnDeath does not set bChanges, so this
                // case shows only "Updates complete."
                if (sOnDeath == "")
                {
                    this.myCreatureBlueprint.OnDeath = oLegScript;
                }
                else
                {
                    if (Regex.Match(sOnDeath, @"lg_dth").Success == false && Regex.Match(sOnDeath, @"leg_all_masterdeath").Success == false && Regex.Match(sOnDeath, @"leg_ai_").Success == false)
                    {
                        oNewScript = Scripts.GetScriptResource(Scripts.CreateLegendsScript(this.myCreatureBlueprint.OnDeath, "leg_all_masterdeath", "dth"));
                        this.myCreatureBlueprint.OnDeath = oNewScript;
                        bChanges = true;
                    }
                }

                if (bChanges == true)
                {
                    MessageBox.Show("Script update complete.  Existing scripts were left unchanged, new modified scripts based on original scripts were created and are now in use.  Please remember to Re-Compile these new scripts.  Their names will begin with lg_", "Script Update Complete", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    MessageBox.Show("Updates complete.");
                }
            }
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
        /// Builds the form layout: name and message text boxes, three flag check boxes, and the
        /// Finish, Cancel and Update Scripts buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCreatureFinish = new System.Windows.Forms.Button();
            this.buttonCreatureCancel = new System.Windows.Forms.Button();
            this.buttonUpdateScripts = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxPartyInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxNoChatChannel = new System.Windows.Forms.CheckBox();
            this.checkBoxShoutMessage = new System.Windows.Forms.CheckBox();
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCreatureFinish
            // 
            this.buttonCreatureFinish.Location = new System.Drawing.Point(771, 192);
            this.buttonCreatureFinish.Name = "buttonCreatureFinish";
            this.buttonCreatureFinish.Size = new System.Drawing.Size(106, 33);
            this.buttonCreatureFinish.TabIndex = 7;
            this.buttonCreatureFinish.Text = "&Finish";
            this.buttonCreatureFinish.UseVisualStyleBackColor = true;
            this.buttonCreatureFinish.Click += new System.EventHandler(this.buttonCreatureFinish_Click);
            // 
            // buttonCreatureCancel
            // 
            this.buttonCreatureCancel.Location = new System.Drawing.Point(12, 192);
            this.buttonCreatureCancel.Name = "buttonCreatureCancel";
            this.buttonCreatureCancel.Size = new System.Drawing.Size(106, 33);
            this.buttonCreatureCancel.TabIndex = 6;
            this.buttonCreatureCancel.Text = "&Cancel";
            this.buttonCreatureCancel.UseVisualStyleBackColor = true;
            this.buttonCreatureCancel.Click += new System.EventHandler(this.buttonCreatureCancel_Click);
            // 
            // buttonUpdateScripts
            // 
            this.buttonUpdateScripts.Location = new System.Drawing.Point(391, 192);
            this.buttonUpdateScripts.Name = "buttonUpdateScripts";
            this.buttonUpdateScripts.Size = new System.Drawing.Size(106, 33);
            this.buttonUpdateScripts.TabIndex = 8;
            this.buttonUpdateScripts.Text = "&Update Scripts";
            this.buttonUpdateScripts.UseVisualStyleBackColor = true;
            this.buttonUpdateScripts.Click += new System.EventHandler(this.buttonUpdateScripts_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxPartyInfo);
            this.groupBox1.Controls.Add(this.checkBoxNoChatChannel);
            this.groupBox1.Controls.Add(this.checkBoxShoutMessage);
            this.groupBox1.Controls.Add(this.textBoxText);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textBoxName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(865, 174);
            this.groupBox1.TabIndex = 44;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Information On Creature Death";
            // 
            // checkBoxPartyInfo
            // 
            this.checkBoxPartyInfo.AutoSize = true;
            this.checkBoxPartyInfo.Location = new System.Drawing.Point(435, 87);
            this.checkBoxPartyInfo.Name = "checkBoxPartyInfo";
            this.checkBoxPartyInfo.Size = new System.Drawing.Size(105, 17);
            this.checkBoxPartyInfo.TabIndex = 5;
            this.checkBoxPartyInfo.Text = "Party Information";
            this.checkBoxPartyInfo.UseVisualStyleBackColor = true;
            // 
            // checkBoxNoChatChannel
            // 
            this.checkBoxNoChatChannel.AutoSize = true;
            this.checkBoxNoChatChannel.Location = new System.Drawing.Point(123, 110);
            this.checkBoxNoChatChannel.Name = "checkBoxNoChatChannel";
            this.checkBoxNoChatChannel.Size = new System.Drawing.Size(107, 17);
            this.checkBoxNoChatChannel.TabIndex = 4;
            this.checkBoxNoChatChannel.Text = "No Chat Channel";
            this.checkBoxNoChatChannel.UseVisualStyleBackColor = true;
            // 
            // checkBoxShoutMessage
            // 
            this.checkBoxShoutMessage.AutoSize = true;
            this.checkBoxShoutMessage.Location = new System.Drawing.Point(123, 87);
            this.checkBoxShoutMessage.Name = "checkBoxShoutMessage";
            this.checkBoxShoutMessage.Size = new System.Drawing.Size(100, 17);
            this.checkBoxShoutMessage.TabIndex = 3;
            this.checkBoxShoutMessage.Text = "Shout Message";
            this.checkBoxShoutMessage.UseVisualStyleBackColor = true;
            // 
            // textBoxText
            // 
            this.textBoxText.Location = new System.Drawing.Point(123, 52);
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.Size = new System.Drawing.Size(592, 20);
            this.textBoxText.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(32, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Message for PC:";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(123, 26);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(317, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Descriptive Name:";
            // 
            // Creature
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(889, 237);
            this.Controls.Add(this.buttonCreatureFinish);
            this.Controls.Add(this.buttonCreatureCancel);
            this.Controls.Add(this.buttonUpdateScripts);
            this.Controls.Add(this.groupBox1);
            this.Name = "Creature";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Creature";
            this.Load += new System.EventHandler(this.Creature_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
