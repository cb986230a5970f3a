/*
 * Paints an UnderlineLabel and a VerticalSeparator, hosted in a shown form, to bitmaps and checks
 * their pixels. The label's preferred height must be a plain Label's plus 5, and its red line may
 * appear only after Checked is set. The separator's blue line must cover x 4 but not x 6 at y 10.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ListViewCALRALIXControl;
using Xunit;

public class LabelLineTests
{
    /// <summary>
    /// Renders the control's full size into a new bitmap that the caller owns. The control needs a
    /// nonzero size, since Bitmap rejects a zero width or height.
    /// </summary>
    static Bitmap Paint(Control control)
    {
        var bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
        return bitmap;
    }

    /// <summary>
    /// Walks every pixel and stops at the first match. Colours are compared as ARGB values because
    /// Color equality also compares the colour's name.
    /// </summary>
    static bool Has(Bitmap bitmap, Color color) =>
        Enumerable.Range(0, bitmap.Width).Any(x => Enumerable.Range(0, bitmap.Height).Any(y => bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()));

    [Fact]
    public void UnderlineShowsWhileCheckedAndTheSeparatorIsACentredLine()
    {
        using (var form = new Form())
        {
            var label = new UnderlineLabel() { Text = "出力対象のみ", AutoSize = true, LineColor = Color.Red };
            var separator = new VerticalSeparator() { LineColor = Color.Blue, Height = 20 };
            form.Controls.Add(label);
            form.Controls.Add(separator);
            form.Show();

            // A plain Label with the same text and font gives the baseline, so the check holds for
            // whatever font the form supplies.
            var plain = new Label() { Text = label.Text, Font = label.Font };
            Assert.Equal(plain.GetPreferredSize(Size.Empty).Height + 5, label.GetPreferredSize(Size.Empty).Height);
            Assert.False(Has(Paint(label), Color.Red));
            label.Checked = true;
            Assert.True(Has(Paint(label), Color.Red));

            var line = Paint(separator);
            Assert.Equal(Color.Blue.ToArgb(), line.GetPixel(4, 10).ToArgb());
            Assert.NotEqual(Color.Blue.ToArgb(), line.GetPixel(6, 10).ToArgb());
        }
    }
}
