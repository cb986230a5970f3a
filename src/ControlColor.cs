/*
 * Colour choice for the context menu. ControlColor is a small palette of background colours that
 * the grid hosts inside its context menu: a click on a swatch sets SelectedColor and raises
 * SelectedChanged. ColorSelect is the "その他の色" dialog, Windows Forms' own ColorDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// 色パレット
    /// </summary>
    public class ControlColor : Control
    {
        private static readonly Color[] palette =
        {
            Color.FromArgb(255, 255, 255, 255),
            Color.FromArgb(255, 255, 204, 204),
            Color.FromArgb(255, 255, 229, 204),
            Color.FromArgb(255, 255, 255, 204),
            Color.FromArgb(255, 221, 255, 238),
            Color.FromArgb(255, 204, 255, 204),
            Color.FromArgb(255, 204, 255, 255),
            Color.FromArgb(255, 204, 229, 255),
            Color.FromArgb(255, 229, 204, 255),
            Color.FromArgb(255, 224, 224, 224),
        };
        private const int SWATCH = 18;
        private const int GAP = 3;

        /// <summary>
        /// 選択された色
        /// </summary>
        public Color SelectedColor = Color.White;

        /// <summary>
        /// 色の選択
        /// </summary>
        public event EventHandler SelectedChanged;

        public ControlColor()
        {
            this.DoubleBuffered = true;
            this.Size = new Size(palette.Length * (SWATCH + GAP) + GAP, SWATCH + GAP * 2);
        }

        private Rectangle SwatchRect(int i)
        {
            return new Rectangle(GAP + i * (SWATCH + GAP), GAP, SWATCH, SWATCH);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < palette.Length; i++)
            {
                Rectangle r = SwatchRect(i);
                using (var brush = new SolidBrush(palette[i]))
                {
                    e.Graphics.FillRectangle(brush, r);
                }
                e.Graphics.DrawRectangle(Pens.Gray, r);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < palette.Length; i++)
            {
                if (SwatchRect(i).Contains(e.Location))
                {
                    SelectedColor = palette[i];
                    SelectedChanged?.Invoke(this, EventArgs.Empty);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// その他の色
    /// </summary>
    public class ColorSelect : ColorDialog
    {
    }
}
