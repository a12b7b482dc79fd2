/*
 * Shows a dialog that creates or edits one Database.Software entry. Both constructors set the
 * entry and then call Create, which fills the group and package lists from the shared Database
 * caches and preselects the entry's current ids. Changes to the group and the name re-check the OK
 * button through UpdateButtons. OK copies the control values into the entry and starts panel1's
 * data query, whose DataQuery handler writes it through the web service. DataArrived then closes
 * the dialog with OK, while DataError keeps it open and shows the exception.
 */
using System;
using System.Linq;

namespace GalbeMex.Toolbox.Desktop.Forms
{
  class Software : GalbeMex.Forms.Form
  {
    /// <summary>
    /// The entry being edited. OK overwrites its fields, and the save stores the id returned by
    /// WriteSoftware into it, so the caller can read the saved entry after the dialog closes.
    /// </summary>
    private Database.Software software;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private GalbeMex.Controls.ComboBox groupComboBox;
    private GalbeMex.Controls.TextBox nameTextBox;
    private GalbeMex.Controls.ComboBox defaultPackageComboBox;
    private GalbeMex.Controls.ComboBox publicPackageComboBox;
    private GalbeMex.Controls.Panel panel1;

    public Software()
    {
      this.HeaderText1 = "Új szoftver létrehozása";
      // A new entry starts with Id 0, and that 0 is what WriteSoftware receives as the id.
      this.software = new Database.Software(0, 0, "", 0, 0);

      this.Create();
    }

    public Software(Database.Software argSoftware)
    {
      this.HeaderText1 = "Szoftver karbantartás";
      this.software = argSoftware;

      this.Create();
    }

    /// <summary>
    /// Must run after the software field is set, because every list preselects by that entry's ids.
    /// </summary>
    private void Create()
    {
      // The constructor's header outlasts the designer's generic one.
      string header = this.HeaderText1;
      this.InitializeComponent();
      this.HeaderText1 = header;

      this.groupComboBox.DisplayMember = "Name";
      this.groupComboBox.ValueMember = "Id";
      // The placeholder at index 0 is selected first. If no group's Id equals SoftwareGroupId,
      // index 0 stays selected and OK stays disabled.
      this.groupComboBox.Items.Add("(Nincs)");
      this.groupComboBox.SelectedIndex = 0;
      // The shared dictionary is locked while it is enumerated. Groups are listed sorted by Name.
      lock (Database.softwareGroups)
        foreach (Database.SoftwareGroup softwareGroup in Database.softwareGroups.Values.OrderBy(g => g.Name))
        {
          this.groupComboBox.Items.Add(softwareGroup);
          if (this.software.SoftwareGroupId == softwareGroup.Id)
            this.groupComboBox.SelectedItem = softwareGroup;
        }

      this.nameTextBox.Text = this.software.Name;

      this.defaultPackageComboBox.DisplayMember = "Name";
      this.defaultPackageComboBox.ValueMember = "Id";
      this.defaultPackageComboBox.Items.Add("(Nincs)");
      this.defaultPackageComboBox.SelectedIndex = 0;
      // Only packages whose SoftwareId equals this entry's Id are listed. For a new entry with Id
      // 0, only packages with SoftwareId 0 appear.
      lock (Database.editorPackages)
        foreach (Database.EditorPackage editorPackage in Database.editorPackages.Values.Where(p => p.SoftwareId == this.software.Id).OrderBy(p => p.Name))
        {
          this.defaultPackageComboBox.Items.Add(editorPackage);
          if (this.software.DefaultPackageId == editorPackage.Id)
            this.defaultPackageComboBox.SelectedItem = editorPackage;
        }

      this.publicPackageComboBox.DisplayMember = "Name";
      this.publicPackageComboBox.ValueMember = "Id";
      this.publicPackageComboBox.Items.Add("(Nincs)");
      this.publicPackageComboBox.SelectedIndex = 0;
      // The same filtered list is built again, so each combo box holds its own items and its own
      // selection.
      lock (Database.editorPackages)
        foreach (Database.EditorPackage editorPackage in Database.editorPackages.Values.Where(p => p.SoftwareId == this.software.Id).OrderBy(p => p.Name))
        {
          this.publicPackageComboBox.Items.Add(editorPackage);
          if (this.software.PublicPackageId == editorPackage.Id)
            this.publicPackageComboBox.SelectedItem = editorPackage;
        }
    }

    private void UpdateButtons()
    {
      // OK is enabled only when a real group is selected (not index 0), the name is valid and no
      // save is running.
      this.okButton.Enabled = this.groupComboBox.SelectedIndex != 0 && this.nameTextBox.Valid && !panel1.DataQueryInProgress;
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Close();
    }

    private void okButton_Click(object sender, EventArgs e)
    {
      this.panel1.WaitText = "Rögzítés folyamatban. Kérem várjon.";
      this.okButton.Enabled = false;

      // This cast relies on OK being enabled only when index 0 is not selected, which
      // UpdateButtons ensures.
      this.software.SoftwareGroupId = (this.groupComboBox.SelectedItem as Database.SoftwareGroup).Id;
      this.software.Name = this.nameTextBox.Text;
      // Index 0 is the placeholder and is stored as package id 0. The same applies to the public
      // package below.
      if (this.defaultPackageComboBox.SelectedIndex == 0)
        this.software.DefaultPackageId = 0;
      else
        this.software.DefaultPackageId = (this.defaultPackageComboBox.SelectedItem as Database.EditorPackage).Id;
      if (this.publicPackageComboBox.SelectedIndex == 0)
        this.software.PublicPackageId = 0;
      else
        this.software.PublicPackageId = (this.publicPackageComboBox.SelectedItem as Database.EditorPackage).Id;

      this.panel1.StartDataQuery();
    }

    private void groupComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.UpdateButtons();
    }

    private void nameTextBox_TextChanged(object sender, EventArgs e)
    {
      this.UpdateButtons();
    }

    private void panel1_DataQuery(GalbeMex.Controls.Panel argSender)
    {
      using (global::DesktopClient desktopClient = Program.GetWebServiceClient())
      {
        // The client is disposed when the using block ends.
        this.software.Id = desktopClient.WriteSoftware(this.software.Id, this.software.SoftwareGroupId, this.software.Name, this.software.DefaultPackageId, this.software.PublicPackageId);
      }
    }

    private void panel1_DataArrived(GalbeMex.Controls.Panel argSender)
    {
      this.UpdateButtons();
      this.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// UpdateButtons runs here so OK can be enabled again for a retry.
    /// </summary>
    private void panel1_DataError(GalbeMex.Controls.Panel argSender, Exception argException)
    {
      this.UpdateButtons();
      System.Windows.Forms.MessageBox.Show(this, "Hiba történt: " + argException.ToString(), "Hiba!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// okButton starts disabled. panel1 holds the four input controls and is wired to the
    /// DataQuery, DataArrived and DataError handlers.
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
      this.groupComboBox.Mode = GalbeMex.Controls.ComboBox.Modes.String;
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
      this.nameTextBox.Mode = GalbeMex.Controls.TextBox.Modes.String;
      this.nameTextBox.Name = "nameTextBox";
      this.nameTextBox.Required = true;
      this.nameTextBox.RequiredErrorText = "A nevet kötelező kitölteni!";
      this.nameTextBox.Size = new System.Drawing.Size(560, 27);
      this.nameTextBox.TabIndex = 3;
      this.nameTextBox.BoxWidth = 200;
      this.nameTextBox.ValidateOnTextChange = true;
      this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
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
      this.defaultPackageComboBox.Mode = GalbeMex.Controls.ComboBox.Modes.String;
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
      this.publicPackageComboBox.Mode = GalbeMex.Controls.ComboBox.Modes.String;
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
  }
}
