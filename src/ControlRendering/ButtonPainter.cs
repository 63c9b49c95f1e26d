using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using RalreRio;
using System.Management;

namespace ControlRendering
{
    /// <summary>
    /// Static painting helpers for custom controls; each call draws straight onto the given
    /// Graphics and disposes every brush, pen and path it creates.
    /// </summary>
    internal class ButtonPainter
    {
        [DllImport("gdi32.dll", EntryPoint = "SetPixel")]
        private static extern uint SetPixel(IntPtr hdc, int x, int y, int crColor);
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawGradientButton(Graphics graphics, Rectangle rect, Color baseColor, Color borderColor, Color innerBorderColor, RoundStyle style, bool drawBorder, bool drawGlass, LinearGradientMode mode)
		{
			// Uses a round width of 8.
			DrawGradientButtonRounded(graphics, rect, baseColor, borderColor, innerBorderColor, style, 8, drawBorder, drawGlass, mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawGradientButtonRounded(Graphics graphics, Rectangle rect, Color baseColor, Color borderColor, Color innerBorderColor, RoundStyle style, int roundWidth, bool drawBorder, bool drawGlass, LinearGradientMode mode)
		{
			// The base colour starts at 0.45 of the button's length.
			DrawGradientButtonCore(graphics, rect, baseColor, borderColor, innerBorderColor, style, roundWidth, 0.45f, drawBorder, drawGlass, mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawGradientButtonCore(Graphics graphics, Rectangle rect, Color baseColor, Color borderColor, Color innerBorderColor, RoundStyle style, int roundWidth, float basePosition, bool drawBorder, bool drawGlass, LinearGradientMode mode)
		{
			if (drawBorder)
			{
				checked
				{
					// A one-pixel pen draws the right and bottom edges at X+Width and Y+Height, so
					// shrinking by one keeps the border inside the caller's rectangle.
					rect.Width--;
					rect.Height--;
				}
			}
			// LinearGradientBrush throws on a rectangle with no width or height, so a zero-size
			// button, which the border option shrinks to -1, paints nothing at all.
			if (rect.Width > 0 && rect.Height > 0)
			{
				LinearGradientBrush linearGradientBrush = new LinearGradientBrush(rect, Color.Transparent, Color.Transparent, mode);
                try
				{
					// One colour per stop: lightest at the start, slightly lighter at
					// basePosition, the plain base colour just after it, and the lightest again at
					// the far end.
					Color[] colors = new Color[4];
					colors[0] = ButtonPainter.LightenColor(baseColor, 0, 35, 24, 9);
					colors[1] = ButtonPainter.LightenColor(baseColor, 0, 13, 8, 3);
					colors[2] = baseColor;
					colors[3] = ButtonPainter.LightenColor(baseColor, 0, 35, 24, 9);
					checked
					{
						ColorBlend colorBlend = new ColorBlend();
						// Stops sit at 0, basePosition, basePosition+0.05 and 1; with 0.45 that is
						// 0, 0.45, 0.5, 1. basePosition has to stay between 0 and 0.95 so the
						// stops keep rising from 0 to 1.
						float[] positions = new float[4];
						positions[1] = basePosition;
						positions[2] = basePosition + 0.05f;
						positions[3] = 1f;
						colorBlend.Positions = positions;
						colorBlend.Colors = colors;
						linearGradientBrush.InterpolationColors = colorBlend;
						// RoundStyle.None paints plain rectangles; every other style goes through
						// a rounded path.
						if (style != RoundStyle.None)
						{
							GraphicsPath graphicsPath = GraphicsPathHelper.CreatePath(rect, roundWidth, style, false);
	                        try
	                        {
							graphics.FillPath(linearGradientBrush, graphicsPath);
                            } finally
                            {
                                if (graphicsPath != null)
                                    graphicsPath.Dispose();
                            }
							// Base colours with alpha 80 or below get no white highlight.
							if (baseColor.A > 80)
							{
								Rectangle r = rect;
								if (mode == LinearGradientMode.Vertical)
								{
									// The highlight covers the first basePosition share of the
									// button, truncated: height 30 at 0.45 gives 13.
									r.Height = (int)(r.Height * basePosition);
								}
								else
								{
									r.Width = (int)(rect.Width * basePosition);
								}
								// Only the top corners are rounded here, whatever style the button
								// uses.
								GraphicsPath graphicsPath2 = GraphicsPathHelper.CreatePath(r, roundWidth, RoundStyle.Top, false);
                                try
                                {
									SolidBrush solidBrush = new SolidBrush(Color.FromArgb(128, 255, 255, 255));
                                    try
                                    {
									graphics.FillPath(solidBrush, graphicsPath2);
                                    }
                                    finally { if (solidBrush != null) solidBrush.Dispose(); }
                                } finally
                                {
                                    if (graphicsPath2 != null)
                                        graphicsPath2.Dispose();
                                }
							}
							if (drawGlass)
							{
								RectangleF glassRect = rect;
								if (mode == LinearGradientMode.Vertical)
								{
									glassRect.Y = rect.Y + rect.Height * basePosition;
									// The sheen starts at basePosition and is twice the remaining
									// height, so it reaches past the bottom: Y 0, height 30 and
									// 0.45 give Y 13.5 and height 33.
									glassRect.Height = (rect.Height - rect.Height * basePosition) * 2f;
								}
								else
								{
									glassRect.X = rect.X + rect.Width * basePosition;
									glassRect.Width = (rect.Width - rect.Width * basePosition) * 2f;
								}
								ControlPaintEx.DrawGlass(graphics, glassRect, 170, 0);
							}
							if (drawBorder)
							{
								graphicsPath = GraphicsPathHelper.CreatePath(rect, roundWidth, style, false);
                                try
                                {
									Pen pen = new Pen(borderColor);
                                    try
                                    {
									graphics.DrawPath(pen, graphicsPath);
                                    }
                                    finally { if (pen != null) pen.Dispose(); }
                                } finally
                                {
                                    if (graphicsPath != null)
                                        graphicsPath.Dispose();
                                }
								// The inner border goes one pixel inside the outer one.
								rect.Inflate(-1, -1);
								graphicsPath = GraphicsPathHelper.CreatePath(rect, roundWidth, style, false);
                                try
                                {
									Pen pen = new Pen(innerBorderColor);
                                    try
                                    {
									graphics.DrawPath(pen, graphicsPath);
                                    }
                                    finally { if (pen != null) pen.Dispose(); }
                                } finally
                                {
                                    if (graphicsPath != null)
                                        graphicsPath.Dispose();
                                }
							}
						}
						else
						{
							graphics.FillRectangle(linearGradientBrush, rect);
							if (baseColor.A > 80)
							{
								Rectangle r = rect;
								if (mode == LinearGradientMode.Vertical)
								{
									r.Height = (int)(r.Height * basePosition);
								}
								else
								{
									r.Width = (int)(rect.Width * basePosition);
								}
								SolidBrush solidBrush = new SolidBrush(Color.FromArgb(128, 255, 255, 255));
                                try
                                {
								graphics.FillRectangle(solidBrush, r);
                                }
                                finally { if (solidBrush != null) solidBrush.Dispose(); }
							}
							if (drawGlass)
							{
								RectangleF glassRect = rect;
								if (mode == LinearGradientMode.Vertical)
								{
									glassRect.Y = rect.Y + rect.Height * basePosition;
									glassRect.Height = (rect.Height - rect.Height * basePosition) * 2f;
								}
								else
								{
									glassRect.X = rect.X + rect.Width * basePosition;
									glassRect.Width = (rect.Width - rect.Width * basePosition) * 2f;
								}
								ControlPaintEx.DrawGlass(graphics, glassRect, 200, 0);
							}
							if (drawBorder)
							{
								Pen pen = new Pen(borderColor);
                                try
                                {
								graphics.DrawRectangle(pen, rect);
                                }
                                finally { if (pen != null) pen.Dispose(); }
								rect.Inflate(-1, -1);
								pen = new Pen(innerBorderColor);
                                try
                                {
								graphics.DrawRectangle(pen, rect);
                                }
                                finally { if (pen != null) pen.Dispose(); }
							}
						}
					}
                }
				finally
				{
					// The brush is disposed even when drawing throws.
					if (linearGradientBrush != null)
					{
						linearGradientBrush.Dispose();
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawArrow(Graphics graphics, Rectangle rect, ArrowDirection direction, Brush brush)
		{
			// Integer division puts the centre on the left or upper pixel when the size is odd.
			Point center = new Point(checked(rect.Left + rect.Width / 2), checked(rect.Top + rect.Height / 2));
			Point[] points = null;
			switch (direction)
			{
			case ArrowDirection.Left:
				// Each arrow is a triangle eight pixels across and three deep around the centre.
				points = new Point[]
				{
					new Point(checked(center.X + 1), checked(center.Y - 4)),
					new Point(checked(center.X + 1), checked(center.Y + 4)),
					new Point(checked(center.X - 2), center.Y)
				};
				break;
			case ArrowDirection.Up:
				points = new Point[]
				{
					new Point(checked(center.X - 4), checked(center.Y + 1)),
					new Point(checked(center.X + 4), checked(center.Y + 1)),
					new Point(center.X, checked(center.Y - 2))
				};
				break;
			case ArrowDirection.Right:
				points = new Point[]
				{
					new Point(checked(center.X - 2), checked(center.Y - 4)),
					new Point(checked(center.X - 2), checked(center.Y + 4)),
					new Point(checked(center.X + 1), center.Y)
				};
				break;
			// Down and any other direction value draw the downward arrow.
			default:
				points = new Point[]
				{
					new Point(checked(center.X - 4), checked(center.Y - 1)),
					new Point(checked(center.X + 4), checked(center.Y - 1)),
					new Point(center.X, checked(center.Y + 2))
				};
				break;
			}
			graphics.FillPolygon(brush, points);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawImageWithOpacity(Graphics graphics, Image image, Rectangle rect, float opacity)
		{
			ImageAttributes imageAttributes = new ImageAttributes();
			try
			{
				ColorMap colorMap = new ColorMap();
				// Opaque pure green pixels become fully transparent, acting as a colour key.
				colorMap.OldColor = Color.FromArgb(255, 0, 255, 0);
				colorMap.NewColor = Color.FromArgb(0, 0, 0, 0);
				ColorMap[] colorMaps = new ColorMap[]
				{
					colorMap
				};
				imageAttributes.SetRemapTable(colorMaps, ColorAdjustType.Bitmap);
				float[][] matrixItems = new float[5][];
				matrixItems[0] = new float[]
				{
					1f,
					0f,
					0f,
					0f,
					0f
				};
				matrixItems[1] = new float[]
				{
					0f,
					1f,
					0f,
					0f,
					0f
				};
				matrixItems[2] = new float[]
				{
					0f,
					0f,
					1f,
					0f,
					0f
				};
				// The matrix is identity except for alpha, which is scaled by opacity: 0.5 halves
				// every pixel's alpha, 1 leaves it unchanged.
				matrixItems[3] = new float[]
				{
					0f,
					0f,
					0f,
					opacity,
					0f
				};
				matrixItems[4] = new float[]
				{
					0f,
					0f,
					0f,
					0f,
					1f
				};
				ColorMatrix newColorMatrix = new ColorMatrix(matrixItems);
				imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
				// The whole source image is stretched to fill rect.
				graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			finally
			{
				if (imageAttributes != null)
				{
					imageAttributes.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void FillWithPixels(Graphics graphics, Rectangle rect, Size spacing, Color pixelColor)
		{
			// SetPixel takes a COLORREF, so the colour's alpha is dropped.
			int colorRef = ColorTranslator.ToWin32(pixelColor);
			// No Graphics drawing may happen while the HDC is held; it has to be released before
			// the Graphics is used again.
			IntPtr hdc = graphics.GetHdc();
			checked
			{
				int x = rect.X;
				// Both loops include Right and Bottom, one pixel past the rectangle: X 0, width 10
				// and spacing 4 set columns 0, 4 and 8. Spacing must be positive or the loops
				// never end.
				while (x <= rect.Right)
				{
					int y = rect.Y;
					while (y <= rect.Bottom)
					{
						ButtonPainter.SetPixel(hdc, x, y, colorRef);
						y += spacing.Height;
					}
					x += spacing.Width;
				}
				graphics.ReleaseHdc(hdc);
			}
		}

		/// <summary>
		/// Adds each offset to its channel and clamps the result to 0..255; negative offsets
		/// darken. (200, 100, 150, 240) with offsets (0, 35, 24, 9) gives (200, 135, 174, 249).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color LightenColor(Color color, int a, int r, int g, int b)
		{
			int alpha = color.A;
			int red = color.R;
			int green = color.G;
			int blue = color.B;
			checked
			{
				if (a + alpha > 255)
				{
					a = 255;
				}
				else
				{
					a = Math.Max(0, a + alpha);
				}
				if (r + red > 255)
				{
					r = 255;
				}
				else
				{
					r = Math.Max(0, r + red);
				}
				if (g + green > 255)
				{
					g = 255;
				}
				else
				{
					g = Math.Max(0, g + green);
				}
				if (b + blue > 255)
				{
					b = 255;
				}
				else
				{
					b = Math.Max(0, b + blue);
				}
				return Color.FromArgb(a, r, g, b);
			}
		}
    }
}
