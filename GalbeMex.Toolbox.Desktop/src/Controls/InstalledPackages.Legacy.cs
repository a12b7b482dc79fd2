/*
 * Shows installed packages in a list view, optionally filtered by a customer and/or a computer.
 * The load handler and the refresh button call the base panel's StartDataQuery; OnDataQuery
 * fetches a map of customer id to computer id to packages from the web service, and OnDataArrived
 * merges that map into the existing rows instead of rebuilding the list. The Customer and Computer
 * setters add or remove the customer and computer columns, and OnDataArrived fills only the
 * columns that are currently present. A timer keeps a label updated with the time since the last
 * query.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GalbeMex.Controls;
using GalbeMex.Database;

namespace GalbeMex.Toolbox.Desktop.Controls {
	public partial class InstalledPackages : GalbeMex.Controls.Panel {
		private Customer customer;
		private Computer computer;
		/// <summary>
		/// Keyed by customer id, then by computer id; written by OnDataQuery and read by
		/// OnDataArrived.
		/// </summary>
		private Dictionary<int, Dictionary<int, List<ClientPackage>>> customerComputerPackages;

		public Customer Customer {
			get { return this.customer; }
			set {
				customer = value;
				if (customer == null && computer == null) {
					// The customer column is shown only when neither a customer nor a computer
					// filter is set.
					if (!packagesListView.Columns.Contains(customerColumnHeader)) packagesListView.Columns.Add(customerColumnHeader);
				} else {
					// Setting either filter hides the customer column; the Computer setter calls
					// this setter again so the rule is reapplied whenever the computer changes.
					if (packagesListView.Columns.Contains(customerColumnHeader)) packagesListView.Columns.Remove(customerColumnHeader);
				}
			}
		}

		public Computer Computer {
			get { return this.computer; }
			set {
				computer = value;
				if (computer == null) {
					if (!packagesListView.Columns.Contains(computerColumnHeader)) packagesListView.Columns.Add(computerColumnHeader);
					// Setting the computer removed the customer column, so the Customer setter
					// runs again here to add it back if the customer is also null.
					this.Customer = customer;
				} else {
					if (packagesListView.Columns.Contains(computerColumnHeader)) packagesListView.Columns.Remove(computerColumnHeader);
					// Columns.Add appends, so a column that comes back moves to the end;
					// OnDataArrived follows this through each header's Index.
					if (packagesListView.Columns.Contains(customerColumnHeader)) packagesListView.Columns.Remove(customerColumnHeader);
				}
			}
		}

		public bool ShowHeader { get { return panel1.ShowHeader; } set { panel1.ShowHeader = value; } }

		public InstalledPackages() {
			InitializeComponent();
			// Running both setters with null makes the visible columns match the unfiltered state.
			this.Customer = null;
			this.Computer = null;
			this.lastUpdateLabel.Text = "";
		}

		private void InstalledPackages_Load(object sender, EventArgs e) {
			UpdateData();
		}

		protected override void OnDataQuery() {
			Database.UpdateCustomers();
			Database.UpdateComputers(false);
			using (var ws = Program.GetWebServiceClient()) {
				// 0 is passed for any filter that is not set.
				if (Customer == null && Computer == null) customerComputerPackages = ws.ReadInstalledPackages(0, 0);
				else if (Computer == null) customerComputerPackages = ws.ReadInstalledPackages(Customer.Id, 0);
				else if (Customer == null) customerComputerPackages = ws.ReadInstalledPackages(0, Computer.Id);
				else customerComputerPackages = ws.ReadInstalledPackages(Customer.Id, Computer.Id);
			}
		}

		protected override void OnDataArrived() {
			// Rows that the new result no longer holds are removed at the end.
			HashSet<string> itemNames = new HashSet<string>();
			foreach (int customerId in customerComputerPackages.Keys) {
				Customer customer = Database.GetCustomer(customerId);
				Dictionary<int, List<ClientPackage>> customerPackages = customerComputerPackages[customerId];
				foreach (int computerId in customerPackages.Keys) {
					Computer computer = Database.GetComputer(computerId);
					List<ClientPackage> packages = customerPackages[computerId];
					foreach (ClientPackage package in packages) {
						// For example, customer 3, computer 12 and software 7 give "3.12.7". This
						// key is the item Name, so a later query updates the same row; two
						// packages with the same software on one computer share a row, and the
						// last one wins.
						string itemName = customerId.ToString() + '.' + computerId + '.' + package.SoftwareId;
						itemNames.Add(itemName);

						ListViewItem listViewItem;
						if (packagesListView.Items.ContainsKey(itemName)) listViewItem = packagesListView.Items[itemName];
						else {
							listViewItem = new ListViewItem();
							listViewItem.Name = itemName;
							packagesListView.Items.Add(listViewItem);
						}
						// Also pads a reused row after a column came back.
						while (listViewItem.SubItems.Count < packagesListView.Columns.Count) listViewItem.SubItems.Add("");

						// A removed column has Index -1, so its text is skipped.
						if (customerColumnHeader.Index != -1) listViewItem.SubItems[customerColumnHeader.Index].Text = customer.Name;
						if (computerColumnHeader.Index != -1) listViewItem.SubItems[computerColumnHeader.Index].Text = computer.Name;
						listViewItem.SubItems[groupColumnHeader.Index].Text = package.GroupName;
						listViewItem.SubItems[softwareColumnHeader.Index].Text = package.SoftwareName;
						listViewItem.SubItems[versionColumnHeader.Index].Text = package.Version.ToString();
						listViewItem.SubItems[packageColumnHeader.Index].Text = package.Name;
						// A date in year 1, which is the DateTime default, is shown blank.
						listViewItem.SubItems[installedColumnHeader.Index].Text = (package.Installed.Year > 1) ? package.Installed.ToString("yyyy-MM-dd HH:mm") : "";

						// Rows of computers whose DateTime is more than 30 days old are grayed;
						// the color is set again on each pass.
						if ((DateTime.Now - computer.DateTime).TotalDays > 30.0) listViewItem.ForeColor = Color.Gray;
						else listViewItem.ForeColor = packagesListView.ForeColor;
					}
				}
			}
			// The items are copied first because removing from the collection while enumerating it
			// would break the loop.
			foreach (ListViewItem listViewItem in new System.Collections.ArrayList(packagesListView.Items)) {
				if (!itemNames.Contains(listViewItem.Name)) packagesListView.Items.Remove(listViewItem);
			}
		}

		protected override void OnDataError(Exception argException) {
			this.ShowMessage = true;
			this.MessageText = "Hiba: " + argException.ToString();
		}

		private void UpdateData() {
			base.StartDataQuery();
		}

		private void updateButton_Click(object sender, EventArgs e) {
			UpdateData();
		}

		private void packagesListView_ColumnClick(object sender, ColumnClickEventArgs e) {
			// Create an instance of a ListView column sorter and assign it to the ListView control.
			packagesListView.ListViewItemSorter = new GalbeMex.Core.ListViewItemComparer(e.Column);
			// Call the sort method to manually sort.
			packagesListView.Sort();
		}

		private void updateTimer_Tick(object sender, EventArgs e) {
			// Runs every 7500 ms, the interval set on the timer.
			lastUpdateLabel.Text = base.TimeSinceLastQuery;
		}

	}
}
