/*
 * Decodes image bytes and scales the picture to fit a target box while keeping its aspect ratio.
 * When the scaled picture does not fill the box, it is centred on a white canvas of exactly the
 * target size. The result is returned as PNG bytes.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Pellarex.EstroAF
{
    public static class BitmapImageHelper
    {
        public static byte[] FitToSize(byte[] imageData, int width, int height)
        {
            Bitmap img = new Bitmap(new MemoryStream(imageData));
            // ratio is the source height divided by its width. Despite their names, the local
            // Height ends up as the drawn width and Width as the drawn height, as the Bitmap and
            // Rectangle calls below show.
            double ratio = Convert.ToDouble(img.Height) / img.Width;
            int Height = Convert.ToInt32(Math.Pow(ratio, -1) * height);
            int Width = Convert.ToInt32(ratio * width);
            int advH = Height - width;
            int advW = Width - height;
            // Example: a 200x100 source fitted into 100x100 gives ratio 0.5, Height 200, Width 50,
            // advH 100 and advW -50. That takes this branch, which sets Height to 100 and Width to
            // 50.
            if (advH > advW)
            {
                Height = width;
                Width = Convert.ToInt32(ratio * Height);
            }
            else if ((advH != 0) && (advW != 0))
            {
                Width = height;
                Height = Convert.ToInt32(Math.Pow(ratio, -1) * Width);
            }

            var pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            // The 24bpp format has no alpha channel, so any area the picture does not cover is
            // opaque.
            Bitmap result = new Bitmap(Height, Width, pixelFormat);
            Graphics g = Graphics.FromImage(result);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            Rectangle resimRec = new Rectangle(0, 0, Height, Width);
            g.DrawImage(img, resimRec);
            // In the example, 50 differs from 100, so a 100x100 canvas is cleared to white and the
            // source is drawn at (0, 25) with size 100x50. The final draw uses the source image
            // again, and the first scaled bitmap is dropped.
            if (Height != width || Width != height)
            {
                Bitmap resultFinal = new Bitmap(width, height, pixelFormat);
                Graphics gFinal = Graphics.FromImage(resultFinal);
                gFinal.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
                gFinal.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                gFinal.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                gFinal.Clear(Color.White);
                int posizioneX = (width - Height) / 2;
                int posizioneY = (height - Width) / 2;
                Rectangle resimRecFinal = new Rectangle(posizioneX, posizioneY, Height, Width);
                gFinal.DrawImage((Image)img, resimRecFinal);
                result = resultFinal;
            }
            MemoryStream ms = new MemoryStream();
            result.Save(ms, ImageFormat.Png);
            ms.Flush();
            ms.Close();
            // MemoryStream.ToArray still returns the buffer after Close, so the PNG bytes are read
            // here after the stream is closed.
            byte[] data = ms.ToArray();
            ms.Dispose();
            return data;
        }

    }
}
