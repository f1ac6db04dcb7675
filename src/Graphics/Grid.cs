/*
 * Draws a half-transparent grey grid, in the configured dash style, over an image drawn at any
 * scale.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Pixel_Studio.Properties;

namespace Pixel_Studio.Graphics
{
    public static class Grid
    {
        /// <summary>
        /// Draws lines over the image drawn at x, y, width, height every GridWidth by GridHeight
        /// image pixels.
        /// </summary>
        public static void DrawGrid(DashStyle type, int x, int y, int width, int height, CanvasObject obj, PaintEventArgs e)
        {
            // Cell size in screen pixels: with GridWidth 8, an image 32 wide drawn 256 wide gives
            // 8 * 256 / 32 = 64. The float division keeps fractions such as 3 * 100 / 32 = 9.375.
            float cellWidth = Settings.Default.GridWidth * width / (float)obj.width;
            float cellHeight = Settings.Default.GridHeight * height / (float)obj.height;
            using (Pen pen = new Pen(Color.FromArgb(128, 128, 128, 128)))
            {
                pen.DashStyle = type;
                // Starting one cell in and stopping before the far edge leaves the image's outer
                // border without lines.
                for (float i = x + cellWidth; i < x + width; i += cellWidth)
                {
                    e.Graphics.DrawLine(pen, i, y, i, y + height);
                }
                for (float j = y + cellHeight; j < y + height; j += cellHeight)
                {
                    e.Graphics.DrawLine(pen, x, j, x + width, j);
                }
            }
        }
    }
}
