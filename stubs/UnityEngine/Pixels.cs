// Stand-in for Unity's Texture2D, RenderTexture, Camera.Render and ScreenCapture: pixels held in memory, rows bottom-up as in
// Unity; PNG coding by StbImageWriteSharp/StbImageSharp. Nothing is rendered, so the screen and a camera's picture are black.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Stub textures: the mipChain argument is ignored and Apply does nothing, because pixels are
    /// read straight from memory, while Unity builds mip levels and uploads on Apply. ReadPixels
    /// with no active RenderTexture fills opaque black, where Unity reads the screen.
    /// CaptureScreenshot writes its file at once, while Unity writes it at the end of the frame.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        public readonly TextureFormat format;
        internal byte[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            name = "";
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new byte[width * height * (int)format];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int n = (int)format;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int s = ((y + (int)source.y) * (rt == null ? 0 : rt.width) + x + (int)source.x) * 4;
                    int d = ((y + destY) * width + x + destX) * n;
                    for (int c = 0; c < n; c++)
                    {
                        pixels[d + c] = rt == null ? (byte)(c == 3 ? 255 : 0) : rt.pixels[s + c];
                    }
                }
            }
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Flip(pixels, width * (int)format), width, height,
                (StbImageWriteSharp.ColorComponents)format, png);
            return png.ToArray();
        }

        internal static Texture2D Decode(byte[] data)
        {
            StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D(image.Width, image.Height);
            texture.pixels = Flip(image.Data, image.Width * 4);
            return texture;
        }

        static byte[] Flip(byte[] rows, int stride)
        {
            byte[] flipped = new byte[rows.Length];
            for (int y = 0; y < rows.Length / stride; y++)
            {
                Buffer.BlockCopy(rows, y * stride, flipped, rows.Length - (y + 1) * stride, stride);
            }
            return flipped;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal readonly byte[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }
    }

    public partial class Camera
    {
        public RenderTexture targetTexture;

        public void Render()
        {
            for (int i = 3; targetTexture != null && i < targetTexture.pixels.Length; i += 4)
            {
                targetTexture.pixels[i - 3] = targetTexture.pixels[i - 2] = targetTexture.pixels[i - 1] = 0;
                targetTexture.pixels[i] = 255;
            }
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            Texture2D shot = new Texture2D(Screen.width * superSize, Screen.height * superSize, TextureFormat.RGB24, false);
            File.WriteAllBytes(filename, shot.EncodeToPNG());
        }
    }
}
