/*
 * Turns script XML text into an installer script and shows it in two ways: one row per command in
 * a table panel, and the XML itself in a browser pane that loads it from a temp file. Assigning
 * ScriptXml drives all of this. The setter shares the serializer, the text and the parsed script
 * fields. Resizing the panel keeps the rows 20 pixels narrower than the panel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using GalbeMex.Toolbox.Installer;
using System.IO;

namespace GalbeMex.Toolbox.Desktop.Controls
{
    public class Script : UserControl
    {
        /// <summary>
        /// The getter returns the last assigned text, with the old names rewritten once parsing has
        /// begun.
        /// </summary>
        public string ScriptXml {
            get { return scriptXml; }
            set {
                scriptXml = value;

                // Empty or whitespace input gives an empty script and leaves both panes unchanged.
                if (string.IsNullOrWhiteSpace(scriptXml))
                {
                    this.script = new Installer.Script();
                    return;
                }
                try
                {
                    // Old names are rewritten before deserializing, because the serializer expects
                    // the Script root and the plural command names. The getter then returns the
                    // rewritten text.
                    this.scriptXml = this.scriptXml.Replace("<Descriptor", "<Script").Replace("</Descriptor", "</Script")
                        .Replace("\"CreateDirectory\"", "\"CreateDirectories\"")
                        .Replace("\"CopyFile\"", "\"CopyFiles\"");
                    // DTDs are skipped and no resolver is set, so external references are never
                    // fetched.
                    XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(new StringReader(this.scriptXml), readerSettings))
                    {
                        // If the cast yields null, the command list below is skipped.
                        this.script = serializer.Deserialize(reader) as Installer.Script;
                    }
                    // The .xml suffix makes the browser render the file as XML.
                    string tempFile = Path.GetTempFileName() + ".xml";
                    File.WriteAllText(tempFile, this.scriptXml);
                    scriptWebBrowser.Navigate(tempFile);
                }
                catch (Exception ex)
                {
                    // If Deserialize throws, this.script keeps its earlier value, so the rows
                    // below are rebuilt from the previously shown script.
                    scriptWebBrowser.DocumentText = "Hiba az xml feldolgozása közben: " + ex.ToString();
                    
                }
                // The rows of the script shown before go first.
                commandsPanel.Controls.Clear();
                if (this.script != null)
                {
                    // Each command gets its own row i in column 0, and its Command control also
                    // receives the panel.
                    for (int i = 0; i < this.script.Commands.Count(); i++)
                    {
                        // Adds one row per command, in script order.
                        commandsPanel.Controls.Add(new Command(this.script.Commands[i], this.commandsPanel), 0, i);
                    }
                }
            }
        }
        /// <summary>
        /// One serializer for Installer.Script is built per control and reused on every assignment.
        /// </summary>
        XmlSerializer serializer = new XmlSerializer(typeof(Installer.Script));
        string scriptXml;
        Installer.Script script;

        private IContainer components;
        private SplitContainer splitContainer1;
        private TableLayoutPanel commandsPanel;
        private WebBrowser scriptWebBrowser;

        public Script()
        {
            InitializeComponent();
        }

        /// <summary>
        /// For example, a 753-pixel-wide panel gives 733-pixel rows; rows added later keep their
        /// own width until the next resize.
        /// </summary>
        private void commandsPanel_Resize(object sender, EventArgs e)
        {
            foreach (Control c in commandsPanel.Controls)
            {
                c.Width = commandsPanel.Width - 20;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a horizontal split with the command table on top (splitter at 310 of 513 pixels)
        /// and the browser filling the lower pane.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.commandsPanel = new TableLayoutPanel();
            this.scriptWebBrowser = new WebBrowser();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.commandsPanel);
            this.splitContainer1.Panel2.Controls.Add(this.scriptWebBrowser);
            this.splitContainer1.Size = new System.Drawing.Size(753, 513);
            this.splitContainer1.SplitterDistance = 310;
            this.splitContainer1.TabIndex = 4;
            // 
            // commandsPanel
            // 
            this.commandsPanel.AutoScroll = true;
            this.commandsPanel.ColumnCount = 1;
            this.commandsPanel.ColumnStyles.Add(new ColumnStyle());
            this.commandsPanel.Dock = DockStyle.Fill;
            this.commandsPanel.Location = new System.Drawing.Point(0, 0);
            this.commandsPanel.Name = "commandsPanel";
            this.commandsPanel.RowCount = 1;
            this.commandsPanel.RowStyles.Add(new RowStyle());
            this.commandsPanel.Size = new System.Drawing.Size(753, 310);
            this.commandsPanel.TabIndex = 1;
            this.commandsPanel.Resize += new EventHandler(this.commandsPanel_Resize);
            // 
            // scriptWebBrowser
            // 
            this.scriptWebBrowser.Dock = DockStyle.Fill;
            this.scriptWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.scriptWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.scriptWebBrowser.Name = "scriptWebBrowser";
            this.scriptWebBrowser.Size = new System.Drawing.Size(753, 199);
            this.scriptWebBrowser.TabIndex = 0;
            // 
            // Script
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "Script";
            this.Size = new System.Drawing.Size(753, 513);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
