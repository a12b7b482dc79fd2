/*
 * Shows a stream parsed by ESCDocument as a print preview that can also be printed, with zoom
 * controls in a hosted tool strip. Assigning Source starts the parse and a timer. Each tick reads
 * the parse status and updates the status panel. On a finished status the tick attaches
 * printDocument to the preview and stops. Preview and printing both draw pages by index through
 * the BeginPrint and PrintPage handlers. The zoom percent lives only as text in the combo box:
 * GetZoom parses it, and SetZoom writes both that text and the preview's fractional Zoom.
 */
using System;
using System.IO;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;
using GalbeMex.Printing;
using diag = GalbeMex.Diag;
using GalbeMex.Properties;

namespace GalbeMex.Controls
{
    public class ESCDocumentView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Owns updateTimer, so disposing this container in Dispose also disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PrintPreviewControl printPreviewControl;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.ProgressBar parseProgressBar;
        private System.Windows.Forms.Label parseStatusLabel;
        private System.Windows.Forms.Label parseErrorsLabel;
        private System.Windows.Forms.Panel parseStatusPanel;
        /// <summary>
        /// Its Interval is never set, so it ticks at the WinForms default of 100 ms while a parse
        /// is being watched.
        /// </summary>
        private System.Windows.Forms.Timer updateTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The status panel starts hidden at the bottom. The progress bar's Maximum of 10000 is the
        /// scale that updateTimer_Tick maps the parse percent onto.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.printPreviewControl = new System.Windows.Forms.PrintPreviewControl();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.parseProgressBar = new System.Windows.Forms.ProgressBar();
            this.parseStatusLabel = new System.Windows.Forms.Label();
            this.parseErrorsLabel = new System.Windows.Forms.Label();
            this.parseStatusPanel = new System.Windows.Forms.Panel();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.parseStatusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // printPreviewControl
            // 
            this.printPreviewControl.AutoZoom = false;
            this.printPreviewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printPreviewControl.Location = new System.Drawing.Point(0, 0);
            this.printPreviewControl.Name = "printPreviewControl";
            this.printPreviewControl.Rows = 3;
            this.printPreviewControl.Size = new System.Drawing.Size(866, 406);
            this.printPreviewControl.TabIndex = 1;
            this.printPreviewControl.UseAntiAlias = true;
            this.printPreviewControl.Zoom = 0.3746792130025663;
            // 
            // printDocument
            // 
            this.printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument_BeginPrint);
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
            // 
            // parseProgressBar
            // 
            this.parseProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.parseProgressBar.Location = new System.Drawing.Point(50, 36);
            this.parseProgressBar.Maximum = 10000;
            this.parseProgressBar.Name = "parseProgressBar";
            this.parseProgressBar.Size = new System.Drawing.Size(757, 23);
            this.parseProgressBar.TabIndex = 2;
            // 
            // parseStatusLabel
            // 
            this.parseStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.parseStatusLabel.AutoSize = true;
            this.parseStatusLabel.Location = new System.Drawing.Point(47, 14);
            this.parseStatusLabel.Name = "parseStatusLabel";
            this.parseStatusLabel.Size = new System.Drawing.Size(123, 13);
            this.parseStatusLabel.TabIndex = 3;
            this.parseStatusLabel.Text = "Feldolgozás folyamatban";
            // 
            // parseErrorsLabel
            // 
            this.parseErrorsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.parseErrorsLabel.Location = new System.Drawing.Point(50, 62);
            this.parseErrorsLabel.Name = "parseErrorsLabel";
            this.parseErrorsLabel.Size = new System.Drawing.Size(757, 69);
            this.parseErrorsLabel.TabIndex = 4;
            this.parseErrorsLabel.Text = "parseErrorsLabel";
            // 
            // parseStatusPanel
            // 
            this.parseStatusPanel.Controls.Add(this.parseStatusLabel);
            this.parseStatusPanel.Controls.Add(this.parseErrorsLabel);
            this.parseStatusPanel.Controls.Add(this.parseProgressBar);
            this.parseStatusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.parseStatusPanel.Location = new System.Drawing.Point(0, 406);
            this.parseStatusPanel.Name = "parseStatusPanel";
            this.parseStatusPanel.Size = new System.Drawing.Size(866, 138);
            this.parseStatusPanel.TabIndex = 5;
            this.parseStatusPanel.Visible = false;
            // 
            // updateTimer
            // 
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // ESCDocumentView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.printPreviewControl);
            this.Controls.Add(this.parseStatusPanel);
            this.Name = "ESCDocumentView";
            this.Size = new System.Drawing.Size(866, 544);
            this.VisibleChanged += new System.EventHandler(this.ESCDocumentView_VisibleChanged);
            this.parseStatusPanel.ResumeLayout(false);
            this.parseStatusPanel.PerformLayout();
            this.ResumeLayout(false);

        }


        /// <summary>
        /// One document instance is reused; each Source assignment parses into it again.
        /// </summary>
        private ESCDocument escDocument = new ESCDocument();
        /// <summary>
        /// Zero-based index of the next page PrintPage will draw; Source and BeginPrint reset it.
        /// </summary>
        private int pageIndex;
        private bool controlDown;

        /// <summary>
        /// The tool strip is built here but stays hidden and outside any panel until ToolStripPanel
        /// is assigned and the control is visible. TextChanged is hooked only after the combo text
        /// is set to "100%", so that assignment fires no handler. SetZoom(100) then replaces the
        /// designer zoom of about 0.37 with 1.0.
        /// </summary>
        public ESCDocumentView()
        {
            InitializeComponent();
            this.MouseWheel += new MouseEventHandler(ESCDocumentView_MouseWheel);

            printToolStripButton = new ToolStripButton();
            printToolStripButton.AutoSize = false;
            printToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            printToolStripButton.Image = Resources.print_24x24;
            printToolStripButton.ImageScaling = ToolStripItemImageScaling.None;
            printToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            printToolStripButton.Size = new System.Drawing.Size(32, 32);
            printToolStripButton.Text = "Nyomtatás";
            printToolStripButton.Click += new EventHandler(printToolStripButton_Click);

            zoomInToolStripButton = new System.Windows.Forms.ToolStripButton();
            zoomInToolStripButton.AutoSize = false;
            zoomInToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            zoomInToolStripButton.Image = Resources.zoom_in_24x24;
            zoomInToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            zoomInToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            zoomInToolStripButton.Size = new System.Drawing.Size(32, 32);
            zoomInToolStripButton.Text = "Nyomtatás";
            zoomInToolStripButton.Click += new System.EventHandler(zoomInToolStripButton_Click);

            zoomToolStripComboBox = new ToolStripComboBox();
            zoomToolStripComboBox.Items.Add("10%");
            zoomToolStripComboBox.Items.Add("25%");
            zoomToolStripComboBox.Items.Add("50%");
            zoomToolStripComboBox.Items.Add("75%");
            zoomToolStripComboBox.Items.Add("100%");
            zoomToolStripComboBox.Items.Add("150%");
            zoomToolStripComboBox.Items.Add("300%");
            zoomToolStripComboBox.Items.Add("600%");
            zoomToolStripComboBox.Text = "100%";
            zoomToolStripComboBox.AutoSize = false;
            zoomToolStripComboBox.Width = 60;
            zoomToolStripComboBox.TextChanged += new EventHandler(zoomToolStripComboBox_TextChanged);

            zoomOutToolStripButton = new System.Windows.Forms.ToolStripButton();
            zoomOutToolStripButton.AutoSize = false;
            zoomOutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            zoomOutToolStripButton.Image = Resources.zoom_out_24x24;
            zoomOutToolStripButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            zoomOutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            zoomOutToolStripButton.Name = "zoomOutToolStripButton";
            zoomOutToolStripButton.Size = new System.Drawing.Size(32, 32);
            zoomOutToolStripButton.Text = "Nyomtatás";
            zoomOutToolStripButton.Click += new System.EventHandler(zoomOutToolStripButton_Click);

            toolStrip = new ToolStrip();
            toolStrip.Items.AddRange(new ToolStripItem[] { printToolStripButton, zoomInToolStripButton, zoomToolStripComboBox, zoomOutToolStripButton });
            toolStrip.Location = new System.Drawing.Point(3, 24);
            toolStrip.Name = "toolStrip";
            toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            toolStrip.Size = new System.Drawing.Size(114, 32);
            toolStrip.TabIndex = 2;
            toolStrip.Visible = false;

            SetZoom(100);
        }

        private void ESCDocumentView_MouseWheel(object sender, MouseEventArgs e)
        {
            // The modifier state is read when the wheel event arrives, so the wheel zooms only
            // while Ctrl is held.
            controlDown = (ModifierKeys & Keys.Control) == Keys.Control;
            if (controlDown)
            {
                if (e.Delta > 0)
                {
                    // Each notch scales by a tenth of the current zoom: 100% becomes 110% going
                    // up, or 90% going down.
                    SetZoom(GetZoom() * 1.1);
                }
                else
                {
                    SetZoom(GetZoom() * 0.9);
                }
            }
        }

        public string ImagesDirectory
        {
            get
            {
                return escDocument.ImagesDirectory;
            }
            set
            {
                escDocument.ImagesDirectory = value;
            }
        }

        /// <summary>
        /// Besides starting the parse, this rewinds pageIndex and starts the timer that polls for
        /// completion.
        /// </summary>
        public Stream Source
        {
            set
            {
                escDocument.BeginParse(value, @"c:\a.pdf");
                pageIndex = 0;
                updateTimer.Start();
            }
        }

        public ToolStripPanel ToolStripPanel
        {
            get
            {
                return toolStripPanel;
            }
            // Moves the tool strip from the old panel to the new one; null only takes it out of the
            // old one. Assigning the current panel does nothing.
            set
            {
                if (toolStripPanel == value)
                {
                    return;
                }
                if (toolStripPanel != null && toolStrip != null)
                {
                    if (toolStripPanel.Controls.Contains(toolStrip))
                    {
                        toolStripPanel.Controls.Remove(toolStrip);
                    }
                }
                toolStripPanel = value;
                if (toolStripPanel != null)
                    toolStripPanel.Controls.Add(toolStrip);
            }
        }

        /// <summary>
        /// Returns 0 for text that double.Parse rejects, such as an empty box, and marks the box
        /// red; SetZoom treats 0 as no change. For " 150% " the trimmed and stripped "150" gives
        /// 150. Parsing follows the current culture's number format.
        /// </summary>
        private double GetZoom()
        {
            double retval = 0;
            try
            {
                string s = zoomToolStripComboBox.Text.Trim().Replace("%", "");
                retval = double.Parse(s);
                zoomToolStripComboBox.BackColor = System.Drawing.SystemColors.Window;
            }
            catch
            {
                zoomToolStripComboBox.BackColor = Color.Red;
            }
            return retval;
        }

        /// <summary>
        /// A zoom of 0 is ignored, so bad combo text leaves the preview zoom as it was. The text is
        /// rounded to whole percent, while the preview gets the exact value: 99.0 gives "99%" and
        /// Zoom 0.99. Text that already reads this zoom, such as a number being typed, is kept.
        /// </summary>
        private void SetZoom(double argZoom)
        {
            if (argZoom == 0)
            {
                return;
            }
            // Writing Text fires TextChanged, which calls SetZoom again. On that second call
            // GetZoom already equals the value, so the text is not rewritten again and the
            // recursion stops.
            if (GetZoom() != argZoom)
                zoomToolStripComboBox.Text = argZoom.ToString("0") + "%";
            printPreviewControl.Zoom = argZoom / 100;
        }

        private void zoomToolStripComboBox_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke. Partial input that does not parse yields 0 and is ignored,
            // so the preview keeps its last good zoom.
            SetZoom(GetZoom());
        }

        private void printToolStripButton_Click(object sender, EventArgs e)
        {
            Print();
        }

        private void zoomInToolStripButton_Click(object sender, EventArgs e)
        {
            // The float factor is widened to double, so 100 becomes about 110.0000002. The text
            // still shows "110%", and the preview gets Zoom of about 1.1.
            SetZoom(GetZoom() * 1.1f);
        }

        private void zoomOutToolStripButton_Click(object sender, EventArgs e)
        {
            SetZoom(GetZoom() * 0.9f);
        }

        /// <summary>
        /// The preview and each real print run go through the page events again, so drawing must
        /// start from the first page every time, or from the first page of a range chosen in the
        /// print dialog.
        /// </summary>
        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // FromPage is one-based and pageIndex zero-based: a range starting at page 3 starts at
            // index 2.
            pageIndex = printDocument.PrinterSettings.PrintRange == PrintRange.SomePages ? printDocument.PrinterSettings.FromPage - 1 : 0;
        }

        /// <summary>
        /// Landscape state of the last page laid out. Pages whose orientation is Default inherit
        /// it. updateTimer_Tick seeds it when parsing finishes.
        /// </summary>
        bool prevLandscape;

        /// <summary>
        /// Draws the page at pageIndex, then advances. It also sets the orientation on
        /// e.PageSettings for the page that comes next. Example with 5 pages and range 2–3:
        /// BeginPrint sets index 1. That page is drawn and index becomes 2, and 2 &lt; 5 and 2 &lt;
        /// 3, so there are more pages. The next page is drawn and index becomes 3, and 3 &lt; 3
        /// fails, so printing stops.
        /// </summary>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // With no pages one blank page is still produced, since HasMorePages is then false (1
            // < 0 fails).
            if (escDocument.PageCount > 0)
            {
                escDocument.DrawPage(pageIndex, e.Graphics);
            }
            pageIndex++;
            e.HasMorePages = pageIndex < escDocument.PageCount && (printDocument.PrinterSettings.PrintRange != PrintRange.SomePages || pageIndex < printDocument.PrinterSettings.ToPage);
            if (e.HasMorePages)
            {
                // Indexes the page about to be drawn, not the one just drawn; HasMorePages
                // guarantees it exists.
                switch (escDocument.Pages[pageIndex].Orientation)
                {
                    case ESCDocument.OrientationCode.Default:
                        e.PageSettings.Landscape = prevLandscape;
                        break;
                    case ESCDocument.OrientationCode.Landscape:
                        e.PageSettings.Landscape = true;
                        break;
                    case ESCDocument.OrientationCode.Portrait:
                        e.PageSettings.Landscape = false;
                        break;
                }
                prevLandscape = e.PageSettings.Landscape;
            }

        }

        /// <summary>
        /// Clears the label when there are no errors; otherwise lists one error per line, each
        /// followed by a newline.
        /// </summary>
        private void ShowErrors()
        {
            if (escDocument.ParseStatus.errors.Count == 0)
            {
                parseErrorsLabel.Text = "";
                return;
            }
            string str = "";
            foreach (var item in escDocument.ParseStatus.errors)
            {
                str += item + "\n";
            }

            parseErrorsLabel.Text = str;
        }
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // Called on every timer tick. Only the two finished statuses stop the timer;
            // NotStarted and InProgress keep polling.
            switch (escDocument.ParseStatus.code)
            {
                case ESCDocument.StatusCode.NotStarted:
                    parseStatusPanel.Visible = false;
                    parseStatusLabel.Text = "";
                    parseErrorsLabel.Text = "";
                    break;
                case ESCDocument.StatusCode.InProgress:
                    parseStatusLabel.Text = "Feldolgozás folyamatban:";
                    // Scales percent onto the 0–10000 bar: 42.5 gives 4250. A result outside 0 to
                    // Maximum makes the ProgressBar setter throw.
                    parseProgressBar.Value = (int)(escDocument.ParseStatus.percent * 100);
                    ShowErrors();
                    parseStatusPanel.Visible = true;
                    break;
                case ESCDocument.StatusCode.Finished:
                    parseStatusLabel.Text = "Feldolgozás kész.";
                    parseProgressBar.Value = parseProgressBar.Maximum;
                    if (escDocument.PageCount > 0)
                    {
                        // The default orientation follows the first page; a first page of Default
                        // or Portrait orientation gives portrait.
                        printDocument.DefaultPageSettings.Landscape = escDocument.Pages[0].Orientation == ESCDocument.OrientationCode.Landscape;
                    }
                    prevLandscape = printDocument.DefaultPageSettings.Landscape;
                    // Attaching the document makes the preview lay out its pages, which runs
                    // BeginPrint and PrintPage.
                    printPreviewControl.Document = printDocument;
                    // One row per page stacks the pages vertically, with at least one row when the
                    // document is empty.
                    printPreviewControl.Rows = Math.Max(escDocument.PageCount, 1);
                    parseStatusPanel.Visible = false;
                    // Polling ends here. A later Source assignment starts it again.
                    updateTimer.Stop();
                    break;
                case ESCDocument.StatusCode.FinishedWithErrors:
                    parseStatusLabel.Text = "Feldolgozás kész.";
                    parseProgressBar.Value = parseProgressBar.Maximum;
                    // As above; the orientation is not read back from the settings, which throw
                    // where no printer is installed.
                    if (escDocument.PageCount > 0)
                    {
                        prevLandscape = escDocument.Pages[0].Orientation == ESCDocument.OrientationCode.Landscape;
                        printDocument.DefaultPageSettings.Landscape = prevLandscape;
                    }
                    printPreviewControl.Document = printDocument;
                    printPreviewControl.Rows = Math.Max(escDocument.PageCount, 1);
                    // The panel stays visible so the errors can be read under the preview.
                    ShowErrors();
                    parseStatusPanel.Visible = true;
                    updateTimer.Stop();
                    break;
                default:
                    break;
            }
            // Runs on every tick, including while parsing. Update repaints only regions already
            // invalidated.
            if (printPreviewControl.Rows != escDocument.PageCount)
            {
                printPreviewControl.Update();
            }
        }

        /// <summary>
        /// Keeps the hosted tool strip's visibility in step with this control's visibility.
        /// </summary>
        private void ESCDocumentView_VisibleChanged(object sender, EventArgs e)
        {
            if (toolStrip != null)
            {
                toolStrip.Visible = this.Visible;
            }
        }

        private System.Windows.Forms.ToolStripPanel toolStripPanel;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton printToolStripButton;
        private System.Windows.Forms.ToolStripButton zoomInToolStripButton;
        private System.Windows.Forms.ToolStripComboBox zoomToolStripComboBox;
        private System.Windows.Forms.ToolStripButton zoomOutToolStripButton;

        /// <summary>
        /// Prints straight away with printDocument's current settings, without showing a dialog.
        /// </summary>
        public void Print()
        {
            printDocument.Print();
        }

        public void PrintDialog()
        {
            PrintDialog printDialog = new PrintDialog
            {
                AllowSomePages = true,
                ShowHelp = true,
                Document = printDocument
            };

            if (printDialog.ShowDialog()==DialogResult.OK)
            {
                printDocument.Print();
                // The chosen range holds for this print only; the preview shows every page.
                printDocument.PrinterSettings.PrintRange = PrintRange.AllPages;
            }
        }

        /// <summary>
        /// The preview's StartPage: the zero-based index of the first page shown.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return this.printPreviewControl.StartPage;
            }
        }

        /// <summary>
        /// Taken from the parsed document, so it stays 0 until parsing has produced pages.
        /// </summary>
        public int PageCount
        {
            get
            {
                return escDocument.PageCount;
            }
        }
    }
}
