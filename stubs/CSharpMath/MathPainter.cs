// Stand-in for CSharpMath.SkiaSharp (not served here): a MathPainter that draws the LaTeX source as
// one line of text into a picture with SkiaSharp, which is served; no formula layout.
using System.IO;
using SkiaSharp;

namespace CSharpMath.SkiaSharp
{
    public class MathPainter
    {
        public string LaTeX { get; set; } = string.Empty;

        public float FontSize { get; set; } = 40f;

        /// <summary>
        /// The picture of the formula, width wide, in format; null when there is nothing to draw.
        /// </summary>
        public Stream DrawAsStream(float width, SKEncodedImageFormat format, int quality = 100)
        {
            if (string.IsNullOrEmpty(LaTeX)) return null;
            using (var paint = new SKPaint { TextSize = FontSize, IsAntialias = true, Color = SKColors.Black })
            using (var bitmap = new SKBitmap((int)width, (int)(FontSize * 1.5f)))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.DrawText(LaTeX, 0, FontSize, paint);
                var stream = new MemoryStream();
                bitmap.Encode(stream, format, quality);
                stream.Position = 0;
                return stream;
            }
        }
    }
}
