/*
 * Checks the main window as it starts, offline and at user level with no dongle, and its language
 * switch. The switch relabels menus and stored captions and saves the choice; the finally block
 * always switches back to English so the shared application stays as the other tests expect.
 */
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    [Collection("App")]
    public class ShellTests
    {
        readonly App app;
        public ShellTests(App app) { this.app = app; }

        /// <summary>
        /// Reads a private tool strip item of the main form by name.
        /// </summary>
        ToolStripItem Item(string name) { return (ToolStripItem)App.Get(App.Main, name); }

        [Fact]
        public void StartsOfflineAsUserWithTheDongleRefused()
        {
            app.Ui(() =>
            {
                Assert.Equal("Offline", Item("toolStripStatusLabelConnection").Text);
                Assert.NotNull(Item("toolStripStatusLabelConnection").Image);
                Assert.Equal("User", Item("toolStripStatusLabelUser").Text);
                Assert.Equal("", Item("toolStripStatusLabelKeyNumber").Text);
                Assert.False(Item("tordaRexToolStripMenuItem").Visible);
                Assert.False(Item("controlUnitExchangeToolStripMenuItem").Enabled);
                // Available is false both when the item is hidden and when its owner is hidden.
                Assert.False(Item("saveSWKeyToolStripMenuItem").Available);
                Assert.False(Item("setSWKeyToolStripMenuItem").Available);
                Assert.Equal("File", Item("fileToolStripMenuItem").Text);
                Assert.Equal("Help", Item("helpToolStripMenuItem").Text);
            });
        }

        [Fact]
        public void LanguageSwitchesCaptionsAndIsSaved()
        {
            try
            {
                // Switches to Czech; the asserts below read the new captions.
                app.Click("českyToolStripMenuItem_Click");
                app.Ui(() =>
                {
                    Assert.Equal("Soubor", Item("fileToolStripMenuItem").Text);
                    Assert.Equal("Jazyk", Item("languageToolStripMenuItem").Text);
                    // Entry 17 of the caption table is the user label.
                    Assert.Equal("Uživatel", ((string[])App.Get(App.Main, "labels"))[17]);
                });
                // What the next start reads.
                App.Call(App.Settings, "Reload");
                Assert.Equal("CZ", App.Setting("Language"));
            }
            finally
            {
                // Runs even after a failed assert, so the shared application returns to English.
                app.Click("englishToolStripMenuItem_Click");
            }
            app.Ui(() => Assert.Equal("File", Item("fileToolStripMenuItem").Text));
            // The key check, every 5 s, captions the user again.
            App.Until(() => app.Ui(() => Item("toolStripStatusLabelUser").Text) == "User");
        }
    }
}
