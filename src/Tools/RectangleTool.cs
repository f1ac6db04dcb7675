/*
 * Draws rectangle outlines from the press point to the pointer. Clicked saves an undo point and
 * base records the start, and each Moved updates the last position through base. Draw previews the
 * outline on screen from those positions, and Released writes it into the layer image. The left
 * button uses the fore pen and the right button the back pen, and each is tracked on its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pixel_Studio.Tools {
    public class RectangleTool : Tool {
        private void DrawRectangle(int x1, int y1, int x2, int y2, Pen pen, CanvasLayer layer) {
            using (var gfx = System.Drawing.Graphics.FromImage(layer.Image)) {
                // The corners are normalised, so dragging in any direction works; start (6,1) and
                // end (2,3) give x 2, y 1, width 4, height 2.
                gfx.DrawRectangle(pen, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            }
        }

        public override void Draw(PaintEventArgs e) {
            if (leftDown) {
                int actualStartPosX = (int)Math.Ceiling(canvas.GetDrawX() + Math.Min(startPosL.X, lastPosL.X) * canvas.ImageScale);
                int actualStartPosY = (int)Math.Ceiling(canvas.GetDrawY() + Math.Min(startPosL.Y, lastPosL.Y) * canvas.ImageScale);
                // The +1 makes the preview cover the end pixel's cell, e.g. start 2, end 6 and
                // scale 4 give (4 + 1) x 4 = 20 px.
                int actualSizeX = (int)Math.Ceiling((Math.Abs(lastPosL.X - startPosL.X) + 1) * canvas.ImageScale);
                int actualSizeY = (int)Math.Ceiling((Math.Abs(lastPosL.Y - startPosL.Y) + 1) * canvas.ImageScale);
                e.Graphics.DrawRectangle(forePen, actualStartPosX, actualStartPosY, actualSizeX, actualSizeY);
            }

            if (rightDown) {
                int actualStartPosX = (int)Math.Ceiling(canvas.GetDrawX() + Math.Min(startPosR.X, lastPosR.X) * canvas.ImageScale);
                int actualStartPosY = (int)Math.Ceiling(canvas.GetDrawY() + Math.Min(startPosR.Y, lastPosR.Y) * canvas.ImageScale);
                int actualSizeX = (int)Math.Ceiling((Math.Abs(lastPosR.X - startPosR.X) + 1) * canvas.ImageScale);
                int actualSizeY = (int)Math.Ceiling((Math.Abs(lastPosR.Y - startPosR.Y) + 1) * canvas.ImageScale);
                e.Graphics.DrawRectangle(backPen, actualStartPosX, actualStartPosY, actualSizeX, actualSizeY);
            }
        }

        public override void Clicked(int x, int y, MouseButtons button, CanvasLayer layer) {
            // Saved on press, so the rectangle committed on release comes after the undo point.
            layer.history.AddUndoPoint();
            base.Clicked(x, y, button, layer);
        }

        public override void Released(int x, int y, MouseButtons button, CanvasLayer layer) {
            if (button == MouseButtons.Left) {
                // Uses lastPos rather than the release coordinates, so the rectangle ends at the
                // final Moved position that the preview showed.
                DrawRectangle(startPosL.X, startPosL.Y, lastPosL.X, lastPosL.Y, forePen, layer);
            }

            if (button == MouseButtons.Right) {
                DrawRectangle(startPosR.X, startPosR.Y, lastPosR.X, lastPosR.Y, backPen, layer);
            }
            base.Released(x, y, button, layer);
        }
    }
}
