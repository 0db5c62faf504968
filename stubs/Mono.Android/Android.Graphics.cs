// Stand-in for Android: the Android.Graphics part (Canvas, Paint, Path, Color), drawing on a
// System.Drawing Bitmap (Mono's System.Drawing over libgdiplus).
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using SD = System.Drawing;

namespace Android.Graphics
{
	public class Canvas
	{
		private readonly SD.Bitmap bitmap;

		internal Canvas(SD.Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
		{
			using (SD.Graphics g = Begin(paint))
			using (SD.Pen pen = paint.NewPen())
				g.DrawLine(pen, startX, startY, stopX, stopY);
		}

		public void DrawPath(Path path, Paint paint)
		{
			using (SD.Graphics g = Begin(paint))
			{
				if (paint.style == Paint.Style.Stroke)
				{
					using (SD.Pen pen = paint.NewPen())
						g.DrawPath(pen, path.path);
				}
				else
				{
					// Android's default style fills.
					using (SD.Brush brush = new SD.SolidBrush(paint.Color.value))
						g.FillPath(brush, path.path);
				}
			}
		}

		// (x, y) is the left end of the text's baseline, as on Android.
		public void DrawText(string text, float x, float y, Paint paint)
		{
			using (SD.Graphics g = Begin(paint))
			using (SD.Font font = paint.NewFont())
			using (SD.Brush brush = new SD.SolidBrush(paint.Color.value))
			{
				SD.FontFamily family = font.FontFamily;
				float ascent = font.Size * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
				g.DrawString(text, font, brush, x, y - ascent, SD.StringFormat.GenericTypographic);
			}
		}

		// A Graphics per call, disposed at once, so the drawing is in the bitmap when it is saved.
		private SD.Graphics Begin(Paint paint)
		{
			SD.Graphics g = SD.Graphics.FromImage(bitmap);
			g.SmoothingMode = paint.AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
			g.TextRenderingHint = paint.AntiAlias ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixel;
			return g;
		}
	}

	public class Paint
	{
		public class Style
		{
			public static Style Stroke { get; } = new Style();

			private Style()
			{
			}
		}

		// null is Android's default, Fill.
		internal Style style;

		public Color Color { get; set; } = Color.Rgb(0, 0, 0);

		// 0, Android's default, is a one pixel line.
		public float StrokeWidth { get; set; }

		// In pixels, as on Android.
		public float TextSize { get; set; } = 12;

		public bool AntiAlias { get; set; }

		public void SetStyle(Style style)
		{
			this.style = style;
		}

		public float MeasureText(string text)
		{
			using (SD.Bitmap bmp = new SD.Bitmap(1, 1))
			using (SD.Graphics g = SD.Graphics.FromImage(bmp))
			using (SD.Font font = NewFont())
				return g.MeasureString(text, font, SD.PointF.Empty, SD.StringFormat.GenericTypographic).Width;
		}

		internal SD.Pen NewPen()
		{
			return new SD.Pen(Color.value, StrokeWidth);
		}

		internal SD.Font NewFont()
		{
			return new SD.Font(SD.FontFamily.GenericSansSerif, TextSize, SD.GraphicsUnit.Pixel);
		}
	}

	public class Path
	{
		internal readonly GraphicsPath path = new GraphicsPath();
		private SD.PointF last;

		public void MoveTo(float x, float y)
		{
			path.StartFigure();
			last = new SD.PointF(x, y);
		}

		public void LineTo(float x, float y)
		{
			SD.PointF next = new SD.PointF(x, y);
			path.AddLine(last, next);
			last = next;
		}
	}

	public struct Color
	{
		internal readonly SD.Color value;

		private Color(SD.Color value)
		{
			this.value = value;
		}

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(SD.Color.FromArgb(red, green, blue));
		}
	}
}
