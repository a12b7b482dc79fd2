/*
 * Edits an EditorPackage.File in a dialog built in code. One box holds the path on this computer
 * and the other holds the name inside the package. OK writes both back onto the File object that
 * was passed in, or onto a fresh one for the parameterless form, and closes with OK. The caller
 * then reads File. Cancel leaves the object unchanged.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static GalbeMex.Toolbox.Database;

namespace GalbeMex.Toolbox.Desktop.Forms
{
    /// <summary>
    /// Picks a file of this computer and the name it has inside the package.
    /// </summary>
    public class PackageFile : GalbeMex.Forms.Form
    {
        public EditorPackage.File File { get; private set; }

        private System.Windows.Forms.TextBox computerFileTextBox = new System.Windows.Forms.TextBox();
        private System.Windows.Forms.TextBox packageFileTextBox = new System.Windows.Forms.TextBox();

        /// <summary>
        /// Starts from a new File built from 0 and two empty strings, so no existing object is
        /// touched.
        /// </summary>
        public PackageFile() : this(new EditorPackage.File(0, "", ""))
        {
        }

        public PackageFile(EditorPackage.File argFile)
        {
            File = argFile;
            Text = "Csomag fájl";
            ClientSize = new Size(520, 130);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Fájl a számítógépen:", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = "Név a csomagban:", Location = new Point(12, 50), AutoSize = true });
            computerFileTextBox.SetBounds(140, 12, 290, 20);
            packageFileTextBox.SetBounds(140, 47, 290, 20);
            computerFileTextBox.Text = argFile.ComputerFileName;
            packageFileTextBox.Text = argFile.PackageFileName;
            var browseButton = new Button { Text = "Tallózás...", Location = new Point(436, 10) };
            browseButton.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { FileName = computerFileTextBox.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        computerFileTextBox.Text = dialog.FileName;
                        // An existing package name is kept when browsing again. An empty box is
                        // filled with the chosen file's name, so C:\tmp\setup.exe gives setup.exe.
                        if (packageFileTextBox.Text == "")
                            packageFileTextBox.Text = Path.GetFileName(dialog.FileName);
                    }
            };
            var okButton = new Button { Text = "OK", Location = new Point(355, 92) };
            okButton.Click += (s, e) =>
            {
                // A blank or whitespace-only package name keeps the dialog open with no message.
                // The computer path is not checked at all.
                if (packageFileTextBox.Text.Trim() == "")
                    return;
                File.ComputerFileName = computerFileTextBox.Text;
                // The package name is stored trimmed, while the computer path is stored as typed.
                File.PackageFileName = packageFileTextBox.Text.Trim();
                // Setting DialogResult closes the modal dialog.
                DialogResult = DialogResult.OK;
            };
            var cancelButton = new Button { Text = "Mégsem", DialogResult = DialogResult.Cancel, Location = new Point(436, 92) };
            Controls.AddRange(new Control[] { computerFileTextBox, packageFileTextBox, browseButton, okButton, cancelButton });
            AcceptButton = okButton;
            // Esc acts as the cancel button and closes with Cancel.
            CancelButton = cancelButton;
        }
    }
}
