/*
 * Wizard form for a program install, update or uninstall flow chosen by its Modes value, built
 * from three pages that each receive this form. The constructor sets the window size, a version
 * label and a header text for each mode. The form records its last non-minimized window state in
 * Program.updaterFormWindowState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GalbeMex.Forms;
using GalbeMex.Controls;
using GalbeMex.Toolbox.Desktop.Controls.WizardPages;

namespace GalbeMex.Toolbox.Desktop.Forms.Wizards
{
    public partial class AddRemovePrograms : Wizard2
    {
        public enum Modes
        {
            Install,
            Update,
            Uninstall,
            Repair
        }

        private Modes mode;
        public Modes Mode
        {
            get
            {
                return mode;
            }
        }

        /// <summary>
        /// Created once and returned by reference, so everything holding the form shares the same
        /// list.
        /// </summary>
        private List<Guid> reportIDs = new List<Guid>();
        public List<Guid> ReportIDs
        {
            get
            {
                return reportIDs;
            }
        }

        /// <summary>
        /// Leaves mode at its default, Install, and adds no pages.
        /// </summary>
        public AddRemovePrograms()
        {
            InitializeComponent();
        }

        public AddRemovePrograms(Modes argMode)
        {
            mode = argMode;
            InitializeComponent();
            Size = new Size(800, 600);
            versionLabel.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            // Repair has no case, so its header text stays at the form's default.
            switch (mode)
            {
                case Modes.Install:
                    HeaderText1 = "GalbeMex program telepítés";
                    break;

                case Modes.Uninstall:
                    HeaderText1 = "GalbeMex program eltávolítás";
                    break;

                case Modes.Update:
                    HeaderText1 = "GalbeMex program frissítés";
                    break;
            }
            Pages.Add(new AddRemovePrograms1(this));
            Pages.Add(new AddRemovePrograms2(this));
            Pages.Add(new AddRemovePrograms3(this));
        }

        private void AddRemovePrograms_SizeChanged(object sender, EventArgs e)
        {
            // Minimized is skipped so the stored value is the last normal or maximized state.
            if (WindowState != FormWindowState.Minimized)
            {
                Program.updaterFormWindowState = WindowState;
            }
        }
    }
}
