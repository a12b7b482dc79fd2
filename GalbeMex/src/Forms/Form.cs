/*
 * Paints an optional header band (an image plus two text rows) and footer band in the window
 * background, shows a marquee wait overlay between them, and lets the user drag the window by the
 * top and bottom strips. It can also store window placement, grid column widths and order, and
 * splitter positions under the current user's registry, keyed by the form's Name and each
 * control's Name. Turning SavePositions on loads the stored values once and then hooks Resize and
 * Move so later changes are written back. While a load is running, the loadInProgress flag turns
 * each save method into a no-op, so values applied by the load are not written back during it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeMex.Forms
{
    /// <summary>
    /// Form osztály.
    /// Egyedi beállításokat foglalja magába
    /// </summary>
    public class Form : System.Windows.Forms.Form
    {
        #region Properties

        /// <summary>
        /// Set by LoadFormSettings for the length of a load. A nested load returns at once while it
        /// is true, and so do SaveFormSettings, SaveDGVSettings and SaveSCSettings.
        /// </summary>
        private bool loadInProgress;
        private bool glass;

        #region Header
        // ------------------ Header ------------------
        private const int headerHeight = 64;

        /// <summary>
        /// When true, OnPaintBackground fills the top headerHeight pixels and draws the image, both
        /// text rows and a separator line.
        /// </summary>
        private bool showHeader;
        /// <summary>
        /// When non-null, it is drawn as a 48x48 square at (12,8), and the header text starts at x
        /// 68 instead of x 12.
        /// </summary>
        private Image headerImage;
        /// <summary>
        /// Drawn as the first header row at y 12. The second text field is drawn at y 36.
        /// </summary>
        private string headerText1;
        private string headerText2;
        #endregion

        #region Footer
        // ------------------ Footer ------------------
        private const int footerHeight = 48;

        /// <summary>
        /// When true, OnPaintBackground draws a line just above the bottom footerHeight pixels and
        /// fills them.
        /// </summary>
        private bool showFooter;
        #endregion

        #region WaitPanel
        // ------------------ WaitForm ------------------
        const int waitPanelTop = headerHeight + 2;

        /// <summary>
        /// Mirrors the last value given to ShowWait. WaitText and StopWait do nothing to the
        /// overlay while it is false.
        /// </summary>
        private bool showWait;
        /// <summary>
        /// The overlay panel. It is null while hidden, and each ShowWait = true builds a fresh one
        /// together with its progress bar and label.
        /// </summary>
        Panel waitPanel;
        ProgressBar waitProgressBar;
        Label waitLabel;
        #endregion

        #region ObjectPositions
        // ------------------ ObjectPositions ------------------
        private bool savePositions;
        /// <summary>
        /// These delegate instances are kept so that turning SavePositions off can unsubscribe
        /// exactly the handlers it added.
        /// </summary>
        private EventHandler formResizeEventHandler;
        private EventHandler formMoveEventHandler; 
        #endregion

        private System.ComponentModel.IContainer components;        

        /// <summary>
        /// Disposes components only on explicit disposal (disposing true), then lets the base form
        /// release its handle and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets font-based autoscaling and a 472x262 client size before the constructor sets up the
        /// overlay state.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 262);
            this.Name = "Form";
            this.Text = "Form";
            this.ResumeLayout(false);

        } 
        #endregion

        /// <summary>
        /// UpdateGlass resets the header and footer brushes to these same system brushes.
        /// </summary>
        private Brush headerBrush = SystemBrushes.ControlLightLight;
        private Brush footerBrush = SystemBrushes.ControlLight;
        private Pen linePen = SystemPens.ControlDark;
        /// <summary>
        /// Default overlay message. ShowWait copies it into each new label, so a text set while
        /// hidden appears the next time the overlay is shown.
        /// </summary>
        private String waitText = "Betöltés folyamatban. Kérem várjon.";

        public Form()
        {
            InitializeComponent();
            // Runs the hidden branch of ShowWait, leaving waitPanel null.
            ShowWait = false;
        }

        /// <summary>
        /// Called from the ShowHeader and ShowFooter setters just before they invalidate the form.
        /// </summary>
        private void UpdateGlass()
        {
            headerBrush = SystemBrushes.ControlLightLight;
            footerBrush = SystemBrushes.ControlLight;
        }

        /// <summary>
        /// The setter invalidates the form so the next background paint adds or removes the header
        /// band.
        /// </summary>
        public bool ShowHeader
        {
            get { return showHeader; }
            set
            {
                showHeader = value;
                UpdateGlass();
                Invalidate();
            }
        }

        /// <summary>
        /// Repaints because a non-null image also shifts the header text from x 12 to x 68.
        /// </summary>
        public Image HeaderImage
        {
            get { return headerImage; }
            set
            {
                headerImage = value;
                Invalidate();
            }
        }

        public string HeaderText1
        {
            get { return headerText1; }
            set
            {
                headerText1 = value;
                Invalidate();
            }
        }

        public string HeaderText2
        {
            get { return headerText2; }
            set
            {
                headerText2 = value;
                Invalidate();
            }
        }

        public bool ShowFooter
        {
            get { return showFooter; }
            set
            {
                showFooter = value;
                UpdateGlass();
                Invalidate();
            }
        }

        /// <summary>
        /// Setting true builds an overlay spanning the full client width, from y 66 (headerHeight +
        /// 2) down to footerHeight + 2 pixels above the bottom. For example, a client height of 262
        /// gives a top of 66 and a height of 262 - 66 - 48 - 2 = 146. The panel is anchored on all
        /// sides, so it follows later resizes. Setting false removes and disposes the panel.
        /// </summary>
        public bool ShowWait
        {
            get { return showWait; }
            set
            {
                showWait = value;
                if (showWait)
                {
                    // An overlay already shown is replaced, not left under the new one.
                    if (waitPanel != null)
                    {
                        Controls.Remove(waitPanel);
                        waitPanel.Dispose();
                    }
                    waitPanel = new Panel();
                    Controls.Add(waitPanel);
                    waitPanel.Left = 0;
                    waitPanel.Width = ClientRectangle.Width;
                    waitPanel.Top = waitPanelTop;
                    waitPanel.Height = ClientRectangle.Height - waitPanel.Top - footerHeight - 2;
                    waitPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    // Puts the overlay above the controls already on the form, so they are covered
                    // while it is shown.
                    waitPanel.BringToFront();

                    // The bar sits at half the panel height with 10-pixel side margins. On a
                    // 472x146 panel it lands at (10,73) with a size of 452x27. Marquee style
                    // animates without needing a value.
                    waitProgressBar = new ProgressBar();
                    waitPanel.Controls.Add(waitProgressBar);
                    waitProgressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    waitProgressBar.Location = new Point(10, waitPanel.Height / 2);
                    waitProgressBar.Size = new Size(waitPanel.Width - 20, 27);
                    waitProgressBar.Style = ProgressBarStyle.Marquee;


                    // The label sits directly above the bar, at half the panel height minus 27 (y
                    // 46 for a 146-pixel panel), and shows the current waitText.
                    waitLabel = new Label();
                    waitPanel.Controls.Add(waitLabel);
                    waitLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    waitLabel.Location = new Point(10, waitPanel.Height / 2 - 27);
                    waitLabel.Size = new Size(waitPanel.Width - 20, 27);
                    waitLabel.Text = waitText;
                    waitLabel.TextAlign = ContentAlignment.MiddleCenter;
                }
                else
                {
                    if (waitPanel != null)
                    {
                        Controls.Remove(waitPanel);
                        waitPanel.Dispose();
                    }
                    // Cleared so that a later ShowWait = true starts from no overlay.
                    waitPanel = null;
                }
            }
        }

        /// <summary>
        /// The new text is always stored, so the next overlay shows it. The visible label changes
        /// only while the overlay is shown. Calls from another thread go through Invoke, because
        /// WinForms controls must be changed on the thread that created them.
        /// </summary>
        public string WaitText
        {
            get { return waitText; }
            set
            {
                waitText = value;
                if (!showWait)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    Invoke(new Action(() => { waitLabel.Text = waitText; }));
                }
                else
                {
                    waitLabel.Text = waitText;
                }
            }
        }

        /// <summary>
        /// Marks completion by switching the bar from marquee to a full continuous bar, but leaves
        /// the overlay visible; ShowWait = false removes it. A call from another thread re-runs
        /// itself on the UI thread, and the return stops it from also running on the calling
        /// thread.
        /// </summary>
        public void StopWait()
        {
            if (!showWait)
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke(new Action(() => { StopWait(); }));
                return;
            }
            waitProgressBar.Style = ProgressBarStyle.Continuous;
            waitProgressBar.Value = waitProgressBar.Maximum;
        }

        /// <summary>
        /// Scales headerImage into a 48x48 square at (12,8); OnPaintBackground calls it only when
        /// the image is non-null.
        /// </summary>
        public void DrawHeaderImage(Graphics argGraphics)
        {
            argGraphics.DrawImage(headerImage, new Rectangle(12, 8, footerHeight, footerHeight));
        }

        /// <summary>
        /// Draws over the base background. The header fills y 0 to 63, adds the image and text
        /// rows, and ends with a line at y 64. The footer puts a line at ClientHeight - 49 and
        /// fills the last 48 pixels, so a 262-pixel client gets a line at y 213.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (showHeader)
            {
                e.Graphics.FillRectangle(headerBrush, 0, 0, ClientRectangle.Width, headerHeight);

                // The text x position: 12 without an image, or 68 with one (12 + 48 for the image
                // + 8 gap).
                int pos = 12;

                // draw HeaderImage
                if (headerImage != null)
                {
                    DrawHeaderImage(e.Graphics);
                    pos = 68;
                }

                Font font1, font2;

                // The glass branch draws a bold first row through DrawTextOnGlass, and both row
                // rectangles take their height from font1.
                if (glass)
                {
                    // first row
                    font1 = new Font(this.Font, FontStyle.Bold);
                    font2 = this.Font;

                    // DrawTextOnGlass - PInvoke DrawThemeTextEx
                    // http://msdn.microsoft.com/en-us/library/bb773232.aspx
                    DrawTextOnGlass(e.Graphics, HeaderText1, font1,
                        new Rectangle(pos, 12, this.Width - pos - 10, (int)font1.GetHeight()),
                        Color.Black, TextFormatFlags.Default);

                    // secund row
                    DrawTextOnGlass(e.Graphics, HeaderText2, font2,
                        new Rectangle(pos, 36, this.Width - pos - 10, (int)font1.GetHeight()),
                        Color.Black, TextFormatFlags.Default);
                }
                else
                {
                    // first row
                    font1 = new Font(this.Font.FontFamily, 15F, FontStyle.Regular);
                    // The plain branch uses a 15-point first row and the form font for the second
                    // row, both rendered with ClearType grid fitting.
                    font2 = this.Font;

                    // normal render
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    // first row
                    e.Graphics.DrawString(HeaderText1, font1, SystemBrushes.WindowText, pos, 12);
                    // secund row
                    e.Graphics.DrawString(HeaderText2, font2, SystemBrushes.WindowText, pos, 36);
                }
                // The separator line lies on the header's bottom edge, y = headerHeight.
                e.Graphics.DrawLine(linePen, 0, headerHeight, ClientRectangle.Width, headerHeight);
            }


            // The footer line is drawn one pixel above the filled band, so the fill does not cover
            // it.
            if (showFooter)
            {
                e.Graphics.DrawLine(linePen, 0, ClientRectangle.Height - footerHeight - 1,
                    ClientRectangle.Width, ClientRectangle.Height - footerHeight - 1);

                e.Graphics.FillRectangle(footerBrush, 0, ClientRectangle.Height - footerHeight,
                    ClientRectangle.Width, footerHeight);
            }
        }

        /// <summary>
        /// The base class handles the message first. If its hit-test result was the client area and
        /// the point is over the header or footer strip, the result becomes caption, so the system
        /// lets the user drag the window from there. This happens whether or not the bands are
        /// painted.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            //WM_NCHITTEST - http://msdn.microsoft.com/en-us/library/ms645618.aspx
            if (m.Msg == 0x84)
            {
                //HTCLIENT - http://msdn.microsoft.com/en-us/library/ms645618.aspx
                IntPtr result = m.Result;
                // Only HTCLIENT is rewritten, so border, system caption and other non-client
                // results from the base class stay as they are.
                if (result.ToInt32() == 0x1)
                {
                    if (IsOnGlass(m.LParam.ToInt32()))
                    {
                        //HTCAPTION - http://msdn.microsoft.com/en-us/library/ms645618.aspx
                        m.Result = new IntPtr(0x2);
                    }
                }
            }
        }

        /// <summary>
        /// lParam packs screen coordinates, x in the low 16 bits and y above them. After conversion
        /// to client coordinates the point counts if y is under 64 or over Height - 48. Height is
        /// the outer window height, so a window 300 high matches at y &gt; 252.
        /// </summary>
        private bool IsOnGlass(int lParam)
        {
            int x = lParam & 0xFFFF;
            int y = lParam >> 16;

            Point point = this.PointToClient(new Point(x, y));

            return
                point.Y < headerHeight ||
                point.Y > this.Height - footerHeight;
        }

        private void DrawTextOnGlass(Graphics graphics, string text,
            Font font, Rectangle bounds, Color color, TextFormatFlags flags)
        {
            // Draws onto the raw device context: it selects a GDI copy of the font, takes the
            // active-caption theme, and draws composited text with a 2-pixel glow. The HDC is
            // released at the end, because the Graphics object cannot be used while its HDC is
            // held.
            IntPtr hdc = graphics.GetHdc();
            IntPtr hfont = font.ToHfont();

            Win32.SelectObject(hdc, hfont);

            System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(
                System.Windows.Forms.VisualStyles.VisualStyleElement.Window.Caption.Active);

            Win32.DTTOPTS dttOpts = new Win32.DTTOPTS();
            // The Win32 API reads dwSize to know how large the options structure is.
            dttOpts.dwSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32.DTTOPTS));
            dttOpts.dwFlags = Win32.DTT_COMPOSITED | Win32.DTT_GLOWSIZE | Win32.DTT_TEXTCOLOR;
            dttOpts.crText = ColorTranslator.ToWin32(color);
            dttOpts.iGlowSize = 2;

            // The bounds are moved 5 pixels left and up, and the last two values passed are the
            // width and height plus 10.
            Win32.RECT rect = new Win32.RECT(bounds.Left - 5, bounds.Top - 5,
                bounds.Right - bounds.Left + 10, bounds.Bottom - bounds.Top + 10);

            // A length of -1 tells DrawThemeTextEx that the text is null-terminated.
            Win32.DrawThemeTextEx(renderer.Handle, hdc, 0, 0, text, -1, (int)flags, ref rect, ref dttOpts);

            graphics.ReleaseHdc(hdc);
        }

        #region Colors
        // ------------------ Colors -------------------
        private static Color transparencyColor = Color.FromArgb(255, 1, 0, 0);
        #endregion

        public void UpdateSkin()
        {
        }

        /// <summary>
        /// Invalidates the whole form after a resize, because the band widths and the footer
        /// position depend on the client size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        /// <summary>
        /// The setter acts only when the value changes. Turning it on sets a manual start position
        /// so stored coordinates are used, loads the stored settings, hooks Resize and Move, and
        /// attaches handlers to the splitters present at that moment. Turning it off unhooks only
        /// the form's Resize and Move handlers.
        /// </summary>
        public bool SavePositions
        {
            get { return savePositions; }
            set
            {
                if (savePositions != value)
                {
                    savePositions = value;
                    if (savePositions)
                    {
                        StartPosition = FormStartPosition.Manual;
                        LoadFormSettings();
                        formResizeEventHandler = new EventHandler(Form_Resize);
                        Resize += formResizeEventHandler;
                        formMoveEventHandler = new EventHandler(Form_Move);
                        Move += formMoveEventHandler;
                        foreach (Control crtl in Controls)
                        {
                            AddControlEventHandlers(crtl);
                        }
                    }
                    else
                    {
                        Resize -= formResizeEventHandler;
                        Move -= formMoveEventHandler;
                    }
                }
            }
        }

        private void AddDGVEventHandlers(DataGridView argDGV)
        {
        }

        /// <summary>
        /// Each move of the SplitContainer writes its splitter distance through SaveSCSettings.
        /// </summary>
        private void AddSCEventHandlers(SplitContainer argSC)
        {
            argSC.LocationChanged += new EventHandler(SC_LocationChanged);
        }

        /// <summary>
        /// Walks the control tree depth-first, so grids and splitters nested inside panels or split
        /// panels are reached too.
        /// </summary>
        private void AddControlEventHandlers(Control argControl)
        {
            if (argControl is DataGridView)
            {
                AddDGVEventHandlers(argControl as DataGridView);
            }
            else if (argControl is SplitContainer)
            {
                AddSCEventHandlers(argControl as SplitContainer);
            }

            foreach (Control ctrl in argControl.Controls)
            {
                AddControlEventHandlers(ctrl);
            }
        }

        /// <summary>
        /// Every resize writes the form's own placement only; controls are saved when
        /// SaveFormSettings(true) is called.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            SaveFormSettings(false);
        }

        private void Form_Move(object sender, EventArgs e)
        {
            SaveFormSettings(false);
        }

        private void DGV_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            SaveDGVSettings(sender as DataGridView);
        }

        private void DGV_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            SaveDGVSettings(sender as DataGridView);
        }

        private void DGV_DataSourceChanged(object sender, EventArgs eventArgs)
        {
            LoadDGVSettings(sender as DataGridView);
        }

        private void SC_LocationChanged(object sender, EventArgs e)
        {
            SaveSCSettings(sender as SplitContainer);
        }

        /// <summary>
        /// Writes values under a key named after the form, and Registry.SetValue creates the key
        /// when it is missing. A maximized window stores only the flag, so the last normal location
        /// and size stay stored. A normal window stores its location, and also its size when the
        /// border is Sizable. A minimized window stores the flag as 0. Passing true also saves
        /// every grid and splitter in the control tree.
        /// </summary>
        public void SaveFormSettings(bool argSaveControls)
        {
            if (loadInProgress) { return; }
            string keyname = @"HKEY_CURRENT_USER\Software\GalbeMex\Ber\GUI\" + this.Name + '\\';            
            switch (WindowState)
            {
                case FormWindowState.Maximized:
                    Microsoft.Win32.Registry.SetValue(keyname, "maximized", 1);
                    break;
                case FormWindowState.Normal:
                    Microsoft.Win32.Registry.SetValue(keyname, "maximized", 0);
                    Microsoft.Win32.Registry.SetValue(keyname, "location_x", Location.X);
                    Microsoft.Win32.Registry.SetValue(keyname, "location_y", Location.Y);
                    if (this.FormBorderStyle == System.Windows.Forms.FormBorderStyle.Sizable)
                    {
                        Microsoft.Win32.Registry.SetValue(keyname, "size_width", Size.Width);
                        Microsoft.Win32.Registry.SetValue(keyname, "size_height", Size.Height);
                    }
                    break;
                case FormWindowState.Minimized:
                    Microsoft.Win32.Registry.SetValue(keyname, "maximized", 0);
                    break;
                default:
                    break;
            }
            if (argSaveControls)
            {
                foreach (Control control in Controls)
                {
                    SaveControlSettings(control);
                }
            }
        }

        private void SaveControlSettings(Control argControl)
        {
            if (argControl is DataGridView)
            {
                SaveDGVSettings(argControl as DataGridView);
            }
            else if (argControl is SplitContainer)
            {
                SaveSCSettings(argControl as SplitContainer);
            }
            foreach (Control ctrl in argControl.Controls)
            {
                SaveControlSettings(ctrl);
            }
        }

        /// <summary>
        /// Stores the sorted column's name (empty when unsorted) and the SortOrder text. Then, in a
        /// subkey per column, it stores the width under "bottomRow" and the display index. A blank
        /// column name throws, because the name forms part of the key path; columns before it are
        /// already written by then.
        /// </summary>
        private void SaveDGVSettings(DataGridView argDGV)
        {
            if (loadInProgress) { return; }
            string keyname = @"HKEY_CURRENT_USER\Software\GalbeMex\Ber\GUI\"
                + this.Name + '\\' + argDGV.Name + '\\';                        
            Microsoft.Win32.Registry.SetValue(keyname, "sorted_column", argDGV.SortedColumn == null ? "" : argDGV.SortedColumn.Name);
            Microsoft.Win32.Registry.SetValue(keyname, "sort_order", argDGV.SortOrder.ToString());
            string columnsKey = keyname + @"columns\";
            string colKeyName;
            foreach (DataGridViewColumn col in argDGV.Columns)
            {
                if (col.Name.Trim().Length == 0)
                {
                    throw new ArgumentException();
                }
                colKeyName = columnsKey + col.Name + '\\';                

                Microsoft.Win32.Registry.SetValue(colKeyName, "bottomRow", col.Width);
                Microsoft.Win32.Registry.SetValue(colKeyName, "display_index", col.DisplayIndex);
            }            
        }

        /// <summary>
        /// The key uses the Name of the splitter's containing form, while LoadSCSettings uses
        /// this.Name. The two match when the splitter sits on this form.
        /// </summary>
        private void SaveSCSettings(SplitContainer argSC)
        {
            if (loadInProgress) { return; }
            System.Windows.Forms.Form pForm = argSC.FindForm();
            string keyname = @"HKEY_CURRENT_USER\Software\GalbeMex\Ber\GUI\" + pForm.Name + '\\' + argSC.Name + '\\';
            Microsoft.Win32.Registry.SetValue(keyname, "splitter_distance", argSC.SplitterDistance);            
        }

        /// <summary>
        /// Applies stored placement under loadInProgress with layout suspended, then loads the
        /// grids and splitters. Missing values fall back to the current location and size.
        /// </summary>
        public void LoadFormSettings()
        {
            if (loadInProgress)
            {
                return;
            }
            loadInProgress = true;
            SuspendLayout();
            string keyname = @"HKEY_CURRENT_USER\Software\GalbeMex\Ber\GUI\" + this.Name + '\\';            
            string key;
            key = "maximized";
            // Registry.GetValue returns the default 0 for a missing value and null for a missing
            // key, and Convert.ToInt32(null) is 0. Either way, the window counts as not maximized.
            if (Convert.ToInt32(Microsoft.Win32.Registry.GetValue(keyname, key, 0)) == 0)
            {
                key = "location_x";
                int locX = Utils.RegistryGetIntValue(keyname, key, Location.X);
                key = "location_y";
                int locY = Utils.RegistryGetIntValue(keyname, key, Location.Y);

                Point location = new System.Drawing.Point(locX, locY);
                this.Location = location;
                if (this.FormBorderStyle == System.Windows.Forms.FormBorderStyle.Sizable)
                {
                    key = "size_width";
                    int width = Utils.RegistryGetIntValue(keyname, key, Size.Width);
                    key = "size_height";
                    int height = Utils.RegistryGetIntValue(keyname, key, Size.Height);
                    Size size = new System.Drawing.Size(width, height);
                    this.Size = size;
                }

                // Only the top-left corner is checked, against the working area of the screen
                // nearest to it. For example, with a 1920x1040 area at (0,0), a stored x of 2500
                // fails the check, and an 800x600 form is placed at (560,220).
                Rectangle screen = Screen.GetWorkingArea(Location);

                if (!((Location.X >= screen.Left && Location.X <= screen.Right)
                    && (Location.Y >= screen.Top && Location.Y <= screen.Bottom)))
                {
                    // az ablak nem látható --> ablak közepére tesszük
                    Location = new Point((screen.Width - Size.Width) / 2, (screen.Height - Size.Height) / 2);
                }
            }
            else
            {
                // For a maximized window, the stored location and size are not read.
                WindowState = FormWindowState.Maximized;
            }

            // Controls are loaded while loadInProgress is still true, so the grid and splitter
            // changes made here are not saved back.
            foreach (Control control in Controls)
            {
                LoadControlSettings(control);
            }
            ResumeLayout();
            loadInProgress = false;
        }

        /// <summary>
        /// For each column, it reads the width and display index, using the current values as
        /// fallbacks, and remembers the column whose name equals the stored sorted_column. An
        /// exception inside a column's reads is logged as a warning, and the loop moves on to the
        /// next column. A blank column name throws outside the try block.
        /// </summary>
        private void LoadDGVSettings(DataGridView argDGV)
        {
            string keyname = @"HKEY_CURRENT_USER\Software\GalbeMex\Ber\GUI\"
                + this.Name + '\\' + argDGV.Name + '\\';
            string columnsKey = keyname + @"columns\";
            DataGridViewColumn sort_column = null;
            string colKeyName;
            string key;
            foreach (DataGridViewColumn col in argDGV.Columns)
            {
                if (col.Name.Trim().Length == 0)
                {
                    throw new ArgumentException();
                }
                colKeyName = columnsKey + col.Name + '\\';
                try
                {
                    key = "bottomRow";
                    col.Width = Utils.RegistryGetIntValue(colKeyName, key, col.Width);
                    key = "display_index";
                    col.DisplayIndex = Utils.RegistryGetIntValue(colKeyName, key, col.DisplayIndex);

                    if (col.Name == Utils.RegistryGetStringValue(keyname, "sorted_column", ""))
                    {
                        sort_column = col;
                    }
                }
                catch (Exception ex)
                {
                    Diag.Log.WriteWarning(2, ex.ToString(), false);
                }
            }

            if (sort_column != null)
            {
                string sort_order = Utils.RegistryGetStringValue(keyname, "sort_order", "");
                // Sorts ascending only when the stored text is exactly "Ascending". Any other
                // text, including "None" or an empty string, sorts descending.
                argDGV.Sort(sort_column, sort_order == ListSortDirection.Ascending.ToString()
                    ? ListSortDirection.Ascending
                    : ListSortDirection.Descending
                );
            }
        }

        /// <summary>
        /// Sets the splitter distance from the stored value, or keeps the current one if nothing is
        /// stored.
        /// </summary>
        private void LoadSCSettings(SplitContainer argSC)
        {
            string keyname = @"HKEY_CURRENT_USER\Software\GalbeMex\Ber\GUI\"
               + this.Name + '\\' + argSC.Name + '\\';

            argSC.SplitterDistance = Utils.RegistryGetIntValue(keyname, "splitter_distance", argSC.SplitterDistance);
        }

        /// <summary>
        /// Walks the control tree the same way as SaveControlSettings, so loading and saving reach
        /// the same controls.
        /// </summary>
        private void LoadControlSettings(Control argControl)
        {
            if (argControl is DataGridView)
            {
                LoadDGVSettings(argControl as DataGridView);
            }
            else if (argControl is SplitContainer)
            {
                LoadSCSettings(argControl as SplitContainer);
            }

            foreach (Control ctrl in argControl.Controls)
            {
                LoadControlSettings(ctrl);
            }
        }
    }
}
