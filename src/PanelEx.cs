/*
 * Two controls of the grid itself. PanelEx is the surface the grid paints on, double-buffered so
 * that the full repaint after every change does not flicker. EditSp is the in-place editor; with
 * IsMoney set (the money column) it takes only digits, the minus sign and commas from the
 * keyboard.
 */
using System.Windows.Forms;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// 描画用パネル
    /// </summary>
    public class PanelEx : Panel
    {
        public PanelEx()
        {
            this.DoubleBuffered = true;
        }
    }

    /// <summary>
    /// セル編集用テキストボックス
    /// </summary>
    public class EditSp : TextBox
    {
        /// <summary>
        /// 金額欄か
        /// </summary>
        public bool IsMoney = false;

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // 金額欄では数字、マイナス、カンマのみ受け付ける
            if (IsMoney && !char.IsControl(e.KeyChar) && !(('0' <= e.KeyChar && e.KeyChar <= '9') || e.KeyChar == '-' || e.KeyChar == ','))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
    }
}
