/*
 * An owner-drawn combo box that paints each entry as an ImageList image followed by its text.
 * OnDrawItem reads the text and image index from ComboBoxItem entries and falls back to plain text
 * for anything else.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalbeMex.Controls
{
  public class ImageComboBox : System.Windows.Forms.ComboBox
  {
    private ImageList imageList;
    public ImageList ImageList { get { return imageList; } set { imageList = value; } }

    public ImageComboBox()
    {
      this.DrawMode = DrawMode.OwnerDrawFixed;
    }

    protected override void OnDrawItem(DrawItemEventArgs ea)
    {
      ea.DrawBackground();
      ea.DrawFocusRectangle();
      ComboBoxItem lItem;
      // Without an ImageList the entries are drawn as text only.
      Size lImageSize = imageList == null ? Size.Empty : imageList.ImageSize;
      Rectangle lBounds = ea.Bounds;
      try
      { 
        // An entry that is not a ComboBoxItem, or an index of -1, throws here and falls to the
        // catch below.
        lItem= (ComboBoxItem)Items[ea.Index];

        if ( lItem.ImageIndex != -1 && imageList != null )
        {
          imageList.Draw( ea.Graphics, lBounds.Left, lBounds.Top, lItem.ImageIndex);
          // The text starts right after the image, offset by the width in the list's ImageSize.
          ea.Graphics.DrawString( lItem.Text, ea.Font, new SolidBrush( ea.ForeColor ), lBounds.Left + lImageSize.Width, lBounds.Top );
        }
        else
          ea.Graphics.DrawString( lItem.Text, ea.Font, new SolidBrush( ea.ForeColor ), lBounds.Left, lBounds.Top );
      }
      catch
      {
        if ( ea.Index != -1 )
          ea.Graphics.DrawString( Items[ea.Index].ToString(), ea.Font, new SolidBrush( ea.ForeColor ), lBounds.Left, lBounds.Top );
        else
          ea.Graphics.DrawString( this.Text, ea.Font, new SolidBrush( ea.ForeColor ), lBounds.Left, lBounds.Top );
      }
      base.OnDrawItem(ea);
    }
  }
}
