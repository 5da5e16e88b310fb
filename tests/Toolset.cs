using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NWN2Toolset;
using NWN2Toolset.NWN2.Data;
using NWN2Toolset.NWN2.Data.Campaign;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Legends_Info_Plugin.Tests
{
    /// <summary>
    /// Opens a new module folder in the toolset's main window, as the toolset does before it
    /// starts the plug-in, and works the dialogs as a person would.
    /// </summary>
    public static class Toolset
    {
        public const string DatabaseSettings = "SERVER=localhost\nUSER=leg_test\nPASSWORD=leg_test\nDATABASE=leg_test\n";

        public static string OpenModule(string sMasterSettings)
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "legmod" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "leg_all_masterdeath.nss"), "void main() { }");
            File.WriteAllText(Path.Combine(sFolder, "nw_c2_default7.nss"), "void main() { }");
            if (sMasterSettings != null)
            {
                File.WriteAllText(Path.Combine(sFolder, "leg_master.ini"), sMasterSettings);
            }
            new NWN2ToolsetMainForm().Module = new NWN2GameModule(sFolder);
            NWN2CampaignManager.Instance.ActiveCampaign = null;
            return sFolder;
        }

        public static T Find<T>(Form oDialog, string sName) where T : Control
        {
            return (T)oDialog.Controls.Find(sName, true)[0];
        }

        public static string Press(Form oDialog, string sButton)
        {
            return Answer(delegate { Find<Button>(oDialog, sButton).PerformClick(); });
        }

        /// <summary>
        /// Runs the action, closing the newest window that it opens; returns the first one's message,
        /// or its title when it is no message box, or null when none opened.
        /// </summary>
        public static string Answer(Action aAction)
        {
            string sShown = null;
            List<Form> lBefore = Application.OpenForms.Cast<Form>().ToList();
            Timer oTimer = new Timer();
            oTimer.Interval = 50;
            oTimer.Tick += delegate
            {
                Form oForm = Application.OpenForms.Cast<Form>().LastOrDefault(oOpen => !lBefore.Contains(oOpen) && oOpen.Visible);
                if (oForm != null)
                {
                    FieldInfo oText = oForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    sShown = sShown ?? (oText != null ? (string)oText.GetValue(oForm) : oForm.Text);
                    oForm.Close();
                }
            };
            oTimer.Start();
            aAction();
            oTimer.Stop();
            return sShown;
        }
    }
}
