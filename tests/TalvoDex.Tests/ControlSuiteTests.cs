/*
 * Drives the registration wizard and the main window's ribbon and document tabs through their real
 * forms. The tests check that the wizard's buttons follow its page states, that validators set and
 * clear their marks, that the tab close button disposes the active document, and that ribbon items
 * track the editor's selection. Each test opens its form or documents, pumps messages before
 * asserting, and closes what it opened in a finally block. The ribbon tests switch the license on
 * first and back off at the end, so later tests find TestSupport.Main as it was.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using TalvoDex.Controls;
using Xunit;
using static TalvoDex.Tests.TestSupport;
using static TalvoDex.Tests.LicenseTests;

namespace TalvoDex.Tests
{
    /// <summary>
    /// The control suite's stand-in (issue 3) as the program's own forms use it: the registration wizard's
    /// pages and buttons, its validators, and the ribbon items bound to a document's commands.
    /// </summary>
    public class ControlSuiteTests
    {
        /// <summary>The registration wizard, opened on its own beside the main window.</summary>
        static frmRegistration OpenWizard(out Wizard wizard)
        {
            // Show and a pump run before the lookup, so the form's load step and any queued
            // messages have finished when the wizard named wzradFetchLicense is fetched and handed
            // back through the out parameter.
            frmRegistration form = new frmRegistration(TestSupport.Main);
            form.Show();
            TestSupport.Pump();
            wizard = Get<Wizard>(form, "wzradFetchLicense");
            return form;
        }

        /// <summary>The mouse released on the control (Mono's editor reports a selection made without the focus only so).</summary>
        static void ClickOn(Control control)
        {
            // OnClick is protected, so it is reached through reflection with empty event args. The
            // pump that follows lets the handlers that react to the click run before the caller
            // asserts.
            typeof(Control).GetMethod("OnClick", Any).Invoke(control, new object[] { System.EventArgs.Empty });
            TestSupport.Pump();
        }

        [Fact]
        public void WizardButtonsFollowThePageStatesAndRouteBackAndNext()
        {
            Wizard wizard;
            frmRegistration form = OpenWizard(out wizard);
            try
            {
                WizardPage start = Get<WizardPage>(form, "wzradFetchLicense_Start");
                WizardPage details = Get<WizardPage>(form, "wzradFetchLicense_Details");
                Assert.Same(start, Page(wizard));
                // On the start page both Back and Next are off, and Next stays off until
                // cbxAcceptTerms is checked below. Cancel is available from the start.
                Assert.False(WizardButton(wizard, "< Back").Enabled);
                Assert.False(WizardButton(wizard, "Next >").Enabled);
                Assert.True(WizardButton(wizard, "Cancel").Enabled);

                Get<CheckBoxX>(form, "cbxAcceptTerms").Checked = true;
                Press(wizard, "Next >");
                Assert.Same(details, Page(wizard));
                Get<TextBoxX>(form, "tbxProductKey").Text = Hidden(79968);
                // The key typed on the details page must survive a trip Back and then Next again.
                // This shows the page keeps its input rather than being rebuilt.
                Press(wizard, "< Back");
                Assert.Same(start, Page(wizard));
                Press(wizard, "Next >");
                Assert.Same(details, Page(wizard));
                Assert.Equal(Hidden(79968), Get<TextBoxX>(form, "tbxProductKey").Text);

                // The contact page allows no Back; the key-error page routes Back to the contact page,
                // which asks the server again and lands on the key error again.
                Get<TextBoxX>(form, "tbxEmailAddress").Text = Hidden(80328);
                Get<TextBoxX>(form, "tbxConfirmEmailAddress").Text = Hidden(80328);
                WizardPage contacting = Get<WizardPage>(form, "wzradFetchLicense_Contacting");
                WizardPage keyError = Get<WizardPage>(form, "wzradFetchLicense_ProductKeyError");
                // The handler records every page change. backOnContact captures Back's state at
                // the moment the contacting page appears, because by the time WaitFor returns the
                // wizard has already moved on to the key-error page.
                bool? backOnContact = null;
                var shown = new List<WizardPage>();
                wizard.WizardPageChanged += (sender, e) =>
                {
                    shown.Add(e.NewPage);
                    if (e.NewPage == contacting) backOnContact = WizardButton(wizard, "< Back").Enabled;
                };
                Press(wizard, "Next >");
                // The move to the key-error page arrives after Press returns, so the test polls
                // until both page changes have been recorded.
                WaitFor(() => shown.Count == 2);
                Assert.Equal(new[] { contacting, keyError }, shown);
                // Assert.Equal is used instead of Assert.False because backOnContact is a nullable
                // bool. A null would mean the contacting page was never shown and must fail too.
                Assert.Equal(false, backOnContact);
                Assert.False(WizardButton(wizard, "Finish").Enabled);
                Press(wizard, "< Back");
                // Back from the key-error page passes through the contacting page again and fails
                // the same way. That adds two more entries, for four in all.
                WaitFor(() => shown.Count == 4);
                Assert.Equal(new[] { contacting, keyError, contacting, keyError }, shown);
            }
            finally { form.Close(); }
        }

        [Fact]
        public void ValidatorsMarkFailedDetailsAndClearThem()
        {
            Wizard wizard;
            frmRegistration form = OpenWizard(out wizard);
            try
            {
                Get<CheckBoxX>(form, "cbxAcceptTerms").Checked = true;
                Press(wizard, "Next >");
                TextBoxX key = Get<TextBoxX>(form, "tbxProductKey");
                TextBoxX email = Get<TextBoxX>(form, "tbxEmailAddress");
                TextBoxX confirm = Get<TextBoxX>(form, "tbxConfirmEmailAddress");
                ErrorProvider errors = Get<ErrorProvider>(form, "ErrorProvider");
                // The background is captured before any input so the test can check that a failed
                // key tints the box and a passing one restores the same colour.
                Color plain = key.BackColor;

                key.Text = "ABCD-1234";
                Assert.Equal(Hidden(79897), errors.GetError(key));
                Assert.NotEqual(plain, key.BackColor);
                key.Text = Hidden(79968);
                Assert.Equal("", errors.GetError(key));
                Assert.Equal(plain, key.BackColor);

                // The confirmation must equal the address.
                email.Text = Hidden(80328);
                // The trailing "0" makes the confirmation differ from the address by one
                // character, which is enough to raise the mismatch error on the confirmation box.
                confirm.Text = Hidden(80328) + "0";
                Assert.Equal(Hidden(79842), errors.GetError(confirm));

                // Leaving the page clears every mark.
                key.Text = "ABCD-1234";
                Press(wizard, "< Back");
                Assert.Equal("", errors.GetError(key));
                Assert.Equal("", errors.GetError(confirm));
                Assert.Equal(plain, key.BackColor);
            }
            finally { form.Close(); }
        }

        // The close button of the document tabs closes the active document, through its own Close.
        [Fact]
        public void TheDocumentTabsCloseButtonClosesTheActiveDocument()
        {
            frmMain main = TestSupport.Main;
            // The license is turned on inside try so that the finally block always switches it
            // back off, even when an assertion fails.
            TestSupport.License(true);
            try
            {
                // Two documents are opened so that, after the close button is pressed, exactly one
                // remains. This shows only the active document was closed.
                Main<ButtonItem>("btnMenuNew").PerformClick();
                Main<ButtonItem>("btnMenuNew").PerformClick();
                TestSupport.Pump();
                Form active = main.ActiveMdiChild;
                ToolStrip tabs = Get<ToolStrip>(Main<TabStrip>("TabStrip"), "strip");
                // The close button is found by its tooltip "Close" among the items of the
                // ToolStrip named strip inside the main window's TabStrip.
                tabs.Items.Cast<ToolStripItem>().First(item => item.ToolTipText == "Close").PerformClick();
                TestSupport.Pump();
                // IsDisposed shows the active form was actually closed rather than only hidden or
                // deactivated.
                Assert.True(active.IsDisposed);
                Assert.Single(main.MdiChildren);
            }
            finally
            {
                TestSupport.License(false);
                CloseDocuments();
            }
        }

        [Fact]
        public void RibbonItemsReflectAndRunTheDocumentsCommands()
        {
            frmMain main = TestSupport.Main;
            // Declared outside try and set to null so the finally block can reach it even when
            // creating the document fails.
            frmDocument document = null;
            TestSupport.License(true);
            try
            {
                Main<ButtonItem>("btnMenuNew").PerformClick();
                TestSupport.Pump();
                document = (frmDocument)main.ActiveMdiChild;
                RichTextBoxX editor = document.SpinEditor;
                ButtonItem cut = Main<ButtonItem>("btnCut"), bold = Main<ButtonItem>("btnBold");
                editor.Text = "Some words to mark.";
                editor.Select(0, 0);
                ClickOn(editor);
                // With an empty selection Cut must be disabled. ClickOn stands in for the click
                // that makes the ribbon read the selection.
                Assert.False(cut.Enabled);

                // Selecting the first four characters, "Some", enables Cut. Bold starts unchecked,
                // then clicking it bolds the selection's font and the button reports Checked.
                editor.Select(0, 4);
                ClickOn(editor);
                Assert.True(cut.Enabled);
                Assert.False(bold.Checked);
                bold.PerformClick();
                TestSupport.Pump();
                Assert.True(editor.SelectionFont.Bold);
                Assert.True(bold.Checked);
            }
            finally
            {
                TestSupport.License(false);
                CloseUnsaved(document);
            }
        }
    }
}
