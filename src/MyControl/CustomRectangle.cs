using System.Drawing;

namespace MyControl
{
    /// <summary>
    /// 绘制区域，X、Y即Left、Top
    /// </summary>
    public class CustomRectangle
    {
        private int _left;
        private int _top;
        private int _width;
        private int _height;

        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public int X
        {
            get { return _left; }
        }

        public int Y
        {
            get { return _top; }
        }

        public Rectangle ToRectangle()
        {
            return new Rectangle(_left, _top, _width, _height);
        }
    }
}
