using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace GalbeMex.Controls
{
    /// <summary>
    /// Base for one page of a settings dialog; derived pages override OnApply, OnCancel and
    /// OnClose.
    /// </summary>
    public class SettingsPage : UserControl
    {
        private string text;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Az Accept-ra hajtódik végre.
        /// </summary>
        /// <returns>Sikerült-e elmenteni</returns>
        public virtual bool OnApply()
        {
            // The default reports success; a page that saves data overrides this and returns false
            // when saving fails.
            return true;
        }

        /// <summary>
        /// A Cancel-re lefutó esemény
        /// </summary>
        public virtual bool OnCancel()
        {
            // The default allows the cancel to proceed.
            return true;
        }
        /// <summary>
        /// Panel bezárásakor lefutó esemény
        /// </summary>
        public virtual void OnClose()
        {

        }

        public SettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A Text property-je (eltakarja a control Text propertyt)
        /// </summary>
        public string Text
        {
            // This hides Control.Text, so the value lives only in the field; code holding the page
            // as a Control sees the base Text instead.
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// A dock property-je (eltakarja a control dock propertyt) 
        /// </summary>
        private new DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                base.Dock = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
