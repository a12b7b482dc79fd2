/*
 * Shows a wizard page that lists installer packages and starts one remote operation per checked
 * row. The owning wizard's Mode sets which columns remain and which button texts are used. OnShow
 * and the refresh button start a data query: OnDataQuery fetches two package lists, and
 * OnDataArrived rebuilds the grouped list view from them. The check handlers keep the Next button
 * tied to the checked rows. OnNextButtonClick passes each checked row's Tag package to the
 * matching Start call and collects the returned IDs in the wizard's ReportIDs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GalbeMex.Toolbox.Desktop.Forms.Wizards;
using GalbeMex.Controls;
using static GalbeMex.Toolbox.Database;

namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages
{
    public partial class AddRemovePrograms1 : WizardPage
    {
        /// <summary>
        /// The owning wizard, read for Mode on every step and written through ReportIDs when Next
        /// is pressed.
        /// </summary>
        AddRemovePrograms form;

        /// <summary>
        /// The list that drives the rows: each package here becomes exactly one list view item.
        /// </summary>
        List<StorePackage> packages;
        /// <summary>
        /// The lookup list, matched to rows by SoftwareId; in Uninstall and Repair it is the same
        /// list object as packages.
        /// </summary>
        List<StorePackage> matchingPackages;

        public AddRemovePrograms1()
        {
            InitializeComponent();

            if (DesignMode)
            {
                return;
            }

            // This code should never execute!
            throw new InvalidOperationException();
        }

        /// <summary>
        /// InitializeComponent must run before the switch, because the column headers it removes
        /// are created there.
        /// </summary>
        public AddRemovePrograms1(AddRemovePrograms argForm)
        {
            this.form = argForm;

            InitializeComponent();

            switch (form.Mode)
            {
                case AddRemovePrograms.Modes.Install:
                {
                    // Removing columns shifts the later ones left, so code that fills cells uses
                    // ColumnHeader.Index and never fixed positions; in Install the available
                    // version column ends up at index 1.
                    softwaresLV.Columns.Remove(installedVersionColumnHeader);

                    this.NextButtonText  = "Telepít >";
                    this.HeaderText = "Válassza ki a telepítendő programokat.";
                        break;
                    }
                case AddRemovePrograms.Modes.Uninstall:
                {
                    softwaresLV.Columns.Remove(availableVersionColumnHeader);
                    softwaresLV.Columns.Remove(prereqColumnHeader);

                    this.NextButtonText = "Eltávolít >";
                    this.HeaderText = "Válassza ki az eltávolítandó programokat.";
                        break;                        
                }
                case AddRemovePrograms.Modes.Update:
                {
                    this.NextButtonText = "Frissít >";
                    this.HeaderText = "Válassza ki a telepítendő frissítéseket.";
                        break;                        
                }
                case AddRemovePrograms.Modes.Repair:
                {
                    this.NextButtonText = "Javít >";
                    this.HeaderText = "Válassza ki a javítandó programokat.";
                        break;
                }
            }
        }

        #region WizardPages.AddRemovePrograms1 Membes

        /// <summary>
        /// Every list drops packages marked Hidden, so hidden packages never get a row.
        /// </summary>
        protected override void OnDataQuery()
        {
            switch (form.Mode)
            {
                case AddRemovePrograms.Modes.Install:
                    packages = Program.InstallerRemotingClient.GetInstallablePackages().Where(p => !p.Hidden).ToList();
                    matchingPackages = Program.InstallerRemotingClient.GetUninstallablePackages().Where(p => !p.Hidden).ToList();
                    break;

                case AddRemovePrograms.Modes.Uninstall:
                    packages = Program.InstallerRemotingClient.GetUninstallablePackages().Where(p => !p.Hidden).ToList();
                    matchingPackages = packages;
                    break;

                case AddRemovePrograms.Modes.Update:
                    packages = Program.InstallerRemotingClient.GetUninstallablePackages().Where(p => !p.Hidden).ToList();
                    // In Update, packages holds the installed versions and matchingPackages the
                    // update candidates, so each row can compare the two.
                    matchingPackages = Program.InstallerRemotingClient.GetUpdateablePackages(false).Where(p => !p.Hidden).ToList();
                    break;

                case AddRemovePrograms.Modes.Repair:
                    packages = Program.InstallerRemotingClient.GetRepairablePackages().Where(p => !p.Hidden).ToList();
                    matchingPackages = packages;
                    break;
            }

            base.OnDataQuery();
        }

        /// <summary>
        /// Clearing items and groups also removes the sample rows and groups the designer adds, so
        /// only fetched packages remain.
        /// </summary>
        protected override void OnDataArrived()
        {
            customerLabel.Text = GalbeMex.Utils.GetCustomerId() + GalbeMex.Utils.GetCustomerName();

            softwaresLV.Items.Clear();
            softwaresLV.Groups.Clear();

            Dictionary<String, ListViewGroup> groups = new Dictionary<string, ListViewGroup>();

            StorePackage matchingPackage;

            foreach (StorePackage package in packages.OrderBy(p => p.GroupName).ThenBy(p => p.SoftwareName))
            {
                // This is null when no package in matchingPackages shares the SoftwareId; with
                // duplicate IDs the first match wins.
                matchingPackage = matchingPackages.FirstOrDefault(p => p.SoftwareId == package.SoftwareId);

                ListViewItem item = new ListViewItem();

                item.Text = package.SoftwareName;

                // Pads the row with one empty subitem per remaining column so the cell writes
                // below are in range; Install keeps three columns, so two are added.
                while (item.SubItems.Count < softwaresLV.Columns.Count)
                {
                    item.SubItems.Add("");
                }

                switch (form.Mode)
                {
                    case AddRemovePrograms.Modes.Install:

                        item.Tag = package;

                        item.SubItems[availableVersionColumnHeader.Index].Text = package.Version.ToString();

                        break;

                    case AddRemovePrograms.Modes.Uninstall:

                        item.Tag = package;

                        item.SubItems[installedVersionColumnHeader.Index].Text = matchingPackage == null ? "" : matchingPackage.Version.ToString();

                        break;

                    case AddRemovePrograms.Modes.Update:

                        // The update candidate goes into Tag when one exists, so StartUpdate later
                        // receives the newer package and not the installed one.
                        item.Tag = matchingPackage == null ? package : matchingPackage;

                        item.SubItems[installedVersionColumnHeader.Index].Text = package.Version.ToString();
                        item.SubItems[availableVersionColumnHeader.Index].Text = matchingPackage == null ? "" : matchingPackage.Version.ToString();

                        // Only a strictly newer candidate pre-checks the row. Installed 1.2 with
                        // candidate 1.3 is checked and drawn in WindowText; a 1.2 candidate is
                        // unchecked and green; no candidate is unchecked and dark gray.
                        bool isCheckable = matchingPackage == null ? false : matchingPackage.Version > package.Version;
                        item.Checked = isCheckable;

                        if (isCheckable)
                        {
                            item.ForeColor = SystemColors.WindowText;
                        }
                        else if (matchingPackage == null)
                        {
                            item.ForeColor = SystemColors.ControlDarkDark;
                        }
                        else
                        {
                            item.ForeColor = Color.Green;
                        }

                        break;

                    case AddRemovePrograms.Modes.Repair:

                        item.Tag = package;

                        item.SubItems[installedVersionColumnHeader.Index].Text = package.Version.ToString();

                        break;
                }

                // A null or empty group name leaves the item ungrouped; otherwise the dictionary
                // lets all items with that name share one ListViewGroup.
                string groupName = package.GroupName;

                if (!String.IsNullOrEmpty(groupName))
                {
                    if (groups.ContainsKey(groupName))
                    {
                        item.Group = groups[groupName];
                    }
                    else
                    {
                        item.Group = new ListViewGroup(groupName, groupName);

                        softwaresLV.Groups.Add(item.Group);

                        groups.Add(groupName, item.Group);
                    }
                }

                softwaresLV.Items.Add(item);
            }

            // Groups are shown only if at least one package had a group name.
            softwaresLV.ShowGroups = softwaresLV.Groups.Count > 0;
            // Sorting is ascending from the designer, so this re-sorts the items by their text,
            // the software name.
            softwaresLV.Sort();
            // Rows added already checked raise no ItemChecked under Mono, so its handler sets Next
            // here.
            softwaresLV_ItemChecked(softwaresLV, null);

            base.OnDataArrived();
        }

        #endregion

        #region Events

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Rebuilds the list from a fresh query, and the checks the user set are lost.
            StartDataQuery();
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so setting NewValue here vetoes the check.
        /// Only Update mode limits checks: a row with an empty available version, meaning no
        /// candidate, cannot be checked.
        /// </summary>
        private void softwaresLV_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                switch (form.Mode)
                {
                    case AddRemovePrograms.Modes.Update:

                        if (String.IsNullOrWhiteSpace(softwaresLV.Items[e.Index].SubItems[availableVersionColumnHeader.Index].Text))
                        {
                            e.NewValue = CheckState.Unchecked;
                        }
                        break;
                }
            }
        }

        private void softwaresLV_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // ItemChecked fires after the change, so CheckedItems already includes it; Next stays
            // disabled while nothing is checked.
            this.NextButtonEnabled = softwaresLV.CheckedItems.Count > 0;
        }

        /// <summary>
        /// ReportIDs is cleared first, so it holds only this run's IDs, one per checked row in
        /// CheckedItems order. Each row's Tag is passed as a StorePackage to the Start call for the
        /// current mode.
        /// </summary>
        public override void OnNextButtonClick()
        {
            form.ReportIDs.Clear();

            switch (form.Mode)
            {
                case AddRemovePrograms.Modes.Install:

                    foreach (ListViewItem item in softwaresLV.CheckedItems)
                    {
                        form.ReportIDs.Add(Program.InstallerRemotingClient.StartInstall(item.Tag as StorePackage));
                    }

                    break;

                case AddRemovePrograms.Modes.Uninstall:

                    foreach (ListViewItem item in softwaresLV.CheckedItems)
                    {
                        form.ReportIDs.Add(Program.InstallerRemotingClient.StartUninstall(item.Tag as StorePackage));
                    }

                    break;

                case AddRemovePrograms.Modes.Update:

                    foreach (ListViewItem item in softwaresLV.CheckedItems)
                    {
                        form.ReportIDs.Add(Program.InstallerRemotingClient.StartUpdate(item.Tag as StorePackage));
                    }

                    break;

                case AddRemovePrograms.Modes.Repair:

                    foreach (ListViewItem item in softwaresLV.CheckedItems)
                    {
                        form.ReportIDs.Add(Program.InstallerRemotingClient.StartRepair(item.Tag as StorePackage));
                    }

                    break;
            }
        }

        #endregion

        public override void OnShow()
        {
            // Each time the page is shown, the package lists are fetched again.
            StartDataQuery();
        }
    }
}
