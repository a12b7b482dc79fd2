/*
 * Holds the text and image index for an ImageComboBox entry; ToString returns the text, so
 * ordinary drawing shows it.
 */
namespace GalbeMex.Controls
{
  public class ComboBoxItem
  {
    private string text;
    private int imageIndex;

    public string Text { get { return text; } set { text = value; } }
    public int ImageIndex { get { return imageIndex; } set { imageIndex = value; } }
    public ComboBoxItem() : this("") { }
    /// <summary>
    /// An index of -1 draws the item as text only.
    /// </summary>
    public ComboBoxItem(string argText) : this (argText, -1) { }
    public ComboBoxItem(string argText, int argImageIndex)
    {
      this.text = argText;
      this.imageIndex = argImageIndex;
    }

    public override string ToString()
    {
      return text;
    }
  }
}
