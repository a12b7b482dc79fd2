namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages
{
    partial class AddRemovePrograms1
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewGroup fokonyvGroup = new System.Windows.Forms.ListViewGroup("Főkönyv", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup anyagGroup = new System.Windows.Forms.ListViewGroup("Anyag", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup targyiGroup = new System.Windows.Forms.ListViewGroup("Tárgyi eszköz", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem anyagItem = new System.Windows.Forms.ListViewItem("Anyag");
            System.Windows.Forms.ListViewItem anyagListakItem = new System.Windows.Forms.ListViewItem("Anyag listák (Contoso)");
            System.Windows.Forms.ListViewItem fokonyvItem = new System.Windows.Forms.ListViewItem("Főkönyv");
            System.Windows.Forms.ListViewItem fokonyvListakItem = new System.Windows.Forms.ListViewItem("Főkönyv listák");
            this.softwaresLV = new System.Windows.Forms.ListView();
            this.softwareColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.installedVersionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.availableVersionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.prereqColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.refreshButton = new System.Windows.Forms.Button();
            this.customerLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // softwaresLV
            // 
            this.softwaresLV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.softwaresLV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.softwaresLV.CheckBoxes = true;
            this.softwaresLV.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.softwareColumnHeader,
            this.installedVersionColumnHeader,
            this.availableVersionColumnHeader,
            this.prereqColumnHeader});
            this.softwaresLV.FullRowSelect = true;
            fokonyvGroup.Header = "Főkönyv";
            fokonyvGroup.Name = "fokonyvLVG";
            anyagGroup.Header = "Anyag";
            anyagGroup.Name = "anyagLVG";
            targyiGroup.Header = "Tárgyi eszköz";
            targyiGroup.Name = "targyiLVG";
            this.softwaresLV.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            fokonyvGroup,
            anyagGroup,
            targyiGroup});
            anyagItem.Group = anyagGroup;
            anyagItem.StateImageIndex = 0;
            anyagListakItem.Group = anyagGroup;
            anyagListakItem.StateImageIndex = 0;
            fokonyvItem.Group = fokonyvGroup;
            fokonyvItem.StateImageIndex = 0;
            fokonyvListakItem.Group = fokonyvGroup;
            fokonyvListakItem.StateImageIndex = 0;
            this.softwaresLV.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            anyagItem,
            anyagListakItem,
            fokonyvItem,
            fokonyvListakItem});
            this.softwaresLV.Location = new System.Drawing.Point(0, 27);
            this.softwaresLV.MultiSelect = false;
            this.softwaresLV.Name = "softwaresLV";
            this.softwaresLV.Size = new System.Drawing.Size(600, 340);
            this.softwaresLV.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.softwaresLV.TabIndex = 4;
            this.softwaresLV.UseCompatibleStateImageBehavior = false;
            this.softwaresLV.View = System.Windows.Forms.View.Details;
            this.softwaresLV.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.softwaresLV_ItemCheck);
            this.softwaresLV.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.softwaresLV_ItemChecked);
            // 
            // softwareColumnHeader
            // 
            this.softwareColumnHeader.Text = "Program";
            this.softwareColumnHeader.Width = 200;
            // 
            // installedVersionColumnHeader
            // 
            this.installedVersionColumnHeader.Text = "Telepített verzió";
            this.installedVersionColumnHeader.Width = 100;
            // 
            // availableVersionColumnHeader
            // 
            this.availableVersionColumnHeader.Text = "Elérhető verzió";
            this.availableVersionColumnHeader.Width = 100;
            // 
            // prereqColumnHeader
            // 
            this.prereqColumnHeader.Text = "Előfeltételek";
            this.prereqColumnHeader.Width = 180;
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.refreshButton.Location = new System.Drawing.Point(0, 373);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(75, 27);
            this.refreshButton.TabIndex = 5;
            this.refreshButton.Text = "Frissít";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // customerLabel
            // 
            this.customerLabel.AutoSize = true;
            this.customerLabel.Location = new System.Drawing.Point(2, 7);
            this.customerLabel.Name = "customerLabel";
            this.customerLabel.Size = new System.Drawing.Size(76, 13);
            this.customerLabel.TabIndex = 7;
            this.customerLabel.Text = "customerLabel";
            // 
            // AddRemovePrograms1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButtonText = "&Bezár";
            this.Controls.Add(this.customerLabel);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.softwaresLV);
            this.Name = "AddRemovePrograms1";
            this.NextButtonEnabled = false;
            this.PrevButtonVisible = false;
            this.Size = new System.Drawing.Size(600, 400);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView softwaresLV;
        private System.Windows.Forms.ColumnHeader softwareColumnHeader;
        private System.Windows.Forms.ColumnHeader installedVersionColumnHeader;
        private System.Windows.Forms.ColumnHeader availableVersionColumnHeader;
        private System.Windows.Forms.ColumnHeader prereqColumnHeader;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Label customerLabel;
    }
}
