namespace GalbeMex.Toolbox.Desktop.Controls
{
    partial class Package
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.packageNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.packageSizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.packageDateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.computerNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.computerSizeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.computerDateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.versionTextBox = new System.Windows.Forms.TextBox();
            this.softwareTextBox = new System.Windows.Forms.TextBox();
            this.groupTextBox = new System.Windows.Forms.TextBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.filesListView = new System.Windows.Forms.ListView();
            this.statusColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.packageHashColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.computerHashColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.deleteFileButton = new System.Windows.Forms.Button();
            this.newFileButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.commentTextBox = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.automaticCheckBox = new System.Windows.Forms.CheckBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.versionInfoTextBox = new System.Windows.Forms.TextBox();
            this.versionInfoWebBrowser = new System.Windows.Forms.WebBrowser();
            this.exclusiveCheckBox = new System.Windows.Forms.CheckBox();
            this.hiddenCheckBox = new System.Windows.Forms.CheckBox();
            this.packageStatusComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.selectedCountLabel = new System.Windows.Forms.Label();
            this.selectNoneButton = new System.Windows.Forms.Button();
            this.selectAllButton = new System.Windows.Forms.Button();
            this.modifyFileButton = new System.Windows.Forms.Button();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.installScript = new Script();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.uninstallScript = new Script();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.updateScript = new Script();
            this.updateButton = new System.Windows.Forms.Button();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.lastUpdateLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(46, 13);
            label1.TabIndex = 0;
            label1.Text = "Csoport:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 35);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(49, 13);
            label2.TabIndex = 2;
            label2.Text = "Szoftver:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 61);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(39, 13);
            label3.TabIndex = 4;
            label3.Text = "Verzió:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 87);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(30, 13);
            label4.TabIndex = 6;
            label4.Text = "Név:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 212);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(90, 13);
            label6.TabIndex = 10;
            label6.Text = "Verzió információ:";
            // 
            // packageNameColumnHeader
            // 
            this.packageNameColumnHeader.Text = "Csomagban név";
            this.packageNameColumnHeader.Width = 240;
            // 
            // packageSizeColumnHeader
            // 
            this.packageSizeColumnHeader.Text = "Csomagban méret";
            this.packageSizeColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.packageSizeColumnHeader.Width = 120;
            // 
            // packageDateColumnHeader
            // 
            this.packageDateColumnHeader.Text = "Csomagban dátum";
            this.packageDateColumnHeader.Width = 120;
            // 
            // computerNameColumnHeader
            // 
            this.computerNameColumnHeader.Text = "Helyben név";
            this.computerNameColumnHeader.Width = 240;
            // 
            // computerSizeColumnHeader
            // 
            this.computerSizeColumnHeader.Text = "Helyben méret";
            this.computerSizeColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.computerSizeColumnHeader.Width = 120;
            // 
            // computerDateColumnHeader
            // 
            this.computerDateColumnHeader.Text = "Helyben dátum";
            this.computerDateColumnHeader.Width = 120;
            // 
            // nameTextBox
            // 
            this.nameTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.nameTextBox.Location = new System.Drawing.Point(57, 84);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.ReadOnly = true;
            this.nameTextBox.Size = new System.Drawing.Size(180, 20);
            this.nameTextBox.TabIndex = 7;
            // 
            // versionTextBox
            // 
            this.versionTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.versionTextBox.Location = new System.Drawing.Point(57, 58);
            this.versionTextBox.Name = "versionTextBox";
            this.versionTextBox.ReadOnly = true;
            this.versionTextBox.Size = new System.Drawing.Size(180, 20);
            this.versionTextBox.TabIndex = 5;
            // 
            // softwareTextBox
            // 
            this.softwareTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.softwareTextBox.Location = new System.Drawing.Point(57, 32);
            this.softwareTextBox.Name = "softwareTextBox";
            this.softwareTextBox.ReadOnly = true;
            this.softwareTextBox.Size = new System.Drawing.Size(180, 20);
            this.softwareTextBox.TabIndex = 3;
            // 
            // groupTextBox
            // 
            this.groupTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.groupTextBox.Location = new System.Drawing.Point(57, 6);
            this.groupTextBox.Name = "groupTextBox";
            this.groupTextBox.ReadOnly = true;
            this.groupTextBox.Size = new System.Drawing.Size(180, 20);
            this.groupTextBox.TabIndex = 1;
            // 
            // applyButton
            // 
            this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.applyButton.Enabled = false;
            this.applyButton.Location = new System.Drawing.Point(853, 493);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(75, 27);
            this.applyButton.TabIndex = 1;
            this.applyButton.Text = "Alkalmaz";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // filesListView
            // 
            this.filesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.filesListView.CheckBoxes = true;
            this.filesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.packageNameColumnHeader,
            this.computerNameColumnHeader,
            this.statusColumnHeader,
            this.packageHashColumnHeader,
            this.computerHashColumnHeader,
            this.packageSizeColumnHeader,
            this.computerSizeColumnHeader,
            this.packageDateColumnHeader,
            this.computerDateColumnHeader});
            this.filesListView.FullRowSelect = true;
            this.filesListView.GridLines = true;
            this.filesListView.HideSelection = false;
            this.filesListView.Location = new System.Drawing.Point(6, 6);
            this.filesListView.MultiSelect = false;
            this.filesListView.Name = "filesListView";
            this.filesListView.Size = new System.Drawing.Size(905, 378);
            this.filesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.filesListView.TabIndex = 0;
            this.filesListView.UseCompatibleStateImageBehavior = false;
            this.filesListView.View = System.Windows.Forms.View.Details;
            this.filesListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.filesListView_ItemCheck);
            this.filesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.filesListView_ItemChecked);
            this.filesListView.SelectedIndexChanged += new System.EventHandler(this.filesListView_SelectedIndexChanged);
            this.filesListView.DoubleClick += new System.EventHandler(this.filesListView_DoubleClick);
            // 
            // statusColumnHeader
            // 
            this.statusColumnHeader.Text = "Állapot";
            this.statusColumnHeader.Width = 100;
            // 
            // packageHashColumnHeader
            // 
            this.packageHashColumnHeader.Text = "Csomagban hash";
            this.packageHashColumnHeader.Width = 180;
            // 
            // computerHashColumnHeader
            // 
            this.computerHashColumnHeader.Text = "Helyben hash";
            this.computerHashColumnHeader.Width = 180;
            // 
            // deleteFileButton
            // 
            this.deleteFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteFileButton.Enabled = false;
            this.deleteFileButton.Location = new System.Drawing.Point(836, 390);
            this.deleteFileButton.Name = "deleteFileButton";
            this.deleteFileButton.Size = new System.Drawing.Size(75, 27);
            this.deleteFileButton.TabIndex = 3;
            this.deleteFileButton.Text = "Töröl";
            this.deleteFileButton.UseVisualStyleBackColor = true;
            this.deleteFileButton.Click += new System.EventHandler(this.deleteFileButton_Click);
            // 
            // newFileButton
            // 
            this.newFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.newFileButton.Location = new System.Drawing.Point(674, 390);
            this.newFileButton.Name = "newFileButton";
            this.newFileButton.Size = new System.Drawing.Size(75, 27);
            this.newFileButton.TabIndex = 1;
            this.newFileButton.Text = "Új...";
            this.newFileButton.UseVisualStyleBackColor = true;
            this.newFileButton.Click += new System.EventHandler(this.newFileButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 113);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(66, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Megjegyzés:";
            // 
            // commentTextBox
            // 
            this.commentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.commentTextBox.Location = new System.Drawing.Point(102, 110);
            this.commentTextBox.Multiline = true;
            this.commentTextBox.Name = "commentTextBox";
            this.commentTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.commentTextBox.Size = new System.Drawing.Size(809, 93);
            this.commentTextBox.TabIndex = 9;
            this.commentTextBox.TextChanged += new System.EventHandler(this.commentTextBox_TextChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(3, 38);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(925, 449);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.automaticCheckBox);
            this.tabPage1.Controls.Add(this.splitContainer1);
            this.tabPage1.Controls.Add(this.exclusiveCheckBox);
            this.tabPage1.Controls.Add(this.hiddenCheckBox);
            this.tabPage1.Controls.Add(this.packageStatusComboBox);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Controls.Add(label6);
            this.tabPage1.Controls.Add(this.nameTextBox);
            this.tabPage1.Controls.Add(this.commentTextBox);
            this.tabPage1.Controls.Add(this.groupTextBox);
            this.tabPage1.Controls.Add(this.label5);
            this.tabPage1.Controls.Add(label4);
            this.tabPage1.Controls.Add(label1);
            this.tabPage1.Controls.Add(this.versionTextBox);
            this.tabPage1.Controls.Add(label2);
            this.tabPage1.Controls.Add(label3);
            this.tabPage1.Controls.Add(this.softwareTextBox);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(917, 423);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Általános";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // automaticCheckBox
            // 
            this.automaticCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.automaticCheckBox.Location = new System.Drawing.Point(243, 82);
            this.automaticCheckBox.Name = "automaticCheckBox";
            this.automaticCheckBox.Size = new System.Drawing.Size(91, 24);
            this.automaticCheckBox.TabIndex = 19;
            this.automaticCheckBox.Text = "Automatikus:";
            this.automaticCheckBox.UseVisualStyleBackColor = true;
            this.automaticCheckBox.CheckedChanged += new System.EventHandler(this.automaticCheckBox_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(102, 209);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.versionInfoTextBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.versionInfoWebBrowser);
            this.splitContainer1.Size = new System.Drawing.Size(809, 208);
            this.splitContainer1.SplitterDistance = 108;
            this.splitContainer1.TabIndex = 18;
            // 
            // versionInfoTextBox
            // 
            this.versionInfoTextBox.AcceptsTab = true;
            this.versionInfoTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.versionInfoTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionInfoTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.versionInfoTextBox.Location = new System.Drawing.Point(0, 0);
            this.versionInfoTextBox.MaxLength = 655360;
            this.versionInfoTextBox.Multiline = true;
            this.versionInfoTextBox.Name = "versionInfoTextBox";
            this.versionInfoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.versionInfoTextBox.Size = new System.Drawing.Size(805, 104);
            this.versionInfoTextBox.TabIndex = 11;
            this.versionInfoTextBox.WordWrap = false;
            this.versionInfoTextBox.TextChanged += new System.EventHandler(this.versionInfoTextBox_TextChanged);
            // 
            // versionInfoWebBrowser
            // 
            this.versionInfoWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.versionInfoWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.versionInfoWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.versionInfoWebBrowser.Name = "versionInfoWebBrowser";
            this.versionInfoWebBrowser.Size = new System.Drawing.Size(805, 92);
            this.versionInfoWebBrowser.TabIndex = 0;
            // 
            // exclusiveCheckBox
            // 
            this.exclusiveCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.exclusiveCheckBox.Location = new System.Drawing.Point(243, 33);
            this.exclusiveCheckBox.Name = "exclusiveCheckBox";
            this.exclusiveCheckBox.Size = new System.Drawing.Size(91, 18);
            this.exclusiveCheckBox.TabIndex = 17;
            this.exclusiveCheckBox.Text = "Kizárólagos:";
            this.exclusiveCheckBox.UseVisualStyleBackColor = true;
            this.exclusiveCheckBox.CheckedChanged += new System.EventHandler(this.exclusiveCheckBox_CheckedChanged);
            // 
            // hiddenCheckBox
            // 
            this.hiddenCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.hiddenCheckBox.Location = new System.Drawing.Point(243, 59);
            this.hiddenCheckBox.Name = "hiddenCheckBox";
            this.hiddenCheckBox.Size = new System.Drawing.Size(91, 19);
            this.hiddenCheckBox.TabIndex = 15;
            this.hiddenCheckBox.Text = "Rejtett:";
            this.hiddenCheckBox.UseVisualStyleBackColor = true;
            this.hiddenCheckBox.CheckedChanged += new System.EventHandler(this.hiddenCheckBox_CheckedChanged);
            // 
            // packageStatusComboBox
            // 
            this.packageStatusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.packageStatusComboBox.FormattingEnabled = true;
            this.packageStatusComboBox.Location = new System.Drawing.Point(320, 6);
            this.packageStatusComboBox.Name = "packageStatusComboBox";
            this.packageStatusComboBox.Size = new System.Drawing.Size(180, 21);
            this.packageStatusComboBox.TabIndex = 13;
            this.packageStatusComboBox.SelectedIndexChanged += new System.EventHandler(this.packageStatusComboBox_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(243, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(42, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Állapot:";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.selectedCountLabel);
            this.tabPage2.Controls.Add(this.selectNoneButton);
            this.tabPage2.Controls.Add(this.selectAllButton);
            this.tabPage2.Controls.Add(this.modifyFileButton);
            this.tabPage2.Controls.Add(this.newFileButton);
            this.tabPage2.Controls.Add(this.deleteFileButton);
            this.tabPage2.Controls.Add(this.filesListView);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(917, 423);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Fájlok";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // selectedCountLabel
            // 
            this.selectedCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.selectedCountLabel.AutoSize = true;
            this.selectedCountLabel.Location = new System.Drawing.Point(168, 397);
            this.selectedCountLabel.Name = "selectedCountLabel";
            this.selectedCountLabel.Size = new System.Drawing.Size(101, 13);
            this.selectedCountLabel.TabIndex = 6;
            this.selectedCountLabel.Text = "selectedCountLabel";
            // 
            // selectNoneButton
            // 
            this.selectNoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.selectNoneButton.Location = new System.Drawing.Point(87, 390);
            this.selectNoneButton.Name = "selectNoneButton";
            this.selectNoneButton.Size = new System.Drawing.Size(75, 27);
            this.selectNoneButton.TabIndex = 5;
            this.selectNoneButton.Text = "Egyik sem";
            this.selectNoneButton.UseVisualStyleBackColor = true;
            this.selectNoneButton.Click += new System.EventHandler(this.selectNoneButton_Click);
            // 
            // selectAllButton
            // 
            this.selectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.selectAllButton.Location = new System.Drawing.Point(6, 390);
            this.selectAllButton.Name = "selectAllButton";
            this.selectAllButton.Size = new System.Drawing.Size(75, 27);
            this.selectAllButton.TabIndex = 4;
            this.selectAllButton.Text = "Összes";
            this.selectAllButton.UseVisualStyleBackColor = true;
            this.selectAllButton.Click += new System.EventHandler(this.selectAllButton_Click);
            // 
            // modifyFileButton
            // 
            this.modifyFileButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.modifyFileButton.Enabled = false;
            this.modifyFileButton.Location = new System.Drawing.Point(755, 390);
            this.modifyFileButton.Name = "modifyFileButton";
            this.modifyFileButton.Size = new System.Drawing.Size(75, 27);
            this.modifyFileButton.TabIndex = 2;
            this.modifyFileButton.Text = "Módosít...";
            this.modifyFileButton.UseVisualStyleBackColor = true;
            this.modifyFileButton.Click += new System.EventHandler(this.modifyFileButton_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.installScript);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(917, 423);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Telepítő szkript";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // installScript
            // 
            this.installScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.installScript.Location = new System.Drawing.Point(0, 0);
            this.installScript.Name = "installScript";
            this.installScript.ScriptXml = null;
            this.installScript.Size = new System.Drawing.Size(917, 423);
            this.installScript.TabIndex = 0;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.uninstallScript);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Size = new System.Drawing.Size(917, 423);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Eltávolító szkript";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // uninstallScript
            // 
            this.uninstallScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uninstallScript.Location = new System.Drawing.Point(0, 0);
            this.uninstallScript.Name = "uninstallScript";
            this.uninstallScript.ScriptXml = null;
            this.uninstallScript.Size = new System.Drawing.Size(917, 423);
            this.uninstallScript.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.updateScript);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(917, 423);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Frissítő szkript";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // updateScript
            // 
            this.updateScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.updateScript.Location = new System.Drawing.Point(0, 0);
            this.updateScript.Name = "updateScript";
            this.updateScript.ScriptXml = null;
            this.updateScript.Size = new System.Drawing.Size(917, 423);
            this.updateScript.TabIndex = 0;
            // 
            // updateButton
            // 
            this.updateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.updateButton.Location = new System.Drawing.Point(3, 493);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(75, 27);
            this.updateButton.TabIndex = 2;
            this.updateButton.Text = "Frissít";
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);
            // 
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 7500;
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // lastUpdateLabel
            // 
            this.lastUpdateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lastUpdateLabel.AutoSize = true;
            this.lastUpdateLabel.Location = new System.Drawing.Point(84, 500);
            this.lastUpdateLabel.Name = "lastUpdateLabel";
            this.lastUpdateLabel.Size = new System.Drawing.Size(84, 13);
            this.lastUpdateLabel.TabIndex = 3;
            this.lastUpdateLabel.Text = "lastUpdateLabel";
            // 
            // Package
            // 
            this.Controls.Add(this.lastUpdateLabel);
            this.Controls.Add(this.updateButton);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.applyButton);
            this.Name = "Package";
            this.ShowHeader = true;
            this.Size = new System.Drawing.Size(931, 523);
            this.Load += new System.EventHandler(this.Package_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage6.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.ListView filesListView;
        private System.Windows.Forms.Button deleteFileButton;
        private System.Windows.Forms.Button newFileButton;
        private System.Windows.Forms.TextBox groupTextBox;
        private System.Windows.Forms.TextBox versionTextBox;
        private System.Windows.Forms.TextBox softwareTextBox;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox commentTextBox;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button modifyFileButton;
        private System.Windows.Forms.TextBox versionInfoTextBox;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button updateButton;
        private System.Windows.Forms.ColumnHeader packageHashColumnHeader;
        private System.Windows.Forms.ColumnHeader computerHashColumnHeader;
        private System.Windows.Forms.ColumnHeader statusColumnHeader;
        private System.Windows.Forms.ColumnHeader packageNameColumnHeader;
        private System.Windows.Forms.ColumnHeader packageSizeColumnHeader;
        private System.Windows.Forms.ColumnHeader packageDateColumnHeader;
        private System.Windows.Forms.ColumnHeader computerNameColumnHeader;
        private System.Windows.Forms.ColumnHeader computerSizeColumnHeader;
        private System.Windows.Forms.ColumnHeader computerDateColumnHeader;
        private System.Windows.Forms.ComboBox packageStatusComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox exclusiveCheckBox;
        private System.Windows.Forms.CheckBox hiddenCheckBox;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage6;
        private Script installScript;
        private Script uninstallScript;
        private Script updateScript;
        private System.Windows.Forms.Button selectNoneButton;
        private System.Windows.Forms.Button selectAllButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.WebBrowser versionInfoWebBrowser;
        private System.Windows.Forms.Label selectedCountLabel;
        private System.Windows.Forms.CheckBox automaticCheckBox;
        private System.Windows.Forms.Timer updateTimer;
        private System.Windows.Forms.Label lastUpdateLabel;
    }
}
