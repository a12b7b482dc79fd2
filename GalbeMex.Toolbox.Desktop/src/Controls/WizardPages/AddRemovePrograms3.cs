using System.Windows.Forms;

namespace GalbeMex.Toolbox.Desktop.Controls.WizardPages
{
  /// <summary>
  /// The wizard's last page: tells the outcome, and its button closes the wizard.
  /// </summary>
  public class AddRemovePrograms3 : GalbeMex.Controls.WizardPage
  {
    public AddRemovePrograms3(Forms.Wizards.AddRemovePrograms argForm)
    {
      HeaderText = "A művelet befejeződött.";
      PrevButtonVisible = false;
      NextButtonVisible = false;
      CancelButtonText = "&Bezár";
      Controls.Add(new Label { Dock = DockStyle.Fill, Text = argForm.HeaderText1 + " sikeresen befejeződött. A varázsló a Bezár gombbal zárható be." });
    }
  }
}
