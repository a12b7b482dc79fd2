/*
 * Dialog that collects a group, software, version and name for a new editor package, optionally
 * copied from an existing source package, and creates it through the desktop web service client.
 * Picking a source prefills the other fields, picking a group refills the software list, and each
 * field change decides again whether Ok is enabled. Ok copies the inputs into the package field
 * and starts the panel's data query. The panel's DataQuery handler calls CreatePackage and stores
 * the returned Id, DataArrived closes with OK, and DataError re-enables Ok and shows the
 * exception. Callers read the created package from Package after an OK result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Controls;
using EditorPackage = GalbeMex.Toolbox.Database.EditorPackage;
using SoftwareGroup = GalbeMex.Toolbox.Database.SoftwareGroup;
using Software = GalbeMex.Toolbox.Database.Software;

namespace GalbeMex.Toolbox.Desktop.Forms
{
    public partial class NewPackage : GalbeMex.Forms.Form
    {
        /// <summary>
        /// Filled in by okButton_Click and given its Id by the service call; handed to the caller
        /// through Package.
        /// </summary>
        EditorPackage package = new EditorPackage();
        /// <summary>
        /// Null when the placeholder at index 0 is selected; otherwise passed to CreatePackage as
        /// the package to copy from.
        /// </summary>
        EditorPackage sourcePackage;
        public EditorPackage Package
        {
            get
            {
                return package;
            }
        }

        public NewPackage()
        {
            InitializeComponent();
            EditorPackage none = new EditorPackage();
            none.Id = 0;
            none.Name = "(nincs)";
            sourceComboBox.Items.Add(none);
            // The shared collection is locked while it is enumerated, so code that changes it
            // under the same lock cannot alter it mid-loop. Items follow the Id 0 placeholder in
            // name order.
            lock (Database.editorPackages)
            {
                foreach (EditorPackage p in Database.editorPackages.Values.OrderBy(p2 => p2.Name))
                {
                    sourceComboBox.Items.Add(p);
                }
            }
            sourceComboBox.DisplayMember = "Name";
            // Index 0 is the placeholder, so by default no source package is used.
            sourceComboBox.SelectedIndex = 0;
            {
                SoftwareGroup none2 = new SoftwareGroup();
                none2.Id = 0;
                none2.Name = "(nincs)";
                groupComboBox.Items.Add(none);
                lock (Database.softwareGroups)
                {
                    foreach (SoftwareGroup g in Database.softwareGroups.Values.OrderBy(g => g.Name))
                    {
                        groupComboBox.Items.Add(g);
                    }
                }
                groupComboBox.DisplayMember = "Name";
                groupComboBox.SelectedIndex = 0;
            }
        }

        private void UpdateButtons()
        {
            // The non-short-circuit & reads all four Valid values. Ok is enabled only when every
            // one is true, so a valid group with an unset software keeps it disabled.
            okButton.Enabled = groupComboBox.Valid & softwareComboBox.Valid & versionTextBox.Valid & nameTextBox.Valid;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Index 0 is the placeholder, so only later entries count as a real source.
            if (sourceComboBox.SelectedIndex > 0)
            {
                sourcePackage = sourceComboBox.SelectedItem as EditorPackage;
            }
            else
            {
                sourcePackage = null;
            }
            int softwareId = (softwareComboBox.SelectedItem as Database.Software).Id;
            GalbeMex.Version version = new GalbeMex.Version(versionTextBox.Text);
            string name = nameTextBox.Text;
            package.SoftwareId = softwareId;
            package.Version = version;
            package.Name = name;
            // Disabled while the query runs so the package is not submitted twice;
            // panel1_DataError turns it back on.
            okButton.Enabled = false;
            panel1.WaitText = "Csomag létrehozása folyamatban. Kérem várjon.";
            panel1.StartDataQuery();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Stops any running creation query before the dialog closes with Cancel.
            panel1.AbortDataQuery();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void sourceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EditorPackage package = sourceComboBox.SelectedItem as EditorPackage;
            // The local package is the selected item, not the field being built. Selecting the Id
            // 0 placeholder leaves the fields as they are.
            if ((package != null) && (package.Id != 0))
            {
                // The group is set before the software because a group change clears and refills
                // the software list.
                groupComboBox.SelectedItem = package.Software.SoftwareGroup;
                softwareComboBox.SelectedItem = package.Software;
                versionTextBox.Text = package.Version.ToString();
                nameTextBox.Text = package.Name;
            }
        }

        private void panel1_DataArrived(GalbeMex.Controls.Panel argSender)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void panel1_DataError(GalbeMex.Controls.Panel argSender, Exception argException)
        {
            okButton.Enabled = true;
            MessageBox.Show(this, "Hiba a csomag létrehozása közben: " + argException.ToString(), "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void panel1_DataQuery(GalbeMex.Controls.Panel argSender)
        {
            using (DesktopClient coreService = Program.GetWebServiceClient())
            {
                // The returned Id is written into package, which the caller reads through Package.
                // The client is disposed after the call.
                this.package.Id = coreService.CreatePackage(this.sourcePackage, this.package);
            }
        }

        private void groupComboBox_SelectedIndexChanged(object sender, EventArgs e)
        { 
            softwareComboBox.Items.Clear();

            // Index 0 leaves the software list empty and disabled.
            if (groupComboBox.SelectedIndex == 0)
            {
                softwareComboBox.Enabled = false;
            }
            else
            {
                softwareComboBox.Enabled = true;
                // A placeholder with Id 0 is added first and selected, so no software of the group
                // is preselected.
                softwareComboBox.Items.Add(new Database.Software(0, 0, "(nincs)", 0, 0));
                softwareComboBox.DisplayMember = "Name";
                softwareComboBox.SelectedIndex = 0;
                int softwareGroupId = (groupComboBox.SelectedItem as SoftwareGroup).Id;
                lock (Database.softwares)
                {
                    // Only softwares whose SoftwareGroupId matches the selected group are listed,
                    // unsorted, unlike the other lists.
                    foreach (Database.Software s in Database.softwares.Values.Where(s => s.SoftwareGroupId == softwareGroupId))
                    {
                        softwareComboBox.Items.Add(s);
                    }
                }
            }

            UpdateButtons();
        }

        private void softwareComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void versionTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
    }
}
