using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalbeMex.Controls;

namespace GalbeMex.Forms
{
    /// <summary>
    /// Wizard on the GalbeMex Form: shows the Pages in order between the header and the footer,
    /// calls the page's OnShow when it is shown and its button hooks when a button is pressed.
    /// </summary>
    public class Wizard2 : Form
    {
        public List<WizardPage> Pages { get { return pages; } }

        private List<WizardPage> pages = new List<WizardPage>();
        private WizardPage currentPage;
        private System.Windows.Forms.Panel pagePanel = new System.Windows.Forms.Panel();
        private Button prevButton = new Button();
        private Button nextButton = new Button();
        private Button cancelButton = new Button();

        public Wizard2()
        {
            ShowHeader = true;
            ShowFooter = true;
            ClientSize = new Size(704, 362);
            pagePanel.SetBounds(12, 70, 680, 238);
            pagePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(pagePanel);
            int x = 431;
            foreach (Button button in new[] { prevButton, nextButton, cancelButton })
            {
                button.SetBounds(x, 323, 83, 27);
                button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                Controls.Add(button);
                x += 89;
            }
            prevButton.Click += (s, e) => { currentPage.OnPrevButtonClick(); MovePage(-1); };
            nextButton.Click += (s, e) => { currentPage.OnNextButtonClick(); MovePage(1); };
            cancelButton.Click += (s, e) => currentPage.OnCancel();
            Load += (s, e) =>
            {
                // Each page gets its handle now, so that a page not shown yet can already pass calls
                // from other threads to the UI thread (InvokeRequired, BeginInvoke).
                foreach (WizardPage page in pages) page.CreateControl();
                if (pages.Count > 0) SetCurrentPage(pages[0]);
            };
        }

        /// <summary>
        /// Copies the current page's header text and button settings onto the form.
        /// </summary>
        public void UpdateControls()
        {
            if (currentPage == null) return;
            HeaderText2 = currentPage.HeaderText;
            prevButton.Visible = currentPage.PrevButtonVisible;
            prevButton.Enabled = currentPage.PrevButtonEnabled;
            prevButton.Text = currentPage.PrevButtonText;
            nextButton.Visible = currentPage.NextButtonVisible;
            nextButton.Enabled = currentPage.NextButtonEnabled;
            nextButton.Text = currentPage.NextButtonText;
            cancelButton.Visible = currentPage.CancelButtonVisible;
            cancelButton.Enabled = currentPage.CancelButtonEnabled;
            cancelButton.Text = currentPage.CancelButtonText;
        }

        private void MovePage(int argStep)
        {
            int i = pages.IndexOf(currentPage) + argStep;
            if (i >= 0 && i < pages.Count)
                SetCurrentPage(pages[i]);
        }

        private void SetCurrentPage(WizardPage argPage)
        {
            if (currentPage != null)
                pagePanel.Controls.Remove(currentPage);
            currentPage = argPage;
            currentPage.Dock = DockStyle.Fill;
            pagePanel.Controls.Add(currentPage);
            currentPage.Visible = true;
            currentPage.OnShow();
            UpdateControls();
        }
    }
}
