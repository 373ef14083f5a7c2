/*
 * Drives FormMain's dialogs and the translation catalogue as a user would. Settings changed
 * through the language combo, the garage dialog and the printer dialog must show on the main form
 * and reach the settings that clsGlobal.Load reads back. Modal dialogs block the calling test
 * thread, so WhenOpen answers them from a second thread that waits for the form and posts the
 * action to the form's UI thread. Message boxes are checked for the DialogResult buttons each
 * Buttons value gives and for handing the clicked answer back.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WinBTP;
using Xunit;

namespace TSDManager.Tests
{
    public class DialogTests
    {
        /// <summary>Acts on the dialog of type T, from its own thread, once it is open.</summary>
        static void WhenOpen<T>(Action<T> act) where T : Form
        {
            // Polls up to 100 times at 100 ms, about 10 s, for a visible form of type T.
            // BeginInvoke runs act on the form's own thread, which Windows Forms requires. If no
            // form appears, act never runs and the dialog stays open.
            new Thread(() =>
            {
                T f = null;
                for (int i = 0; i < 100 && f == null; i++)
                {
                    Thread.Sleep(100);
                    f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                }
                if (f != null) f.BeginInvoke(act, f);
            }) { IsBackground = true }.Start();
        }

        static Button ButtonOf(Form f, string text)
        {
            // Searches only the form's controls and their direct children. Single throws when no
            // button, or more than one, has the text.
            return f.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<Button>().Single(b => b.Text == text);
        }

        [Fact]
        public void J2_LanguageChangeTranslatesAndIsSaved()
        {
            Support.ClearDisks();
            var form = new FormMain();
            form.Show();
            try
            {
                var combo = Support.Get<ComboBox>(form, "cb_languages");
                // Setting SelectedValue alone must retranslate the labels and save the language.
                combo.SelectedValue = "it";
                Assert.Equal("Stato connessione", Support.Get<GroupBox>(form, "g_conn").Text);
                Assert.Equal("Lingua", Support.Get<Label>(form, "l_language").Text);
                // Loading into a fresh clsGlobal reads the saved value, not the open form's state.
                Assert.Equal("it", clsGlobal.Load(new clsGlobal()).language);
                combo.SelectedValue = "en";
                Assert.Equal("Connection status", Support.Get<GroupBox>(form, "g_conn").Text);
                Assert.Equal("en", clsGlobal.Load(new clsGlobal()).language);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void CatalogueLookupFallsBackToTheText()
        {
            Support.Init();
            gt.SetLanguage("de");
            Assert.Equal("Verbunden", g._("Connected"));
            Assert.Equal("Some text no catalogue has", g._("Some text no catalogue has"));
            // An unknown code leaves the German catalogue in use, so the lookup still translates.
            gt.SetLanguage("xx");
            Assert.Equal("Verbunden", g._("Connected"));
            // Resetting to English and clearing gset keeps this language out of later tests.
            gt.SetLanguage("en");
            gt.gset = null;
        }

        [Fact]
        public void J3_GarageDataSavedShownAndCancelChangesNothing()
        {
            Support.ClearDisks();
            var form = new FormMain();
            form.Show();
            try
            {
                WhenOpen<FormAnagrafica>(f =>
                {
                    f.Controls.Find("t_Garage", true)[0].Text = "Officina Bianchi";
                    f.Controls.Find("t_City", true)[0].Text = "Torino";
                    // An empty mail field is expected to be stored as "-".
                    f.Controls.Find("t_Mail", true)[0].Text = "";
                    ButtonOf(f, "OK").PerformClick();
                });
                // cmd_config_Click opens the modal dialog and returns only after the OK click
                // posted above.
                Support.Call(form, "cmd_config_Click", null, EventArgs.Empty);
                Assert.Equal("Officina Bianchi", Support.Get<Label>(form, "t_garagedata").Text);
                var saved = clsGlobal.Load(new clsGlobal()).Anagrafica;
                Assert.Equal("Officina Bianchi", saved.Garage);
                Assert.Equal("Torino", saved.City);
                Assert.Equal("-", saved.Mail);

                WhenOpen<FormAnagrafica>(f =>
                {
                    f.Controls.Find("t_Garage", true)[0].Text = "Not this one";
                    // Cancel must leave both the label and clsDefs.store unchanged even though the
                    // field was edited.
                    ButtonOf(f, "Cancel").PerformClick();
                });
                Support.Call(form, "cmd_config_Click", null, EventArgs.Empty);
                Assert.Equal("Officina Bianchi", Support.Get<Label>(form, "t_garagedata").Text);
                Assert.Equal("Officina Bianchi", clsDefs.store.Anagrafica.Garage);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void J4_PrinterChosenFromInstalledPrintersIsStored()
        {
            Support.ClearDisks();
            clsPrinter[] installed = clsPrinter.getPrinters();
            // At least one printer must be installed on the machine.
            Assert.NotEmpty(installed);
            var form = new FormMain();
            form.Show();
            try
            {
                string[] listed = null;
                WhenOpen<FormSelectPrinter>(f =>
                {
                    var list = (ListBox)f.Controls.Find("l_printers", true)[0];
                    listed = list.Items.Cast<clsPrinter>().Select(p => p.printerName).ToArray();
                    // Picks the last entry, which is later compared with installed.Last().
                    list.SelectedIndex = list.Items.Count - 1;
                    ButtonOf(f, "OK").PerformClick();
                });
                Support.Call(form, "cmd_select_printer_Click", null, EventArgs.Empty);
                // The dialog must list the printers in the order getPrinters returns them.
                Assert.Equal(installed.Select(p => p.printerName), listed);
                string chosen = installed.Last().printerName;
                Assert.Equal(chosen, Support.Get<Label>(form, "t_cur_printer").Text);
                Assert.Equal(chosen, clsDefs.store.printer);
                Assert.Equal(chosen, clsGlobal.Load(new clsGlobal()).printer);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void MessagesShowAskedButtonsAndAnswerReachesCaller()
        {
            var f = new FormMessage();
            f.SetMessage("question", Buttons.cmd_yesno);
            // DialogResult values are OK 1, Cancel 2, Yes 6 and No 7. OrderBy therefore yields
            // Yes, No and OK, Cancel, matching the expected arrays.
            Assert.Equal(new[] { DialogResult.Yes, DialogResult.No }, f.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()).Select(b => b.DialogResult).OrderBy(r => r).ToArray());
            f.SetMessage("confirm", Buttons.cmd_okcancel);
            Assert.Equal(new[] { DialogResult.OK, DialogResult.Cancel }, f.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()).Select(b => b.DialogResult).OrderBy(r => r).ToArray());
            f.SetMessage("note", Buttons.cmd_ok);
            Assert.Equal(new[] { DialogResult.OK }, f.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<Button>()).Select(b => b.DialogResult).ToArray());
            f.Dispose();

            // ShowMessage blocks until Yes, clicked from the helper thread, closes the box, then
            // returns that result.
            WhenOpen<FormMessage>(m => ButtonOf(m, "Yes").PerformClick());
            Assert.Equal(DialogResult.Yes, clsMessageHandler.ShowMessage("Activate?", Buttons.cmd_yesno));
        }
    }
}
