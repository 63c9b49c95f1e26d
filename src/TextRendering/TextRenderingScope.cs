using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

using System.Runtime.CompilerServices;

using RalreRio;
using System.Management;

namespace TextRendering
{
	/// <summary>
	/// Sets a text rendering hint and restores the previous one on Dispose; wrap it in using so the
	/// hint comes back even if drawing throws.
	/// </summary>
	internal class TextRenderingScope : IDisposable
    {
        private Graphics graphics;
        private TextRenderingHint oldTextRenderingHint;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextRenderingScope(Graphics graphics)
            : this(graphics, TextRenderingHint.AntiAlias)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextRenderingScope(Graphics graphics, TextRenderingHint textRenderingHint)
        {
            this.graphics = graphics;
            // Saved before it is overwritten so Dispose can put it back.
            this.oldTextRenderingHint = graphics.TextRenderingHint;
            this.graphics.TextRenderingHint = textRenderingHint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.graphics.TextRenderingHint = this.oldTextRenderingHint;
        }
    }
}
