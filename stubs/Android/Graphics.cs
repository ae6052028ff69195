// Stand-in for Mono.Android's Android.Graphics: Color, Paint and its flags, and bitmaps. Nothing is
// drawn: a Bitmap is a plain object carrying the resource id it was decoded from and its size in
// pixels (the PNG's own size, scaled from its folder's density to the phone's, as Android does).
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    /// <summary>
    /// Only PNG drawables decode here, and scaling keeps no pixels, just a new size.
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(int argb)
        {
            A = (byte)(argb >> 24);
            R = (byte)(argb >> 16);
            G = (byte)(argb >> 8);
            B = (byte)argb;
        }

        public byte A { get; }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public static Color Black => new Color(0, 0, 0, 255);

        public static Color Transparent => new Color(0, 0, 0, 0);

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public bool Equals(Color other) => ToArgb() == other.ToArgb();

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => ToArgb();

        public static bool operator ==(Color left, Color right) => left.Equals(right);

        public static bool operator !=(Color left, Color right) => !left.Equals(right);

        public override string ToString() => $"#{ToArgb():X8}";
    }

    [Flags]
    public enum PaintFlags
    {
        /// <summary>
        /// This has only the underline flag, while Android's PaintFlags has many more.
        /// </summary>
        UnderlineText = 0x08,
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public bool UnderlineText { get; set; }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int resourceId, int width, int height)
        {
            ResourceId = resourceId;
            Width = width;
            Height = height;
        }

        /// <summary>The drawable resource the bitmap was decoded from.</summary>
        public int ResourceId { get; }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// The filter argument is ignored here, since no pixels are scaled.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (src == null)
                throw new ArgumentNullException(nameof(src));
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new ArgumentException("width and height must be > 0");
            return new Bitmap(src.ResourceId, dstWidth, dstHeight);
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes a drawable resource of the app; null when it is not an image.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            int width, height;
            string fileName;
            using (var stream = Runtime.AppPackage.Open(id, out _, out _, out fileName))
            {
                // Any image that is not a PNG gives null here, whereas Android's BitmapFactory
                // also decodes JPEG, WebP and other formats.
                if (!PngSize(stream, out width, out height))
                    return null;
            }
            var scale = (res ?? Resources.Phone).DisplayMetrics.Density / FolderDensity(fileName);
            if (scale <= 0)
                scale = 1;
            return new Bitmap(id, Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale)));
        }

        /// <summary>The density a resource folder's images are drawn for (no qualifier: mdpi); 0 for nodpi.</summary>
        internal static float FolderDensity(string fileName)
        {
            var folder = fileName.Split('/')[1];
            foreach (var qualifier in folder.Split('-'))
            {
                // tvdpi and any other qualifier not listed count as mdpi here, while Android draws
                // tvdpi for 213 dpi.
                switch (qualifier)
                {
                    case "ldpi": return 0.75f;
                    case "mdpi": return 1f;
                    case "hdpi": return 1.5f;
                    case "xhdpi": return 2f;
                    case "xxhdpi": return 3f;
                    case "xxxhdpi": return 4f;
                    case "nodpi": return 0f;
                }
            }
            return 1f;
        }

        private static bool PngSize(Stream stream, out int width, out int height)
        {
            width = height = 0;
            var header = new byte[24];
            var read = 0;
            while (read < header.Length)
            {
                var n = stream.Read(header, read, header.Length - read);
                if (n == 0)
                    return false;
                read += n;
            }
            if (header[0] != 0x89 || header[1] != (byte)'P' || header[2] != (byte)'N' || header[3] != (byte)'G')
                return false;
            width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            return true;
        }
    }
}
