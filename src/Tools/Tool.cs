/*
 * Abstract base for the drawing tools. Each tool is also a Button whose background shows the fore
 * colour and whose border shows the back colour while it is active. It keeps the press state and
 * start/last positions separately for the left and right buttons. The canvas is expected to call
 * Clicked on press, Moved during motion, Released on release, and Draw while it paints. Subclasses
 * do their drawing first and call base afterwards, so lastPos still holds the previous point while
 * they draw.
 */
using System.Drawing;
using System.Windows.Forms;
using Pixel_Studio.Controls;

namespace Pixel_Studio.Tools {
	public abstract class Tool : Button {
        /// <summary>
        /// Must be set before the colour dialogs or any subclass Draw run, since both use it
        /// without a null check.
        /// </summary>
        public Canvas canvas;

        public virtual Pen forePen { get; protected set; }
        public virtual Pen backPen { get; protected set; }
        /// <summary>
        /// Left and right states are kept apart, so both buttons can be held and previewed at once.
        /// </summary>
        protected bool leftDown = false;
        protected bool rightDown = false;
        protected Point startPosL = new Point(0, 0);
        protected Point startPosR = new Point(0, 0);
        protected Point lastPosL = new Point(0, 0);
        protected Point lastPosR = new Point(0, 0);

        public Tool() {
            forePen = new Pen(Color.Black);
            backPen = new Pen(Color.White);
            SetStyle(ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, true);
        }

        /// <summary>
        /// Stores the given pens themselves, so the later colour setters change those same Pen
        /// objects.
        /// </summary>
        public Tool(Pen forePen, Pen backPen) {
            this.forePen = forePen;
            this.backPen = backPen;
            SetStyle(ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, true);
        }

        public void SetForeColour(Color colour) {
            // Keeps the button face in step with the pen colour.
            BackColor = colour; //Set background colour
            forePen.Color = colour;
        }

        public void SetBackColour(Color colour) {
            FlatAppearance.BorderColor = colour; //Set border colour
            backPen.Color = colour;
        }

        public void OpenForeColourDialog() {
            // Seeds the shared dialog with the current colour; OK sends the choice to
            // canvas.SetForeColour, and Cancel changes nothing.
            Program.form.colourDialog.Color = forePen.Color;
            if (Program.form.colourDialog.ShowDialog() == DialogResult.OK) {
                canvas.SetForeColour(Program.form.colourDialog.Color);
            }
        }

        public void OpenBackColourDialog() {
            Program.form.colourDialog.Color = backPen.Color;
            if (Program.form.colourDialog.ShowDialog() == DialogResult.OK) {
                canvas.SetBackColour(Program.form.colourDialog.Color);
            }
        }

        /// <summary>
        /// Active with isFore shows the fore colour as the background; isBack shows a 2 px border
        /// in the back colour; inactive clears all three.
        /// </summary>
        public void SetActive(bool active, bool isFore, bool isBack) {
            if(active) {
                FlatAppearance.BorderColor = backPen.Color; //Always set border colour to back colour
                if(isFore) { //If fore colour, set background colour to fore colour from colour palette
                    BackColor = forePen.Color; 
                } else {
                    BackColor = Color.Empty;
                }
                if(isBack) { //If back colour, set border size,
                    FlatAppearance.BorderSize = 2;
                } else  { //If not, hide the border
                    FlatAppearance.BorderSize = 0;
                }
            } else {
                FlatAppearance.BorderSize = 0;
				BackColor = Color.Empty;
				FlatAppearance.BorderColor = Color.Empty;
			}
        }

		/// <summary>
		/// Other buttons, such as the middle button, are ignored.
		/// </summary>
		private void SetLastPos(int x, int y, MouseButtons button) {
			if (button == MouseButtons.Left) {
				lastPosL.X = x;
				lastPosL.Y = y;
			}
			else if (button == MouseButtons.Right) {
				lastPosR.X = x;
				lastPosR.Y = y;
			}
		}

		public virtual void DrawLine(int x1, int y1, int x2, int y2, Pen pen, CanvasLayer layer) {
			using (var gfx = System.Drawing.Graphics.FromImage(layer.Image)) {
				gfx.DrawLine(pen, x1, y1, x2, y2);
			}
		}

        public virtual void Draw(PaintEventArgs e) {
            
        }

        /// <summary>
        /// Separate ifs rather than else-if; only Left or Right sets a start point and a pressed
        /// flag.
        /// </summary>
        public virtual void Clicked(int x, int y, MouseButtons button, CanvasLayer layer) {
            if (button == MouseButtons.Left) {
				startPosL.X = x;
				startPosL.Y = y;
                leftDown = true;
            }

            if (button == MouseButtons.Right) {
				startPosR.X = x;
				startPosR.Y = y;
				rightDown = true;
            }

            SetLastPos(x, y, button);
        }

        public virtual void Released(int x, int y, MouseButtons button, CanvasLayer layer) {
            if (button == MouseButtons.Left) {
				leftDown = false;
            }

            if (button == MouseButtons.Right) {
				rightDown = false;
            }

			// The release point becomes lastPos only after any subclass drawing in Released has
			// used the previous value.
			SetLastPos(x, y, button);
		}

        public virtual void Dragged(int x1, int y1, int x2, int y2, MouseButtons button, CanvasLayer layer) {
            
        }

		/// <summary>
		/// With no button pressed, the button is None and no position is stored.
		/// </summary>
		public virtual void Moved(int x, int y, MouseButtons button, CanvasLayer layer) {
			SetLastPos(x, y, button);
		}
	}
}
