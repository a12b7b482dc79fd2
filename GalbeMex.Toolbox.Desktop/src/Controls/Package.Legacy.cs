/*
 * Edits one software package in a panel: a load query copies the server's package data onto the
 * shared package object and fills the controls, and user edits set a changed flag that enables
 * publishing. Publishing deletes queued files, uploads the checked files, writes the scripts, zips
 * and registers the package, then starts a fresh load. Both kinds of work go through the base
 * panel's OnDataQuery, OnDataArrived and OnDataError hooks, and the dataQueryType field picks the
 * branch, so it must be set before every StartDataQuery call. The loading flag keeps the control
 * updates made during a load from counting as user edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using GalbeMex;
using GalbeMex.Controls;
using GalbeMex.Toolbox.Desktop.Forms;

namespace GalbeMex.Toolbox.Desktop.Controls
{
public class Package : GalbeMex.Controls.Panel
{
  private System.ComponentModel.IContainer components = null;
  private Button applyButton;
  private ListView filesListView;
  private Button deleteFileButton;
  private Button newFileButton;
  private TextBox groupTextBox;
  private TextBox versionTextBox;
  private TextBox softwareTextBox;
  private TextBox nameTextBox;
  private Label label5;
  private TextBox commentTextBox;
  private TabControl tabControl1;
  private TabPage tabPage1;
  private TabPage tabPage2;
  private Button modifyFileButton;
  private TextBox versionInfoTextBox;
  private TabPage tabPage3;
  private Button updateButton;
  private ColumnHeader packageHashColumnHeader;
  private ColumnHeader computerHashColumnHeader;
  private ColumnHeader statusColumnHeader;
  private ColumnHeader packageNameColumnHeader;
  private ColumnHeader packageSizeColumnHeader;
  private ColumnHeader packageDateColumnHeader;
  private ColumnHeader computerNameColumnHeader;
  private ColumnHeader computerSizeColumnHeader;
  private ColumnHeader computerDateColumnHeader;
  private ComboBox packageStatusComboBox;
  private Label label7;
  private CheckBox exclusiveCheckBox;
  private CheckBox hiddenCheckBox;
  private TabPage tabPage5;
  private TabPage tabPage6;
  private Script installScript;
  private Script uninstallScript;
  private Script updateScript;
  private Button selectNoneButton;
  private Button selectAllButton;
  private SplitContainer splitContainer1;
  private WebBrowser versionInfoWebBrowser;
  private Label selectedCountLabel;
  private CheckBox automaticCheckBox;
  private Timer updateTimer;
  private Label lastUpdateLabel;

  protected override void Dispose(bool disposing)
  {
    if(disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  #region Component Designer generated code

  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    packageNameColumnHeader = new ColumnHeader();
    packageSizeColumnHeader = new ColumnHeader();
    packageDateColumnHeader = new ColumnHeader();
    computerNameColumnHeader = new ColumnHeader();
    computerSizeColumnHeader = new ColumnHeader();
    computerDateColumnHeader = new ColumnHeader();
    nameTextBox = new TextBox();
    versionTextBox = new TextBox();
    softwareTextBox = new TextBox();
    groupTextBox = new TextBox();
    applyButton = new Button();
    filesListView = new ListView();
    statusColumnHeader = new ColumnHeader();
    packageHashColumnHeader = new ColumnHeader();
    computerHashColumnHeader = new ColumnHeader();
    deleteFileButton = new Button();
    newFileButton = new Button();
    label5 = new Label();
    commentTextBox = new TextBox();
    tabControl1 = new TabControl();
    tabPage1 = new TabPage();
    automaticCheckBox = new CheckBox();
    splitContainer1 = new SplitContainer();
    versionInfoTextBox = new TextBox();
    versionInfoWebBrowser = new WebBrowser();
    exclusiveCheckBox = new CheckBox();
    hiddenCheckBox = new CheckBox();
    packageStatusComboBox = new ComboBox();
    label7 = new Label();
    tabPage2 = new TabPage();
    selectedCountLabel = new Label();
    selectNoneButton = new Button();
    selectAllButton = new Button();
    modifyFileButton = new Button();
    tabPage5 = new TabPage();
    installScript = new GalbeMex.Toolbox.Desktop.Controls.Script();
    tabPage6 = new TabPage();
    uninstallScript = new GalbeMex.Toolbox.Desktop.Controls.Script();
    tabPage3 = new TabPage();
    updateScript = new GalbeMex.Toolbox.Desktop.Controls.Script();
    updateButton = new Button();
    updateTimer = new Timer(components);
    lastUpdateLabel = new Label();
    Label label1 = new Label();
    Label label2 = new Label();
    Label label3 = new Label();
    Label label4 = new Label();
    Label label6 = new Label();
    tabControl1.SuspendLayout();
    tabPage1.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(splitContainer1)).BeginInit();
    splitContainer1.Panel1.SuspendLayout();
    splitContainer1.Panel2.SuspendLayout();
    splitContainer1.SuspendLayout();
    tabPage2.SuspendLayout();
    tabPage5.SuspendLayout();
    tabPage6.SuspendLayout();
    tabPage3.SuspendLayout();
    SuspendLayout();
    // 
    // label1
    // 
    label1.AutoSize = true;
    label1.Location = new System.Drawing.Point(6, 9);
    label1.Name = "label1";
    label1.Size = new System.Drawing.Size(46, 13);
    label1.TabIndex = 0;
    label1.Text = "Csoport:";
    // 
    // label2
    // 
    label2.AutoSize = true;
    label2.Location = new System.Drawing.Point(6, 35);
    label2.Name = "label2";
    label2.Size = new System.Drawing.Size(49, 13);
    label2.TabIndex = 2;
    label2.Text = "Szoftver:";
    // 
    // label3
    // 
    label3.AutoSize = true;
    label3.Location = new System.Drawing.Point(6, 61);
    label3.Name = "label3";
    label3.Size = new System.Drawing.Size(39, 13);
    label3.TabIndex = 4;
    label3.Text = "Verzió:";
    // 
    // label4
    // 
    label4.AutoSize = true;
    label4.Location = new System.Drawing.Point(6, 87);
    label4.Name = "label4";
    label4.Size = new System.Drawing.Size(30, 13);
    label4.TabIndex = 6;
    label4.Text = "Név:";
    // 
    // label6
    // 
    label6.AutoSize = true;
    label6.Location = new System.Drawing.Point(6, 212);
    label6.Name = "label6";
    label6.Size = new System.Drawing.Size(90, 13);
    label6.TabIndex = 10;
    label6.Text = "Verzió információ:";
    // 
    // packageNameColumnHeader
    // 
    packageNameColumnHeader.Text = "Csomagban név";
    packageNameColumnHeader.Width = 240;
    // 
    // packageSizeColumnHeader
    // 
    packageSizeColumnHeader.Text = "Csomagban méret";
    packageSizeColumnHeader.TextAlign = HorizontalAlignment.Right;
    packageSizeColumnHeader.Width = 120;
    // 
    // packageDateColumnHeader
    // 
    packageDateColumnHeader.Text = "Csomagban dátum";
    packageDateColumnHeader.Width = 120;
    // 
    // computerNameColumnHeader
    // 
    computerNameColumnHeader.Text = "Helyben név";
    computerNameColumnHeader.Width = 240;
    // 
    // computerSizeColumnHeader
    // 
    computerSizeColumnHeader.Text = "Helyben méret";
    computerSizeColumnHeader.TextAlign = HorizontalAlignment.Right;
    computerSizeColumnHeader.Width = 120;
    // 
    // computerDateColumnHeader
    // 
    computerDateColumnHeader.Text = "Helyben dátum";
    computerDateColumnHeader.Width = 120;
    // 
    // nameTextBox
    // 
    nameTextBox.BackColor = System.Drawing.SystemColors.Control;
    nameTextBox.Location = new System.Drawing.Point(57, 84);
    nameTextBox.Name = "nameTextBox";
    nameTextBox.ReadOnly = true;
    nameTextBox.Size = new System.Drawing.Size(180, 20);
    nameTextBox.TabIndex = 7;
    // 
    // versionTextBox
    // 
    versionTextBox.BackColor = System.Drawing.SystemColors.Control;
    versionTextBox.Location = new System.Drawing.Point(57, 58);
    versionTextBox.Name = "versionTextBox";
    versionTextBox.ReadOnly = true;
    versionTextBox.Size = new System.Drawing.Size(180, 20);
    versionTextBox.TabIndex = 5;
    // 
    // softwareTextBox
    // 
    softwareTextBox.BackColor = System.Drawing.SystemColors.Control;
    softwareTextBox.Location = new System.Drawing.Point(57, 32);
    softwareTextBox.Name = "softwareTextBox";
    softwareTextBox.ReadOnly = true;
    softwareTextBox.Size = new System.Drawing.Size(180, 20);
    softwareTextBox.TabIndex = 3;
    // 
    // groupTextBox
    // 
    groupTextBox.BackColor = System.Drawing.SystemColors.Control;
    groupTextBox.Location = new System.Drawing.Point(57, 6);
    groupTextBox.Name = "groupTextBox";
    groupTextBox.ReadOnly = true;
    groupTextBox.Size = new System.Drawing.Size(180, 20);
    groupTextBox.TabIndex = 1;
    // 
    // applyButton
    // 
    applyButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    applyButton.Enabled = false;
    applyButton.Location = new System.Drawing.Point(853, 493);
    applyButton.Name = "applyButton";
    applyButton.Size = new System.Drawing.Size(75, 27);
    applyButton.TabIndex = 1;
    applyButton.Text = "Alkalmaz";
    applyButton.UseVisualStyleBackColor = true;
    applyButton.Click += new EventHandler(applyButton_Click);
    // 
    // filesListView
    // 
    filesListView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
    filesListView.CheckBoxes = true;
    filesListView.Columns.AddRange(new ColumnHeader[] {
            packageNameColumnHeader,
            computerNameColumnHeader,
            statusColumnHeader,
            packageHashColumnHeader,
            computerHashColumnHeader,
            packageSizeColumnHeader,
            computerSizeColumnHeader,
            packageDateColumnHeader,
            computerDateColumnHeader});
    filesListView.FullRowSelect = true;
    filesListView.GridLines = true;
    filesListView.HideSelection = false;
    filesListView.Location = new System.Drawing.Point(6, 6);
    filesListView.MultiSelect = false;
    filesListView.Name = "filesListView";
    filesListView.Size = new System.Drawing.Size(905, 378);
    filesListView.Sorting = SortOrder.Ascending;
    filesListView.TabIndex = 0;
    filesListView.UseCompatibleStateImageBehavior = false;
    filesListView.View = View.Details;
    filesListView.ItemChecked += new ItemCheckedEventHandler(filesListView_ItemChecked);
    filesListView.ItemCheck += new ItemCheckEventHandler(filesListView_ItemCheck);
    filesListView.SelectedIndexChanged += new EventHandler(filesListView_SelectedIndexChanged);
    filesListView.DoubleClick += new EventHandler(filesListView_DoubleClick);
    // 
    // statusColumnHeader
    // 
    statusColumnHeader.Text = "Állapot";
    statusColumnHeader.Width = 100;
    // 
    // packageHashColumnHeader
    // 
    packageHashColumnHeader.Text = "Csomagban hash";
    packageHashColumnHeader.Width = 180;
    // 
    // computerHashColumnHeader
    // 
    computerHashColumnHeader.Text = "Helyben hash";
    computerHashColumnHeader.Width = 180;
    // 
    // deleteFileButton
    // 
    deleteFileButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    deleteFileButton.Enabled = false;
    deleteFileButton.Location = new System.Drawing.Point(836, 390);
    deleteFileButton.Name = "deleteFileButton";
    deleteFileButton.Size = new System.Drawing.Size(75, 27);
    deleteFileButton.TabIndex = 3;
    deleteFileButton.Text = "Töröl";
    deleteFileButton.UseVisualStyleBackColor = true;
    deleteFileButton.Click += new EventHandler(deleteFileButton_Click);
    // 
    // newFileButton
    // 
    newFileButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    newFileButton.Location = new System.Drawing.Point(674, 390);
    newFileButton.Name = "newFileButton";
    newFileButton.Size = new System.Drawing.Size(75, 27);
    newFileButton.TabIndex = 1;
    newFileButton.Text = "Új...";
    newFileButton.UseVisualStyleBackColor = true;
    newFileButton.Click += new EventHandler(newFileButton_Click);
    // 
    // label5
    // 
    label5.AutoSize = true;
    label5.Location = new System.Drawing.Point(6, 113);
    label5.Name = "label5";
    label5.Size = new System.Drawing.Size(66, 13);
    label5.TabIndex = 8;
    label5.Text = "Megjegyzés:";
    // 
    // commentTextBox
    // 
    commentTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                | AnchorStyles.Right)));
    commentTextBox.Location = new System.Drawing.Point(102, 110);
    commentTextBox.Multiline = true;
    commentTextBox.Name = "commentTextBox";
    commentTextBox.ScrollBars = ScrollBars.Both;
    commentTextBox.Size = new System.Drawing.Size(809, 93);
    commentTextBox.TabIndex = 9;
    commentTextBox.TextChanged += new EventHandler(commentTextBox_TextChanged);
    // 
    // tabControl1
    // 
    tabControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
    tabControl1.Controls.Add(tabPage1);
    tabControl1.Controls.Add(tabPage2);
    tabControl1.Controls.Add(tabPage5);
    tabControl1.Controls.Add(tabPage6);
    tabControl1.Controls.Add(tabPage3);
    tabControl1.Location = new System.Drawing.Point(3, 38);
    tabControl1.Name = "tabControl1";
    tabControl1.SelectedIndex = 0;
    tabControl1.Size = new System.Drawing.Size(925, 449);
    tabControl1.TabIndex = 0;
    // 
    // tabPage1
    // 
    tabPage1.Controls.Add(automaticCheckBox);
    tabPage1.Controls.Add(splitContainer1);
    tabPage1.Controls.Add(exclusiveCheckBox);
    tabPage1.Controls.Add(hiddenCheckBox);
    tabPage1.Controls.Add(packageStatusComboBox);
    tabPage1.Controls.Add(label7);
    tabPage1.Controls.Add(label6);
    tabPage1.Controls.Add(nameTextBox);
    tabPage1.Controls.Add(commentTextBox);
    tabPage1.Controls.Add(groupTextBox);
    tabPage1.Controls.Add(label5);
    tabPage1.Controls.Add(label4);
    tabPage1.Controls.Add(label1);
    tabPage1.Controls.Add(versionTextBox);
    tabPage1.Controls.Add(label2);
    tabPage1.Controls.Add(label3);
    tabPage1.Controls.Add(softwareTextBox);
    tabPage1.Location = new System.Drawing.Point(4, 22);
    tabPage1.Name = "tabPage1";
    tabPage1.Padding = new Padding(3);
    tabPage1.Size = new System.Drawing.Size(917, 423);
    tabPage1.TabIndex = 0;
    tabPage1.Text = "Általános";
    tabPage1.UseVisualStyleBackColor = true;
    // 
    // automaticCheckBox
    // 
    automaticCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
    automaticCheckBox.Location = new System.Drawing.Point(243, 82);
    automaticCheckBox.Name = "automaticCheckBox";
    automaticCheckBox.Size = new System.Drawing.Size(91, 24);
    automaticCheckBox.TabIndex = 19;
    automaticCheckBox.Text = "Automatikus:";
    automaticCheckBox.UseVisualStyleBackColor = true;
    automaticCheckBox.CheckedChanged += new EventHandler(automaticCheckBox_CheckedChanged);
    // 
    // splitContainer1
    // 
    splitContainer1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
    splitContainer1.BorderStyle = BorderStyle.Fixed3D;
    splitContainer1.Location = new System.Drawing.Point(102, 209);
    splitContainer1.Name = "splitContainer1";
    splitContainer1.Orientation = Orientation.Horizontal;
    // 
    // splitContainer1.Panel1
    // 
    splitContainer1.Panel1.Controls.Add(versionInfoTextBox);
    // 
    // splitContainer1.Panel2
    // 
    splitContainer1.Panel2.Controls.Add(versionInfoWebBrowser);
    splitContainer1.Size = new System.Drawing.Size(809, 208);
    splitContainer1.SplitterDistance = 108;
    splitContainer1.TabIndex = 18;
    // 
    // versionInfoTextBox
    // 
    versionInfoTextBox.AcceptsTab = true;
    versionInfoTextBox.BorderStyle = BorderStyle.None;
    versionInfoTextBox.Dock = DockStyle.Fill;
    versionInfoTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
    versionInfoTextBox.Location = new System.Drawing.Point(0, 0);
    versionInfoTextBox.MaxLength = 655360;
    versionInfoTextBox.Multiline = true;
    versionInfoTextBox.Name = "versionInfoTextBox";
    versionInfoTextBox.ScrollBars = ScrollBars.Both;
    versionInfoTextBox.Size = new System.Drawing.Size(805, 104);
    versionInfoTextBox.TabIndex = 11;
    versionInfoTextBox.WordWrap = false;
    versionInfoTextBox.TextChanged += new EventHandler(versionInfoTextBox_TextChanged);
    // 
    // versionInfoWebBrowser
    // 
    versionInfoWebBrowser.Dock = DockStyle.Fill;
    versionInfoWebBrowser.Location = new System.Drawing.Point(0, 0);
    versionInfoWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
    versionInfoWebBrowser.Name = "versionInfoWebBrowser";
    versionInfoWebBrowser.Size = new System.Drawing.Size(805, 92);
    versionInfoWebBrowser.TabIndex = 0;
    // 
    // exclusiveCheckBox
    // 
    exclusiveCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
    exclusiveCheckBox.Location = new System.Drawing.Point(243, 33);
    exclusiveCheckBox.Name = "exclusiveCheckBox";
    exclusiveCheckBox.Size = new System.Drawing.Size(91, 18);
    exclusiveCheckBox.TabIndex = 17;
    exclusiveCheckBox.Text = "Kizárólagos:";
    exclusiveCheckBox.UseVisualStyleBackColor = true;
    exclusiveCheckBox.CheckedChanged += new EventHandler(exclusiveCheckBox_CheckedChanged);
    // 
    // hiddenCheckBox
    // 
    hiddenCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
    hiddenCheckBox.Location = new System.Drawing.Point(243, 59);
    hiddenCheckBox.Name = "hiddenCheckBox";
    hiddenCheckBox.Size = new System.Drawing.Size(91, 19);
    hiddenCheckBox.TabIndex = 15;
    hiddenCheckBox.Text = "Rejtett:";
    hiddenCheckBox.UseVisualStyleBackColor = true;
    hiddenCheckBox.CheckedChanged += new EventHandler(hiddenCheckBox_CheckedChanged);
    // 
    // packageStatusComboBox
    // 
    packageStatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
    packageStatusComboBox.FormattingEnabled = true;
    packageStatusComboBox.Location = new System.Drawing.Point(320, 6);
    packageStatusComboBox.Name = "packageStatusComboBox";
    packageStatusComboBox.Size = new System.Drawing.Size(180, 21);
    packageStatusComboBox.TabIndex = 13;
    packageStatusComboBox.SelectedIndexChanged += new EventHandler(packageStatusComboBox_SelectedIndexChanged);
    // 
    // label7
    // 
    label7.AutoSize = true;
    label7.Location = new System.Drawing.Point(243, 9);
    label7.Name = "label7";
    label7.Size = new System.Drawing.Size(42, 13);
    label7.TabIndex = 12;
    label7.Text = "Állapot:";
    // 
    // tabPage2
    // 
    tabPage2.Controls.Add(selectedCountLabel);
    tabPage2.Controls.Add(selectNoneButton);
    tabPage2.Controls.Add(selectAllButton);
    tabPage2.Controls.Add(modifyFileButton);
    tabPage2.Controls.Add(newFileButton);
    tabPage2.Controls.Add(deleteFileButton);
    tabPage2.Controls.Add(filesListView);
    tabPage2.Location = new System.Drawing.Point(4, 22);
    tabPage2.Name = "tabPage2";
    tabPage2.Padding = new Padding(3);
    tabPage2.Size = new System.Drawing.Size(917, 423);
    tabPage2.TabIndex = 1;
    tabPage2.Text = "Fájlok";
    tabPage2.UseVisualStyleBackColor = true;
    // 
    // selectedCountLabel
    // 
    selectedCountLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    selectedCountLabel.AutoSize = true;
    selectedCountLabel.Location = new System.Drawing.Point(168, 397);
    selectedCountLabel.Name = "selectedCountLabel";
    selectedCountLabel.Size = new System.Drawing.Size(101, 13);
    selectedCountLabel.TabIndex = 6;
    selectedCountLabel.Text = "selectedCountLabel";
    // 
    // selectNoneButton
    // 
    selectNoneButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    selectNoneButton.Location = new System.Drawing.Point(87, 390);
    selectNoneButton.Name = "selectNoneButton";
    selectNoneButton.Size = new System.Drawing.Size(75, 27);
    selectNoneButton.TabIndex = 5;
    selectNoneButton.Text = "Egyik sem";
    selectNoneButton.UseVisualStyleBackColor = true;
    selectNoneButton.Click += new EventHandler(selectNoneButton_Click);
    // 
    // selectAllButton
    // 
    selectAllButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    selectAllButton.Location = new System.Drawing.Point(6, 390);
    selectAllButton.Name = "selectAllButton";
    selectAllButton.Size = new System.Drawing.Size(75, 27);
    selectAllButton.TabIndex = 4;
    selectAllButton.Text = "Összes";
    selectAllButton.UseVisualStyleBackColor = true;
    selectAllButton.Click += new EventHandler(selectAllButton_Click);
    // 
    // modifyFileButton
    // 
    modifyFileButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    modifyFileButton.Enabled = false;
    modifyFileButton.Location = new System.Drawing.Point(755, 390);
    modifyFileButton.Name = "modifyFileButton";
    modifyFileButton.Size = new System.Drawing.Size(75, 27);
    modifyFileButton.TabIndex = 2;
    modifyFileButton.Text = "Módosít...";
    modifyFileButton.UseVisualStyleBackColor = true;
    modifyFileButton.Click += new EventHandler(modifyFileButton_Click);
    // 
    // tabPage5
    // 
    tabPage5.Controls.Add(installScript);
    tabPage5.Location = new System.Drawing.Point(4, 22);
    tabPage5.Name = "tabPage5";
    tabPage5.Size = new System.Drawing.Size(917, 423);
    tabPage5.TabIndex = 4;
    tabPage5.Text = "Telepítő szkript";
    tabPage5.UseVisualStyleBackColor = true;
    // 
    // installScript
    // 
    installScript.Dock = DockStyle.Fill;
    installScript.Location = new System.Drawing.Point(0, 0);
    installScript.Name = "installScript";
    installScript.ScriptXml = null;
    installScript.Size = new System.Drawing.Size(917, 423);
    installScript.TabIndex = 0;
    // 
    // tabPage6
    // 
    tabPage6.Controls.Add(uninstallScript);
    tabPage6.Location = new System.Drawing.Point(4, 22);
    tabPage6.Name = "tabPage6";
    tabPage6.Size = new System.Drawing.Size(917, 423);
    tabPage6.TabIndex = 5;
    tabPage6.Text = "Eltávolító szkript";
    tabPage6.UseVisualStyleBackColor = true;
    // 
    // uninstallScript
    // 
    uninstallScript.Dock = DockStyle.Fill;
    uninstallScript.Location = new System.Drawing.Point(0, 0);
    uninstallScript.Name = "uninstallScript";
    uninstallScript.ScriptXml = null;
    uninstallScript.Size = new System.Drawing.Size(917, 423);
    uninstallScript.TabIndex = 0;
    // 
    // tabPage3
    // 
    tabPage3.Controls.Add(updateScript);
    tabPage3.Location = new System.Drawing.Point(4, 22);
    tabPage3.Name = "tabPage3";
    tabPage3.Size = new System.Drawing.Size(917, 423);
    tabPage3.TabIndex = 2;
    tabPage3.Text = "Frissítő szkript";
    tabPage3.UseVisualStyleBackColor = true;
    // 
    // updateScript
    // 
    updateScript.Dock = DockStyle.Fill;
    updateScript.Location = new System.Drawing.Point(0, 0);
    updateScript.Name = "updateScript";
    updateScript.ScriptXml = null;
    updateScript.Size = new System.Drawing.Size(917, 423);
    updateScript.TabIndex = 0;
    // 
    // updateButton
    // 
    updateButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    updateButton.Location = new System.Drawing.Point(3, 493);
    updateButton.Name = "updateButton";
    updateButton.Size = new System.Drawing.Size(75, 27);
    updateButton.TabIndex = 2;
    updateButton.Text = "Frissít";
    updateButton.UseVisualStyleBackColor = true;
    updateButton.Click += new EventHandler(updateButton_Click);
    // 
    // updateTimer
    // 
    updateTimer.Enabled = true;
    updateTimer.Interval = 7500;
    updateTimer.Tick += new EventHandler(updateTimer_Tick);
    // 
    // lastUpdateLabel
    // 
    lastUpdateLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    lastUpdateLabel.AutoSize = true;
    lastUpdateLabel.Location = new System.Drawing.Point(84, 500);
    lastUpdateLabel.Name = "lastUpdateLabel";
    lastUpdateLabel.Size = new System.Drawing.Size(84, 13);
    lastUpdateLabel.TabIndex = 3;
    lastUpdateLabel.Text = "lastUpdateLabel";
    // 
    // Package
    // 
    Controls.Add(lastUpdateLabel);
    Controls.Add(updateButton);
    Controls.Add(tabControl1);
    Controls.Add(applyButton);
    Name = "Package";
    ShowHeader = true;
    Size = new System.Drawing.Size(931, 523);
    Load += new EventHandler(Package_Load);
    tabControl1.ResumeLayout(false);
    tabPage1.ResumeLayout(false);
    tabPage1.PerformLayout();
    splitContainer1.Panel1.ResumeLayout(false);
    splitContainer1.Panel1.PerformLayout();
    splitContainer1.Panel2.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(splitContainer1)).EndInit();
    splitContainer1.ResumeLayout(false);
    tabPage2.ResumeLayout(false);
    tabPage2.PerformLayout();
    tabPage5.ResumeLayout(false);
    tabPage6.ResumeLayout(false);
    tabPage3.ResumeLayout(false);
    ResumeLayout(false);
    PerformLayout();
  }

  #endregion

  /// <summary>
  /// Shared by the query hooks and the event handlers; its file objects are also stored as the Tag
  /// of the file list rows.
  /// </summary>
  private Database.EditorPackage package;
  /// <summary>
  /// Read by all three data hooks to choose between loading and publishing.
  /// </summary>
  private DataQueryType dataQueryType;

  /// <summary>
  /// Rebuilt from the checked rows on each apply and emptied once all of them are uploaded.
  /// </summary>
  private List<Database.EditorPackage.File> filesToUpload = new List<Database.EditorPackage.File>();
  /// <summary>
  /// Collects files removed in the editor until the next publish sends the deletions; a refresh
  /// empties it.
  /// </summary>
  private List<Database.EditorPackage.File> filesToDelete = new List<Database.EditorPackage.File>();

  /// <summary>
  /// True while OnPackageArrived writes into the controls, so their change events do not set
  /// changed or trigger an apply.
  /// </summary>
  private bool loading = false;
  /// <summary>
  /// Gates the apply button and makes a refresh ask for confirmation first.
  /// </summary>
  private bool changed = false;

  /// <summary>
  /// Leaves package null and starts no query.
  /// </summary>
  public Package()
  {
    InitializeComponent();
  }

  /// <summary>
  /// Needs a package whose Software and SoftwareGroup are set, since their names are read right
  /// away; the other fields are filled when the first load arrives.
  /// </summary>
  public Package(Database.EditorPackage argPackage)
  {
    InitializeComponent();
    package = argPackage;
    HeaderText = package.Name;
    groupTextBox.Text = package.Software.SoftwareGroup.Name;
    softwareTextBox.Text = package.Software.Name;
    versionTextBox.Text = package.Version.ToString();
    nameTextBox.Text = package.Name;

    // Items are boxed key/value pairs showing Value; key 0 is the status that UpdateButtons and
    // the status handler treat as not editable.
    packageStatusComboBox.Items.Add(new KeyValuePair<int, string>(200, "Fejlesztés alatt"));
    packageStatusComboBox.Items.Add(new KeyValuePair<int, string>(100, "Tesztelés alatt"));
    packageStatusComboBox.Items.Add(new KeyValuePair<int, string>(0, "Lezárt"));
    packageStatusComboBox.DisplayMember = "Value";
    packageStatusComboBox.ValueMember = "Key";

    lastUpdateLabel.Text = "";

    dataQueryType = DataQueryType.PackageQuery;
    StartDataQuery();
  }

  private void OnPackageQuery(DesktopClient argClient)
  {
    // The server copy is merged into the existing package object field by field, so the object the
    // rows and this control hold stays the same.
    Database.EditorPackage proPackage = argClient.ReadEditorPackage(Utils.GetComputerGuid(), this.package.Id, this.package.Name);
    package.Id = proPackage.Id;
    package.SoftwareId = proPackage.SoftwareId;
    package.Version = proPackage.Version;
    package.Name = proPackage.Name;
    package.Comment = proPackage.Comment;
    package.VersionInfo = proPackage.VersionInfo;
    package.Status = proPackage.Status;
    package.Exclusive = proPackage.Exclusive;
    package.Hidden = proPackage.Hidden;
    package.Automatic = proPackage.Automatic;

    // Starts as a copy of every local file; each file matched by PackageFileName is taken out, so
    // what remains are files the server no longer lists. Example: local a and b, server b and c
    // give b updated, c added and a removed.
    var list = new List<Database.EditorPackage.File>();
    list.AddRange(package.Files);

    foreach(var proFile in proPackage.Files)
    {
      var file = package.Files.FirstOrDefault(f => f.PackageFileName == proFile.PackageFileName);
      if(file == null)
      {
        // Created with id 0; the Id and other fields are overwritten from the server copy just
        // below.
        file = new Database.EditorPackage.File(0, proFile.PackageFileName, proFile.ComputerFileName);
        package.Files.Add(file);
      }
      else
      {
        list.Remove(file);
      }
      file.Id = proFile.Id;
      file.PackageFileName = proFile.PackageFileName;
      file.PackageFileHash = proFile.PackageFileHash;
      file.PackageFileSize = proFile.PackageFileSize;
      file.PackageFileDateTime = proFile.PackageFileDateTime;
      file.ComputerFileName = proFile.ComputerFileName;
    }

    // Removal runs over the copy after the merge loop, so package.Files is not changed while the
    // leftovers are being found.
    foreach(var file in list)
    {
      package.Files.Remove(file);
    }

    package.InstallXml = proPackage.InstallXml;
    package.UninstallXml = proPackage.UninstallXml;
    package.UpdateXml = proPackage.UpdateXml;
  }

  private void OnPackageArrived()
  {
    // Setting SelectedItem below raises SelectedIndexChanged; with loading set, a status of key 0
    // only locks the controls and does not start an apply.
    loading = true;
    packageStatusComboBox.SelectedItem = null;
    foreach(KeyValuePair<int, string> kvp in packageStatusComboBox.Items)
    {
      if(kvp.Key == package.Status)
      {
        packageStatusComboBox.SelectedItem = kvp;
        break;
      }
    }
    // A status not in the list falls back to the first entry, the one with key 200.
    if(packageStatusComboBox.SelectedItem == null)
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
    // Rebuilt after loading is cleared; the new rows start unchecked, so earlier check marks are
    // dropped on every load.
    UpdateFilesListView();
  }

  /// <summary>
  /// Clears and recreates every row from package.Files, comparing each entry with the file at its
  /// ComputerFileName on this machine.
  /// </summary>
  private void UpdateFilesListView()
  {
    filesListView.Items.Clear();
    foreach(Database.EditorPackage.File file in package.Files)
    {
      System.Windows.Forms.ListViewItem item = new ListViewItem();
      item.Tag = file;
      item.Name = file.PackageFileName;
      // Pads the row to the column count so the index-based writes below stay in range.
      while(item.SubItems.Count < filesListView.Columns.Count)
      {
        item.SubItems.Add("");
      }
      // The item text fills the first column, which is packageNameColumnHeader.
      item.Text = file.PackageFileName;
      item.SubItems[computerNameColumnHeader.Index].Text = file.ComputerFileName;
      item.SubItems[packageHashColumnHeader.Index].Text = file.PackageFileHash;
      item.SubItems[packageSizeColumnHeader.Index].Text = file.PackageFileSize.ToString();
      item.SubItems[packageDateColumnHeader.Index].Text = file.PackageFileDateTime.ToString();
      if(File.Exists(file.ComputerFileName))
      {
        string computerFileHash = Utils.ComputeFileHash(file.ComputerFileName);
        FileInfo computerFileInfo = new FileInfo(file.ComputerFileName);
        // Match needs an equal hash, an equal length and a local write time no later than the
        // package time. Example: same hash and size, local written an hour before the package
        // date, gives the match status in the normal color.
        if(computerFileHash == file.PackageFileHash && computerFileInfo.Length == file.PackageFileSize && computerFileInfo.LastWriteTime <= file.PackageFileDateTime)
        {
          item.SubItems[statusColumnHeader.Index].Text = "Egyezőek";
          item.ForeColor = filesListView.ForeColor;
        }
        else if(computerFileHash.Substring(0, 4) == "Hiba")
        {
          item.ForeColor = Color.Red;
        }
        else if(computerFileInfo.LastWriteTime <= file.PackageFileDateTime)
        {
          item.SubItems[statusColumnHeader.Index].Text = "Csomagban újabb";
          item.ForeColor = Color.Purple;
        }
        else
        {
          item.SubItems[statusColumnHeader.Index].Text = "Helyben újabb";
          item.ForeColor = Color.Blue;
        }
        item.SubItems[computerHashColumnHeader.Index].Text = computerFileHash;
        item.SubItems[computerSizeColumnHeader.Index].Text = computerFileInfo.Length.ToString();
        item.SubItems[computerDateColumnHeader.Index].Text = computerFileInfo.LastWriteTime.ToString();
      }
      else
      {
        // Without a local file the local columns are blanked.
        item.SubItems[statusColumnHeader.Index].Text = "";
        item.SubItems[computerHashColumnHeader.Index].Text = "";
        item.SubItems[computerSizeColumnHeader.Index].Text = "";
        item.SubItems[computerDateColumnHeader.Index].Text = "";
      }
      filesListView.Items.Add(item);
    }
  }

  /// <summary>
  /// Steps run in a fixed order, each appending progress to WaitText: version bump, deletions,
  /// uploads, script write, zip, register. The new version is written back to package, and
  /// OnDataArrived shows it.
  /// </summary>
  private void OnPackagePublish(DesktopClient argClient)
  {
    WaitText = "";
    WaitText += "\nVerziózás... ";
    package.Version = new Version(package.Version.Major, package.Version.Minor, package.Version.Revision, package.Version.Build + 1);
    WaitText += " Kész"; WaitText += " : " + package.Version.ToString();
    foreach(Database.EditorPackage.File file in filesToDelete)
    {
      WaitText += "Törlés: " + file.PackageFileName;
      argClient.DeletePackageFile(package.Id, package.Name, file.PackageFileName);
    }
    // Cleared only after every deletion call returns, so a failing call leaves the whole list
    // queued.
    filesToDelete.Clear();
    WaitText += "\nTörlés... Kész";
    foreach(Database.EditorPackage.File file in filesToUpload)
    {
      WaitText += "\nFeltöltés: " + file.PackageFileName;
      // The remote folder for the file's relative directory is created before the upload that
      // needs it.
      argClient.CreatePackageDirectory(package.Name + "\\files\\" + Path.GetDirectoryName(file.PackageFileName));
      // Each file gets its own WebClient, disposed once that upload finishes.
      using(WebClient wc = new WebClient())
      {
        // The upload account is a setting.
        wc.Credentials = new NetworkCredential(Environment.GetEnvironmentVariable("PackageUploadUser") ?? "administrator", Environment.GetEnvironmentVariable("PackageUploadPassword") ?? "<FTP_PASSWORD>");
        wc.UploadFile(@"ftp://ftp.example/wwwroot/galbemex/toolbox/packages/" + package.Name + @"/files/" + file.PackageFileName, file.ComputerFileName);
      }
    }
    filesToUpload.Clear();
    WaitText += "\nFeltöltés... Kész";
    WaitText += "\nParancsfájl feltöltés...";
    // Sends the script XML and version info stored on package.
    argClient.WritePackageScripts(package.Name, package.InstallXml, package.UninstallXml, package.UpdateXml, package.VersionInfo);
    WaitText += "Kész";
    WaitText += "\nTömörítés... ";
    argClient.ZipPackage(package.Name);
    WaitText += "Kész";
    WaitText += "\nRegisztrálás...";
    // Registration comes last, after the files and scripts are in place and the package has been
    // zipped.
    argClient.WritePackage(Utils.GetComputerGuid(), package);
    WaitText += "Kész";
  }

  protected override void OnDataQuery()
  {
    // One client is opened per query and disposed when the chosen branch returns or throws.
    using(DesktopClient client = Program.GetWebServiceClient())
    {
      switch(dataQueryType)
      {
        case DataQueryType.PackageQuery: OnPackageQuery(client); break;
        case DataQueryType.PackagePublish: OnPackagePublish(client); break;
      }
    }
  }

  protected override void OnDataArrived()
  {
    // Runs for both kinds of query, so a publish also shows the increased version.
    versionTextBox.Text = package.Version.ToString();
    switch(dataQueryType)
    {
      case DataQueryType.PackageQuery: OnPackageArrived(); break;
      // After a successful publish the apply button is disabled and a load starts, so the file
      // statuses reflect the new server state.
      case DataQueryType.PackagePublish:
        MessageBox.Show(this, "A " + package.Name + " nevű csomag sikeresen feltöltve.", "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Information);
        applyButton.Enabled = false;
        WaitText = "Betöltés folyamatban. Kérem várjon.";
        dataQueryType = DataQueryType.PackageQuery; StartDataQuery();
        break;
    }
  }

  protected override void OnDataError(Exception argException)
  {
    switch(dataQueryType)
    {
      // A failed load shows nothing here.
      case DataQueryType.PackageQuery: break;
      case DataQueryType.PackagePublish:
        MessageBox.Show(this, "Hiba a(z) " + package.Name + " nevű csomag feltöltése közben:" + argException.ToString(), "Eszköztár", MessageBoxButtons.OK, MessageBoxIcon.Error);
        break;
    }
  }

  /// <summary>
  /// Returns early while no status is selected, for example before the first load fills the combo
  /// box.
  /// </summary>
  private void UpdateButtons()
  {
    if(packageStatusComboBox.SelectedItem == null) return;
    bool editable = !((((KeyValuePair<int, string>)packageStatusComboBox.SelectedItem).Key) == 0);
    // Apply needs an editable status, no load running and at least one edit.
    applyButton.Enabled = editable && !loading && changed;
    selectAllButton.Enabled = editable;
    selectNoneButton.Enabled = editable;
    newFileButton.Enabled = editable;
    // Modify and delete work on exactly one selected row.
    modifyFileButton.Enabled = editable && (filesListView.SelectedItems.Count == 1);
    deleteFileButton.Enabled = editable && (filesListView.SelectedItems.Count == 1);
    selectedCountLabel.Text = filesListView.CheckedItems.Count + " fájl kijelölve feltöltéshez.";
  }

  /// <summary>
  /// Copies the control values onto package, queues every checked row's file for upload and starts
  /// a publish. changed is cleared first so a later edit during the publish enables apply again.
  /// </summary>
  void applyButton_Click(object sender, EventArgs e)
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
    filesToUpload.Clear();
    foreach(ListViewItem item in filesListView.CheckedItems)
    {
      filesToUpload.Add(item.Tag as Database.EditorPackage.File);
    }
    dataQueryType = DataQueryType.PackagePublish; StartDataQuery();
  }

  private void updateButton_Click(object sender, EventArgs e)
  {
    // Only asks when there are edits; answering no keeps them and skips the reload.
    if(changed && MessageBox.Show(this, "Változtatott a csomagon, ha frissít, a változtatásokat elveszíti. Továbbra is szeretne frissíteni?", "Kérdés", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No) return;
    changed = false;
    // Deletions made before the refresh are discarded with the other changes.
    filesToDelete.Clear();
    dataQueryType = DataQueryType.PackageQuery; StartDataQuery();
  }

  void filesListView_SelectedIndexChanged(object sender, EventArgs e)
  {
    UpdateButtons();
  }

  void filesListView_DoubleClick(object sender, EventArgs e)
  {
    ModifyFile();
  }

  private void modifyFileButton_Click(object sender, EventArgs e)
  {
    ModifyFile();
  }

  /// <summary>
  /// Shared by the double-click and the modify button; on OK the list is rebuilt from
  /// package.Files, so whatever the dialog left on the row's file object is shown.
  /// </summary>
  private void ModifyFile()
  {
    if(filesListView.SelectedItems.Count != 1) return;
    PackageFile pfd = new PackageFile(filesListView.SelectedItems[0].Tag as Database.EditorPackage.File);
    if(pfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
    {
      UpdateFilesListView();
      changed = true;
      UpdateButtons();
    }
  }

  /// <summary>
  /// The new file joins package.Files but is uploaded only if its row is checked at the next apply.
  /// </summary>
  private void newFileButton_Click(object sender, EventArgs e)
  {
    PackageFile pfd = new PackageFile();
    if(pfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
    {
      package.Files.Add(pfd.File);
      UpdateFilesListView();
      changed = true;
      UpdateButtons();
    }
  }

  /// <summary>
  /// The file leaves package.Files at once; the server copy is deleted at the next publish.
  /// </summary>
  private void deleteFileButton_Click(object sender, EventArgs e)
  {
    if(filesListView.SelectedItems.Count != 1) return;
    if(MessageBox.Show(this, "Valóban törölni szeretné a kijelölt fájlt?", "Figyelem!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
    {
      Database.EditorPackage.File file = filesListView.SelectedItems[0].Tag as Database.EditorPackage.File;
      package.Files.Remove(file);
      filesToDelete.Add(file);
      UpdateFilesListView();
      changed = true;
      UpdateButtons();
    }
  }

  /// <summary>
  /// Runs before the check state changes; a row without a local path is forced back to unchecked,
  /// since there is nothing to upload for it.
  /// </summary>
  void filesListView_ItemCheck(object sender, ItemCheckEventArgs e)
  {
    ListViewItem item = filesListView.Items[e.Index];
    Database.EditorPackage.File file = item.Tag as Database.EditorPackage.File;
    if(string.IsNullOrWhiteSpace(file.ComputerFileName))
    {
      e.NewValue = CheckState.Unchecked;
      return;
    }
    if(!loading)
    {
      changed = true;
      UpdateButtons();
    }
  }

  /// <summary>
  /// Each Checked change raises ItemCheck, so rows without a local path stay unchecked.
  /// </summary>
  void selectAllButton_Click(object sender, EventArgs e)
  {
    foreach(ListViewItem item in filesListView.Items)
    {
      item.Checked = true;
    }
  }

  void selectNoneButton_Click(object sender, EventArgs e)
  {
    foreach(ListViewItem item in filesListView.Items)
    {
      item.Checked = false;
    }
  }

  void filesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
  {
    // Select all stays enabled while any row is unchecked, select none while any row is checked.
    selectAllButton.Enabled = filesListView.CheckedItems.Count < filesListView.Items.Count;
    selectNoneButton.Enabled = filesListView.CheckedItems.Count > 0;
    UpdateButtons();
  }

  private void Package_Load(object sender, EventArgs e)
  {
    UpdateButtons();
  }

  void versionInfoTextBox_TextChanged(object sender, EventArgs e)
  {
    // The preview is refreshed on every change, also while a load fills the box.
    versionInfoWebBrowser.DocumentText = versionInfoTextBox.Text;
    if(!loading)
    {
      changed = true;
      UpdateButtons();
    }
  }

  /// <summary>
  /// Choosing the key 0 status outside a load applies and publishes at once, then disables every
  /// editing control. Example: switching to key 0 publishes the current edits and locks the page;
  /// switching back to 100 enables it again.
  /// </summary>
  void packageStatusComboBox_SelectedIndexChanged(object sender, EventArgs e)
  {
    if(packageStatusComboBox.SelectedItem == null) return;
    bool editable = !((((KeyValuePair<int, string>)packageStatusComboBox.SelectedItem).Key) == 0);
    if(!loading && !editable)
    {
      applyButton_Click(this, EventArgs.Empty);
    }
    UpdateButtons();
    exclusiveCheckBox.Enabled = editable;
    hiddenCheckBox.Enabled = editable;
    automaticCheckBox.Enabled = editable;
    commentTextBox.Enabled = editable;
    versionInfoTextBox.Enabled = editable;
    filesListView.Enabled = editable;
    installScript.Enabled = editable;
    uninstallScript.Enabled = editable;
    updateScript.Enabled = editable;
  }

  private void exclusiveCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(!loading)
    {
      changed = true;
      UpdateButtons();
    }
  }

  private void hiddenCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(!loading)
    {
      changed = true;
      UpdateButtons();
    }
  }

  private void commentTextBox_TextChanged(object sender, EventArgs e)
  {
    if(!loading)
    {
      changed = true;
      UpdateButtons();
    }
  }

  private void automaticCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if(!loading)
    {
      changed = true;
      UpdateButtons();
    }
  }

  private void updateTimer_Tick(object sender, EventArgs e)
  {
    // Runs every 7.5 seconds and only refreshes the label; it starts no query.
    lastUpdateLabel.Text = TimeSinceLastQuery;
  }

    /// <summary>
    /// Picks which work the shared data hooks do for the current query.
    /// </summary>
    private enum DataQueryType
    {
        PackageQuery,
        PackagePublish,
    }
}
}
