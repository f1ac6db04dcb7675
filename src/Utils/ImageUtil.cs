using System.Drawing;
using System.Drawing.Imaging;

namespace Pixel_Studio.Utils
{
    public static class ImageUtil
    {
        /// <summary>
        /// A fully transparent 32-bit ARGB image.
        /// </summary>
        public static Bitmap CreateImage(int width, int height)
        {
            return new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }
    }
}
