/*
 * A labelled input field, built as a generic UserControl around one inner Forms control of the
 * type argument. OnLayout places a caption label, the inner box, a browse button, a description
 * label and an error label from left to right. While the field is blank, the box shows a hint;
 * hintShowing tracks this, and the Enter and Leave handlers switch it through UpdateHint.
 * Validation runs in OnValidating, which checks Required through the subclass's IsEmpty and then
 * the check chosen by Mode, writing messages to ErrorText. TextBox and ComboBox supply the
 * concrete inner controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;


namespace GalbeMex.Controls
{
  /// <summary>
  /// ControlType must have a public parameterless constructor because InitializeComponent creates
  /// the inner box with new.
  /// </summary>
  public abstract class BoxBase<ControlType> : UserControl where ControlType : Control, new()
  {
    #region Modes enum
    public enum Modes
    {
      /// <summary>
      /// Csak simán valamit beír a felhasználó.
      /// </summary>
      String,
      /// <summary>
      /// Ellenőrzi hogy a begépelt szöveg megfelel e a Windows path formátumnak.
      /// </summary>
      FilePath,
      /// <summary>
      /// Ellenőrzi hogy a begépelt szöveg megfelel e a Version formátumnak.
      /// </summary>
      Version,
      /// <summary>
      /// Checks an eleven-digit tax number with ValidateTaxNumber.
      /// </summary>
      TaxNumber
    }
    #endregion
        
    #region Properties
    /// <summary>
    /// A validáció sikerességét tárolja.
    /// </summary>
    private bool valid = true;
    private BoxBase<ControlType>.Modes mode;
    [Bindable(true),
    DefaultValue(""),
    Browsable(true)]
    public override string Text
    {
      // While the hint is displayed the box holds the hint text, so the getter reports an empty
      // string instead.
      get 
      {
        if (hintShowing) return "";
        return box.Text;
      }
      set
      {
        // Null, empty or whitespace text puts the hint back; anything else is written into the box
        // in the normal fore colour.
        if (String.IsNullOrWhiteSpace(value))
        {
          hintShowing = true;
          UpdateHint("");
        }
        else
        {
          hintShowing = false;
          UpdateHint(value);
        }
      }
    }
    /// <summary>
    /// A legutóbbi validálás eredménye.
    /// </summary>
    public bool Valid { get { return valid; } }
    /// <summary>
    /// Fordítási idejű (a programak készítése során) konstans érték ami megadja hogy mire validálja a szöveget.
    /// </summary>
    public BoxBase<ControlType>.Modes Mode
    {
      get { return mode; }
      set
      {
        mode = value;
        this.Validate();
      }
    }
    /// <summary>
    /// Ha van beállítva, akkor a text box-ban lévő szöveget elfedi amíg nem kattintanak bele a box-ba.
    /// </summary>
    private string hint = "";
    /// <summary>
    /// Starts true, so a freshly created control shows the hint until text is set or the box is
    /// entered.
    /// </summary>
    private bool hintShowing = true;
    private Color hintColor = Color.Gray;
    [DefaultValue("")]
    public string CaptionText 
    { 
      get { return captionLabel.Text; } 
      set { captionLabel.Text = value; } 
    }
    [DefaultValue(true)]
    public bool CaptionVisible 
    {
      get { return captionLabel.Visible; }
      set
      {
        captionLabel.Visible = value;
        // Each visibility or width change re-runs OnLayout, because every control's position
        // depends on the ones to its left.
        PerformLayout();
      }
    }

    private int captionWidth = 100;
    /// <summary>
    /// A címke szélessége. A default érték 100 bizonyos stílusokat használva túl sok lehet vagy pont nem elég, ezt a tulajdonság segítségével lehet finom-hangolni.
    /// </summary>
    [DefaultValue(120)]
    public int CaptionWidth 
    { 
      get { return captionWidth; } 
      set
      {
        captionWidth = value;
        PerformLayout();
      }
    }
    [DefaultValue(false)]
    public bool BrowserVisible
    {
      get { return browseButton.Visible; }
      set
      {
        browseButton.Visible = value;
        PerformLayout();
      }
    }
    [DefaultValue(false)]
    public bool DescriptionVisible
    {
      get { return descriptionLabel.Visible; }
      set
      {
        descriptionLabel.Visible = value;
        PerformLayout();
      }
    }
    /// <summary>
    /// Extra információ amit fixen mutat a avezérlő mellett. Pl.: A kettőspont és az adószám között.
    /// </summary>
    [DefaultValue("")]
    public string DescriptionText
    {
      get { return descriptionLabel.Text; }
      set { descriptionLabel.Text = value; }
    }
    [DefaultValue(false)]
    public bool ErrorVisible
    {
      get { return errorLabel.Visible; }
      set { errorLabel.Visible = value; }
    }
    /// <summary>
    /// Hibaüzenet jelenik meg ha a validálás elbukik.
    /// </summary>
    [DefaultValue("")]
    public string ErrorText
    {
      get { return errorLabel.Text; }
      set { errorLabel.Text = value; }
    }
    /// <summary>
    /// Hint, vagyis olyan szöveg ami amíg a box üres addig megjelenik és nem lehet action-t meghívni rajta a cotrollerből belőle. Ezzel lehet egy mezőt kötelezővé tenni azaztán konkrétan elrejteni a mögötte lévő text-et. Az action meghívásához belé kell katintani, ilyenkor átvált Text módba.
    /// </summary>
    [DefaultValue("")]
    public string Hint
    {
      get { return hint; }
      set 
      { 
        hint = value;
        // Passing Text re-shows whatever is current: the new hint if the hint is showing,
        // otherwise the same typed text.
        UpdateHint(Text);
      }
    }
    /// <summary>
    /// A hint színe.
    /// </summary>
    [DefaultValue(typeof(Color), "Gray")]
    public Color HintColor
    {
      get { return hintColor; }
      set 
      { 
        hintColor = value;
        UpdateHint(Text);
      }
    }
    /// <summary>
    /// A kitöltés kötelező e.
    /// </summary>
    [DefaultValue(false)]
    public bool Required { get; set; }
    private string requiredErrorText = "A mezőt kötelező kitölteni!";
    /// <summary>
    /// Alap hibaüzenet ha nem lett megadva valami kötelező.
    /// </summary>
    [DefaultValue("A mezőt kötelező kitölteni!")]
    public string RequiredErrorText 
    { 
      get { return requiredErrorText; }
      set
      {
        requiredErrorText = value;
        this.Validate();
      }
    }
    private int boxWidth = 200;
    /// <summary>
    /// A box szélessége. A default érték bizonyos sablonoknál lehet hogy nem lesz elegendő vagy túl sok, ezt fixálni lehet vele.
    /// </summary>
    [DefaultValue(200)]
    public int BoxWidth 
    { 
      get { return boxWidth; } 
      set 
      {
        // -1 esetén maradék terület
        if (value == -1)
        {
          // -1 fills the rest of the parent: with a parent 500 wide, captionWidth 100 and a
          // description label 80 wide, boxWidth becomes 320. Without a parent the previous width
          // stays, but the anchor below is still set.
          if (this.Parent != null && descriptionLabel != null)
            // Szélesség - az előtte lévő szélesség - utána lévő szélesség
            boxWidth = Parent.Width - captionWidth - descriptionLabel.Width;

          box.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
        }
        else boxWidth = value;
        PerformLayout();
      } 
    }
    private bool validateOnTextChange = false;
    [DefaultValue(false)]
    public bool ValidateOnTextChange
    {
      get { return validateOnTextChange; }
      set { validateOnTextChange = value; }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Subclasses keep their own typed reference to this same control and hook its events.
    /// </summary>
    protected ControlType box;
    private Color foreColor;
    private Label captionLabel;
    private Button browseButton;
    private Label descriptionLabel;
    private Label errorLabel;
    /// <summary>
    /// Guards OnValidating against re-entry and makes box_TextChanged ignore text changes made
    /// during validation.
    /// </summary>
    private bool validating;
    #endregion

    #region Abstracts
    /// <summary>
    /// Tells OnValidating whether a Required field counts as unfilled; each subclass decides what
    /// empty means.
    /// </summary>
    protected abstract bool IsEmpty();
    #endregion

    #region Event handlers
    #region Constructor
    public BoxBase()
    {
      InitializeComponent();

      // Remembers the normal text colour so UpdateHint can restore it after showing the hint
      // colour.
      foreColor = ForeColor;

      // BoxBase
      ForeColorChanged += new EventHandler(BoxBase_ForeColorChanged);

      // box
      box.Enter += new EventHandler(box_Enter);
      box.Leave += new EventHandler(box_Leave);
      box.TextChanged += new EventHandler(box_TextChanged);

      // browseButton
      browseButton.Click += new EventHandler(browseButton_Click);

      // hintShowing starts true, so the box begins in hint mode with HintColor.
      UpdateHint(Text);
    }
    #endregion

    #region Overrided
    protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
    {
      // Re-entrant calls, such as one triggered by a text change made during validation, return at
      // once.
      if (validating) return;
      validating = true;

      // A required but empty field fails with requiredErrorText and skips both the Mode check and
      // the Validating event.
      if (Required && IsEmpty())
      {
        ErrorText = requiredErrorText;
        valid = false;
        validating = false;
        return;
      }
      // Clears the previous message before the Mode check writes its own. A blank field that is
      // not required has nothing to check.
      ErrorText = "";
      if (IsEmpty()) valid = true;
      // Mégegyszer validál aszerint hogy mi le lett beállítva eddig
      else switch (Mode)
      {
        case Modes.String:
          valid = true;
          break;

        case Modes.FilePath:
          valid = ValidateFilePath();
          break;

        case Modes.TaxNumber:
          valid = ValidateTaxNumber();
          break;

        case Modes.Version:
          valid = ValidateVersion();
          break;
      }
      // Raises the Validating event so handlers outside the control can cancel through e.
      base.OnValidating(e);
      valid = valid && !e.Cancel;
      
      validating = false;
    }

    /// <summary>
    /// Elrendezi a controlokat.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs e)
    {
      //Elrendezi a controlokat
      captionLabel.Location = new Point(0, 0);
      // A hidden caption gets width 0, so the box starts 4 pixels from the left edge.
      if (captionLabel.Visible)
        captionLabel.Size = new Size(captionWidth, Height);
      else
        // Ha nem látszódik hagyja :D
        captionLabel.Size = new Size(0, Height);

      // Each control starts 4 pixels after the previous one's Right and is centred vertically:
      // with Height 27 and a box 20 high, the top is (27-20)/2 = 3 by integer division.
      box.Location = new Point(captionLabel.Right + 4, (Height - box.Height) / 2);
      box.Size = new Size(boxWidth, box.Height);

      // Positions use Right whether or not a control is visible, so the hidden browse button and
      // description label still take up their slots.
      browseButton.Location = new Point(box.Right + 4, (Height - browseButton.Height) / 2);

      descriptionLabel.Location = new Point(browseButton.Right + 4, (Height - descriptionLabel.Height) / 2);

      errorLabel.Location = new Point(descriptionLabel.Right + 4, (Height - errorLabel.Height) / 2);

      base.OnLayout(e);
    }
    #endregion
             
    #region Private methods
    /// <summary>
    /// Writing box.Text here raises the inner TextChanged, so showing or clearing the hint also
    /// reaches box_TextChanged.
    /// </summary>
    private void UpdateHint(string argText)
    {
      if (hintShowing)
      {
        box.Text = hint;
        box.ForeColor = hintColor;
      }
      else
      {
        box.Text = argText;
        box.ForeColor = foreColor;
      }
    }

    #region Validating methods
    private bool ValidateTaxNumber()
    {
      // Dashes and spaces are removed first, so 12345676-2-41 and 12345676241 are checked alike.
      string lStr = Text.Replace("-", "").Replace(" ", "");
      // Hiba: a hossz nem jó
      if (lStr.Length != 11)
      {
        ErrorText = "Hiba: az adószám 11 számjegyből kell álljon!";
        return false;
      }

      // Hiba: nem számokat talált
      foreach (char c in lStr)
        if (!Char.IsNumber(c))
        {
          ErrorText = "Hiba: az adószám 11 számjegyből kell álljon!";
          return false;
        }

      // The first eight digits are weighted 9, 7, 3, 1, 9, 7, 3, 1; subtracting 48 turns a digit
      // character into its value. For 12345676 the sum is 9+14+9+4+45+42+21+6 = 150, a multiple of
      // 10, so the check passes.
      int lSum = 0;
      lSum += (Convert.ToInt32(lStr[0]) - 48) * 9;
      lSum += (Convert.ToInt32(lStr[1]) - 48) * 7;
      lSum += (Convert.ToInt32(lStr[2]) - 48) * 3;
      lSum += Convert.ToInt32(lStr[3]) - 48;
      lSum += (Convert.ToInt32(lStr[4]) - 48) * 9;
      lSum += (Convert.ToInt32(lStr[5]) - 48) * 7;
      lSum += (Convert.ToInt32(lStr[6]) - 48) * 3;
      lSum += Convert.ToInt32(lStr[7]) - 48;

      if (lSum % 10 != 0)
      {
        ErrorText = "Hiba: az ellenőrző összeg hibás!";
        return false;
      }

      // The ninth digit (index 8) must be 1, 2 or 3; the last two digits are not checked.
      char cType = lStr[8];

      if (cType != '1' && cType != '2' && cType != '3')
      {
        ErrorText = "Hiba: az adószám 9. számjegye 1, 2 vagy 3 lehet csak!";
        return false;
      }

      return true;
    }
    private bool ValidateFilePath()
    {
      // Path.GetFullPath throws on a badly formed path; only the format is tested, not whether the
      // file exists.
      try { Path.GetFullPath(Text); }
      catch
      {
        ErrorText = "Hibás fájl útvonal formátum!";
        return false;
      }
      
      ErrorText = "";
      return true;
    }
    private bool ValidateVersion()
    {
      Version lVersion = new Version();
      // Reads Text, which is empty while the hint shows; Version.TryParse returns false only when
      // parsing throws.
      bool lReturn = Version.TryParse(Text, out lVersion);
      if (lReturn) ErrorText = "";
      else ErrorText = "Hibás verzió formátum!";
      return lReturn;
    }
    #endregion
    #endregion

    #region Private methods called by event handlers
    /// <summary>
    /// Oda történő belépéskor eltünteti a szöveget, és scrollozva áll át a text módba, majd átállítja a színt
    /// </summary>
    private void box_Enter(object sender, EventArgs e)
    {
      // Entering the box clears the hint, so the user types into an empty box in the normal
      // colour.
      if (hintShowing)
      {
        hintShowing = false;
        UpdateHint("");
      }
    }
    /// <summary>
    /// Ha üres akkor visszatesz oda egy hintet, és átállítja a szöveg színét
    /// </summary>
    private void box_Leave(object sender, EventArgs e)
    {
      // Leaving a blank box brings the hint back.
      if (String.IsNullOrWhiteSpace(box.Text))
      {
        hintShowing = true;
        UpdateHint("");
      }
    }
    private void box_TextChanged(object sender, EventArgs e)
    {
      // Skipped while validating, so changes made during a validation pass neither re-validate nor
      // raise TextChanged.
      if (validating) return;
      if (validateOnTextChange) OnValidating(new System.ComponentModel.CancelEventArgs());

      // Raises the control's own TextChanged, which hides the inherited Control event; it also
      // fires when UpdateHint swaps the hint and the text.
      if (TextChanged != null) TextChanged(this, EventArgs.Empty);
    }
    private void BoxBase_ForeColorChanged(object sender, EventArgs e)
    {
      // Keeps the caption, box and labels in the control's fore colour; the box is repainted
      // through UpdateHint so a showing hint keeps HintColor.
      foreColor = ForeColor;
      captionLabel.ForeColor = foreColor;
      UpdateHint(Text);
      descriptionLabel.ForeColor = foreColor;
      errorLabel.ForeColor = foreColor;
    }
    #endregion

    #region Custom events
    public event EventHandler Browse;
    new public event EventHandler TextChanged;
    #endregion

    private void browseButton_Click(object sender, EventArgs e)
    {
      // The button only raises Browse; the control opens no dialog itself.
      if (Browse != null) Browse(this, EventArgs.Empty);
    }
    private void BoxBase_Load(object sender, EventArgs e)
    {
      // Validates once on load so Valid and ErrorText reflect the initial content.
      OnValidating(new System.ComponentModel.CancelEventArgs());
    }
    #endregion

    #region Ide kell bercuccolni az egészet...
    /// <summary>
    /// Creates the five child controls; OnLayout replaces the positions and sizes set here.
    /// </summary>
    private void InitializeComponent()
    {
      this.captionLabel = new Label();
      this.box = new ControlType();
      this.browseButton = new Button();
      this.descriptionLabel = new Label();
      this.errorLabel = new Label();
      this.SuspendLayout();
      // 
      // captionLabel
      // 
      this.captionLabel.Location = new Point(3, 7);
      this.captionLabel.Name = "captionLabel";
      this.captionLabel.Size = new System.Drawing.Size(68, 13);
      this.captionLabel.TabIndex = 0;
      this.captionLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.captionLabel.Visible = true;
      // 
      // box
      // 
      this.box.Location = new System.Drawing.Point(77, 4);
      this.box.Name = "textBox1";
      this.box.Size = new System.Drawing.Size(100, 20);
      this.box.TabIndex = 1;
      // 
      // browseButton
      // 
      this.browseButton.Location = new Point(183, 0);
      this.browseButton.Name = "browseButton";
      this.browseButton.Size = new Size(27, 27);
      this.browseButton.TabIndex = 2;
      this.browseButton.Text = "...";
      this.browseButton.UseVisualStyleBackColor = true;
      this.browseButton.Visible = false;
      // 
      // descriptionLabel
      // 
      this.descriptionLabel.AutoSize = true;
      this.descriptionLabel.Location = new Point(216, 7);
      this.descriptionLabel.Name = "descriptionLabel";
      this.descriptionLabel.Size = new Size(0, 13);
      this.descriptionLabel.TabIndex = 3;
      this.descriptionLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.descriptionLabel.Visible = false;
      // 
      // errorLabel
      // 
      this.errorLabel.AutoSize = true;
      this.errorLabel.ForeColor = Color.Red;
      this.errorLabel.Location = new Point(306, 7);
      this.errorLabel.Name = "errorLabel";
      this.errorLabel.Size = new Size(0, 13);
      this.errorLabel.TabIndex = 4;
      this.errorLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.errorLabel.Visible = false;
      // 
      // TextBox
      // 

      this.Controls.Add(this.errorLabel);
      this.Controls.Add(this.descriptionLabel);
      this.Controls.Add(this.browseButton);
      this.Controls.Add(this.box);
      this.Controls.Add(this.captionLabel);
      this.Name = "TextBox";
      this.Size = new System.Drawing.Size(485, 27);
      this.Load += new EventHandler(BoxBase_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
  #region Inherited classes
  /// <summary>
  /// A labelled text field whose inner control is a Forms TextBox.
  /// </summary>
  public class TextBox : BoxBase<System.Windows.Forms.TextBox>
  {
    #region Properties
    private System.Windows.Forms.TextBox textBox;
    [DefaultValue(false)]
    public bool Multiline
    {
      get { return textBox.Multiline; }
      set { textBox.Multiline = value; }
    }
    #endregion
    #region Fields
    #endregion
    #region Abstracts
    #endregion
    #region Event handlers

    #region Constructor
    public TextBox() 
      : base()
    {
      // The base constructor creates box, so it is already available here.
      textBox = box;
      textBox.TextChanged += new EventHandler(textBox_TextChanged);
    }
    #endregion

    #region Overrided
    #endregion
             
    #region Private methods
    #endregion

    #region Private methods called by event handlers
    #endregion

    #region Custom events
    /// <summary>
    /// Also hides the BoxBase TextChanged: code holding a TextBox reference binds to this event,
    /// which is raised with the inner text box as sender, while code holding a BoxBase reference
    /// binds to the base one.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    new public event EventHandler TextChanged;
    #endregion

    private void textBox_TextChanged(object sender, EventArgs e)
    {
      if (TextChanged != null) TextChanged(sender, e);
    }
    protected override bool IsEmpty()
    {
      // Whitespace-only text counts as empty for Required, and so does a showing hint.
      return String.IsNullOrWhiteSpace(Text);
    }
    #endregion

    #region Ide kell bercuccolni az egészet...
    #endregion
  }
  /// <summary>
  /// A labelled drop-down whose inner control is a Forms ComboBox; the properties below pass
  /// straight through to it.
  /// </summary>
  public class ComboBox : BoxBase<System.Windows.Forms.ComboBox>
  {
    #region Properties
    System.Windows.Forms.ComboBox comboBox;
    public ComboBoxStyle DropDownStyle { get { return comboBox.DropDownStyle; } set { comboBox.DropDownStyle = value; } }
    [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public System.Windows.Forms.ComboBox.ObjectCollection Items { get { return comboBox.Items; } }
    public int SelectedIndex { get { return comboBox.SelectedIndex; } set { comboBox.SelectedIndex = value; } }
    public object SelectedItem{ get{ return comboBox.SelectedItem; } set { comboBox.SelectedItem = value; } }
    public string DisplayMember{ get{ return comboBox.DisplayMember; } set { comboBox.DisplayMember = value; } }
    public string ValueMember{ get{ return comboBox.ValueMember; } set{ comboBox.ValueMember = value; } }
    #endregion
    #region Fields
    #endregion
    #region Abstracts
    #endregion
    #region Event handlers
    #region Constructor
    public ComboBox()
      : base()
    {
      comboBox = box;
      comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
    }
    #endregion
    #region Overrided
    #endregion
             
    #region Private methods
    #endregion
    #region Private methods called by event handlers
    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Every selection change runs validation before SelectedIndexChanged is raised to outside
      // handlers.
      OnValidating(new System.ComponentModel.CancelEventArgs());
      if (this.SelectedIndexChanged != null) SelectedIndexChanged(this, e);
    }
    #endregion
    #region Custom events
    public event EventHandler SelectedIndexChanged;
    #endregion
    #endregion
    #region Ide kell bercuccolni az egészet...
    protected override bool IsEmpty()
    {
      // Required fails only while the first item is selected; index -1, meaning no selection, is
      // not treated as empty.
      return comboBox.SelectedIndex == 0;
    }
    #endregion
  }
  #endregion
}
