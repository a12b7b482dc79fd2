using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Desktop.Controls {
    public class Command : UserControl {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button upButton;
        private Button downButton;
        private Button deleteButton;
        private GroupBox mainGroupBox;
        private GalbeMex.Toolbox.Installer.Command command;
        private Panel panel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.upButton = new Button();
            this.downButton = new Button();
            this.deleteButton = new Button();
            this.mainGroupBox = new GroupBox();

            this.mainGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // upButton
            // 
            this.upButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.upButton.Location = new Point(551, 19);
            this.upButton.Name = "upButton";
            this.upButton.Size = new Size(75, 27);
            this.upButton.TabIndex = 1;
            this.upButton.Text = "Fel";
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new EventHandler(this.upButton_Click);
            // 
            // downButton
            // 
            this.downButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.downButton.Location = new Point(632, 19);
            this.downButton.Name = "downButton";
            this.downButton.Size = new Size(75, 27);
            this.downButton.TabIndex = 2;
            this.downButton.Text = "Le";
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new EventHandler(this.downButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Right)));
            this.deleteButton.Location = new System.Drawing.Point(713, 19);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(75, 27);
            this.deleteButton.TabIndex = 3;
            this.deleteButton.Text = "Törlés";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            // 
            // mainGroupBox
            // 
            this.mainGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right)));
            this.mainGroupBox.Location = new System.Drawing.Point(3, 3);
            this.mainGroupBox.Name = "mainGroupBox";
            this.mainGroupBox.Size = new System.Drawing.Size(794, 65);
            this.mainGroupBox.TabIndex = 4;
            this.mainGroupBox.TabStop = false;
            this.mainGroupBox.Text = "mainGroupBox";
            // 
            // Command
            // 
            this.mainGroupBox.BackColor = SystemColors.Control;
            this.mainGroupBox.Controls.Add(this.deleteButton);
            this.mainGroupBox.Controls.Add(this.upButton);
            this.mainGroupBox.Controls.Add(this.downButton);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainGroupBox);
            this.Name = "Command";
            this.Size = new Size(800, 70);
            this.mainGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        
        public Command() {
            this.InitializeComponent();
            this.command = null;
        }

        public Command(GalbeMex.Toolbox.Installer.Command argCommand, Panel argPanel) {
            this.InitializeComponent();
            this.command = argCommand;
            this.panel = argPanel;
            
            this.mainGroupBox.Text = this.command.GetType().Name;
            
            Type type = this.command.GetType();
            PropertyInfo[] properties = type.GetProperties();
            
            int top = 16;
            
            for (int i = 0; i < properties.Length; i++) {
                PropertyInfo propertyInfo = properties[i];
                if (propertyInfo.Name != "Id") {
                    GalbeMex.Controls.TextBox textBox = new GalbeMex.Controls.TextBox();
                    textBox.Tag = propertyInfo;
                    textBox.CaptionVisible = true;
                    textBox.CaptionWidth = 140;
                    textBox.CaptionText = propertyInfo.Name + " :";
                    object value = propertyInfo.GetValue(this.command, null);
                    if (value == null) {
                        textBox.Text = "";
                    } else {
                        textBox.Text = value.ToString();
                    }
                    textBox.Left = 10;
                    textBox.Top = top;
                    textBox.Width = 530;
                    textBox.Height = 27;
                    textBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
                    textBox.BoxWidth = 400;
                    this.mainGroupBox.Controls.Add(textBox);
                    top += 27;
                }
            }
            
            this.Height = top + 16;
            this.Width = panel.Width - 20;
        }
        
        private void upButton_Click(object sender, EventArgs e) {
        }

        private void downButton_Click(object sender, EventArgs e) {
        }

        private void deleteButton_Click(object sender, EventArgs e) {
            MessageBox.Show(this, "Biztosan törölni szeretné ezt a lépést?", "Kérdés", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }
    }
}
