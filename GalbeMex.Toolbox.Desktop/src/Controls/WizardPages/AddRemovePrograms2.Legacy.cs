/*
 * Shows the live progress of an install, uninstall or update wizard step by polling installer
 * reports. The constructor chooses header and message texts from the owning form's mode and starts
 * a 250 ms timer. Each tick fetches the reports for the form's report IDs, shows them in the
 * viewer and decides whether every report has left the New and InProgress states. Once all have,
 * the timer stops, the progress bar stops animating, the wizard buttons are set for success or
 * error and a message box is shown. Becoming visible again restarts polling.
 */
using GalbeMex.Toolbox.Desktop.Controls.ReportViewer;
using GalbeMex.Toolbox.Desktop.Forms.Wizards;
using GalbeMex.Toolbox.Installer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages
{
    public class AddRemovePrograms2 : GalbeMex.Controls.WizardPage
    {
        private IContainer components;
        private ReportViewer reportViewer1;
        private ProgressBar progressBar1;
        private Timer updateTimer;

        /// <summary>
        /// Owning wizard form; supplies the Mode and the ReportIDs list polled on every tick.
        /// </summary>
        private AddRemovePrograms form;
        private bool finished;
        private string headerTextFinish;
        private string headerText;
        private string messageFinish;
        private string messageFinishError;

        /// <summary>
        /// Tervező által üresen történő létrehozáshoz szükséges.
        /// </summary>
        public AddRemovePrograms2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A varázsló oldal konstruktora.
        /// </summary>
        /// <param name="argForm">Tartalmazó űrlap.</param>
        public AddRemovePrograms2(AddRemovePrograms argForm)
        {
            form = argForm;

            // Must run before the timer start below, because it creates updateTimer.
            InitializeComponent();

            // A mode not listed here leaves all four texts null.
            switch (form.Mode)
            {
                case AddRemovePrograms.Modes.Install:
                    headerText = "Telepítés folyamatban.";
                    headerTextFinish = "Telepítés befejezve.";
                    messageFinish = "A telepítés sikeresen befejezve.";
                    messageFinishError = "A telepítés hibásan befejezve.";
                    break;

                case AddRemovePrograms.Modes.Uninstall:
                    headerText = "Eltávolítás folyamatban.";
                    headerTextFinish = "Eltávolítás befejezve.";
                    messageFinish = "Az eltávolítás sikeresen befejezve.";
                    messageFinishError = "Az eltávolítás hibásan befejezve.";
                    break;

                case AddRemovePrograms.Modes.Update:
                    headerText = "Frissítés folyamatban.";
                    headerTextFinish = "Frissítés befejezve.";
                    messageFinish = "A frissítés sikeresen befejezve.";
                    messageFinishError = "A frissítés hibásan befejezve.";
                    break;
            }

            updateTimer.Start();
        }

        /// <summary>
        /// The timer was created with the components container, so disposing the container also
        /// disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            progressBar1 = new ProgressBar();
            updateTimer = new Timer(components);
            reportViewer1 = new ReportViewer();
            SuspendLayout();
            //
            // progressBar1
            //
            progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBar1.Location = new Point(0, 13);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(600, 27);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 10;
            //
            // updateTimer
            //
            updateTimer.Interval = 250;
            updateTimer.Tick += new EventHandler(updateTimer_Tick);
            //
            // reportViewer1
            //
            reportViewer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            reportViewer1.Location = new Point(0, 55);
            reportViewer1.Name = "reportViewer1";
            reportViewer1.Size = new Size(600, 345);
            reportViewer1.TabIndex = 12;
            //
            // AddRemovePrograms2
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButtonEnabled = false;
            CancelButtonText = "&Megszakít";
            Controls.Add(reportViewer1);
            Controls.Add(progressBar1);
            Name = "AddRemovePrograms2";
            NextButtonEnabled = false;
            NextButtonText = "&Tovább >";
            PrevButtonEnabled = false;
            PrevButtonText = "< &Vissza";
            Size = new Size(600, 400);
            VisibleChanged += new EventHandler(AddRemovePrograms2_VisibleChanged);
            ResumeLayout(false);
        }

        public override void OnShow()
        {
            // Empties the viewer; the next timer tick fills it again from the current reports.
            reportViewer1.Clear();
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 250 ms on the UI thread, so the viewer always shows the latest report
            // states.
            List<Report> reports = Controller.GetInstallerReports(form.ReportIDs);
            reportViewer1.Reports = reports;

            bool error = false;

            // Ha nincs még riport állítsuk be false értékre, máskülönben
            // megtörténhet, hogy a kód lefut miközben belefut egy riport
            // állapotfrissítési hívásba, ekkor még üres a riport lista!
            finished = form.ReportIDs.Count > 0;

            // A report in the Error state only sets the error flag and does not by itself keep
            // finished false. A New or InProgress report clears finished. For example, with one
            // Error report and one InProgress report, error is true and finished is false, so
            // polling continues.
            foreach (Report report in reports)
            {
                switch (report.Status)
                {
                    case Report.StatusEnum.Error:
                        error = true;
                        break;

                    case Report.StatusEnum.New:
                        finished = false;
                        break;

                    case Report.StatusEnum.InProgress:
                        finished = false;
                        break;
                }
            }
            if (finished)
            {
                // Stopped before the message box is shown, so later ticks cannot show it again.
                updateTimer.Stop();

                progressBar1.Style = ProgressBarStyle.Continuous;
                HeaderText = headerTextFinish;
                CancelButtonText = "Bezár";

                if (error)
                {
                    // After an error only Prev and Cancel are usable, so the user can go back.
                    PrevButtonEnabled = true;
                    NextButtonEnabled = false;
                    CancelButtonEnabled = true;
                    MessageBox.Show(this, messageFinishError, "Figyelem!",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // A successful uninstall only offers closing; install and update enable Next
                    // and disable Cancel.
                    if (form.Mode == AddRemovePrograms.Modes.Uninstall)
                    {
                        PrevButtonEnabled = false;
                        NextButtonEnabled = false;
                        CancelButtonEnabled = true;
                    }
                    else
                    {
                        PrevButtonEnabled = false;
                        NextButtonEnabled = true;
                        CancelButtonEnabled = false;
                    }
                    MessageBox.Show(this, messageFinish, "Figyelem!",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                // Restores the animation if the reports go back to New or InProgress after an
                // earlier finish.
                if (progressBar1.Style != ProgressBarStyle.Marquee)
                {
                    progressBar1.Style = ProgressBarStyle.Marquee;
                }
                HeaderText = headerText;
                PrevButtonEnabled = false;
                NextButtonEnabled = false;
                CancelButtonText = "Megszakít";
            }
        }

        private void AddRemovePrograms2_VisibleChanged(object sender, EventArgs e)
        {
            // Restarts polling when the page is shown again after a finish stopped the timer.
            if (Visible && !updateTimer.Enabled)
            {
                updateTimer.Start();
            }
        }
    }
}
