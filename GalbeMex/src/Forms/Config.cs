/*
 * Shows every setting of an ApplicationSettingsBase in a grid and lets the user edit it. The
 * settings constructor adds one row per property and fills three links with config file paths, and
 * each link opens its file in notepad. Every finished cell edit is converted and written into the
 * settings object at once. Ok then only calls Save, and Cancel only closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using diag=GalbeMex.Diag;

namespace GalbeMex.Forms
{
    /// <summary>
    /// Lists every setting of an ApplicationSettingsBase with its current and default value. Edits
    /// go straight into the settings object, and Ok saves them.
    /// </summary>
    public class Config : Form
    {
        /// <summary>
        /// Set only by the settings constructor. CellEndEdit writes edits through it, and Ok saves
        /// it.
        /// </summary>
        ApplicationSettingsBase settings;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label file1Label;
        private System.Windows.Forms.Label file2Label;
        private System.Windows.Forms.Label file3Label;
        private System.Windows.Forms.LinkLabel file1LinkLabel;
        private System.Windows.Forms.LinkLabel file2LinkLabel;
        private System.Windows.Forms.LinkLabel file3LinkLabel;
        private System.Windows.Forms.DataGridView settingsDGV;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn defaultValueColumn;

        public Config()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three links show the config file paths for the application, the roaming user and the
        /// local user levels.
        /// </summary>
        public Config(ApplicationSettingsBase argSettings)
        {
            InitializeComponent();
            settings = argSettings;
            // The same exe configuration is opened at three user levels, one per link, matching
            // the order of the three labels.
            file1LinkLabel.Text = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            file2LinkLabel.Text = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming).FilePath;
            file3LinkLabel.Text = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;

            // Rows follow the order in which the property collection enumerates. The read-only
            // name cell is the key that CellEndEdit later uses to find the setting.
            foreach (SettingsProperty item in argSettings.Properties)
            {
                // The value column gets the current value as a string. The default column gets the
                // stored default as it is.
                settingsDGV.Rows.Add(new object[] { item.Name, argSettings[item.Name].ToString(), item.DefaultValue });
            }
        }
        /// <summary>
        /// Shared by all three link labels, each of whose text is a file path.
        /// </summary>
        private void fileLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = "notepad.exe";
            // The sender's text is the path the constructor put there, so that path goes to
            // notepad as its argument.
            process.StartInfo.Arguments = (sender as Control).Text;
            process.Start();
        }

        /// <summary>
        /// Edits already written into the settings object are not rolled back here. Only Save is
        /// skipped.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // No grid value is read here. Save persists what CellEndEdit has already stored.
            settings.Save();
            this.Close();
        }

        /// <summary>
        /// The edited cell is written to the setting of the same row's name, its text converted to
        /// the setting's type. Text that does not convert or an unknown name throws, is only logged,
        /// and leaves the old value.
        /// </summary>
        private void settingsDGV_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Cells are found by each column's Index, not DisplayIndex, so this stays correct
                // after the user reorders columns.
                string name = settingsDGV[nameColumn.Index, e.RowIndex].Value.ToString();
                object val = settingsDGV[valueColumn.Index, e.RowIndex].Value;
                // Convert.ToString gives an empty string for a null cell. For an int setting the
                // text "42" is stored as the number 42, and for a string setting it is stored as
                // "42".
                settings[name] = TypeDescriptor.GetConverter(settings.Properties[name].PropertyType).ConvertFromString(Convert.ToString(val));
            }
            catch (Exception ex)
            {
                diag.Log.WriteError("Hiba a bállítás változtatása közben: " + ex.ToString(), true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.settingsDGV = new System.Windows.Forms.DataGridView();
            this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.defaultValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OkButton = new System.Windows.Forms.Button();
            this.file1Label = new System.Windows.Forms.Label();
            this.file2Label = new System.Windows.Forms.Label();
            this.file3Label = new System.Windows.Forms.Label();
            this.file1LinkLabel = new System.Windows.Forms.LinkLabel();
            this.file2LinkLabel = new System.Windows.Forms.LinkLabel();
            this.file3LinkLabel = new System.Windows.Forms.LinkLabel();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.settingsDGV)).BeginInit();
            this.SuspendLayout();
            // 
            // settingsDGV
            // 
            this.settingsDGV.AllowUserToAddRows = false;
            this.settingsDGV.AllowUserToDeleteRows = false;
            this.settingsDGV.AllowUserToOrderColumns = true;
            this.settingsDGV.AllowUserToResizeRows = false;
            this.settingsDGV.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this.settingsDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.settingsDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.nameColumn, this.valueColumn, this.defaultValueColumn });
            this.settingsDGV.Location = new System.Drawing.Point(12, 129);
            this.settingsDGV.Name = "settingsDGV";
            this.settingsDGV.Size = new System.Drawing.Size(885, 267);
            this.settingsDGV.TabIndex = 0;
            this.settingsDGV.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.settingsDGV_CellEndEdit);
            // 
            // nameColumn
            // 
            this.nameColumn.Frozen = true;
            this.nameColumn.HeaderText = "Név";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;
            this.nameColumn.Width = 130;
            // 
            // valueColumn
            // 
            this.valueColumn.HeaderText = "Érték";
            this.valueColumn.Name = "valueColumn";
            this.valueColumn.Width = 260;
            // 
            // defaultValueColumn
            // 
            this.defaultValueColumn.HeaderText = "Alapértelmezett érték";
            this.defaultValueColumn.Name = "defaultValueColumn";
            this.defaultValueColumn.ReadOnly = true;
            this.defaultValueColumn.Width = 260;
            // 
            // OkButton
            // 
            this.OkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.OkButton.Location = new System.Drawing.Point(741, 422);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 27);
            this.OkButton.TabIndex = 1;
            this.OkButton.Text = "Ok";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // file1Label
            // 
            this.file1Label.AutoSize = true;
            this.file1Label.Location = new System.Drawing.Point(12, 77);
            this.file1Label.Name = "file1Label";
            this.file1Label.Size = new System.Drawing.Size(61, 13);
            this.file1Label.TabIndex = 2;
            this.file1Label.Text = "File (None):";
            // 
            // file2Label
            // 
            this.file2Label.AutoSize = true;
            this.file2Label.Location = new System.Drawing.Point(12, 93);
            this.file2Label.Name = "file2Label";
            this.file2Label.Size = new System.Drawing.Size(115, 13);
            this.file2Label.TabIndex = 3;
            this.file2Label.Text = "File (PerUserRoaming):";
            // 
            // file3Label
            // 
            this.file3Label.AutoSize = true;
            this.file3Label.Location = new System.Drawing.Point(12, 109);
            this.file3Label.Name = "file3Label";
            this.file3Label.Size = new System.Drawing.Size(160, 13);
            this.file3Label.TabIndex = 4;
            this.file3Label.Text = "File (PerUserRoamingAndLocal):";
            // 
            // file1LinkLabel
            // 
            this.file1LinkLabel.AutoSize = true;
            this.file1LinkLabel.Location = new System.Drawing.Point(178, 77);
            this.file1LinkLabel.Name = "file1LinkLabel";
            this.file1LinkLabel.Size = new System.Drawing.Size(72, 13);
            this.file1LinkLabel.TabIndex = 5;
            this.file1LinkLabel.TabStop = true;
            this.file1LinkLabel.Text = "file1LinkLabel";
            this.file1LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.fileLinkLabel_LinkClicked);
            // 
            // file2LinkLabel
            // 
            this.file2LinkLabel.AutoSize = true;
            this.file2LinkLabel.Location = new System.Drawing.Point(178, 93);
            this.file2LinkLabel.Name = "file2LinkLabel";
            this.file2LinkLabel.Size = new System.Drawing.Size(72, 13);
            this.file2LinkLabel.TabIndex = 6;
            this.file2LinkLabel.TabStop = true;
            this.file2LinkLabel.Text = "file2LinkLabel";
            this.file2LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.fileLinkLabel_LinkClicked);
            // 
            // file3LinkLabel
            // 
            this.file3LinkLabel.AutoSize = true;
            this.file3LinkLabel.Location = new System.Drawing.Point(178, 109);
            this.file3LinkLabel.Name = "file3LinkLabel";
            this.file3LinkLabel.Size = new System.Drawing.Size(72, 13);
            this.file3LinkLabel.TabIndex = 7;
            this.file3LinkLabel.TabStop = true;
            this.file3LinkLabel.Text = "file3LinkLabel";
            this.file3LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.fileLinkLabel_LinkClicked);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.Location = new System.Drawing.Point(822, 422);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 27);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Mégsem";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(909, 459);
            this.Controls.Add(this.file3LinkLabel);
            this.Controls.Add(this.file2LinkLabel);
            this.Controls.Add(this.file1LinkLabel);
            this.Controls.Add(this.file3Label);
            this.Controls.Add(this.file2Label);
            this.Controls.Add(this.file1Label);
            this.Controls.Add(this.settingsDGV);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.cancelButton);
            this.HeaderImage = GalbeMex.Properties.Resources.settings_48x48;
            this.HeaderText1 = "Beállítások";
            this.Name = "Config";
            this.ShowFooter = true;
            this.ShowHeader = true;
            this.ShowIcon = false;
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this.settingsDGV)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
