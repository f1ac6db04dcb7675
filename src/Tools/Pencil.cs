/*
 * Freehand pixel drawing: the left button paints with the fore colour and the right button with
 * the back colour. Moves without Shift join each new point to the previous one, so fast strokes
 * stay unbroken. With Shift held, Draw shows a straight-line preview from the press point to the
 * cursor, and Released commits that line to the image. A Shift-click also joins the new dot to the
 * previous last position before base.Clicked updates it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pixel_Studio.Tools {
    public class Pencil : Tool {
        public override void Draw(PaintEventArgs e) {
            base.Draw(e);

            // Exact comparison, so the preview appears only when Shift is the sole modifier key.
            if (ModifierKeys == Keys.Shift) {
                if (leftDown) {
                    // Maps an image pixel to the centre of its on-screen cell, e.g. draw X 10,
                    // pixel 3 and scale 8 give 10 + 3.5 x 8 = 38.
                    int actualStartPosX = (int)Math.Ceiling(canvas.GetDrawX() + (startPosL.X + 0.5f) * canvas.ImageScale);
                    int actualStartPosY = (int)Math.Ceiling(canvas.GetDrawY() + (startPosL.Y + 0.5f) * canvas.ImageScale);
                    int actualDrawPosX = (int)Math.Ceiling(canvas.GetDrawX() + (lastPosL.X + 0.5f) * canvas.ImageScale);
                    int actualDrawPosY = (int)Math.Ceiling(canvas.GetDrawY() + (lastPosL.Y + 0.5f) * canvas.ImageScale);
                    e.Graphics.DrawLine(forePen, actualStartPosX, actualStartPosY, actualDrawPosX, actualDrawPosY);
                }

                if (rightDown) {
                    int actualStartPosX = (int)Math.Ceiling(canvas.GetDrawX() + (startPosR.X + 0.5f) * canvas.ImageScale);
                    int actualStartPosY = (int)Math.Ceiling(canvas.GetDrawY() + (startPosR.Y + 0.5f) * canvas.ImageScale);
                    int actualDrawPosX = (int)Math.Ceiling(canvas.GetDrawX() + (lastPosR.X + 0.5f) * canvas.ImageScale);
                    int actualDrawPosY = (int)Math.Ceiling(canvas.GetDrawY() + (lastPosR.Y + 0.5f) * canvas.ImageScale);
                    e.Graphics.DrawLine(backPen, actualStartPosX, actualStartPosY, actualDrawPosX, actualDrawPosY);
                }	
            }
        }

        public override void Clicked(int x, int y, MouseButtons button, CanvasLayer layer) {
            // The undo point is saved before the dot or line changes the image.
            layer.history.AddUndoPoint();
			//Draw dot
			if (x >= 0 && x < layer.Image.Width && y >= 0 && y < layer.Image.Height) {
				if (button == MouseButtons.Left) {
					layer.Image.SetPixel(x, y, forePen.Color);
				}
				else if (button == MouseButtons.Right) {
					layer.Image.SetPixel(x, y, backPen.Color);
				}
			}
			//Draw continuous line
			if (ModifierKeys.HasFlag(Keys.Shift)) {
				if (button == MouseButtons.Left) {
					DrawLine(x, y, lastPosL.X, lastPosL.Y, forePen, layer);
				} else if (button == MouseButtons.Right) {
					DrawLine(x, y, lastPosR.X, lastPosR.Y, backPen, layer);
				}
			}

            base.Clicked(x, y, button, layer);
        }

        public override void Released(int x, int y, MouseButtons button, CanvasLayer layer) {
			//Draw straight line from the start position
			if (ModifierKeys.HasFlag(Keys.Shift)) {
				if (button == MouseButtons.Left) {
					// Commits the previewed line from the release point back to where the press
					// began.
					DrawLine(x, y, startPosL.X, startPosL.Y, forePen, layer);
				} else if (button == MouseButtons.Right) {
					DrawLine(x, y, startPosR.X, startPosR.Y, backPen, layer);
				}
			}

            base.Released(x, y, button, layer);
		}

		public override void Moved(int x, int y, MouseButtons button, CanvasLayer layer) {
            // With Shift alone no freehand segments are drawn, but base.Moved still tracks the
            // cursor for the preview end.
            if (ModifierKeys != Keys.Shift) {
                if (button == MouseButtons.Left) {
					DrawLine(x, y, lastPosL.X, lastPosL.Y, forePen, layer);
				} else if (button == MouseButtons.Right) {
					DrawLine(x, y, lastPosR.X, lastPosR.Y, backPen, layer);
				}
            }

            base.Moved(x, y, button, layer);
		}
	}
}
