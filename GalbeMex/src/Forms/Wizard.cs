/*
 * A form that shows one WizardPage at a time inside pagePanel, with a header text and image above
 * it and Previous, Next and Cancel buttons below it. The buttons move through Pages in list order.
 * UpdateControls copies each button's visibility, enabled state and text from the current page.
 * Cancel and form closing are handed to the page's OnCancel, and the form closes by itself only
 * when no page is current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Controls;

namespace GalbeMex.Forms
{
    public class Wizard : Form
    {
        /// <summary>
        /// Pages should be filled before the form loads, because Load shows the first one.
        /// </summary>
        public List<WizardPage> Pages          { get { return pages; } }

        private List<WizardPage> pages         = new List<WizardPage>();
        private WizardPage       currentPage;
        /// <summary>
        /// closing makes FormClosing pass the close to OnCancel only once and is never reset.
        /// </summary>
        private bool             closing;
        private System.Windows.Forms.Panel headerPanel;
        private Label            headerLabel1;
        private Label            headerLabel2;
        private System.Windows.Forms.Panel pagePanel;
        private Button           prevButton;
        private Button           nextButton;
        private Button           cancelButton;

        public Wizard() : base()
        {
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return headerLabel1.Text; }
            set { headerLabel1.Text = value; }
        }

        private PictureBox pictureBox1;

        public Image Image
        {
            get { return pictureBox1.Image; }
            set { pictureBox1.Image = value; }
        }

        /// <summary>
        /// This is public so that a page can refresh the buttons after changing its own settings.
        /// It needs a current page, or it throws NullReferenceException.
        /// </summary>
        public void UpdateControls()
        {
            this.headerLabel2.Text  = currentPage.HeaderText;
            
            this.prevButton.Visible = currentPage.PrevButtonVisible;
            this.prevButton.Enabled = currentPage.PrevButtonEnabled;
            this.prevButton.Text    = currentPage.PrevButtonText;

            this.nextButton.Visible = currentPage.NextButtonVisible;
            this.nextButton.Enabled = currentPage.NextButtonEnabled;
            this.nextButton.Text    = currentPage.NextButtonText;

            this.cancelButton.Visible = currentPage.CancelButtonVisible;
            this.cancelButton.Enabled = currentPage.CancelButtonEnabled;
            this.cancelButton.Text    = currentPage.CancelButtonText;
        }

        /// <summary>
        /// The old page is hidden and removed but not disposed, so it keeps its state when shown
        /// again. A null page leaves pagePanel empty and the buttons unchanged.
        /// </summary>
        private void SetCurrentPage(WizardPage argPage)
        {
            if (this.currentPage != null)
            {
                this.currentPage.Visible = false;
                this.pagePanel.Controls.Remove(this.currentPage);
            }

            this.currentPage = argPage;

            if (this.currentPage != null)
            {
                this.pagePanel.Controls.Add(this.currentPage);
                this.currentPage.Visible = true;
                this.currentPage.Dock = DockStyle.Fill;

                UpdateControls();

                this.currentPage.Focus();
            }
        }

        /// <summary>
        /// With no pages, the buttons get fixed default texts and are all shown and enabled.
        /// </summary>
        private void Wizard_Load(object sender, EventArgs e)
        {
            if (Pages.Count > 0)
            {
                SetCurrentPage(Pages.First());
            }
            else
            {
                prevButton.Visible = true;
                prevButton.Enabled = true;
                prevButton.Text = "< &Előző";

                nextButton.Visible = true;
                nextButton.Enabled = true;
                nextButton.Text = "&Következő >";

                cancelButton.Visible = true;
                cancelButton.Enabled = true;
                cancelButton.Text = "&Mégsem";
            }
        }

        private void prevButton_Click(object sender, EventArgs e)
        {
            // IndexOf returns -1 when no page is current, so this does nothing.
            int i = Pages.IndexOf(this.currentPage);
            if (i > 0)
            {
                SetCurrentPage(Pages[i - 1]);
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            // If no page is current, i is -1, so Next shows Pages[0]. On the last page, such as
            // index 2 of 3, Next does nothing.
            int i = Pages.IndexOf(this.currentPage);
            if (i < Pages.Count -1)
            {
                SetCurrentPage(Pages[i + 1]);
            }
        }

        /// <summary>
        /// With a page shown, the page decides what Cancel does through OnCancel.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (this.currentPage != null)
            {
                this.currentPage.OnCancel();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// e.Cancel is never set, so the close goes ahead after OnCancel runs.
        /// </summary>
        private void Wizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.closing)
            {
                this.closing = true;
                if (this.currentPage != null)
                {
                    this.currentPage.OnCancel();
                }
                else
                {
                    Close();
                }
            }
        }

        private void headerPanel_Paint(object sender, PaintEventArgs e)
        {
            // This draws a one-pixel line along the header panel's bottom row as a separator.
            Pen pen = new Pen(SystemColors.ControlDark);
            e.Graphics.DrawLine(pen,
                0  , headerPanel.Height -1,  // x1, y1
                headerPanel.Width, headerPanel.Height - 1); // x2, y2
        }

        #region " Windows Form Designer generated code "

        //Form overrides dispose to clean up the component list.

        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on explicit disposal, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.headerPanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.headerLabel2 = new System.Windows.Forms.Label();
            this.headerLabel1 = new System.Windows.Forms.Label();
            this.pagePanel = new System.Windows.Forms.Panel();
            this.prevButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            this.headerPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.headerPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.headerPanel.Controls.Add(this.pictureBox1);
            this.headerPanel.Controls.Add(this.headerLabel2);
            this.headerPanel.Controls.Add(this.headerLabel1);
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(704, 65);
            this.headerPanel.TabIndex = 0;
            this.headerPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.headerPanel_Paint);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(4, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // headerLabel2
            // 
            this.headerLabel2.AutoSize = true;
            this.headerLabel2.Location = new System.Drawing.Point(70, 39);
            this.headerLabel2.Name = "headerLabel2";
            this.headerLabel2.Size = new System.Drawing.Size(88, 13);
            this.headerLabel2.TabIndex = 1;
            this.headerLabel2.Text = "HeaderPageText";
            // 
            // headerLabel1
            // 
            this.headerLabel1.AutoSize = true;
            this.headerLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.headerLabel1.Location = new System.Drawing.Point(70, 15);
            this.headerLabel1.Name = "headerLabel1";
            this.headerLabel1.Size = new System.Drawing.Size(73, 13);
            this.headerLabel1.TabIndex = 0;
            this.headerLabel1.Text = "HeaderText";
            // 
            // pagePanel
            // 
            this.pagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pagePanel.BackColor = System.Drawing.SystemColors.Control;
            this.pagePanel.Location = new System.Drawing.Point(12, 70);
            this.pagePanel.Name = "pagePanel";
            this.pagePanel.Size = new System.Drawing.Size(680, 238);
            this.pagePanel.TabIndex = 1;
            // 
            // prevButton
            // 
            this.prevButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.prevButton.Location = new System.Drawing.Point(431, 323);
            this.prevButton.Name = "prevButton";
            this.prevButton.Size = new System.Drawing.Size(83, 27);
            this.prevButton.TabIndex = 2;
            this.prevButton.Text = "< &Előző";
            this.prevButton.UseVisualStyleBackColor = true;
            this.prevButton.Click += new System.EventHandler(this.prevButton_Click);
            // 
            // nextButton
            // 
            this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextButton.Location = new System.Drawing.Point(520, 323);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(83, 27);
            this.nextButton.TabIndex = 3;
            this.nextButton.Text = "&Következő >";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(609, 323);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(83, 27);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "&Mégsem";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // Wizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 362);
            this.Controls.Add(this.prevButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.pagePanel);
            this.Controls.Add(this.headerPanel);
            this.Name = "Wizard";
            this.ShowFooter = true;
            this.ShowHeader = true;
            this.ShowIcon = false;
            this.Text = "Wizard";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Wizard_FormClosing);
            this.Load += new System.EventHandler(this.Wizard_Load);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
