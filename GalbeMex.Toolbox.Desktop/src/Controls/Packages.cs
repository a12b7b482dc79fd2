using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GalbeMex.Toolbox.Desktop.Controls {
    public class Packages : GalbeMex.Controls.Panel {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Packages() : base() {

            InitializeComponent();

            this.lastUpdateLabel.Text = "";

            this.UpdateButtons();
            
        }

        private void UpdateButtons() {
            this.newButton.Enabled = true;
            this.modifyButton.Enabled = this.packagesListView.SelectedItems.Count == 1;
            this.deleteButton.Enabled = this.packagesListView.SelectedItems.Count == 1;
        }

        protected override void OnDataQuery() {
            Database.UpdateSoftwareGroups();
            Database.UpdateSoftwares(false);
            Database.UpdatePackages(false);
        }
        protected override void OnDataArrived() {
			
			List<ListViewItem> itemList = new List<ListViewItem>();
			
			foreach(ListViewItem item in this.packagesListView.Items){
				itemList.Add(item);
			}
			
			lock(Database.editorPackages){
				
				ListViewItem listViewItem;
				
				foreach(Database.EditorPackage editorPackage in Database.editorPackages.Values){

					if(this.packagesListView.Items.ContainsKey(editorPackage.Id.ToString())){
						listViewItem = this.packagesListView.Items[editorPackage.Id.ToString()];
						itemList.Remove(listViewItem);
					}else{
						listViewItem = new ListViewItem();
						listViewItem.Tag = editorPackage;
						listViewItem.Name = editorPackage.Id.ToString();
						this.packagesListView.Items.Add(listViewItem);
						
						while(listViewItem.SubItems.Count < this.packagesListView.Columns.Count){
							listViewItem.SubItems.Add("");
						}
					}

					listViewItem.Text = editorPackage.Software.SoftwareGroup.Name;
					listViewItem.SubItems[1].Text = editorPackage.Software.Name;
					listViewItem.SubItems[2].Text = editorPackage.Version.ToString();
					listViewItem.SubItems[3].Text = editorPackage.Name;
					listViewItem.SubItems[4].Text = editorPackage.StatusString;
					listViewItem.SubItems[5].Text = editorPackage.Modified.Year > 1900 ? editorPackage.Modified.ToString() : "";
				}
			}
				
			foreach(ListViewItem item in itemList){
				this.packagesListView.Items.Remove(item);
			}
			
			this.UpdateButtons();
			
			if(this.selectPackageId > 0){
				this.SelectPackage();
			}
			
			this.SortPackages();
		}

        protected override void OnDataError(Exception argException) {
            this.ShowMessage = true;
            this.MessageText = "Hiba: " + argException.ToString();
        }
        
        private void packagesListView_SelectedIndexChanged(object sender, EventArgs e) {
            this.UpdateButtons();    
        }

        private void packagesListView_DoubleClick(object sender, EventArgs e) {
            this.SelectPackage();
        }

        private void updateButton_Click(object sender, EventArgs e) {
            StartDataQuery();
        }
        
        private void packagesListView_ColumnClick(object sender, ColumnClickEventArgs e) {
            this.sortColumn = e.Column;
            this.SortPackages();
        }

        private void SortPackages() {
			this.packagesListView.ListViewItemSorter = new GalbeMex.Core.ListViewItemComparer(this.sortColumn);
			this.packagesListView.Sort();
        }

        private void Packages_Load(object sender, EventArgs e) {
            this.StartDataQuery();
        }

        private void newButton_Click(object sender, EventArgs e) {
            var newPackage = new Forms.NewPackage();
            if(newPackage.ShowDialog() == DialogResult.OK){
                this.selectPackageId = newPackage.Package.Id;
                this.StartDataQuery();
            }
        }

        private void modifyButton_Click(object sender, EventArgs e) {
            this.SelectPackage();
        }
        
        private void deleteButton_Click(object sender, EventArgs e) {

        }

        private void SelectPackage() {
            if(this.selectPackageId > 0){
                string idString = this.selectPackageId.ToString();
                this.packagesListView.SelectedItems.Clear();
                if(this.packagesListView.Items.ContainsKey(idString)){
                	this.packagesListView.Items[idString].Selected = true;
                }
                this.selectPackageId = 0;
            }
                
            if (this.packagesListView.SelectedItems.Count != 1) {
                return;
            }

            Database.EditorPackage editorPackage = this.packagesListView.SelectedItems[0].Tag as Database.EditorPackage;

            Package currentPackage = Forms.Main.GetPanelControl(editorPackage) as Package;
            
            if(currentPackage == null){
                currentPackage = new Package(editorPackage);
                Forms.Main.Panel.Controls.Add(currentPackage);
                currentPackage.Visible = false;
                currentPackage.Dock = DockStyle.Fill;
            }

            TreeNode treeNode = Forms.Main.PackagesNode.Nodes[editorPackage.Id.ToString()];
            
            if(treeNode == null){
                treeNode = new TreeNode(editorPackage.Name);
                treeNode.Name = editorPackage.Id.ToString();
                treeNode.Tag = currentPackage;
                Forms.Main.PackagesNode.Nodes.Add(treeNode);
            }
            
            treeNode.EnsureVisible();
            Forms.Main.TreeView.SelectedNode = treeNode;
        }

        private void updateTimer_Tick(object sender, EventArgs e) {
            this.lastUpdateLabel.Text = TimeSinceLastQuery;
        }
        
        #region Component Designer generated code
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.modifyButton = new System.Windows.Forms.Button();
            this.updateButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.packagesListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new GalbeMex.Controls.Panel();
            this.newButton = new System.Windows.Forms.Button();
            this.lastUpdateLabel = new System.Windows.Forms.Label();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // modifyButton
            // 
            this.modifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.modifyButton.Enabled = false;
            this.modifyButton.Location = new System.Drawing.Point(592, 388);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(75, 27);
            this.modifyButton.TabIndex = 3;
            this.modifyButton.Text = "Módosít...";
            this.modifyButton.UseVisualStyleBackColor = true;
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // updateButton
            // 
            this.updateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.updateButton.Location = new System.Drawing.Point(3, 388);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(75, 27);
            this.updateButton.TabIndex = 1;
            this.updateButton.Text = "Frissít";
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new System.EventHandler(this.updateButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteButton.Enabled = false;
            this.deleteButton.Location = new System.Drawing.Point(673, 388);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 27);
            this.deleteButton.TabIndex = 4;
            this.deleteButton.Text = "Töröl";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // packagesListView
            // 
            this.packagesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2,
			this.columnHeader3,
			this.columnHeader4,
			this.columnHeader5,
			this.columnHeader6});
            this.packagesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.packagesListView.FullRowSelect = true;
            this.packagesListView.GridLines = true;
            this.packagesListView.HideSelection = false;
            this.packagesListView.Location = new System.Drawing.Point(0, 35);
            this.packagesListView.MultiSelect = false;
            this.packagesListView.Name = "packagesListView";
            this.packagesListView.Size = new System.Drawing.Size(751, 347);
            this.packagesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.packagesListView.TabIndex = 0;
            this.packagesListView.UseCompatibleStateImageBehavior = false;
            this.packagesListView.View = System.Windows.Forms.View.Details;
            this.packagesListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.packagesListView_ColumnClick);
            this.packagesListView.SelectedIndexChanged += new System.EventHandler(this.packagesListView_SelectedIndexChanged);
            this.packagesListView.DoubleClick += new System.EventHandler(this.packagesListView_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Csoport";
            this.columnHeader1.Width = 120;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Szoftver";
            this.columnHeader2.Width = 180;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Verzió";
            this.columnHeader3.Width = 80;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Név";
            this.columnHeader4.Width = 150;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Állapot";
            this.columnHeader5.Width = 180;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Módosítva";
            this.columnHeader6.Width = 120;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.packagesListView);
            this.panel1.DataQueryInProgress = false;
            this.panel1.DataQueryShowWait = true;
            this.panel1.HeaderText = "Csomagok";
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.MessageText = "";
            this.panel1.Name = "panel1";
            this.panel1.ShowHeader = true;
            this.panel1.ShowMessage = false;
            this.panel1.ShowWait = false;
            this.panel1.Size = new System.Drawing.Size(751, 382);
            this.panel1.TabIndex = 0;
            this.panel1.WaitText = "";
            // 
            // newButton
            // 
            this.newButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.newButton.Enabled = false;
            this.newButton.Location = new System.Drawing.Point(511, 388);
            this.newButton.Name = "newButton";
            this.newButton.Size = new System.Drawing.Size(75, 27);
            this.newButton.TabIndex = 2;
            this.newButton.Text = "Új...";
            this.newButton.UseVisualStyleBackColor = true;
            this.newButton.Click += new System.EventHandler(this.newButton_Click);
            // 
            // lastUpdateLabel
            // 
            this.lastUpdateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lastUpdateLabel.AutoSize = true;
            this.lastUpdateLabel.Location = new System.Drawing.Point(84, 395);
            this.lastUpdateLabel.Name = "lastUpdateLabel";
            this.lastUpdateLabel.Size = new System.Drawing.Size(84, 13);
            this.lastUpdateLabel.TabIndex = 5;
            this.lastUpdateLabel.Text = "lastUpdateLabel";
            // 
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 7500;
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // Packages
            // 
            this.Controls.Add(this.lastUpdateLabel);
            this.Controls.Add(this.newButton);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.modifyButton);
            this.Controls.Add(this.updateButton);
            this.Controls.Add(this.deleteButton);
            this.HeaderText = "Csomagok";
            this.Name = "Packages";
            this.Size = new System.Drawing.Size(751, 418);
            this.Load += new System.EventHandler(this.Packages_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

		private int selectPackageId = 0;
        private int sortColumn = 0;
        private Button modifyButton;
        private Button updateButton;
        private Button deleteButton;
        private ListView packagesListView;
        private GalbeMex.Controls.Panel panel1;
        private Button newButton;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private Label lastUpdateLabel;
        private Timer updateTimer;
        private ColumnHeader columnHeader6;
    }
}
