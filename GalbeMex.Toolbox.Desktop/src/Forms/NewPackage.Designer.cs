namespace GalbeMex.Toolbox.Desktop.Forms
{
    partial class NewPackage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private GalbeMex.Controls.Panel panel1;
        private GalbeMex.Controls.ComboBox sourceComboBox;
        private GalbeMex.Controls.TextBox nameTextBox;
        private GalbeMex.Controls.TextBox versionTextBox;
        private GalbeMex.Controls.ComboBox groupComboBox;
        private GalbeMex.Controls.ComboBox softwareComboBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.panel1 = new GalbeMex.Controls.Panel();
            this.sourceComboBox = new GalbeMex.Controls.ComboBox();
            this.nameTextBox = new GalbeMex.Controls.TextBox();
            this.versionTextBox = new GalbeMex.Controls.TextBox();
            this.groupComboBox = new GalbeMex.Controls.ComboBox();
            this.softwareComboBox = new GalbeMex.Controls.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(416, 245);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 27);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "Ok";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(497, 245);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 27);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Mégsem";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.sourceComboBox);
            this.panel1.Controls.Add(this.nameTextBox);
            this.panel1.Controls.Add(this.versionTextBox);
            this.panel1.Controls.Add(this.groupComboBox);
            this.panel1.Controls.Add(this.softwareComboBox);
            this.panel1.DataQueryInProgress = false;
            this.panel1.DataQueryShowWait = true;
            this.panel1.HeaderText = "";
            this.panel1.Location = new System.Drawing.Point(0, 65);
            this.panel1.MessageText = "";
            this.panel1.Name = "panel1";
            this.panel1.ShowHeader = false;
            this.panel1.ShowMessage = false;
            this.panel1.ShowWait = false;
            this.panel1.Size = new System.Drawing.Size(584, 168);
            this.panel1.TabIndex = 21;
            this.panel1.WaitText = "";
            this.panel1.DataQuery += new GalbeMex.Controls.Panel.DataQueryEventHandler(panel1_DataQuery);
            this.panel1.DataArrived += new GalbeMex.Controls.Panel.DataArrivedEventHandler(panel1_DataArrived);
            this.panel1.DataError += new GalbeMex.Controls.Panel.DataErrorEventHandler(panel1_DataError);
            // 
            // sourceComboBox
            // 
            this.sourceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sourceComboBox.CaptionText = "Forrás csomag:";
            this.sourceComboBox.CaptionVisible = true;
            this.sourceComboBox.CaptionWidth = 80;
            this.sourceComboBox.DisplayMember = "";
            this.sourceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sourceComboBox.Location = new System.Drawing.Point(12, 5);
            this.sourceComboBox.Mode = GalbeMex.Controls.ComboBox.Modes.String;
            this.sourceComboBox.Name = "sourceComboBox";
            this.sourceComboBox.RequiredErrorText = null;
            this.sourceComboBox.SelectedIndex = -1;
            this.sourceComboBox.SelectedItem = null;
            this.sourceComboBox.Size = new System.Drawing.Size(560, 27);
            this.sourceComboBox.TabIndex = 25;
            this.sourceComboBox.BoxWidth = 200;
            this.sourceComboBox.ValueMember = "";
            this.sourceComboBox.SelectedIndexChanged += new System.EventHandler(this.sourceComboBox_SelectedIndexChanged);
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextBox.CaptionText = "Név:";
            this.nameTextBox.CaptionVisible = true;
            this.nameTextBox.CaptionWidth = 80;
            this.nameTextBox.ErrorText = "A név mezőt kötelező kitölteni!";
            this.nameTextBox.ErrorVisible = true;
            this.nameTextBox.Location = new System.Drawing.Point(12, 137);
            this.nameTextBox.Mode = GalbeMex.Controls.TextBox.Modes.String;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Required = true;
            this.nameTextBox.RequiredErrorText = "A név mezőt kötelező kitölteni!";
            this.nameTextBox.Size = new System.Drawing.Size(560, 27);
            this.nameTextBox.TabIndex = 24;
            this.nameTextBox.BoxWidth = 200;
            this.nameTextBox.ValidateOnTextChange = true;
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // versionTextBox
            // 
            this.versionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.versionTextBox.CaptionText = "Verzió:";
            this.versionTextBox.CaptionVisible = true;
            this.versionTextBox.CaptionWidth = 80;
            this.versionTextBox.ErrorText = "A verzió mezőt kötelező kitölteni!";
            this.versionTextBox.ErrorVisible = true;
            this.versionTextBox.Location = new System.Drawing.Point(12, 104);
            this.versionTextBox.Mode = GalbeMex.Controls.TextBox.Modes.Version;
            this.versionTextBox.Name = "versionTextBox";
            this.versionTextBox.Required = true;
            this.versionTextBox.RequiredErrorText = "A verzió mezőt kötelező kitölteni!";
            this.versionTextBox.Size = new System.Drawing.Size(560, 27);
            this.versionTextBox.TabIndex = 23;
            this.versionTextBox.BoxWidth = 200;
            this.versionTextBox.ValidateOnTextChange = true;
            this.versionTextBox.TextChanged += new System.EventHandler(this.versionTextBox_TextChanged);
            // 
            // groupComboBox
            // 
            this.groupComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupComboBox.CaptionText = "Csoport:";
            this.groupComboBox.CaptionVisible = true;
            this.groupComboBox.CaptionWidth = 80;
            this.groupComboBox.DisplayMember = "";
            this.groupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupComboBox.ErrorVisible = true;
            this.groupComboBox.Location = new System.Drawing.Point(12, 38);
            this.groupComboBox.Mode = GalbeMex.Controls.ComboBox.Modes.String;
            this.groupComboBox.Name = "groupComboBox";
            this.groupComboBox.Required = true;
            this.groupComboBox.RequiredErrorText = "A csoport mezőt kötelező kitölteni.";
            this.groupComboBox.SelectedIndex = -1;
            this.groupComboBox.SelectedItem = null;
            this.groupComboBox.Size = new System.Drawing.Size(560, 27);
            this.groupComboBox.TabIndex = 21;
            this.groupComboBox.BoxWidth = 200;
            this.groupComboBox.ValueMember = "";
            this.groupComboBox.SelectedIndexChanged += new System.EventHandler(this.groupComboBox_SelectedIndexChanged);
            // 
            // softwareComboBox
            // 
            this.softwareComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.softwareComboBox.CaptionText = "Szoftver:";
            this.softwareComboBox.CaptionVisible = true;
            this.softwareComboBox.CaptionWidth = 80;
            this.softwareComboBox.DisplayMember = "";
            this.softwareComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.softwareComboBox.ErrorVisible = true;
            this.softwareComboBox.Location = new System.Drawing.Point(12, 71);
            this.softwareComboBox.Mode = GalbeMex.Controls.ComboBox.Modes.String;
            this.softwareComboBox.Name = "softwareComboBox";
            this.softwareComboBox.Required = true;
            this.softwareComboBox.RequiredErrorText = "A szoftver mezőt kötelező kitölteni!";
            this.softwareComboBox.SelectedIndex = -1;
            this.softwareComboBox.SelectedItem = null;
            this.softwareComboBox.Size = new System.Drawing.Size(560, 27);
            this.softwareComboBox.TabIndex = 22;
            this.softwareComboBox.BoxWidth = 200;
            this.softwareComboBox.ValueMember = "";
            this.softwareComboBox.SelectedIndexChanged += new System.EventHandler(this.softwareComboBox_SelectedIndexChanged);
            // 
            // NewPackage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 282);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.HeaderText1 = "Új csomag létrehozása";
            this.HeaderText2 = "";
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 320);
            this.MinimumSize = new System.Drawing.Size(600, 320);
            this.Name = "NewPackage";
            this.ShowFooter = true;
            this.ShowHeader = true;
            this.Text = "";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
