/*
 * A Windows Forms panel that lists installed software packages in a grid, optionally narrowed to
 * one customer or one computer. Loading the panel or clicking the button calls StartDataQuery on
 * the base Panel, whose hooks do the work. OnDataQuery fetches a nested map (customer id, then
 * computer id, then packages) into the shared customerComputerPackages field. OnDataArrived turns
 * that map into ListView rows. The Customer and Computer setters only decide which columns are
 * shown and which filter the next query uses, so data changes only after UpdateData runs.
 */
using GalbeMex.Controls;
using GalbeMex.Core;
using GalbeMex.Diag;
using GalbeMex.Toolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GalbeMex.Toolbox.Desktop.Controls
{
  public class InstalledPackages: GalbeMex.Controls.Panel
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button updateButton;
    private GalbeMex.Controls.Panel panel1;
    private System.Windows.Forms.ListView packagesListView;
    private System.Windows.Forms.ColumnHeader customerColumnHeader;
    private System.Windows.Forms.ColumnHeader computerColumnHeader;
    private System.Windows.Forms.ColumnHeader groupColumnHeader;
    private System.Windows.Forms.ColumnHeader softwareColumnHeader;
    private System.Windows.Forms.ColumnHeader versionColumnHeader;
    private System.Windows.Forms.ColumnHeader packageColumnHeader;
    private System.Windows.Forms.ColumnHeader installedColumnHeader;
    private System.Windows.Forms.Timer updateTimer;
    private System.Windows.Forms.Label lastUpdateLabel;

    private Database.Customer customer;
    private Database.Computer computer;
    /// <summary>
    /// Keyed first by customer id, then by computer id; written by OnDataQuery and read by
    /// OnDataArrived.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<Database.ClientPackage>>> customerComputerPackages;

    protected override void 
    Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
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

    /// <summary>
    /// Setting a customer removes the customer column and clearing it re-adds the column, unless a
    /// computer is set; the list itself is not reloaded here.
    /// </summary>
    public Database.Customer Customer
    {
      get { return customer; }
      set {
        customer = value;
        if (customer == null && computer == null) {
          if (!packagesListView.Columns.Contains(customerColumnHeader)) {
            packagesListView.Columns.Add(customerColumnHeader);
          }
        } else {
          if (packagesListView.Columns.Contains(customerColumnHeader)) {
            packagesListView.Columns.Remove(customerColumnHeader);
          }
        }
      }
    }

    /// <summary>
    /// A non-null computer hides both the computer and customer columns. Clearing it re-adds the
    /// computer column, which Columns.Add appends at the end.
    /// </summary>
    public Database.Computer Computer
    {
      get { return computer; }
      set {
        computer = value;
        if (computer == null) {
          if (!packagesListView.Columns.Contains(computerColumnHeader)) {
            packagesListView.Columns.Add(computerColumnHeader);
          }
          // Re-running the Customer setter restores the customer column if no customer filter is
          // still set.
          Customer = customer;
        } else {
          if (packagesListView.Columns.Contains(computerColumnHeader)) {
            packagesListView.Columns.Remove(computerColumnHeader);
          }
          if (packagesListView.Columns.Contains(customerColumnHeader)) {
            packagesListView.Columns.Remove(customerColumnHeader);
          }
        }
      }
    }

    public bool ShowHeader
    {
      get { return panel1.ShowHeader; }
      set { panel1.ShowHeader = value; } 
    }

    public InstalledPackages()
    {
      InitializeComponent();
      // Both columns are already present from InitializeComponent, so these calls change no
      // columns.
      Customer = null;
      Computer = null;
      lastUpdateLabel.Text = "";
    }

    private void InstalledPackages_Load(object sender, EventArgs e)
    {
      UpdateData();
    }

    #region Panel members
    protected override void
    OnDataQuery()
    {
      // Refreshes the customer and computer lists, since OnDataArrived resolves names and
      // last-seen times by id through Database.
      Database.UpdateCustomers();
      Database.UpdateComputers(false);

      using (DesktopClient client = Program.GetWebServiceClient()) {
        // 0 is passed in place of any filter that is null.
        if (Customer == null && Computer == null) {
          customerComputerPackages = client.ReadInstalledPackages(0, 0);
        } else if (Computer == null) {
          customerComputerPackages = client.ReadInstalledPackages(Customer.Id, 0);
        } else if (Customer == null) {
          customerComputerPackages = client.ReadInstalledPackages(0, Computer.Id);
        } else {
          customerComputerPackages = client.ReadInstalledPackages(Customer.Id, Computer.Id);
        }
      }
    }

    protected override void
    OnDataArrived()
    {
      // Rows are matched by a string key, so a second load updates existing rows in place instead
      // of duplicating them; rows that the new result no longer holds are removed at the end.
      HashSet<string> packageIds = new HashSet<string>();
      foreach (int customerId in customerComputerPackages.Keys) {
        Database.Customer customer = Database.GetCustomer(customerId);
        Dictionary<int, List<Database.ClientPackage>> computerPackages = customerComputerPackages[customerId];
        foreach (int computerId in computerPackages.Keys) {
          Database.Computer computer = Database.GetComputer(computerId);
          List<Database.ClientPackage> packages = computerPackages[computerId];
          foreach (Database.ClientPackage package in packages) {
            // For example, customer 3, computer 12 and software 7 give the key "3.12.7".
            string packageId = customerId.ToString() + '.' + computerId + '.' + package.SoftwareId;
            packageIds.Add(packageId);
            ListViewItem item;
            if (packagesListView.Items.ContainsKey(packageId)) {
              item = packagesListView.Items[packageId];
            } else {
              item = new ListViewItem();
              item.Name = packageId;
              packagesListView.Items.Add(item);
            }
            // Pads the row with empty cells up to the current column count, also after a column
            // came back, so the index-based assignments below stay in range.
            while (item.SubItems.Count < packagesListView.Columns.Count) {
              item.SubItems.Add("");
            }
            // Index is -1 while the column is removed from the list, so that cell is skipped.
            if (customerColumnHeader.Index != -1) {
              item.SubItems[customerColumnHeader.Index].Text = customer.Name;
            }
            if (computerColumnHeader.Index != -1) {
              item.SubItems[computerColumnHeader.Index].Text = computer.Name;
            }
            item.SubItems[groupColumnHeader.Index].Text = package.GroupName;
            item.SubItems[softwareColumnHeader.Index].Text = package.SoftwareName;
            item.SubItems[versionColumnHeader.Index].Text = package.Version.ToString();
            item.SubItems[packageColumnHeader.Index].Text = package.Name;
            // A date in year 1, such as DateTime.MinValue, shows as an empty cell instead of a
            // date.
            item.SubItems[installedColumnHeader.Index].Text = package.Installed.Year > 1 ? package.Installed.ToString("yyyy-MM-dd HH:mm") : "";

            // A computer last seen 31 days ago falls outside the 30-day window and is drawn grey;
            // one seen 29 days ago keeps the normal color.
            if (DateTime.Now - computer.DateTime <= TimeSpan.FromDays(30)) {
              // Ez egy aktív, rendszeresen jelentkező számítógép
              item.ForeColor = packagesListView.ForeColor;  // Regular
            } else {
              // Ez már egy régi, el nem érhető számítógép
              item.ForeColor = System.Drawing.Color.Gray;  // Deleted
            }
          }
        }
      }
      foreach (ListViewItem item in packagesListView.Items.Cast<ListViewItem>().Where(i => !packageIds.Contains(i.Name)).ToList()) {
        packagesListView.Items.Remove(item);
      }
    }

    protected override void
    OnDataError(
      Exception argException)
    {
      ShowMessage = true;
      // Shows the full exception text, including the stack trace, in the panel message.
      MessageText = "Hiba: " + argException.ToString();
    }
    #endregion

    private void
    UpdateData()
    {
      StartDataQuery();
    }

    private void updateButton_Click(object sender, EventArgs e)
    {
      UpdateData();
    }

    private void packagesListView_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Each click installs a new comparer built from the clicked column's index, then re-sorts
      // the rows.
      packagesListView.ListViewItemSorter = new ListViewItemComparer(e.Column);
      packagesListView.Sort();
    }

    private void updateTimer_Tick(object sender, EventArgs e)
    {
      // Runs every 7.5 seconds and only refreshes the label text; it starts no query.
      lastUpdateLabel.Text = "" + TimeSinceLastQuery;
    }
  }
}
