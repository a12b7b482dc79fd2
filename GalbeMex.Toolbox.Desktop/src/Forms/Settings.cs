/*
 * Lets the user view and edit the customer id, the updater server address, the update interval and
 * the alert and auto-start flags, read from and written back through
 * Program.ServiceRemotingClient. The package list is fetched on a worker thread when the form
 * loads and when the refresh button is pressed. The results fill a checkable, grouped list in
 * which packages named in the AutoUpdates setting are ticked. Editing the tax number or the server
 * address empties and disables that list. UpdateButtons then recomputes which buttons are usable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace GalbeMex.Toolbox.Desktop.Forms
{
    using Thread = System.Threading.Thread;

    public partial class Settings : GalbeMex.Forms.Form
    {
        /// <summary>
        /// Non-null only while a fetch is running; it blocks a second fetch and disables the
        /// refresh button, and is cleared on the UI thread when results arrive.
        /// </summary>
        private Thread thread = null;
        private String prevCustomerTaxNumber;
        /// <summary>
        /// Set only by updaterComboBox_TextChanged; setting the combo box text in the constructor
        /// raises that handler, so it reflects the loaded address before the buttons are first
        /// evaluated.
        /// </summary>
        private bool validUpdaterServerUrl;
        private String prevUpdaterServerUrl;
        /// <summary>
        /// Written by the worker thread and read on the UI thread only after Invoke hands control
        /// back.
        /// </summary>
        private List<Database.StorePackage> packages;
       
        public Settings()
        {
            InitializeComponent();

            prevCustomerTaxNumber = GalbeMex.Utils.GetCustomerId();
            customerTaxNumberTextBox.Text = prevCustomerTaxNumber;

            // The previous value is stored before the text is set, so the TextChanged handler sees
            // no change and does not clear the list.
            prevUpdaterServerUrl = Convert.ToString(Program.ServiceRemotingClient.GetSetting("UpdaterServerURL"));
            updaterComboBox.Text = prevUpdaterServerUrl;

            updateIntervalComboBox.ValueMember = "Key";
            updateIntervalComboBox.DisplayMember = "Value";
            // Keys are compared as strings with the stored UpdateInterval setting; the "1" entry
            // exists only in developer mode, and if no key matches, nothing is selected.
            updateIntervalComboBox.Items.Add(new GalbeMex.StringPair("0", "Soha"));
            if(Program.developerMode)
                updateIntervalComboBox.Items.Add(new GalbeMex.StringPair("1", "1 perc"));
            updateIntervalComboBox.Items.Add(new GalbeMex.StringPair("15", "15 perc"));
            updateIntervalComboBox.Items.Add(new GalbeMex.StringPair("60", "1 óra"));
            updateIntervalComboBox.Items.Add(new GalbeMex.StringPair("480", "8 óra"));
            updateIntervalComboBox.Items.Add(new GalbeMex.StringPair("1440", "1 nap"));

            String updateInterval = Convert.ToString(Program.ServiceRemotingClient.GetSetting("UpdateInterval"));
            foreach (Object item in updateIntervalComboBox.Items)
            {
                GalbeMex.StringPair pair = item as GalbeMex.StringPair;
                if (pair.Key == updateInterval)
                {
                    updateIntervalComboBox.SelectedItem = item;
                    break;
                }
            }

            updateAlertCheckBox.Checked = Program.ServiceRemotingClient.GetSetting_UpdateAlert();
            autoStartCheckBox.Checked = Program.ServiceRemotingClient.GetSetting_AutoStart();
        }

        private void UpdateSoftwares()
        {
            // Ignores a second request while a fetch is still running.
            if (thread != null)
                return;

            thread = new Thread(new ThreadStart(UpdateSoftwaresThread));
            // The overlay is built before the query starts: its result, which takes the overlay
            // away, can otherwise arrive while the overlay is being built.
            ShowWait = true;
            thread.Start();
            // Called after the thread field is set, so the refresh button is disabled for the
            // duration of the fetch.
            UpdateButtons();
        }

        private void UpdateSoftwaresThread()
        {
            // Runs on a worker thread, so it must not touch controls; the result is handed back to
            // the UI thread through Invoke. A form closed before this returns takes no result.
            packages = Program.InstallerRemotingClient.GetUninstallablePackages();
            try
            {
                // Invoke blocks this worker until UpdateSoftwaresFinished has run on the UI
                // thread.
                Invoke(new Action(UpdateSoftwaresFinished));
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void UpdateSoftwaresFinished()
        {
            // AutoUpdates holds ids joined by ';', e.g. "12;40" splits to ["12","40"]; an empty
            // setting yields [""], which matches no id.
            String[] packageids = Convert.ToString(Program.ServiceRemotingClient.GetSetting("AutoUpdates")).Split(new char[] { ';' });

            softwaresListView.Items.Clear();
            softwaresListView.Groups.Clear();

            // Keeps one ListViewGroup per group name; packages with a null or empty group name
            // stay ungrouped.
            Dictionary<String, ListViewGroup> groups = new Dictionary<string, ListViewGroup>();

            foreach (Database.ClientPackage package in packages)
            {
                String groupname = package.GroupName;
                ListViewItem item = new ListViewItem();
                item.Tag = package.SoftwareId.ToString();
                item.Text = package.SoftwareName;
                item.Checked = packageids.Contains(package.SoftwareId.ToString());

                if (!String.IsNullOrEmpty(groupname))
                {

                    if (groups.ContainsKey(groupname))
                    {
                        item.Group = groups[groupname];
                    }
                    else
                    {
                        item.Group = new ListViewGroup(groupname, groupname);
                        softwaresListView.Groups.Add(item.Group);
                        groups.Add(groupname, item.Group);
                    }
                }
                softwaresListView.Items.Add(item);
            }
            // Groups are shown only when at least one package had a group name.
            softwaresListView.ShowGroups = softwaresListView.Groups.Count > 0;


            // Clearing ShowWait and the thread field before UpdateButtons re-enables both Ok and
            // refresh.
            ShowWait = false;
            thread = null;
            softwaresListView.Enabled = true;
            UpdateButtons();
        }

        private void UpdateButtons(){
            // Refresh needs no running fetch plus valid inputs; Ok is also held back while the
            // wait overlay is showing.
            updateSoftwaresButton.Enabled = (thread == null) && customerTaxNumberTextBox.Valid && validUpdaterServerUrl;
            okButton.Enabled = customerTaxNumberTextBox.Valid && validUpdaterServerUrl && !ShowWait;
        }

        private void customerTaxNumberTextBox_TextChanged(object sender, EventArgs e)
        {
            // Compares the text with dashes and spaces removed, e.g. "12345678-1-42" becomes
            // "12345678142"; any real change empties the list because it was fetched for the
            // earlier settings.
            if (prevCustomerTaxNumber != customerTaxNumberTextBox.Text.Replace("-", "").Replace(" ", ""))
            {
                prevCustomerTaxNumber = customerTaxNumberTextBox.Text;
                softwaresListView.Enabled = false;
                softwaresListView.Items.Clear();
                softwaresListView.Groups.Clear();
            }
            UpdateButtons();
        }

        private void updaterComboBox_TextChanged(object sender, EventArgs e)
        {
            if (prevUpdaterServerUrl != updaterComboBox.Text.Replace(" ", ""))
            {
                prevUpdaterServerUrl = updaterComboBox.Text;
                softwaresListView.Enabled = false;
                softwaresListView.Items.Clear();
                softwaresListView.Groups.Clear();
            }

            try
            {
                // The Uri constructor throws on empty, relative or malformed text, which the catch
                // turns into a red background; this also keeps Last() from ever running on an
                // empty string.
                Uri uri = new Uri(updaterComboBox.Text);
                updaterComboBox.BackColor = System.Drawing.SystemColors.Window;
                validUpdaterServerUrl = true;

                // Appending '/' raises this handler again, and that second pass sees the slash and
                // stops; the cursor position is restored so typing is not disturbed.
                if (updaterComboBox.Text.Trim().Last<char>() != '/')
                {
                    int prevCursorPosition = updaterComboBox.SelectionStart;
                    updaterComboBox.Text += '/';
                    updaterComboBox.SelectionStart = prevCursorPosition;
                }
            }
            catch
            {
                updaterComboBox.BackColor = System.Drawing.Color.Red;
                validUpdaterServerUrl = false;
            }
            UpdateButtons();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The customer id is saved in the same stripped form used for comparison above.
            Program.ServiceRemotingClient.SetSetting("CustomerId", customerTaxNumberTextBox.Text.Replace("-", "").Replace(" ", ""));
            Program.ServiceRemotingClient.SetSetting("UpdaterServerURL", updaterComboBox.Text);
            Program.ServiceRemotingClient.SetSetting("UpdateInterval", (updateIntervalComboBox.SelectedItem as GalbeMex.StringPair).Key);
            
            // Joins the Tags of checked items with ';' and drops the trailing separator, e.g. "12"
            // and "40" give "12;40", and no checked items give "", matching the split in
            // UpdateSoftwaresFinished.
            String packages = "";
            if (softwaresListView.CheckedItems.Count > 0)
            {
                foreach (ListViewItem item in softwaresListView.CheckedItems)
                {
                    packages += item.Tag.ToString() + ';';
                }
                packages = packages.Remove(packages.Length - 1);
            }

            Program.ServiceRemotingClient.SetSetting("UpdateAlert", updateAlertCheckBox.Checked.ToString());
            Program.ServiceRemotingClient.SetSetting("AutoStart", autoStartCheckBox.Checked);
            Program.ServiceRemotingClient.SetSetting("AutoUpdates", packages);
            Close();
        }

        private void updateSoftwaresButton_Click(object sender, EventArgs e)
        {
            UpdateSoftwares();
        }

        private void Settings_Load(object sender, EventArgs e)
        {
            // Starts the first fetch when the dialog opens, so the list fills without pressing
            // refresh.
            UpdateSoftwares();
        }
    }
}
