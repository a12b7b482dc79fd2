namespace GalbeMex.Toolbox.Desktop.Forms
{
    partial class Settings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.customerTaxNumberTextBox = new GalbeMex.Controls.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.updaterComboBox = new System.Windows.Forms.ComboBox();
            this.softwaresListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.updateSoftwaresButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.updateIntervalComboBox = new System.Windows.Forms.ComboBox();
            this.updateAlertCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.autoStartCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(266, 459);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 27);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(347, 459);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 27);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Mégsem";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // customerTaxNumberTextBox
            // 
            this.customerTaxNumberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customerTaxNumberTextBox.CaptionText = "Adószám:";
            this.customerTaxNumberTextBox.CaptionVisible = true;
            this.customerTaxNumberTextBox.CaptionWidth = 83;
            this.customerTaxNumberTextBox.DescriptionVisible = true;
            this.customerTaxNumberTextBox.ErrorVisible = true;
            this.customerTaxNumberTextBox.Location = new System.Drawing.Point(12, 84);
            this.customerTaxNumberTextBox.Mode = GalbeMex.Controls.TextBox.Modes.TaxNumber;
            this.customerTaxNumberTextBox.Name = "customerTaxNumberTextBox";
            this.customerTaxNumberTextBox.Required = true;
            this.customerTaxNumberTextBox.RequiredErrorText = null;
            this.customerTaxNumberTextBox.Size = new System.Drawing.Size(410, 20);
            this.customerTaxNumberTextBox.TabIndex = 3;
            this.customerTaxNumberTextBox.BoxWidth = 90;
            this.customerTaxNumberTextBox.ValidateOnTextChange = true;
            this.customerTaxNumberTextBox.TextChanged += new System.EventHandler(this.customerTaxNumberTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 113);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Frissítő szerver:";
            // 
            // updaterComboBox
            // 
            this.updaterComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.updaterComboBox.FormattingEnabled = true;
            this.updaterComboBox.Items.AddRange(new object[] {
            "http://packages.example/toolbox/packages/",
            "http://localhost:1480/"});
            this.updaterComboBox.Location = new System.Drawing.Point(99, 110);
            this.updaterComboBox.Name = "updaterComboBox";
            this.updaterComboBox.Size = new System.Drawing.Size(323, 21);
            this.updaterComboBox.TabIndex = 8;
            this.updaterComboBox.TextChanged += new System.EventHandler(this.updaterComboBox_TextChanged);
            // 
            // softwaresListView
            // 
            this.softwaresListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.softwaresListView.CheckBoxes = true;
            this.softwaresListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.softwaresListView.FullRowSelect = true;
            this.softwaresListView.GridLines = true;
            this.softwaresListView.Location = new System.Drawing.Point(6, 19);
            this.softwaresListView.Name = "softwaresListView";
            this.softwaresListView.Size = new System.Drawing.Size(395, 156);
            this.softwaresListView.TabIndex = 9;
            this.softwaresListView.UseCompatibleStateImageBehavior = false;
            this.softwaresListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Termék";
            this.columnHeader1.Width = 230;
            // 
            // updateSoftwaresButton
            // 
            this.updateSoftwaresButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.updateSoftwaresButton.Location = new System.Drawing.Point(6, 181);
            this.updateSoftwaresButton.Name = "updateSoftwaresButton";
            this.updateSoftwaresButton.Size = new System.Drawing.Size(75, 27);
            this.updateSoftwaresButton.TabIndex = 10;
            this.updateSoftwaresButton.Text = "Frissít";
            this.updateSoftwaresButton.UseVisualStyleBackColor = true;
            this.updateSoftwaresButton.Click += new System.EventHandler(this.updateSoftwaresButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 140);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Frissítési időköz:";
            // 
            // updateIntervalComboBox
            // 
            this.updateIntervalComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.updateIntervalComboBox.FormattingEnabled = true;
            this.updateIntervalComboBox.Location = new System.Drawing.Point(99, 137);
            this.updateIntervalComboBox.Name = "updateIntervalComboBox";
            this.updateIntervalComboBox.Size = new System.Drawing.Size(101, 21);
            this.updateIntervalComboBox.TabIndex = 12;
            // 
            // updateAlertCheckBox
            // 
            this.updateAlertCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.updateAlertCheckBox.Location = new System.Drawing.Point(11, 167);
            this.updateAlertCheckBox.Name = "updateAlertCheckBox";
            this.updateAlertCheckBox.Size = new System.Drawing.Size(189, 18);
            this.updateAlertCheckBox.TabIndex = 13;
            this.updateAlertCheckBox.Text = "Figyelmeztessen a frissítésekre:";
            this.updateAlertCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.softwaresListView);
            this.groupBox1.Controls.Add(this.updateSoftwaresButton);
            this.groupBox1.Location = new System.Drawing.Point(15, 221);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(407, 214);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Automatikusan tlepítendő frissítések:";
            // 
            // autoStartCheckBox
            // 
            this.autoStartCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.autoStartCheckBox.Location = new System.Drawing.Point(11, 191);
            this.autoStartCheckBox.Name = "autoStartCheckBox";
            this.autoStartCheckBox.Size = new System.Drawing.Size(189, 24);
            this.autoStartCheckBox.TabIndex = 15;
            this.autoStartCheckBox.Text = "Induljon a windows indításakor:";
            this.autoStartCheckBox.UseVisualStyleBackColor = true;
            // 
            // Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(433, 496);
            this.Controls.Add(this.autoStartCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.updateAlertCheckBox);
            this.Controls.Add(this.updateIntervalComboBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.updaterComboBox);
            this.Controls.Add(this.customerTaxNumberTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.HeaderImage = global::GalbeMex.Toolbox.Desktop.Properties.Resources.settings_48x48;
            this.HeaderText1 = "GalbeMex Eszköztár";
            this.HeaderText2 = "Beállítások";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(449, 523);
            this.Name = "Settings";
            this.ShowFooter = true;
            this.ShowHeader = true;
            this.ShowIcon = false;
            this.Text = "";
            this.Load += new System.EventHandler(this.Settings_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private GalbeMex.Controls.TextBox customerTaxNumberTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox updaterComboBox;
        private System.Windows.Forms.ListView softwaresListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button updateSoftwaresButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox updateIntervalComboBox;
        private System.Windows.Forms.CheckBox updateAlertCheckBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox autoStartCheckBox;
    }
}
