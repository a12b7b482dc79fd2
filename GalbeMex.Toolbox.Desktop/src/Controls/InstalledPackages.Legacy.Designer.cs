namespace GalbeMex.Toolbox.Desktop.Controls {
    partial class InstalledPackages {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.updateButton = new System.Windows.Forms.Button();
            this.panel1 = new GalbeMex.Controls.Panel();
            this.packagesListView = new System.Windows.Forms.ListView();
            this.customerColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.computerColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.groupColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.softwareColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.versionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.packageColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.installedColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.lastUpdateLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // updateButton
            // 
            this.updateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.updateButton.Location = new System.Drawing.Point(3, 388);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(75, 27);
            this.updateButton.TabIndex = 4;
            this.updateButton.Text = "Frissít";
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.packagesListView);
            this.panel1.DataQueryInProgress = false;
            this.panel1.DataQueryShowWait = true;
            this.panel1.HeaderText = "Telepített csomagok";
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.MessageText = "";
            this.panel1.Name = "panel1";
            this.panel1.ShowHeader = true;
            this.panel1.ShowMessage = false;
            this.panel1.ShowWait = false;
            this.panel1.Size = new System.Drawing.Size(751, 382);
            this.panel1.TabIndex = 6;
            this.panel1.WaitText = "";
            // 
            // packagesListView
            // 
            this.packagesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.customerColumnHeader,
            this.computerColumnHeader,
            this.groupColumnHeader,
            this.softwareColumnHeader,
            this.versionColumnHeader,
            this.packageColumnHeader,
            this.installedColumnHeader});
            this.packagesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.packagesListView.FullRowSelect = true;
            this.packagesListView.GridLines = true;
            this.packagesListView.HideSelection = false;
            this.packagesListView.Location = new System.Drawing.Point(0, 35);
            this.packagesListView.MultiSelect = false;
            this.packagesListView.Name = "packagesListView";
            this.packagesListView.Size = new System.Drawing.Size(751, 347);
            this.packagesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.packagesListView.TabIndex = 11;
            this.packagesListView.UseCompatibleStateImageBehavior = false;
            this.packagesListView.View = System.Windows.Forms.View.Details;
            this.packagesListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.packagesListView_ColumnClick);
            // 
            // customerColumnHeader
            // 
            this.customerColumnHeader.Text = "Ügyfél";
            this.customerColumnHeader.Width = 120;
            // 
            // computerColumnHeader
            // 
            this.computerColumnHeader.Text = "Számítógép";
            this.computerColumnHeader.Width = 120;
            // 
            // groupColumnHeader
            // 
            this.groupColumnHeader.Text = "Csoport";
            this.groupColumnHeader.Width = 90;
            // 
            // softwareColumnHeader
            // 
            this.softwareColumnHeader.Text = "Szoftver";
            this.softwareColumnHeader.Width = 120;
            // 
            // versionColumnHeader
            // 
            this.versionColumnHeader.Text = "Verzió";
            // 
            // packageColumnHeader
            // 
            this.packageColumnHeader.Text = "Csomag";
            this.packageColumnHeader.Width = 120;
            // 
            // installedColumnHeader
            // 
            this.installedColumnHeader.Text = "Telepítve";
            this.installedColumnHeader.Width = 120;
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
            this.lastUpdateLabel.Location = new System.Drawing.Point(84, 395);
            this.lastUpdateLabel.Name = "lastUpdateLabel";
            this.lastUpdateLabel.Size = new System.Drawing.Size(84, 13);
            this.lastUpdateLabel.TabIndex = 7;
            this.lastUpdateLabel.Text = "lastUpdateLabel";
            // 
            // InstalledPackages
            // 
            this.Controls.Add(this.lastUpdateLabel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.updateButton);
            this.Name = "InstalledPackages";
            this.Size = new System.Drawing.Size(751, 418);
            this.Load += new System.EventHandler(this.InstalledPackages_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView packagesListView;
        private System.Windows.Forms.Button updateButton;
        private GalbeMex.Controls.Panel panel1;
        private System.Windows.Forms.ColumnHeader customerColumnHeader;
        private System.Windows.Forms.ColumnHeader computerColumnHeader;
        private System.Windows.Forms.ColumnHeader groupColumnHeader;
        private System.Windows.Forms.ColumnHeader softwareColumnHeader;
        private System.Windows.Forms.ColumnHeader versionColumnHeader;
        private System.Windows.Forms.ColumnHeader packageColumnHeader;
        private System.Windows.Forms.ColumnHeader installedColumnHeader;
        private System.Windows.Forms.Timer updateTimer;
        private System.Windows.Forms.Label lastUpdateLabel;
    }
}
