/*
 * A UserControl that can cover its content with a wait overlay (marquee bar plus text) or a
 * message overlay, and can show a header strip docked to its top. It also runs one data query at a
 * time on a background thread. StartDataQuery shows the wait overlay and starts a worker that
 * raises DataQuery off the UI thread. The worker then marshals back to the UI thread to hide the
 * overlay, stamp lastDataQuery and raise DataArrived, or DataError if the query threw.
 * dataQueryLock guards the thread field that both the caller and the worker reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;

namespace GalbeMex.Controls
{
    using Thread = System.Threading.Thread;
    /// <summary>
    /// ParentControlDesigner lets the designer drop child controls onto this control as if it were
    /// a plain panel.
    /// </summary>
    [System.ComponentModel.Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public class Panel : UserControl
    {
        /// <summary>
        /// showWait holds the last value given to ShowWait, while waitPanel exists only while the
        /// overlay is shown.
        /// </summary>
        private bool                       showWait;
        private System.Windows.Forms.Panel waitPanel;
        private ProgressBar                waitProgressBar;
        private System.Windows.Forms.Label waitLabel;
        /// <summary>
        /// waitText outlives the overlay, so text set while hidden is used when the label is next
        /// built.
        /// </summary>
        private string waitText       = "Betöltés folyamatban. Kérem várjon.";
        /// <summary>
        /// True builds the overlay only once, sizing it from the current panel size. For a 400x200
        /// panel the bar lands at (100,100), 200 wide, and the label at (10,10), 380 by 63, so the
        /// text sits just above the bar. The overlay is brought to the front on every true.
        /// </summary>
        public bool    ShowWait
        {
            get { return showWait; }
            set
            {
                showWait = value;
                if (showWait)
                {
                    if (waitPanel == null)
                    {
                        this.waitPanel  = new System.Windows.Forms.Panel();
                        Controls.Add(waitPanel);
                        waitPanel.Dock  = DockStyle.Fill;
                        this.waitProgressBar = new ProgressBar();
                        this.waitPanel.Controls.Add(this.waitProgressBar);
                        // Anchoring left and right makes the bar stretch as the panel's width
                        // changes after it is built.
                        this.waitProgressBar.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                        this.waitProgressBar.Location = new System.Drawing.Point((int)(this.waitPanel.Width * 0.25), this.waitPanel.Height / 2);
                        this.waitProgressBar.Size = new System.Drawing.Size((int)(this.waitPanel.Width * 0.5), 27);
                        this.waitProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;

                        this.waitLabel = new System.Windows.Forms.Label();
                        this.waitPanel.Controls.Add(this.waitLabel);
                        this.waitLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right; 
                        this.waitLabel.Location = new System.Drawing.Point(10, 10);
                        this.waitLabel.Size = new System.Drawing.Size(this.waitPanel.Width - 20, this.waitPanel.Height / 2 - 37);
                        this.waitLabel.Text = this.waitText;
                        this.waitLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
                    }
                    // This runs on every true, not just the first, so the overlay also covers
                    // children added after it was built.
                    waitPanel.BringToFront();
                }
                else
                {
                    if (waitPanel != null)
                    {
                        // Hiding discards the overlay and frees its window handles. The next show
                        // rebuilds it with the current size and waitText.
                        Controls.Remove(waitPanel);
                        waitPanel.Dispose();
                    }
                    waitPanel = null;
                }
            }
        }
        /// <summary>
        /// The text is stored before any thread check, so a later build uses it even if no label
        /// exists yet. Off the UI thread, the method re-runs itself through a synchronous Invoke,
        /// and only the UI-thread pass touches the label.
        /// </summary>
        private void SetWaitText(string argText)
        {
            this.waitText       = argText;
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(delegate() { SetWaitText(this.waitText); }));
            }
            else
            {
                if (this.waitLabel != null)
                {
                    this.waitLabel.Text = waitText;
                }
            }
        }
        public string  WaitText
        {
            // This reads the label, not waitText, so it returns an empty string while the overlay
            // is hidden, even after WaitText has been set.
            get { return (waitLabel == null ? "" : waitLabel.Text); }
            set { SetWaitText(value); }
        }

        /// <summary>
        /// showMessage mirrors ShowMessage. messagePanel and messageLabel exist only while the
        /// message overlay is shown.
        /// </summary>
        private bool   showMessage;
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.Label messageLabel;
        public  bool   ShowMessage
        {
            get { return showMessage;}
            set 
            {
                // Each true builds a new overlay in place of the one shown. Its label starts with
                // the loading text until MessageText is set.
                showMessage = value;
                if (showMessage)
                {
                    if (messagePanel != null)
                    {
                        Controls.Remove(messagePanel);
                        messagePanel.Dispose();
                    }
                    this.messagePanel  = new System.Windows.Forms.Panel();
                    Controls.Add(messagePanel);
                    messagePanel.Dock  = DockStyle.Fill;
                    messagePanel.BringToFront();

                    this.messageLabel = new System.Windows.Forms.Label();
                    this.messagePanel.Controls.Add(this.messageLabel);
                    this.messageLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    // The label is 100 high and placed so that its middle is the panel's vertical
                    // middle. At height 300 it spans y 100 to 200.
                    this.messageLabel.Location = new System.Drawing.Point(10, this.messagePanel.Height / 2 - 50);
                    this.messageLabel.Size = new System.Drawing.Size(this.messagePanel.Width - 20, 100);
                    this.messageLabel.Text = "Betöltés folyamatban. Kérem várjon.";
                    this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                }
                else
                {
                    if (messagePanel != null)
                    {
                        Controls.Remove(messagePanel);
                        messagePanel.Dispose();
                    }
                    messagePanel = null;
                }
            }
        }
        /// <summary>
        /// The setter is ignored while no message overlay exists, so set it after ShowMessage =
        /// true. A later true replaces the label and its text.
        /// </summary>
        public  string MessageText
        {
            get { return (messageLabel == null ? "" : messageLabel.Text); }
            set 
            {
                if (messageLabel != null)
                {
                    messageLabel.Text = value;
                }
            }
        }
        private string headerText = "";
        private System.Windows.Forms.Label headerLabel;
        /// <summary>
        /// ShowHeader has no flag of its own: it is true exactly while headerLabel exists.
        /// </summary>
        public bool ShowHeader
        {
            get { return (headerLabel != null); }
            set 
            {
                if (value)
                {
                    if (headerLabel == null)
                    {
                        // Suspending layout makes all the property changes below cost a single
                        // layout pass.
                        SuspendLayout();
                        headerLabel = new Label();
                        this.Controls.Add(headerLabel);
                        this.headerLabel.BackColor = System.Drawing.SystemColors.ControlDark;
                        this.headerLabel.Dock = System.Windows.Forms.DockStyle.Top;
                        this.headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                        this.headerLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
                        this.headerLabel.Location = new System.Drawing.Point(0, 0);
                        this.headerLabel.Name = "headerLabel";
                        this.headerLabel.Size = new System.Drawing.Size(751, 35);
                        this.headerLabel.TabIndex = 0;
                        this.headerLabel.Text = this.headerText;
                        this.headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                        // Docking is resolved from the back of the z-order forward. Sending the
                        // header to the back lets it claim the top strip first, so fill-docked
                        // overlays take only the space below it.
                        headerLabel.SendToBack();
                        ResumeLayout();

                    }
                }
                else
                {
                    if (this.headerLabel != null)
                    {
                        // The label is removed but kept in no field. A later true builds a fresh
                        // one from headerText.
                        this.Controls.Remove(headerLabel);
                        headerLabel = null;
                    }
                }
            }
        }
        public string HeaderText
        {
            get { return this.headerText;  }
            set           
            {
                this.headerText = value; 
                if (headerLabel != null)
                   headerLabel.Text = ' ' + headerText;
            }
        }

        public delegate void DataQueryEventHandler(Panel argSender);
        public delegate void DataArrivedEventHandler(Panel argSender);
        public delegate void DataErrorEventHandler(Panel argSender, Exception argException);

        /// <summary>
        /// DataQuery is raised on the worker thread. DataArrived and DataError are raised on the UI
        /// thread.
        /// </summary>
        public event DataQueryEventHandler DataQuery;
        public event DataArrivedEventHandler DataArrived;
        public event DataErrorEventHandler DataError;

        /// <summary>
        /// This is set to true on the caller's thread in StartDataQuery and to false on the UI
        /// thread when the query finishes or fails.
        /// </summary>
        public bool DataQueryInProgress { get; set; }
        /// <summary>
        /// This decides whether StartDataQuery shows the wait overlay. It defaults to true.
        /// </summary>
        private bool dataQueryShowWait = true;
        public bool DataQueryShowWait
        {
            get { return dataQueryShowWait; }
            set { dataQueryShowWait = value; }
        }
        /// <summary>
        /// dataQueryLock guards dataQueryThread, which is replaced by StartDataQuery and cleared by
        /// the worker.
        /// </summary>
        private object dataQueryLock   = new object();
        private Thread dataQueryThread;
        /// <summary>
        /// The default DateTime, year 1, means that no query has succeeded yet. It is updated only
        /// on success.
        /// </summary>
        private DateTime lastDataQuery;
        /// <summary>
        /// The text is built from nonzero days, hours and minutes, joined by commas. Seconds are
        /// added only when the whole gap is under a minute. A gap of 0:05:10 gives the approximate
        /// marker and then the minutes part. A gap of 0:00:42 gives the marker and then 42 seconds.
        /// A gap of 1:05:30 gives the hours part, a comma and then the minutes part.
        /// </summary>
        public string TimeSinceLastQuery
        {
            get 
            {
                if (lastDataQuery.Year == 1)
                {
                    return "";
                }
                TimeSpan diff = DateTime.Now - lastDataQuery;
                StringBuilder stb = new StringBuilder();
                if (diff.Days > 0)
                {
                    stb.Append(diff.Days + " napja");
                }
                if (diff.Hours > 0)
                {
                    if (stb.Length > 0) stb.Append(", ");
                    stb.Append(diff.Hours + " órája");
                }
                if (diff.Minutes > 0)
                {
                    if (stb.Length > 0) stb.Append(", "); else stb.Append("kb ");
                    stb.Append(diff.Minutes + " perce");
                }
                if (diff.TotalMinutes < 1)
                {
                    stb.Append("kb ").Append(Math.Floor(diff.TotalSeconds) + " másodperce");
                }
                return "Utoljára frissítve: " + stb.ToString();
            }
        }
        /// <summary>
        /// Call this on the UI thread, because it may create overlay controls. Any running worker
        /// is aborted first, so only the latest query can deliver DataArrived.
        /// </summary>
        public void    StartDataQuery()
        {
            DataQueryInProgress = true;
            ShowWait = DataQueryShowWait;
            lock (dataQueryLock)
            {
                if (dataQueryThread != null)
                {
                    // Abort raises ThreadAbortException inside the old worker, and the worker's
                    // outer catch absorbs it.
                    dataQueryThread.Abort();
                }
                dataQueryThread = new Thread(this.DataQueryThread);
            }
            dataQueryThread.Start();
        }
        /// <summary>
        /// The wait overlay and DataQueryInProgress are left as they are. The caller must reset
        /// them if the query is dropped.
        /// </summary>
        public void    AbortDataQuery()
        {
            lock (dataQueryLock)
            {
                if (dataQueryThread != null)
                {
                    dataQueryThread.Abort();
                }
            }
        }
        private void   DataQueryThread()
        {
            // The outer catch takes the ThreadAbortException from Abort, and the runtime re-raises
            // it at the end of the catch, which ends the thread.
            try
            {
                try
                {
                    OnDataQuery();
                }
                catch (Exception e)
                {
                    GalbeMex.Diag.Log.WriteError("Hiba az OnDataQuery-ben: " + e.ToString(), false);
                    // BeginInvoke queues the error handling without blocking, so the worker can
                    // clear its field and end right away.
                    BeginInvoke(new MethodInvoker(delegate()
                    {
                        ShowWait               = false;
                        DataQueryInProgress    = false;
                        OnDataError(e);
                    }));
                    // Clearing the field keeps a later Abort from targeting a thread that has
                    // already ended.
                    lock (dataQueryLock)
                    {
                        dataQueryThread        = null;
                    }
                    return;
                }
                try
                {
                    // Invoke blocks the worker until the DataArrived handlers return. If the
                    // control's handle is missing or gone, for example because it was closed
                    // mid-query, Invoke throws InvalidOperationException, and the result is
                    // dropped quietly.
                    Invoke(new MethodInvoker(delegate()
                    {
                        ShowWait = false;
                        DataQueryInProgress = false;
                        lastDataQuery = DateTime.Now;
                        OnDataArrived();
                    }));
                }
                catch (InvalidOperationException)
                {
                }
                lock (dataQueryLock)
                {
                    dataQueryThread        = null;
                }
            }
            catch (ThreadAbortException)
            {
            }
        }

        /// <summary>
        /// DataQuery handlers run off the UI thread, so any control access from them needs Invoke.
        /// </summary>
        protected virtual void OnDataQuery()
        {
            if (DataQuery != null)
            {
                DataQuery(this);
            }
        }
        /// <summary>
        /// This runs inside Invoke on the UI thread, after the overlay is hidden and lastDataQuery
        /// is stamped.
        /// </summary>
        protected virtual void OnDataArrived()
        {
            if (DataArrived != null)
            {
                DataArrived(this);
            }
        }

        /// <summary>
        /// This runs on the UI thread through BeginInvoke, after the overlay is hidden and
        /// DataQueryInProgress is cleared.
        /// </summary>
        protected virtual void OnDataError(Exception argException)
        {
            if (DataError != null)
            {
                DataError(this, argException);
            }
        }
    }
}
