/*
 * Edits one software package in a panel: it loads the package from the web service, lists its
 * files next to the local copies, and publishes edits back. OnDataQuery runs the remote step that
 * dataQueryType selects, either query or publish, and OnDataArrived or OnDataError then updates
 * the controls, so dataQueryType must be set before each StartDataQuery call. A query merges the
 * server copy into the shared package object. A publish raises the build number, deletes and
 * uploads queued files, writes scripts, zips and registers the package, then starts a new query.
 * The loading flag stops programmatic control updates from marking the package changed or starting
 * a publish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Net;
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Desktop.Forms;

namespace GalbeMex.Toolbox.Desktop.Controls
{
    public partial class Package : GalbeMex.Controls.Panel
    {
        /// <summary>
        /// Selects which remote step OnDataQuery runs and how OnDataArrived and OnDataError react
        /// to it.
        /// </summary>
        private enum DataQueryType
        {
            PackageQuery,
            PackagePublish
        }

        /// <summary>
        /// The package object being edited; queries overwrite its fields in place rather than
        /// replacing it.
        /// </summary>
        private EditorPackage package;

        /// <summary>
        /// Must be set before each StartDataQuery call, because the hooks read it to choose their
        /// branch.
        /// </summary>
        private DataQueryType dataQueryType;
        /// <summary>
        /// True while OnPackageArrived fills the controls, so their change handlers neither set
        /// changed nor publish automatically.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// Set by any user edit; the apply button needs it, and a refresh asks for confirmation
        /// while it is set.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// Snapshot of the checked rows taken at apply time; it is cleared only after every upload
        /// has finished.
        /// </summary>
        private List<EditorPackage.File> filesToUpload = new List<EditorPackage.File>();
        /// <summary>
        /// Files removed in the editor that are still on the server; they are deleted at the next
        /// publish or discarded on refresh.
        /// </summary>
        private List<EditorPackage.File> filesToDelete = new List<EditorPackage.File>();

        /// <summary>
        /// Parameterless constructor for the designer; it throws InvalidOperationException whenever
        /// DesignMode is false.
        /// </summary>
        public Package()
        {
            InitializeComponent();

            if (!DesignMode)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Fills the read-only header fields from the passed package, sets up the status choices,
        /// then starts the first query.
        /// </summary>
        public Package(EditorPackage argPackage)
        {
            InitializeComponent();

            package = argPackage;

            HeaderText = package.Name;

            groupTextBox.Text = package.Software.SoftwareGroup.Name;
            softwareTextBox.Text = package.Software.Name;
            versionTextBox.Text = package.Version.ToString();
            nameTextBox.Text = package.Name;

            // Status keys are stored in the item Key; the code only gives meaning to key 0, which
            // it treats as closed.
            packageStatusComboBox.Items.Add(new KeyValuePair<int, string>(200, "Fejlesztés alatt"));
            packageStatusComboBox.Items.Add(new KeyValuePair<int, string>(100, "Tesztelés alatt"));
            packageStatusComboBox.Items.Add(new KeyValuePair<int, string>(0, "Lezárt"));

            // Bind display and value to the KeyValuePair properties so the combo shows the text
            // and carries the numeric key.
            packageStatusComboBox.DisplayMember = "Value";
            packageStatusComboBox.ValueMember = "Key";

            lastUpdateLabel.Text = "";

            // The first load is a query, so the editable controls are filled in OnPackageArrived
            // once data arrives.
            dataQueryType = DataQueryType.PackageQuery;
            StartDataQuery();
        }

        /// <summary>
        /// Copies the server's version of the package into the existing object so that references
        /// to it stay valid.
        /// </summary>
        private void OnPackageQuery(DesktopClient argClient)
        {
            // The lookup passes this computer's GUID together with the package id and name.
            EditorPackage newPackage = argClient.ReadEditorPackage(GalbeMex.Utils.GetComputerGuid(), package.Id, package.Name);

            package.Id = newPackage.Id;
            package.SoftwareId = newPackage.SoftwareId;
            package.Version = newPackage.Version;
            package.Name = newPackage.Name;
            package.Comment = newPackage.Comment;
            package.VersionInfo = newPackage.VersionInfo;
            package.Status = newPackage.Status;
            package.Exclusive = newPackage.Exclusive;
            package.Hidden = newPackage.Hidden;
            package.Automatic = newPackage.Automatic;

            // Every local file starts as a deletion candidate; each file the server still has is
            // taken back out below. For example, local {a, b} and server {b, c} update b, add c
            // and remove a.
            List<EditorPackage.File> toDelete = new List<EditorPackage.File>();
            toDelete.AddRange(package.Files);

            foreach (EditorPackage.File newFile in newPackage.Files)
            {
                // Files are matched by their path in the package, not by id, so a new local file
                // can pair with its server record.
                EditorPackage.File file = package.Files.FirstOrDefault(f => f.PackageFileName == newFile.PackageFileName);

                if (file == null)
                {
                    // A new entry starts with id 0, which the server id overwrites a few lines
                    // below.
                    file = new EditorPackage.File(0, newFile.PackageFileName, newFile.ComputerFileName);
                    package.Files.Add(file);
                }
                else
                {
                    toDelete.Remove(file);
                }

                // Server values win for every file that matches, including the local computer
                // path.
                file.Id = newFile.Id;
                file.PackageFileName = newFile.PackageFileName;
                file.PackageFileHash = newFile.PackageFileHash;
                file.PackageFileSize = newFile.PackageFileSize;
                file.PackageFileDateTime = newFile.PackageFileDateTime;
                file.ComputerFileName = newFile.ComputerFileName;
            }

            // Removal happens after the loop so that package.Files is not changed while it is
            // being searched.
            foreach (EditorPackage.File deletedFile in toDelete)
            {
                package.Files.Remove(deletedFile);
            }

            package.InstallXml = newPackage.InstallXml;
            package.UninstallXml = newPackage.UninstallXml;
            package.UpdateXml = newPackage.UpdateXml;
        }
        /// <summary>
        /// Fills the editable controls from the package. The loading flag keeps their change events
        /// from marking edits or publishing.
        /// </summary>
        private void OnPackageArrived()
        {
            loading = true;
            // Clearing first means the null check below can tell whether any item matched
            // package.Status.
            packageStatusComboBox.SelectedItem = null;

            foreach (KeyValuePair<int, string> kvp in packageStatusComboBox.Items)
            {
                if (kvp.Key == package.Status)
                {
                    packageStatusComboBox.SelectedItem = kvp;
                    break;
                }
            }

            // An unknown status code falls back to the first item, which has key 200.
            if (packageStatusComboBox.SelectedItem == null)
            {
                packageStatusComboBox.SelectedItem = packageStatusComboBox.Items[0];
            }

            hiddenCheckBox.Checked = package.Hidden;
            exclusiveCheckBox.Checked = package.Exclusive;
            automaticCheckBox.Checked = package.Automatic;
            commentTextBox.Text = package.Comment;
            versionInfoTextBox.Text = package.VersionInfo;
            installScript.ScriptXml = package.InstallXml;
            uninstallScript.ScriptXml = package.UninstallXml;
            updateScript.ScriptXml = package.UpdateXml;
            loading = false;

            // Runs after loading is reset, because the list rebuild reads local files and does not
            // touch the edit flags.
            UpdateFilesListView();
        }
        /// <summary>
        /// Rebuilds one row per package file and compares each file with its local copy on disk.
        /// </summary>
        private void UpdateFilesListView()
        {
            filesListView.Items.Clear();

            foreach (EditorPackage.File file in package.Files)
            {
                ListViewItem item = new ListViewItem();

                // The row keeps its File object so that check, edit and delete handlers can reach
                // the package entry.
                item.Tag = file;
                item.Name = file.PackageFileName;

                // Pads sub-items to the column count so that each one can be set by its column
                // header Index, whatever the column order.
                while (item.SubItems.Count < filesListView.Columns.Count)
                {
                    item.SubItems.Add("");
                }
                
                item.Text = file.PackageFileName;
                item.SubItems[computerNameColumnHeader.Index].Text = file.ComputerFileName;
                item.SubItems[packageHashColumnHeader.Index].Text = file.PackageFileHash;
                item.SubItems[packageSizeColumnHeader.Index].Text = file.PackageFileSize.ToString();
                item.SubItems[packageDateColumnHeader.Index].Text = file.PackageFileDateTime.ToString();

                // Local-side columns and the status are filled only when the computer path points
                // to an existing file.
                if (File.Exists(file.ComputerFileName))
                {
                    string fileHash = GalbeMex.Utils.ComputeFileHash(file.ComputerFileName);
                    FileInfo fileInfo = new FileInfo(file.ComputerFileName);

                    // A match needs an equal hash, an equal size and a local write time no later
                    // than the package time.
                    if (fileHash == file.PackageFileHash && fileInfo.Length == file.PackageFileSize && fileInfo.LastWriteTime <= file.PackageFileDateTime)
                    {
                        item.SubItems[statusColumnHeader.Index].Text = "Egyezőek";
                        item.ForeColor = filesListView.ForeColor;
                    }
                    else
                    {
                        // A hash result that begins with this prefix is treated as a failure: the
                        // row turns red and gets no status text.
                        if (fileHash.Substring(0, 4) == "Hiba")
                        {
                            item.ForeColor = Color.Red;
                        }
                        else
                        {
                            // On a mismatch, write times decide which side is newer. For example,
                            // the same size, a different hash and a later local time give the blue
                            // local-newer status.
                            if (fileInfo.LastWriteTime <= file.PackageFileDateTime)
                            {
                                item.SubItems[statusColumnHeader.Index].Text = "Csomagban újabb";
                                item.ForeColor = Color.Purple;
                            }
                            else
                            {
                                item.SubItems[statusColumnHeader.Index].Text = "Helyben újabb";
                                item.ForeColor = Color.Blue;
                            }
                        }
                    }

                    item.SubItems[computerHashColumnHeader.Index].Text = fileHash;
                    item.SubItems[computerSizeColumnHeader.Index].Text = fileInfo.Length.ToString();
                    item.SubItems[computerDateColumnHeader.Index].Text = fileInfo.LastWriteTime.ToString();
                }
                else
                {
                    item.SubItems[statusColumnHeader.Index].Text = "";
                    item.SubItems[computerHashColumnHeader.Index].Text = "";
                    item.SubItems[computerSizeColumnHeader.Index].Text = "";
                    item.SubItems[computerDateColumnHeader.Index].Text = "";
                }

                filesListView.Items.Add(item);
            }
        }
        /// <summary>
        /// Publishes the package through the given client in a fixed order: version bump,
        /// deletions, uploads, scripts, zip, then registration. Progress is appended to WaitText.
        /// </summary>
        private void OnPackagePublish(DesktopClient argClient)
        {
            WaitText = "";
            WaitText += "\nVerziózás... ";
            package.Version = new GalbeMex.Version(package.Version.Major, package.Version.Minor, package.Version.Revision, package.Version.Build + 1);
            WaitText += " Kész : " + package.Version.ToString();

            // Each removed file is deleted on the server by package id, package name and package
            // path.
            foreach (EditorPackage.File file in filesToDelete)
            {
                WaitText += "Törlés: " + file.PackageFileName;
                argClient.DeletePackageFile(package.Id, package.Name, file.PackageFileName);
            }

            // Cleared only after all deletions succeed; if one throws, the whole list is still
            // queued.
            filesToDelete.Clear();
            WaitText += "\nTörlés... Kész";

            foreach (EditorPackage.File file in filesToUpload)
            {
                WaitText += "\nFeltöltés: " + file.PackageFileName;
                // Creates the target folder under the package's files folder before uploading,
                // using the directory part of the package path.
                argClient.CreatePackageDirectory(package.Name + @"\files\" + Path.GetDirectoryName(file.PackageFileName));

                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    // The upload account is a setting, as the upload URL is.
                    client.Credentials = new System.Net.NetworkCredential(Environment.GetEnvironmentVariable("PackageUploadUser") ?? @"administrator", Environment.GetEnvironmentVariable("PackageUploadPassword") ?? "<ftp-password>");
                    // The target is the base URL, then the package name, then /files/, then the
                    // package path; the source is the local computer path.
                    client.UploadFile((Environment.GetEnvironmentVariable("PackageUploadURL") ?? @"ftp://ftp.example/wwwroot/galbemex/toolbox/packages/") + package.Name + "/files/" + file.PackageFileName, file.ComputerFileName);
                }
            }

            // Like the deletion queue, this is cleared only once every upload has finished.
            filesToUpload.Clear();
            WaitText += "\nFeltöltés... Kész";

            WaitText += "\nParancsfájl feltöltés...";
            // Scripts and version info are sent from the package object, not read from the
            // controls here.
            argClient.WritePackageScripts(package.Name, package.InstallXml, package.UninstallXml, package.UpdateXml, package.VersionInfo);
            WaitText += "Kész";

            WaitText += "\nTömörítés... ";
            argClient.ZipPackage(package.Name);
            WaitText += "Kész";

            WaitText += "\nRegisztrálás...";
            // Registration comes last, so the package record carries the raised version.
            argClient.WritePackage(GalbeMex.Utils.GetComputerGuid(), package);
            WaitText += "Kész";
        }

        /// <summary>
        /// Opens one web service client for the current step and disposes it when that step ends or
        /// throws.
        /// </summary>
        protected override void OnDataQuery()
        {
            using (DesktopClient dc = Program.GetWebServiceClient())
            {
                switch (dataQueryType)
                {
                    case (DataQueryType.PackageQuery):
                        OnPackageQuery(dc);
                        break;

                    case (DataQueryType.PackagePublish):
                        OnPackagePublish(dc);
                        break;
                }
            }
        }

        /// <summary>
        /// The version box is refreshed for both steps, since a publish changes package.Version.
        /// </summary>
        protected override void OnDataArrived()
        {
            versionTextBox.Text = package.Version.ToString();

            switch (dataQueryType)
            {
                case (DataQueryType.PackageQuery):
                    OnPackageArrived();
                    break;

                case (DataQueryType.PackagePublish):
                    MessageBox.Show(this, "A " + package.Name + " nevű csomag sikeresen feltöltve.", "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // After a publish the form reloads from the server, so it shows what was
                    // stored and updates the file comparison.
                    applyButton.Enabled = false;
                    WaitText = "Betöltés folyamatban. Kérem várjon.";

                    dataQueryType = DataQueryType.PackageQuery;
                    StartDataQuery();

                    break;
            }
        }

        /// <summary>
        /// Picks the message by the step that failed and includes the full exception text.
        /// </summary>
        protected override void OnDataError(Exception argException)
        {
            switch (dataQueryType)
            {
                case (DataQueryType.PackageQuery):
                    MessageBox.Show(this, "Hiba a(z) '" + package.Name + "' nevű csomag letöltése közben:" + argException.ToString(), "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                case (DataQueryType.PackagePublish):
                    MessageBox.Show(this, "Hiba a(z) '" + package.Name + "' nevű csomag feltöltése közben:" + argException.ToString(), "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;

                default:
                    MessageBox.Show(this, "Hiba:" + argException.ToString(), "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        /// <summary>
        /// Enables controls from the selected status, the edit flags and the list selection; it
        /// does nothing while no status is selected.
        /// </summary>
        private void UpdateButtons()
        {
            if (packageStatusComboBox.SelectedItem == null)
            {
                return;
            }

            // Key 0 counts as closed, and a closed package allows no file edits or publishing
            // through the buttons.
            bool statusIsNotClosed = ((KeyValuePair<int, string>)packageStatusComboBox.SelectedItem).Key != 0;

            // Applying needs an open status, no load in progress and at least one user edit.
            applyButton.Enabled = statusIsNotClosed && !loading && changed;
            selectAllButton.Enabled = statusIsNotClosed;
            selectNoneButton.Enabled = statusIsNotClosed;
            newFileButton.Enabled = statusIsNotClosed;
            // Modifying or deleting needs exactly one selected row.
            modifyFileButton.Enabled = statusIsNotClosed && filesListView.SelectedItems.Count == 1;
            deleteFileButton.Enabled = statusIsNotClosed && filesListView.SelectedItems.Count == 1;
            selectedCountLabel.Text = filesListView.CheckedItems.Count + " fájl kijelölve feltöltéshez.";
        }

        /// <summary>
        /// Copies the control values into the package, takes a snapshot of the checked rows for
        /// upload and starts a publish.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            applyButton.Enabled = false;
            changed = false;
            lastUpdateLabel.Text = "";
            package.Hidden = hiddenCheckBox.Checked;
            package.Exclusive = exclusiveCheckBox.Checked;
            package.Automatic = automaticCheckBox.Checked;
            package.Status = ((KeyValuePair<int, string>)packageStatusComboBox.SelectedItem).Key;
            package.Comment = commentTextBox.Text;
            package.VersionInfo = versionInfoTextBox.Text;
            // Only rows that are checked at this moment are uploaded; earlier snapshots are
            // dropped.
            filesToUpload.Clear();

            foreach (ListViewItem item in filesListView.CheckedItems)
            {
                filesToUpload.Add(item.Tag as EditorPackage.File);
            }

            dataQueryType = DataQueryType.PackagePublish;
            StartDataQuery();
        }
        /// <summary>
        /// Reloads from the server and asks first if there are unsaved edits, since the query
        /// overwrites the package object.
        /// </summary>
        private void updateButton_Click(object sender, EventArgs e)
        {
            if (changed)
            {
                if (MessageBox.Show(this, "Változtatott a csomagon, ha frissít, a változtatásokat elveszíti. Továbbra is szeretne frissíteni?", "Kérdés", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }

            changed = false;
            // Deletions made before the refresh are discarded with the other changes.
            filesToDelete.Clear();

            dataQueryType = DataQueryType.PackageQuery;
            StartDataQuery();
        }
        private void filesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
        private void filesListView_DoubleClick(object sender, EventArgs e)
        {
            ModifyFile();
        }
        private void modifyFileButton_Click(object sender, EventArgs e)
        {
            ModifyFile();
        }
        /// <summary>
        /// Opens the file dialog for the single selected row's File; on OK the list is rebuilt and
        /// the package is marked changed.
        /// </summary>
        private void ModifyFile()
        {
            if (filesListView.SelectedItems.Count != 1)
            {
                return;
            }

            PackageFile packageFile = new PackageFile((EditorPackage.File)(filesListView.SelectedItems[0].Tag));

            if (packageFile.ShowDialog() == DialogResult.OK)
            {
                UpdateFilesListView();

                changed = true;

                UpdateButtons();
            }
        }
        /// <summary>
        /// Adds the File built by the dialog to the package; it is uploaded only if its row is
        /// checked at apply time.
        /// </summary>
        private void newFileButton_Click(object sender, EventArgs e)
        {
            PackageFile packageFile = new PackageFile();

            if (packageFile.ShowDialog() == DialogResult.OK)
            {
                package.Files.Add(packageFile.File);

                UpdateFilesListView();

                changed = true;

                UpdateButtons();
            }
        }
        /// <summary>
        /// After confirmation, removes the selected file from the package and queues it for
        /// deletion on the server at the next publish.
        /// </summary>
        private void deleteFileButton_Click(object sender, EventArgs e)
        {
            if (filesListView.SelectedItems.Count != 1)
            {
                return;
            }

            if (MessageBox.Show(this, "Valóban törölni szeretné a kijelölt fájlt?", "Figyelem!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                EditorPackage.File file = filesListView.SelectedItems[0].Tag as EditorPackage.File;

                package.Files.Remove(file);

                filesToDelete.Add(file);

                UpdateFilesListView();

                changed = true;

                UpdateButtons();
            }
        }

        /// <summary>
        /// Runs before the check state changes; a row without a computer path is forced to stay
        /// unchecked, since nothing could be uploaded from it.
        /// </summary>
        private void filesListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListViewItem item = filesListView.Items[e.Index];
            EditorPackage.File file = item.Tag as EditorPackage.File;

            if (String.IsNullOrWhiteSpace(file.ComputerFileName))
            {
                e.NewValue = CheckState.Unchecked;
                return;
            }

            // Checks made while loading do not count as edits.
            if (!loading)
            {
                changed = true;
                UpdateButtons();
            }
        }
        /// <summary>
        /// Setting Checked raises ItemCheck for each row, so rows without a local path stay
        /// unchecked.
        /// </summary>
        private void selectAllButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in filesListView.Items)
            {
                item.Checked = true;
            }
        }
        private void selectNoneButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in filesListView.Items)
            {
                item.Checked = false;
            }
        }
        /// <summary>
        /// Runs after the check state has changed, so CheckedItems already includes this row when
        /// the selected count label is updated.
        /// </summary>
        private void filesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            selectAllButton.Enabled = filesListView.CheckedItems.Count < filesListView.Items.Count;
            selectNoneButton.Enabled = filesListView.CheckedItems.Count > 0;
            UpdateButtons();
        }

        /// <summary>
        /// Sets the first button state once the control loads, before any data has arrived.
        /// </summary>
        private void Package_Load(object sender, EventArgs e)
        {
            UpdateButtons();
        }
        /// <summary>
        /// Shows the version info text as HTML in the browser preview, also while loading.
        /// </summary>
        private void versionInfoTextBox_TextChanged(object sender, EventArgs e)
        {
            versionInfoWebBrowser.DocumentText = versionInfoTextBox.Text;

            if (!loading)
            {
                changed = true;

                UpdateButtons();
            }
        }
        /// <summary>
        /// Applies the chosen status to the buttons and editors. Choosing a closed status by hand
        /// publishes at once.
        /// </summary>
        private void packageStatusComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (packageStatusComboBox.SelectedItem == null)
            {
                return;
            }

            bool statusIsNotClosed = ((KeyValuePair<int, string>)packageStatusComboBox.SelectedItem).Key != 0;

            // While loading, setting the status from the server must not start a publish, which is
            // what the loading check prevents.
            if (!loading && !statusIsNotClosed)
            {
                applyButton_Click(this, EventArgs.Empty);
            }

            UpdateButtons();

            // A closed status locks the flags, texts, file list and script editors.
            exclusiveCheckBox.Enabled = statusIsNotClosed;
            hiddenCheckBox.Enabled = statusIsNotClosed;
            automaticCheckBox.Enabled = statusIsNotClosed;
            commentTextBox.Enabled = statusIsNotClosed;
            versionInfoTextBox.Enabled = statusIsNotClosed;
            filesListView.Enabled = statusIsNotClosed;
            installScript.Enabled = statusIsNotClosed;
            uninstallScript.Enabled = statusIsNotClosed;
            updateScript.Enabled = statusIsNotClosed;
        }
        private void exclusiveCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                changed = true;
                UpdateButtons();
            }
        }
        private void hiddenCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                changed = true;
                UpdateButtons();
            }
        }
        private void commentTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                changed = true;
                UpdateButtons();
            }
        }
        private void automaticCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                changed = true;
                UpdateButtons();
            }
        }

        /// <summary>
        /// Shows the base panel's time since the last query and keeps refreshing it on each timer
        /// tick.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            lastUpdateLabel.Text = TimeSinceLastQuery;
        }
    }
}
