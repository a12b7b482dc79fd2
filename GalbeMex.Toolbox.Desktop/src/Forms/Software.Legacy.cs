/*
 * Edits one software record in a dialog: a group, a name, and optional default and public packages
 * taken from that software's cached editor packages. Create fills each combo box from the shared
 * caches under their locks, with a placeholder at index 0. OK copies the choices onto the record
 * and starts panel1's data query. Its DataQuery handler writes the record through the web service.
 * DataArrived then closes with OK, while DataError shows the exception and keeps the dialog open.
 * UpdateButtons allows OK only with a group chosen, a valid name and no query running.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using GalbeMex.Controls;
using GalbeMex.Forms;
using static Database;

namespace GalbeMex.Toolbox.Desktop.Forms
{
  internal class Software : GalbeMex.Forms.Form
  {
    #region Constructors

    public Software()
    {
      HeaderText1 = "Új szoftver létrehozása";
      // The new record lives only in memory until OK starts the save.
      software = new global::Database.Software(0, 0, "", 0, 0);

      Create();
    }

    public Software(global::Database.Software argSoftware)
    {
      HeaderText1 = "Szoftver karbantartás";
      // The caller's record is edited in place. OK sets its fields before the save starts, so
      // those changes stay on the object even if the write fails.
      software = argSoftware;

      Create();
    }

    #endregion

    #region Privates

    #region Methods

    private void Create()
    {
      // The constructor's header outlasts the designer's generic one.
      string header = HeaderText1;
      InitializeComponent();
      HeaderText1 = header;

      groupComboBox.DisplayMember = nameof(SoftwareGroup.Name);
      groupComboBox.ValueMember = nameof(SoftwareGroup.Id);
      // Index 0 is a "(Nincs)" string placeholder. UpdateButtons keeps OK disabled while it is
      // selected, so the SoftwareGroup cast in okButton_Click never meets the string.
      groupComboBox.Items.Add("(Nincs)");
      groupComboBox.SelectedIndex = 0;

      {
        bool lockTaken = false;

        try
        {
          // The shared dictionary is locked while it is enumerated. The ref flag makes the finally
          // block release it only if it was actually acquired.
          Monitor.Enter(softwareGroups, ref lockTaken);

          // Groups are listed by name. The lock is held for the whole loop, including the
          // Items.Add calls.
          foreach (SoftwareGroup softwareGroup in softwareGroups.Values.OrderBy(g => g.Name))
          {
            groupComboBox.Items.Add(softwareGroup);

            // If no group matches, the placeholder stays selected and OK stays disabled until the
            // user picks one.
            if (software.SoftwareGroupId == softwareGroup.Id)
            {
              groupComboBox.SelectedItem = softwareGroup;
            }
          }
        }
        finally
        {
          if (lockTaken)
            Monitor.Exit(softwareGroups);
        }
      }

      nameTextBox.Text = software.Name;

      // Both package boxes are filled the same way: each gets its own placeholder and its own pass
      // over the editor package cache under its lock.
      defaultPackageComboBox.DisplayMember = nameof(EditorPackage.Name);
      defaultPackageComboBox.ValueMember = nameof(EditorPackage.Id);
      defaultPackageComboBox.Items.Add("(Nincs)");
      defaultPackageComboBox.SelectedIndex = 0;

      {
        bool lockTaken = false;

        try
        {
          Monitor.Enter(editorPackages, ref lockTaken);

          // Only packages whose SoftwareId equals this entry's Id are offered.
          foreach (EditorPackage editorPackage in editorPackages.Values.Where(p => p.SoftwareId == software.Id).OrderBy(p => p.Name))
          {
            defaultPackageComboBox.Items.Add(editorPackage);

            // When no offered package has the DefaultPackageId, as with 0, the placeholder stays
            // selected, and a save then writes 0 back.
            if (software.DefaultPackageId == editorPackage.Id)
            {
              defaultPackageComboBox.SelectedItem = editorPackage;
            }
          }
        }
        finally
        {
          if (lockTaken)
            Monitor.Exit(editorPackages);
        }
      }

      publicPackageComboBox.DisplayMember = nameof(EditorPackage.Name);
      publicPackageComboBox.ValueMember = nameof(EditorPackage.Id);
      publicPackageComboBox.Items.Add("(Nincs)");
      publicPackageComboBox.SelectedIndex = 0;

      {
        bool lockTaken = false;

        try
        {
          Monitor.Enter(editorPackages, ref lockTaken);

          foreach (EditorPackage editorPackage in editorPackages.Values.Where(p => p.SoftwareId == software.Id).OrderBy(p => p.Name))
          {
            publicPackageComboBox.Items.Add(editorPackage);

            if (software.PublicPackageId == editorPackage.Id)
            {
              publicPackageComboBox.SelectedItem = editorPackage;
            }
          }
        }
        finally
        {
          if (lockTaken)
            Monitor.Exit(editorPackages);
        }
      }
    }

    private void UpdateButtons()
    {
      // The in-progress check stops a second save from being started while one is still running.
      okButton.Enabled = groupComboBox.SelectedIndex != 0 && nameTextBox.Valid && !panel1.DataQueryInProgress;
    }

    #endregion

    #region Events handlers

    /// <summary>
    /// Nothing is saved, and the record's fields stay as they were, because only okButton_Click
    /// changes them.
    /// </summary>
    private void cancelButton_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// The group box and the name box each re-check OK on every change, so OK always follows the
    /// current input.
    /// </summary>
    private void groupComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateButtons();
    }

    private void nameTextBox_Changed(object sender, EventArgs e)
    {
      UpdateButtons();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      panel1.WaitText = "Rögzítés folyamatban. Kérem várjon.";
      // OK is disabled at once. UpdateButtons re-enables it when DataArrived or DataError fires.
      okButton.Enabled = false;

      software.SoftwareGroupId = (groupComboBox.SelectedItem as SoftwareGroup).Id;
      software.Name = nameTextBox.Text;

      // Choosing the placeholder stores 0 as the package Id.
      if (defaultPackageComboBox.SelectedIndex == 0)
        software.DefaultPackageId = 0;
      else
        software.DefaultPackageId = (defaultPackageComboBox.SelectedItem as EditorPackage).Id;

      if (publicPackageComboBox.SelectedIndex == 0)
        software.PublicPackageId = 0;
      else
        software.PublicPackageId = (publicPackageComboBox.SelectedItem as EditorPackage).Id;

      // The write itself runs in panel1_DataQuery. Success is reported through DataArrived and
      // failure through DataError.
      panel1.StartDataQuery();
    }

    /// <summary>
    /// The write has succeeded, so the record now carries the Id the service returned when the
    /// caller sees DialogResult OK.
    /// </summary>
    private void panel1_DataArrived(global::GalbeMex.Controls.Panel argSender)
    {
      UpdateButtons();

      DialogResult = DialogResult.OK;
      Close();
    }

    private void panel1_DataError(global::GalbeMex.Controls.Panel argSender, Exception argException)
    {
      // On error the dialog stays open with the entered values, so the user can retry.
      UpdateButtons();
      // The message shows the exception's full ToString text, including its type and stack trace.
      MessageBox.Show(this, "Hiba történt: " + argException.ToString(), "Hiba!", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private void panel1_DataQuery(global::GalbeMex.Controls.Panel argSender)
    {
      // This runs as panel1's data query. The client is disposed whether the write returns or
      // throws.
      using (DesktopClient service = Program.GetWebServiceClient())
      {
        // The Id returned by the service is stored back on the entry, so a new entry ends up
        // carrying the Id the service returned.
        software.Id = service.WriteSoftware(software.Id, software.SoftwareGroupId, software.Name, software.DefaultPackageId, software.PublicPackageId);
      }
    }

    #endregion

    #endregion

    #region Protected

    #region Methods

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #endregion

    #endregion

    #region

    #region Variables

    private IContainer components = null;

    /// <summary>
    /// The record being edited. Its fields are set in okButton_Click, and its Id is set by the
    /// save.
    /// </summary>
    private global::Database.Software software;

    #endregion

    #region Methods

    /// <summary>
    /// Lays out the form. OK starts disabled, and panel1's DataQuery, DataArrived and DataError
    /// events are wired here to the save handlers. The form's width may vary from 600 to 800, but
    /// its height is fixed at 290.
    /// </summary>
    private void InitializeComponent()
    {
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.groupComboBox = new GalbeMex.Controls.ComboBox();
      this.nameTextBox = new GalbeMex.Controls.TextBox();
      this.defaultPackageComboBox = new GalbeMex.Controls.ComboBox();
      this.publicPackageComboBox = new GalbeMex.Controls.ComboBox();
      this.panel1 = new GalbeMex.Controls.Panel();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      //
      // okButton
      //
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.Enabled = false;
      this.okButton.Location = new System.Drawing.Point(416, 216);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 27);
      this.okButton.TabIndex = 0;
      this.okButton.Text = "Ok";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      //
      // cancelButton
      //
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.Location = new System.Drawing.Point(497, 215);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 27);
      this.cancelButton.TabIndex = 1;
      this.cancelButton.Text = "Mégsem";
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
      //
      // groupComboBox
      //
      this.groupComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupComboBox.CaptionText = "Csoport:";
      this.groupComboBox.CaptionVisible = true;
      this.groupComboBox.CaptionWidth = 47;
      this.groupComboBox.DisplayMember = "";
      this.groupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.groupComboBox.ErrorVisible = true;
      this.groupComboBox.Hint = "Válasszon csoportot";
      this.groupComboBox.Location = new System.Drawing.Point(12, 5);
      this.groupComboBox.Mode = GalbeMex.Controls.EditMode.Default;
      this.groupComboBox.Name = "groupComboBox";
      this.groupComboBox.Required = true;
      this.groupComboBox.RequiredErrorText = "A csoportot kötelező kiválasztani!";
      this.groupComboBox.SelectedIndex = -1;
      this.groupComboBox.SelectedItem = null;
      this.groupComboBox.Size = new System.Drawing.Size(560, 27);
      this.groupComboBox.TabIndex = 2;
      this.groupComboBox.BoxWidth = 200;
      this.groupComboBox.ValueMember = "";
      this.groupComboBox.SelectedIndexChanged += new System.EventHandler(this.groupComboBox_SelectedIndexChanged);
      //
      // nameTextBox
      //
      this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.nameTextBox.CaptionText = "Név:";
      this.nameTextBox.CaptionVisible = true;
      this.nameTextBox.CaptionWidth = 47;
      this.nameTextBox.ErrorText = "A nevet kötelező kitölteni!";
      this.nameTextBox.ErrorVisible = true;
      this.nameTextBox.Location = new System.Drawing.Point(12, 38);
      this.nameTextBox.Mode = GalbeMex.Controls.EditMode.Default;
      this.nameTextBox.Name = "nameTextBox";
      this.nameTextBox.Required = true;
      this.nameTextBox.RequiredErrorText = "A nevet kötelező kitölteni!";
      this.nameTextBox.Size = new System.Drawing.Size(560, 27);
      this.nameTextBox.TabIndex = 3;
      this.nameTextBox.BoxWidth = 200;
      this.nameTextBox.ValidateOnTextChange = true;
      this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_Changed);
      //
      // defaultPackageComboBox
      //
      this.defaultPackageComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.defaultPackageComboBox.CaptionText = "Alapértelmezett csomag:";
      this.defaultPackageComboBox.CaptionVisible = true;
      this.defaultPackageComboBox.CaptionWidth = 125;
      this.defaultPackageComboBox.DisplayMember = "";
      this.defaultPackageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.defaultPackageComboBox.Location = new System.Drawing.Point(12, 71);
      this.defaultPackageComboBox.Mode = GalbeMex.Controls.EditMode.Default;
      this.defaultPackageComboBox.Name = "defaultPackageComboBox";
      this.defaultPackageComboBox.RequiredErrorText = null;
      this.defaultPackageComboBox.SelectedIndex = -1;
      this.defaultPackageComboBox.SelectedItem = null;
      this.defaultPackageComboBox.Size = new System.Drawing.Size(560, 27);
      this.defaultPackageComboBox.TabIndex = 4;
      this.defaultPackageComboBox.BoxWidth = 200;
      this.defaultPackageComboBox.ValueMember = "";
      //
      // publicPackageComboBox
      //
      this.publicPackageComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.publicPackageComboBox.CaptionText = "Publikus csomag:";
      this.publicPackageComboBox.CaptionVisible = true;
      this.publicPackageComboBox.CaptionWidth = 125;
      this.publicPackageComboBox.DisplayMember = "";
      this.publicPackageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.publicPackageComboBox.Location = new System.Drawing.Point(12, 104);
      this.publicPackageComboBox.Mode = GalbeMex.Controls.EditMode.Default;
      this.publicPackageComboBox.Name = "publicPackageComboBox";
      this.publicPackageComboBox.RequiredErrorText = null;
      this.publicPackageComboBox.SelectedIndex = -1;
      this.publicPackageComboBox.SelectedItem = null;
      this.publicPackageComboBox.Size = new System.Drawing.Size(560, 27);
      this.publicPackageComboBox.TabIndex = 5;
      this.publicPackageComboBox.BoxWidth = 200;
      this.publicPackageComboBox.ValueMember = "";
      //
      // panel1
      //
      this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.panel1.Controls.Add(this.groupComboBox);
      this.panel1.Controls.Add(this.publicPackageComboBox);
      this.panel1.Controls.Add(this.nameTextBox);
      this.panel1.Controls.Add(this.defaultPackageComboBox);
      this.panel1.DataQueryInProgress = false;
      this.panel1.DataQueryShowWait = true;
      this.panel1.HeaderText = "";
      this.panel1.Location = new System.Drawing.Point(0, 65);
      this.panel1.MessageText = "";
      this.panel1.Name = "panel1";
      this.panel1.ShowHeader = false;
      this.panel1.ShowMessage = false;
      this.panel1.ShowWait = false;
      this.panel1.Size = new System.Drawing.Size(584, 138);
      this.panel1.TabIndex = 6;
      this.panel1.WaitText = "";
      this.panel1.DataQuery += new GalbeMex.Controls.Panel.DataQueryEventHandler(this.panel1_DataQuery);
      this.panel1.DataArrived += new GalbeMex.Controls.Panel.DataArrivedEventHandler(this.panel1_DataArrived);
      this.panel1.DataError += new GalbeMex.Controls.Panel.DataErrorEventHandler(this.panel1_DataError);
      //
      // Software
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(584, 252);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.HeaderText1 = "Szoftver";
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(800, 290);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(600, 290);
      this.Name = "Software";
      this.ShowFooter = true;
      this.ShowHeader = true;
      this.ShowIcon = false;
      this.Text = "";
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    #region Controls

    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private GalbeMex.Controls.ComboBox groupComboBox;
    private GalbeMex.Controls.TextBox nameTextBox;
    private GalbeMex.Controls.ComboBox defaultPackageComboBox;
    private GalbeMex.Controls.ComboBox publicPackageComboBox;
    /// <summary>
    /// panel1 holds the four inputs and runs the save query. Its DataQueryInProgress flag feeds
    /// UpdateButtons.
    /// </summary>
    private GalbeMex.Controls.Panel panel1;

    #endregion

    #endregion
  }
}
