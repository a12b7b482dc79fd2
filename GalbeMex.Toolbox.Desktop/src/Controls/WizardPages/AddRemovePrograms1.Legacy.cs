/*
 * A wizard page that lists packages with check boxes so the user can install, uninstall or update
 * them, depending on form.Mode. The constructor removes the columns the mode does not use and sets
 * the button and header texts. OnDataQuery loads the packages that become rows and a second list
 * that is matched to each row by SoftwareId to supply a second version. OnDataArrived rebuilds the
 * list, grouped by GroupName. The check handlers keep an exclusive package as the only checked
 * item, and OnNextButtonClick starts one controller operation for each checked row, collecting the
 * returned ids in form.ReportIDs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GalbeMex.Controls;
using GalbeMex.Database;

using GalbeMex.Toolbox.Desktop.Forms.Wizards;

namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages {

	public partial class AddRemovePrograms1 : WizardPage {
		private AddRemovePrograms form;
		/// <summary>
		/// The packages that become rows.
		/// </summary>
		private List<StorePackage> packages = null;
		/// <summary>
		/// Looked up by SoftwareId for each row: the uninstallable packages in Install mode, the
		/// same list as packages in Uninstall mode, and the updateable packages in Update mode.
		/// </summary>
		private List<StorePackage> matchingPackages = null;

		/// <summary>
		/// Set while OnDataArrived rebuilds the list, so that checks made in code do not show the
		/// exclusive-package message.
		/// </summary>
		private bool loading = false;

		public AddRemovePrograms1() {
			InitializeComponent();
		}

		public AddRemovePrograms1(AddRemovePrograms argForm) {
			form = argForm;
			InitializeComponent();
			
			// A removed column's Index becomes -1, so OnDataArrived writes only to the columns
			// kept for the mode.
			switch (form.Mode) {
				case AddRemovePrograms.Modes.Install:
					this.softwaresLV.Columns.Remove(this.installedVersionColumnHeader);
					this.NextButtonText = "Telepít >";
					this.HeaderText = "Válassza ki a telepítendő programokat.";
					break;
				case AddRemovePrograms.Modes.Uninstall:
					this.softwaresLV.Columns.Remove(this.availableVersionColumnHeader);
					this.softwaresLV.Columns.Remove(this.prereqColumnHeader);

					this.NextButtonText = "Eltávolít >";
					this.HeaderText = "Válassza ki az eltávolítandó programokat.";
					break;
				case AddRemovePrograms.Modes.Update:
					this.NextButtonText = "Frissít >";
					this.HeaderText = "Válassza ki a telepítendő frissítéseket.";
					break;
			}
		}

		protected override void OnDataQuery() {
			switch (form.Mode) {
				case AddRemovePrograms.Modes.Install:
					// Hidden packages are dropped from both lists in every mode.
					packages = Controller.GetInstallablePackages().Where((p) => { return p.Hidden == false; }).ToList();
					matchingPackages = Controller.GetUninstallablePackages().Where((p) => { return p.Hidden == false; }).ToList();
					break;
				case AddRemovePrograms.Modes.Uninstall:
					packages = Controller.GetUninstallablePackages().Where((p) => { return p.Hidden == false; }).ToList();
					// Because the two lists are the same, each row matches itself, so the
					// installed version shown is the package's own.
					matchingPackages = packages;
					break;
				case AddRemovePrograms.Modes.Update:
					packages = Controller.GetUninstallablePackages().Where((p) => { return p.Hidden == false; }).ToList();
					matchingPackages = Controller.GetUpdateablePackages(false).Where((p) => { return p.Hidden == false; }).ToList();
					break;
			}
			base.OnDataQuery();
		}

		protected override void OnDataArrived() {
			loading = true;

			customerLabel.Text = Utils.GetCustomerId();
			
			// This also discards the sample items and groups built in the designer, leaving only
			// the loaded data.
			softwaresLV.Items.Clear();
			softwaresLV.Groups.Clear();
			
			Dictionary<string, ListViewGroup> groups = new Dictionary<string, ListViewGroup>();

			foreach (StorePackage package in packages.OrderBy((p) => { return p.GroupName; }).ThenBy((p2) => { return p2.SoftwareName; })) {
				StorePackage p1 = matchingPackages.FirstOrDefault((p) => { return p.SoftwareId == package.SoftwareId; });
				GalbeMex.Version ver1 = package.Version;
				// With no match, an empty Version is used.
				GalbeMex.Version ver2 = p1 == null ? new GalbeMex.Version() : p1.Version;

				ListViewItem lvi = new ListViewItem();
				lvi.Text = package.SoftwareName;
				while (lvi.SubItems.Count < softwaresLV.Columns.Count) lvi.SubItems.Add("");

				switch (form.Mode) {
					case AddRemovePrograms.Modes.Install:
						lvi.Tag = package;
						lvi.SubItems[availableVersionColumnHeader.Index].Text = ver1.ToString();
						break;
					case AddRemovePrograms.Modes.Uninstall:
						lvi.Tag = package;
						lvi.SubItems[installedVersionColumnHeader.Index].Text = ver2.ToString();
						break;
					case AddRemovePrograms.Modes.Update:
						// When a match exists the updateable package is stored, so that package is
						// the one passed to StartUpdate.
						lvi.Tag = p1 != null ? p1 : package;
						lvi.SubItems[installedVersionColumnHeader.Index].Text = ver1.ToString();
						lvi.SubItems[availableVersionColumnHeader.Index].Text = p1 == null ? "" : ver2.ToString();
						
						// For example, installed 1.2 and available 1.3 start checked in the normal
						// text color, while no match or a version that is not newer starts
						// unchecked and dimmed.
						bool isCheckable = (p1 != null && ver2 > ver1);
						lvi.Checked = isCheckable;
						lvi.ForeColor = isCheckable ? SystemColors.WindowText : SystemColors.ControlDarkDark;
						break;
				}

				string groupName = package.GroupName;
				// A package with an empty group name stays ungrouped; the dictionary makes all
				// packages with the same name share one group.
				if (!string.IsNullOrEmpty(groupName)) {
					if (groups.ContainsKey(groupName)) lvi.Group = groups[groupName];
					else {
						lvi.Group = new ListViewGroup(groupName, groupName);
						softwaresLV.Groups.Add(lvi.Group);
						groups.Add(groupName, lvi.Group);
					}
				}

				softwaresLV.Items.Add(lvi);
			}

			// Groups are shown only if at least one was created.
			this.softwaresLV.ShowGroups = softwaresLV.Groups.Count > 0;
			this.softwaresLV.Sort();

			loading = false;

			base.OnDataArrived();
		}

		private void refreshButton_Click(object sender, EventArgs e) {
			base.StartDataQuery();
		}

		private void softwaresLV_ItemCheck(object sender, ItemCheckEventArgs e) {
			// ItemCheck is raised before the change. If any item that is already checked is
			// exclusive, the new check is turned back to unchecked.
			if (e.NewValue == CheckState.Checked) {
				foreach (ListViewItem lvi0 in softwaresLV.Items) {
					if (lvi0 == null || !lvi0.Checked) continue;
					StorePackage package = lvi0.Tag as StorePackage;
					if (package.Exclusive) {
						if (!loading) MessageBox.Show(this, "A " + package.SoftwareName + " csomagot csak egymagában lehet telepíteni. Nem jelölhet ki mellé másik csomagot.", "Figyelem!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						e.NewValue = CheckState.Unchecked;
					}
				}
			}
		}

		private void softwaresLV_ItemChecked(object sender, ItemCheckedEventArgs e) {
			// Next is enabled only while something is checked. Checking an exclusive item unchecks
			// every other item, which raises this event again for each of them.
			NextButtonEnabled = softwaresLV.CheckedItems.Count > 0;
			if (e.Item.Checked) {
				StorePackage package = e.Item.Tag as StorePackage;
				if (package.Exclusive) {
					foreach (ListViewItem lvi in softwaresLV.Items) {
						if (lvi == null || lvi == e.Item) continue;
						lvi.Checked = false;
					}
				}
			}
		}

		public override void OnNextButtonClick() {
			// Cleared first so that it holds only the ids from this run.
			form.ReportIDs.Clear();
			switch (form.Mode) {
				case AddRemovePrograms.Modes.Install:
					foreach (ListViewItem lvi in softwaresLV.CheckedItems) form.ReportIDs.Add(Controller.StartInstall(lvi.Tag as StorePackage));
					break;
				case AddRemovePrograms.Modes.Uninstall:
					foreach (ListViewItem lvi in softwaresLV.CheckedItems) form.ReportIDs.Add(Controller.StartUninstall(lvi.Tag as StorePackage));
					break;
				case AddRemovePrograms.Modes.Update:
					foreach (ListViewItem lvi in softwaresLV.CheckedItems) form.ReportIDs.Add(Controller.StartUpdate(lvi.Tag as StorePackage));
					break;
			}
		}

		public override void OnShow() {
			// The list is reloaded each time the page is shown.
			base.StartDataQuery();
		}
	}
}
