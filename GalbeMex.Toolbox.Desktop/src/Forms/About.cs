/*
 * Builds a fixed-size, centered dialog in code that shows the program title and the executing
 * assembly's version, with one OK button.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalbeMex.Toolbox.Desktop.Forms
{
    /// <summary>
    /// The About dialog: the program's name and version.
    /// </summary>
    public class About : GalbeMex.Forms.Form
    {
        public About()
        {
            Text = "Névjegy";
            ClientSize = new Size(360, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var label = new Label { Location = new Point(16, 16), Size = new Size(330, 60) };
            // The version is read from the running assembly's name. The newline puts it on the
            // label's second line.
            label.Text = "GalbeMex Eszköztár\nVerzió: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(268, 100) };
            Controls.Add(label);
            Controls.Add(okButton);
            // Because the button's DialogResult is OK, Enter closes the dialog with OK.
            AcceptButton = okButton;
        }
    }
}
