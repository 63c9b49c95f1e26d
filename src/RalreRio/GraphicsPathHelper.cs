namespace RalreRio
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// 按RoundStyle生成圆角矩形路径
    /// </summary>
    public static class GraphicsPathHelper
    {
        /// <summary>
        /// radius为圆角弧线所在正方形的边长；correction为true时宽高各减1，使画笔描出的边框留在rect内。
        /// </summary>
        public static GraphicsPath CreatePath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            GraphicsPath path = new GraphicsPath();
            if (correction)
            {
                rect.Width--;
                rect.Height--;
            }
            bool topLeft = style == RoundStyle.All || style == RoundStyle.Left || style == RoundStyle.Top;
            bool topRight = style == RoundStyle.All || style == RoundStyle.Right || style == RoundStyle.Top;
            bool bottomRight = style == RoundStyle.All || style == RoundStyle.Right || style == RoundStyle.Bottom || style == RoundStyle.BottomRight;
            bool bottomLeft = style == RoundStyle.All || style == RoundStyle.Left || style == RoundStyle.Bottom || style == RoundStyle.BottomLeft;
            //左上、右上、右下、左下，不圆的角只加一个点
            if (topLeft)
                path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            else
                path.AddLine(rect.X, rect.Y, rect.X, rect.Y);
            if (topRight)
                path.AddArc(rect.Right - radius, rect.Y, radius, radius, 270, 90);
            else
                path.AddLine(rect.Right, rect.Y, rect.Right, rect.Y);
            if (bottomRight)
                path.AddArc(rect.Right - radius, rect.Bottom - radius, radius, radius, 0, 90);
            else
                path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);
            if (bottomLeft)
                path.AddArc(rect.X, rect.Bottom - radius, radius, radius, 90, 90);
            else
                path.AddLine(rect.X, rect.Bottom, rect.X, rect.Bottom);
            path.CloseFigure();
            return path;
        }
    }
}
