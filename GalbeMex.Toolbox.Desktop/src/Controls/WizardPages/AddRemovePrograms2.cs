/*
 * Shows the running page of an install, removal, update or repair wizard, and updates it as Report
 * objects arrive from the installer remoting client. The constructor picks the header and message
 * texts for the form's Mode, then subscribes to report changes. Each change passes through
 * UpdateReport, which moves to the UI thread and stores the latest report per Guid. It then
 * decides whether every report has ended and whether any has failed. When all have ended, it
 * unsubscribes, sets the buttons for the outcome and shows a message box. Until then, it keeps the
 * progress bar in marquee style and the navigation buttons disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages
{
  public class AddRemovePrograms2 : GalbeMex.Controls.WizardPage
  {
    private System.ComponentModel.IContainer components;
    private ReportViewer reportViewer1;
    private ProgressBar progressBar1;
    private Timer updateTimer;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.updateTimer = new System.Windows.Forms.Timer(this.components);
      this.reportViewer1 = new GalbeMex.Toolbox.Desktop.Controls.WizardPages.ReportViewer();
      this.SuspendLayout();
      // 
      // progressBar1
      // 
      this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.progressBar1.Location = new System.Drawing.Point(0, 13);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(600, 27);
      this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
      this.progressBar1.TabIndex = 10;
      // 
      // updateTimer
      // 
      this.updateTimer.Interval = 250;
      // 
      // reportViewer1
      // 
      this.reportViewer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.reportViewer1.Location = new System.Drawing.Point(0, 55);
      this.reportViewer1.Name = "reportViewer1";
      this.reportViewer1.Size = new System.Drawing.Size(600, 345);
      this.reportViewer1.TabIndex = 12;
      // 
      // AddRemovePrograms2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButtonEnabled = false;
      this.CancelButtonText = "&Megszakít";
      this.Controls.Add(this.reportViewer1);
      this.Controls.Add(this.progressBar1);
      this.Name = "AddRemovePrograms2";
      this.NextButtonEnabled = false;
      this.NextButtonText = "&Tovább >";
      this.PrevButtonEnabled = false;
      this.PrevButtonText = "< &Vissza";
      this.Size = new System.Drawing.Size(600, 400);
      this.ResumeLayout(false);

    }
    #endregion

    private Forms.Wizards.AddRemovePrograms form;
    /// <summary>
    /// Holds the latest Report for each Guid; a later report with the same Guid replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<Guid, Report> reports = new Dictionary<Guid,Report>();
    private bool finished;
    private readonly String headerTextFinish;
    private readonly String headerText;
    private readonly String messageFinish;
    private readonly String messageFinishError;

    /// <summary>
    /// This constructor throws InvalidOperationException whenever DesignMode is false. At run time
    /// the page is built through the constructor that takes the form.
    /// </summary>
    public AddRemovePrograms2()
    {
      InitializeComponent();
      if (!this.DesignMode)
        throw new InvalidOperationException();
    }

    public AddRemovePrograms2(Forms.Wizards.AddRemovePrograms argForm)
    {
      this.form = argForm;
      InitializeComponent();
      switch (this.form.Mode)
      {
        case GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Install:
          this.headerText = "Telepítés folyamatban.";
          this.headerTextFinish = "Telepítés befejezve.";
          this.messageFinish = "A telepítés sikeresen befejezve.";
          this.messageFinishError = "A telepítés hibásan befejezve.";
          break;
        case GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Uninstall:
          this.headerText = "Eltávolítás folyamatban.";
          this.headerTextFinish = "Eltávolítás befejezve.";
          this.messageFinish = "Az eltávolítás sikeresen befejezve.";
          this.messageFinishError = "Az eltávolítás hibásan befejezve.";
          break;
        case GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Update:
          this.headerText = "Frissítés folyamatban.";
          this.headerTextFinish = "Frissítés befejezve.";
          this.messageFinish = "A frissítés sikeresen befejezve.";
          this.messageFinishError = "A frissítés hibásan befejezve.";
          break;
        case GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Repair:
          this.headerText = "Javítás folyamatban.";
          this.headerTextFinish = "Javítás befejezve.";
          this.messageFinish = "A javítás sikeresen befejezve.";
          this.messageFinishError = "A javítás hibásan befejezve.";
          break;
      }


      // The remoting subscription is made first and the static event handler is attached after it.
      // UpdateReport undoes both once the run has finished.
      Program.InstallerRemotingClient.SubscribeReportChange();
      GalbeMex.Toolbox.Installer.RemotingClient.ReportChangeEvent += new GalbeMex.Toolbox.Installer.RemotingClient.ReportChangeEventHandler(RemotingClient_ReportChangeEvent);
    }

    void RemotingClient_ReportChangeEvent(Report argReport)
    {
      this.UpdateReport(argReport);
    }

    public override void OnShow()
    {
      // The viewer and the reports of an earlier run are cleared; this run's reports arrive after
      // the page is shown.
      this.reportViewer1.Clear();
      this.reports.Clear();
    }

    public void UpdateReport(Report argReport)
    {
      // Report changes can arrive off the UI thread. In that case the call is re-posted through
      // BeginInvoke and this call returns at once, so the controls are only touched on the UI
      // thread.
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new Action(() =>
        {
          this.UpdateReport(argReport);
        }));
        return;
      }

      if (this.reports.ContainsKey(argReport.Guid))
        this.reports[argReport.Guid] = argReport;
      else
        this.reports.Add(argReport.Guid, argReport);

      this.reportViewer1.UpdateReport(argReport);

      bool haveError = false;
      // Finished starts true only if the form has at least one report id and a report has come for
      // each of them. Any stored report that is None or InProgress sets it to false, and any Error
      // report sets haveError. For example, reports with the statuses Error, X and Y, where X and
      // Y are neither None nor InProgress, give finished true and haveError true.
      this.finished = this.form.ReportIDs.Count > 0 && this.reports.Count >= this.form.ReportIDs.Count;
      foreach (Report r in this.reports.Values)
        switch (r.Status)
        {
          case Report.StatusEnum.Error:
            haveError = true;
            break;
          case Report.StatusEnum.None:
            this.finished = false;
            break;
          case Report.StatusEnum.InProgress:
            this.finished = false;
            break;
        }

      if (this.finished)
      {
        Program.InstallerRemotingClient.UnsubscribeReportChange();
        // Removing works with a new delegate instance because delegates compare equal by target
        // and method.
        RemotingClient.ReportChangeEvent -= new RemotingClient.ReportChangeEventHandler(RemotingClient_ReportChangeEvent);
        this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
        this.HeaderText = this.headerTextFinish;
        this.CancelButtonText = "Bezár";
        if (haveError)
        {
          // After a failure, Prev is enabled to go back, and Cancel, now labelled as a close
          // button, is enabled.
          this.PrevButtonEnabled = true;
          this.NextButtonEnabled = false;
          this.CancelButtonEnabled = true;
          MessageBox.Show(this, this.messageFinishError, "Figyelem!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          // A successful uninstall leaves only the close button enabled. The other modes enable
          // Next and disable Cancel.
          if (this.form.Mode == GalbeMex.Toolbox.Desktop.Forms.Wizards.AddRemovePrograms.Modes.Uninstall)
          {
            this.PrevButtonEnabled = false;
            this.NextButtonEnabled = false;
            this.CancelButtonEnabled = true;
          }
          else
          {
            this.PrevButtonEnabled = false;
            this.NextButtonEnabled = true;
            this.CancelButtonEnabled = false;
          }
          MessageBox.Show(this, this.messageFinish, "Figyelem!", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
      else
      {
        // Not finished yet, so the marquee style, the running header and the abort text are set
        // back.
        if (this.progressBar1.Style != ProgressBarStyle.Marquee)
          this.progressBar1.Style = ProgressBarStyle.Marquee;

        this.HeaderText = this.headerText;

        this.PrevButtonEnabled = false;
        this.NextButtonEnabled = false;
        this.CancelButtonText = "Megszakít";
      }
    }

  }
}
