namespace RalreRio
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Use in a using block. The previous interpolation mode is restored when it is disposed.
    /// </summary>
    public class InterpolationModeGraphics : IDisposable
    {
        private InterpolationMode _oldMode;
        private Graphics _graphics;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InterpolationModeGraphics(Graphics graphics) : this(graphics, InterpolationMode.HighQualityBicubic)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InterpolationModeGraphics(Graphics graphics, InterpolationMode newMode)
        {
            this._graphics = graphics;
            this._oldMode = graphics.InterpolationMode;
            graphics.InterpolationMode = newMode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Repeated Dispose calls restore the same saved mode again.
            this._graphics.InterpolationMode = this._oldMode;
        }
    }
}
