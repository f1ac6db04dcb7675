/*
 * Erases pixels on a layer by writing a fully transparent colour. SourceCopy compositing makes the
 * alpha replace the pixel instead of blending with it. A click saves an undo point and clears one
 * pixel, and a Shift-click also clears a line back to the previous position. Drags and moves clear
 * the segments between the points they are given.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pixel_Studio.Tools {
    public class Eraser : Tool {
        /// <summary>
        /// Alpha 0: drawn with normal blending this colour would leave the image unchanged, hence
        /// SourceCopy.
        /// </summary>
        private Pen eraserPen = new Pen(Color.FromArgb(0, 255, 255, 255));

        public override void DrawLine(int x1, int y1, int x2, int y2, Pen pen, CanvasLayer layer) {
            using (var gfx = System.Drawing.Graphics.FromImage(layer.Image)) {
                gfx.CompositingMode = CompositingMode.SourceCopy;
                gfx.DrawLine(eraserPen, x1, y1, x2, y2);
            }
        }

        public override void Clicked(int x, int y, MouseButtons button, CanvasLayer layer) {
            layer.history.AddUndoPoint();
            if (x >= 0 && x < layer.Image.Width && y >= 0 && y < layer.Image.Height) {
                // Bounds are checked because Bitmap.SetPixel throws for coordinates outside the
                // image.
                layer.Image.SetPixel(x, y, eraserPen.Color);
            }

            if (ModifierKeys == Keys.Shift) {
                if (button == MouseButtons.Left) {
                    // This override ignores the pen argument, so both mouse buttons erase in the
                    // same way.
                    DrawLine(x, y, lastPosL.X, lastPosL.Y, forePen, layer);
                } else if (button == MouseButtons.Right) {
                    DrawLine(x, y, lastPosR.X, lastPosR.Y, backPen, layer);
                }
            }

            // Runs last, so the line above still reaches the previous last position before base
            // overwrites it with this click.
            base.Clicked(x, y, button, layer);
        }

        public override void Dragged(int x1, int y1, int x2, int y2, MouseButtons button, CanvasLayer layer) {
            using (var gfx = System.Drawing.Graphics.FromImage(layer.Image)) {
                gfx.CompositingMode = CompositingMode.SourceCopy;
                gfx.DrawLine(eraserPen, x1, y1, x2, y2);
            }
		}

		public override void Moved(int x, int y, MouseButtons button, CanvasLayer layer) {
			if (button == MouseButtons.Left) {
				DrawLine(x, y, lastPosL.X, lastPosL.Y, forePen, layer);
			} else if (button == MouseButtons.Right) {
				DrawLine(x, y, lastPosR.X, lastPosR.Y, backPen, layer);
			}

			base.Moved(x, y, button, layer);
		}
	}
}
