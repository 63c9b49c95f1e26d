namespace RalreRio
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// 控件绘制扩展
    /// </summary>
    public static class ControlPaintEx
    {
        /// <summary>
        /// 玻璃光泽：rect内的椭圆，中心为透明度alphaCenter的白色，向边缘渐变为透明度alphaSurround的白色
        /// </summary>
        public static void DrawGlass(Graphics g, RectangleF rect, int alphaCenter, int alphaSurround)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(rect);
                using (PathGradientBrush brush = new PathGradientBrush(path))
                {
                    brush.CenterColor = Color.FromArgb(alphaCenter, Color.White);
                    brush.SurroundColors = new Color[] { Color.FromArgb(alphaSurround, Color.White) };
                    g.FillPath(brush, path);
                }
            }
        }
    }
}
