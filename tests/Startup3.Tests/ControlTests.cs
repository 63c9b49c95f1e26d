using System.Drawing;
using System.Drawing.Drawing2D;
using ControlRendering;
using MyControl;
using RalreRio;
using Xunit;

namespace Startup3.Tests
{
    public class ControlTests
    {
        [Fact]
        public void NumberBoxMasksValidTextAndKeepsRealText()
        {
            using (MyTextBoxWaterNumber box = new MyTextBoxWaterNumber())
            {
                box.Text = "12345678901";
                Assert.Equal("123456****1", box.Text);
                Assert.Equal("12345678901", box.RealText);
                box.Text = "123456789";
                Assert.Equal("123456***", box.Text);
                box.Text = "12345";
                Assert.Equal("", box.Text);
                box.Text = "12a456789";
                Assert.Equal("", box.Text);
                Assert.Equal("", box.RealText);
            }
        }

        [Fact]
        public void NumberBoxClampsLengthsAndTakesValidateChar()
        {
            using (MyTextBoxWaterNumber box = new MyTextBoxWaterNumber())
            {
                box.TextMaxLength = 3;
                Assert.Equal(6, box.TextMaxLength);
                box.TextMinLength = 9;
                Assert.Equal(6, box.TextMinLength);
                box.TextMinLength = -1;
                Assert.Equal(0, box.TextMinLength);
                box.TextMaxLength = 11;
                box.ValidateChar = c => c >= 'a' && c <= 'z';
                box.Text = "abcdefghijk";
                Assert.Equal("abcdef****k", box.Text);
                box.Text = "12345678901";
                Assert.Equal("", box.Text);
            }
        }

        [Fact]
        public void GradientButtonPaintsInsideItsRectangle()
        {
            Rectangle rect = new Rectangle(10, 10, 60, 30);
            using (Bitmap square = Paint(rect, RoundStyle.None, false))
            using (Bitmap rounded = Paint(rect, RoundStyle.All, false))
            using (Bitmap glass = Paint(rect, RoundStyle.All, true))
            {
                Color white = Color.FromArgb(255, 255, 255, 255);
                Assert.NotEqual(white, square.GetPixel(40, 30));
                Assert.NotEqual(white, square.GetPixel(10, 10));
                Assert.Equal(white, square.GetPixel(9, 9));
                Assert.Equal(white, square.GetPixel(71, 25));
                //圆角处不画
                Assert.Equal(white, rounded.GetPixel(10, 10));
                Assert.NotEqual(white, rounded.GetPixel(40, 30));
                Assert.Equal(white, rounded.GetPixel(71, 25));
                //玻璃光泽使下半部更亮
                Assert.True(glass.GetPixel(40, 30).R > rounded.GetPixel(40, 30).R);
            }
        }

        private static Bitmap Paint(Rectangle rect, RoundStyle style, bool drawGlass)
        {
            Bitmap bitmap = new Bitmap(80, 80);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                ButtonPainter.DrawGradientButton(g, rect, Color.FromArgb(255, 0, 90, 160), Color.Navy, Color.LightBlue, style, true, drawGlass, LinearGradientMode.Vertical);
            }
            return bitmap;
        }
    }
}
