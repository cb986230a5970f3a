/*
 * Two custom-drawn Windows Forms controls. UnderlineLabel lets the base Label paint its text, then
 * draws a line under the measured text while Checked is true or the mouse is over it. Mouse enter
 * and leave and every property setter call Invalidate, so the next paint shows the change. Its
 * preferred size grows to leave room for that line. VerticalSeparator draws one vertical line,
 * centred across its width and running its full height, on a transparent background.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ListViewCALRALIXControl
{
    public class UnderlineLabel : Label
    {
        private Color _lineColor = Color.Blue;
        private int _lineThickness = 3;
        private int _gap = 2; // 文字との垂直ギャップ（上下の余白）
        /// <summary>
        /// This has no setter, so a hovered unchecked label always uses light gray, while a checked
        /// label keeps LineColor even when hovered.
        /// </summary>
        private Color _hoverLineColor = Color.LightGray;
        private bool _checked = false;
        private bool _isMouseOver = false;

        [System.ComponentModel.Category("表示")]
        [System.ComponentModel.Description("文字の下に表示するラインの色を設定します。")]
        public Color LineColor
        {
            get => _lineColor;
            set { _lineColor = value; this.Invalidate(); }
        }

        [System.ComponentModel.Category("表示")]
        [System.ComponentModel.Description("文字の下に表示するラインの太さを設定します。")]
        public int LineThickness
        {
            get => _lineThickness;
            set { _lineThickness = value; this.Invalidate(); }
        }

        [System.ComponentModel.Category("動作")]
        [System.ComponentModel.Description("Trueの場合にアンダーラインを常時表示します。Falseの場合は非表示（ホバー時を除く）になります。")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Checked
        {
            get => _checked;
            set
            {
                // Skips Invalidate when the value is unchanged, so repeated assignments cause no
                // extra repaint.
                if (_checked != value)
                {
                    _checked = value;
                    this.Invalidate();
                }
            }
        }

        public UnderlineLabel()
        {
            this.DoubleBuffered = true;
            this.MouseEnter += (s, e) => { _isMouseOver = true; this.Invalidate(); };
            this.MouseLeave += (s, e) => { _isMouseOver = false; this.Invalidate(); };
        }
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size baseSize = base.GetPreferredSize(proposedSize);

            // The same gap plus thickness is reserved below the text in OnPaint. Example: with the
            // defaults 2 and 3, text needing 15 px of height asks for 20 px.
            int extraHeight = _gap + _lineThickness;
            return new Size(baseSize.Width, baseSize.Height + extraHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // アンダーライン表示条件を判定
            if (!(Checked || _isMouseOver))
                return;

            // Reached only when Checked is true or the pointer is over the control, because the
            // check above returns early otherwise.
            Color targetColor = _checked ? _lineColor : _hoverLineColor;

            // テキストサイズと開始位置を計算
            var textSize = TextRenderer.MeasureText(e.Graphics, this.Text, this.Font, this.Size, TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);

            // TextAlignに基づいてテキストの位置を計算
            int x = 0;
            // Each of the nine ContentAlignment values matches exactly one branch below for x and
            // one for y.
            int y = 0;

            // 左右のアライメントに基づいて座標を調整
            int marginLeft = 2;
            // The line spans only the measured single-line text width, so its start follows the
            // horizontal alignment; left and right alignment keep a 2 px inset.
            if (this.TextAlign == ContentAlignment.TopLeft || this.TextAlign == ContentAlignment.MiddleLeft || this.TextAlign == ContentAlignment.BottomLeft)
            {
                x = marginLeft; // 左端
            }
            else if (this.TextAlign == ContentAlignment.TopCenter || this.TextAlign == ContentAlignment.MiddleCenter || this.TextAlign == ContentAlignment.BottomCenter)
            {
                // Example: a width of 100 and a text width of 40 give x = 30.
                x = (this.Width - textSize.Width) / 2;
            }
            else if (this.TextAlign == ContentAlignment.TopRight || this.TextAlign == ContentAlignment.MiddleRight || this.TextAlign == ContentAlignment.BottomRight)
            {
                x = this.Width - textSize.Width - marginLeft; // 右端
            }

            // 上下のアライメントに基づいてy座標を計算
            if (this.TextAlign == ContentAlignment.TopLeft || this.TextAlign == ContentAlignment.TopCenter || this.TextAlign == ContentAlignment.TopRight)
            {
                y = 0; // 上部
            }
            else if (this.TextAlign == ContentAlignment.MiddleLeft || this.TextAlign == ContentAlignment.MiddleCenter || this.TextAlign == ContentAlignment.MiddleRight)
            {
                // Centres the text, gap and line as one block rather than the text alone. Example:
                // height 30, text height 15, gap 2 and thickness 3 give y = (30 - 15 - 2 - 3) / 2
                // = 5.
                y = (this.Height - textSize.Height - _gap - _lineThickness) / 2; // 垂直方向中央
            }
            else if (this.TextAlign == ContentAlignment.BottomLeft || this.TextAlign == ContentAlignment.BottomCenter || this.TextAlign == ContentAlignment.BottomRight)
            {
                y = this.Height - textSize.Height - _gap - _lineThickness; // 下部
            }

            // 線のいちを計算
            int startY = y + textSize.Height + _gap;
            // The pen stroke is centred on lineY, so adding half the thickness keeps its top edge
            // near startY. Continuing the example: startY = 5 + 15 + 2 = 22, and lineY = 22 + 3 /
            // 2 = 23 in integer division.
            int lineY = startY + _lineThickness / 2;

            // 線を描画
            using (Pen pen = new Pen(targetColor, _lineThickness))
            {
                e.Graphics.DrawLine(pen, x, lineY, (x + textSize.Width)+1, lineY);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.Invalidate(); // テキストが変更されたときに再描画
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate(); // リサイズ時に再描画
        }


    }


    public class VerticalSeparator : Control
    {
        private Color _lineColor = Color.DarkGray;
        private int _lineThickness = 1;

        [System.ComponentModel.Category("表示")]
        [System.ComponentModel.Description("セパレーターの線の色を設定します。")]
        public Color LineColor
        {
            get => _lineColor;
            set
            {
                _lineColor = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Category("表示")]
        [System.ComponentModel.Description("セパレーターの線の太さ（ピクセル）を設定します。")]
        public int LineThickness
        {
            get => _lineThickness;
            set
            {
                _lineThickness = value;
                Invalidate();
            }
        }

        public VerticalSeparator()
        {
            // This style must be on before BackColor is set to Transparent below, because Windows
            // Forms rejects a transparent back colour otherwise.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.Opaque, false);
            this.DoubleBuffered = true;
            this.BackColor = Color.Transparent;

            // 必要に応じてサイズ初期化
            this.Size = new Size(10, 100);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Example: the default width 10 and thickness 1 give x = (10 - 1) / 2 = 4.
            int x = (Width - _lineThickness) / 2;
            int yStart = 0;
            int yEnd = Height;
            using (Pen pen = new Pen(_lineColor, _lineThickness))
            {
                e.Graphics.DrawLine(pen, x, yStart, x, yEnd);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Both the centre x and the line length come from the current size, so every resize
            // needs a repaint.
            Invalidate();
        }
    }

}
