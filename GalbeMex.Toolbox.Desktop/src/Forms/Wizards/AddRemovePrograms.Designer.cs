namespace GalbeMex.Toolbox.Desktop.Forms.Wizards
{
    partial class AddRemovePrograms
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.versionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // versionLabel
            // 
            this.versionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.versionLabel.AutoSize = true;
            this.versionLabel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.versionLabel.Location = new System.Drawing.Point(9, 330);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(67, 13);
            this.versionLabel.TabIndex = 5;
            this.versionLabel.Text = "versionLabel";
            // 
            // AddRemovePrograms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 362);
            this.Controls.Add(this.versionLabel);
            this.HeaderImage = global::GalbeMex.Toolbox.Desktop.Properties.Resources.install_48x48;
            this.Name = "AddRemovePrograms";
            this.ShowIcon = false;
            this.Text = "";
            this.SizeChanged += new System.EventHandler(this.AddRemovePrograms_SizeChanged);
            this.Controls.SetChildIndex(this.versionLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label versionLabel;
    }
}
