/*
 * Checks the dialog that builds a file-name format from a name pattern and an extension. Each test
 * constructs CDlgOptionsFileformatDef from a starting definition, the extension list, a default
 * extension index, flags and sometimes a title, then reads or drives its controls. Show runs the
 * simulated user steps from the Shown event, so they happen inside the modal loop, and the result
 * and FileformatDef are read after the dialog closes. The assembly attribute turns off parallel
 * test runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PowerWorksLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SwAddinLibrary.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Shared by the tests; index 0 is "xls", which is what an out-of-range default index lands
        /// on.
        /// </summary>
        private static readonly List<string> Extensions = new List<string> { "xls", "pdf", "txt" };

        //*** Shows the dialog as a caller would, lets the user act once it is open, and gives its result
        private static DialogResult Show(CDlgOptionsFileformatDef dlg, Action<CDlgOptionsFileformatDef> userActions)
        {
            // ShowDialog blocks until the form closes, so the actions must run from Shown and must
            // end with an OK or Cancel click, or the test never returns.
            dlg.Shown += (s, e) => userActions(dlg);
            return dlg.ShowDialog();
        }

        [Fact]
        public void ComposesDefinitionWithPropertyAtCaretAndSelectedExtension()
        {
            // The constructor splits "A_B.PDF": the text box gets "A_B" and the combo selects
            // "pdf" despite the upper-case extension; the last argument becomes the window title.
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("A_B.PDF", Extensions, 0, true, false, true, true, false, false, "Export"))
            {
                Assert.Equal("A_B", dlg.formatDefinitionTextBox.Text);
                Assert.Equal("pdf", dlg.extensionComboBox.SelectedItem);
                Assert.Equal("Export", dlg.Text);

                DialogResult result = Show(dlg, d =>
                {
                    // Caret 2 sits between "A_" and "B", so the property goes there, and the
                    // custom text, whose spaces are dropped, follows it: "A_" + "Description" +
                    // "-x-" + "B".
                    d.formatDefinitionTextBox.SelectionStart = 2;
                    d.partPropertyComboBox.SelectedItem = "Description";
                    d.insertPartPropertyButton.PerformClick();
                    d.customTextBox.Text = "  -x- ";
                    d.insertCustomTextButton.PerformClick();
                    d.okButton.PerformClick();
                });

                Assert.Equal(DialogResult.OK, result);
                // The definition is the box text, a dot, then the selected extension.
                Assert.Equal("A_Description-x-B.pdf", dlg.FileformatDef);
            }
        }

        [Fact]
        public void InsertsCallersCustomEntryAtCaret()
        {
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("X", Extensions, 0, true, false, true, true, false, false))
            {
                // The label text and the entries come from the caller; the controls stay hidden
                // until ActivateCustomControls(true).
                dlg.SetCustomControls("Sheet labels", new List<string> { "$PRPSHEET:\"Material\"", "$PRPSHEET:\"Weight\"" });
                dlg.ActivateCustomControls(true);

                // The starting values make the assertion fail if the actions never ran.
                bool bShown = false, bHidden = true;
                Show(dlg, d =>
                {
                    bShown = d.customInfoLabel.Visible && d.customComboBox.Visible && d.insertCustomButton.Visible;
                    // Index 1 picks the Weight entry, and it lands after the existing "X".
                    d.customComboBox.SelectedIndex = 1;
                    d.insertCustomButton.PerformClick();
                    // Hiding the controls again leaves text already inserted in place.
                    d.ActivateCustomControls(false);
                    bHidden = !d.customComboBox.Visible;
                    d.okButton.PerformClick();
                });

                Assert.True(bShown && bHidden);
                Assert.Equal("Sheet labels", dlg.customInfoLabel.Text);
                Assert.Equal("X$PRPSHEET:\"Weight\".xls", dlg.FileformatDef);
            }
        }

        [Fact]
        public void OutOfRangeDefaultIndexFallsBackToFirstExtensionAndCancelCloses()
        {
            // Index 7 is beyond the three extensions.
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("Name", Extensions, 7, true, false, false, false, false, false))
            {
                Assert.Equal("xls", dlg.extensionComboBox.SelectedItem);
                Assert.Equal(DialogResult.Cancel, Show(dlg, d => d.cancelButton.PerformClick()));
            }
        }

        [Fact]
        public void EmptyPropertyListsAreDisabledWithTheirInsertButtons()
        {
            // With these flags the common property list and its button are disabled, while the
            // part property list stays usable.
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("Name", Extensions, 0, true, false, false, true, false, false))
            {
                Assert.False(dlg.commonPropertyComboBox.Enabled || dlg.insertCommonPropertyButton.Enabled);
                Assert.True(dlg.partPropertyComboBox.Enabled && dlg.insertPartPropertyButton.Enabled);
            }
        }

        [Fact]
        public void EditableExtensionGivesTheTypedExtension()
        {
            // With no extension list and the second flag set, the combo text is read as typed,
            // without showing the dialog.
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("Name", null, 0, true, true, true, false, false, false))
            {
                dlg.extensionComboBox.Text = "step";
                Assert.Equal("Name.step", dlg.FileformatDef);
            }
        }

        [Fact]
        public void DatePreviewFollowsTheDateFormatBox()
        {
            using (CDlgOptionsFileformatDef dlg = new CDlgOptionsFileformatDef("Name", Extensions, 0, true, false, false, false, false, false))
            {
                // The preview follows each Text change: it formats the current date with the
                // pattern inside ${#...} and is empty when no such token exists.
                Assert.Equal("${#yyyy-MM-dd}", dlg.dateFormatTextBox.Text);
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), dlg.dateResultLabel.Text);
                dlg.dateFormatTextBox.Text = "${#dd.MM.yy}";
                Assert.Equal(DateTime.Now.ToString("dd.MM.yy"), dlg.dateResultLabel.Text);
                dlg.dateFormatTextBox.Text = "no token";
                Assert.Equal("", dlg.dateResultLabel.Text);
            }
        }
    }
}
