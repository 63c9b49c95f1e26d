using System.Drawing;
using System.Windows.Forms;

namespace MyControl
{
    [System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
    public class MyTextBoxWater : TextBox
    {
        private string _emptyTextTip;
        private Color _emptyTextTipColor;

        public MyTextBoxWater()
        {
            //初始化属性
            this._emptyTextTipColor = Color.DarkGray;
        }

        /// <summary> 
        /// 获取或设置文本框为空时的提示信息。 
        /// </summary> 
        [System.ComponentModel.DefaultValue("")]
        public string EmptyTextTip
        {
            get
            {

                return _emptyTextTip;
            }
            set
            {
                _emptyTextTip = value;
                // Repaint so a changed hint shows at once.
                this.Invalidate();
            }
        }


        /// <summary> 
        /// 获取或设置当文本框为空且失去焦点时提示颜色。 
        /// </summary> 
        [System.ComponentModel.DefaultValue(typeof(Color), "DarkGray")]
        public Color EmptyTextTipColor
        {
            get
            {
                return _emptyTextTipColor;
            }
            set
            {
                _emptyTextTipColor = value;
                this.Invalidate();
            }
        }

        //处理窗口消息时会调用此方法 
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // 0xf is WM_PAINT; the hint is drawn after the base paint so it lies on top of the
            // control's own drawing.
            if (m.Msg == 0xf)
            {
                OnWmPaint(ref m);
            }
        }

        //绘制提示文字 
        private void OnWmPaint(ref Message m)
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                // The hint shows only while there is no text and no focus, so it disappears as
                // soon as the user clicks in.
                if (this.Text.Length == 0 && !string.IsNullOrEmpty(_emptyTextTip) && !this.Focused)
                {
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                    // Right-to-left layout aligns and orders the hint from the right edge.
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    }
                    TextRenderer.DrawText(g, this._emptyTextTip, this.Font, this.ClientRectangle, this._emptyTextTipColor, flags);
                }
            }
        }

    }
}
