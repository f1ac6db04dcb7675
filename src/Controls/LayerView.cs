/*
 * Draws the active project's layers as a vertical list of fixed-height tabs, each showing a scaled
 * thumbnail and the layer name, and makes a layer active when its tab is clicked. OnPaint first
 * calls UpdateScrollbar to get the pixel scroll offset, then stores each layer's TabRectangle from
 * its index and that offset, and DrawTabItem fills it. The mouse handlers hit-test those stored
 * rectangles, so clicks and hover always match the most recent paint. Hover state is kept in
 * FocusedLayer and the active layer is read from ProjectHandler. Init must run after Scrollbar is
 * assigned, so that scrolling causes a repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Pixel_Studio.Components;

namespace Pixel_Studio.Controls {
    public class LayerView : Control {

        #region Colour Palatte
        /// <summary>
        /// Holds fore/back colour pairs for three tab states (normal, hot, selected) in each of the
        /// light and dark themes.
        /// </summary>
        public class ColourPalatte {
            public Color LightForeNormColour = Color.FromArgb(0, 0, 0);
            public Color LightBackNormColour = Color.FromArgb(240, 240, 240);

            public Color LightForeHotColour = Color.FromArgb(0, 0, 0);
            public Color LightBackHotColour = Color.FromArgb(216, 234, 249);

            public Color LightForeSelectedColour = Color.FromArgb(0, 0, 0);
            public Color LightBackSelectedColour = Color.FromArgb(255, 255, 255);

            public Color DarkForeNormColour = Color.FromArgb(241, 241, 241);
            public Color DarkBackNormColour = Color.FromArgb(45, 45, 48);

            public Color DarkForeHotColour = Color.FromArgb(255, 255, 255);
            public Color DarkBackHotColour = Color.FromArgb(28, 151, 234);

            public Color DarkForeSelectedColour = Color.FromArgb(255, 255, 255);
            public Color DarkBackSelectedColour = Color.FromArgb(0, 122, 204);
        }
		#endregion

		public ColourPalatte colourPalette;
		public StringFormat stringFormat;
		/// <summary>
		/// Number of pixels the tab list is shifted upward; UpdateScrollbar zeroes and recomputes
		/// it on every paint.
		/// </summary>
		private int scrollOffset;
		
		[Browsable(false)] 
		public ProjectHandler ProjectHandler { get; set; }
		public Scrollbar Scrollbar { get; set; }

		/// <summary>
		/// Returns null when there is no handler or no active project, so every caller checks for
		/// null before indexing.
		/// </summary>
		public List<CanvasLayer> Layers {
			get {
				if (ProjectHandler != null && ProjectHandler.ActiveProject != null) {
					return ProjectHandler.ActiveProject.Layers;
				}
				return null;
			}
		}

		public CanvasLayer ActiveLayer {
			get {
				if(ProjectHandler != null) { 
					return ProjectHandler.ActiveLayer;
				}
				return null;
			}
		}
		/// <summary>
		/// The layer whose tab is under the mouse; set by OnMouseMove and cleared when the mouse
		/// leaves.
		/// </summary>
		public CanvasLayer FocusedLayer { get; private set; }
		public int TabHeight { get; set; } = 30;

		public LayerView() {
			// Every mouse move invalidates the whole control, so painting off-screen keeps the
			// repaints from flickering.
			DoubleBuffered = true;

			colourPalette = new ColourPalatte();

			stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;

			scrollOffset = 0;
		}

        /// <summary>
        /// Subscribes only if Scrollbar is already set; each call adds another handler, so call it
        /// once.
        /// </summary>
        public void Init() {
			if(Scrollbar != null) { 
				Scrollbar.ValueChanged += ScrollBar_ValueChanged;
			}
		}

		public void Redraw() {
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			UpdateScrollbar();
			// UpdateScrollbar runs before this check, so the scrollbar is sized even when no tabs
			// are drawn.
			if (!TabRenderer.IsSupported)
				return;
			if(Layers != null && Layers.Count > 0) { 
				for(int i = 0; i < Layers.Count; i++) {
					CanvasLayer layer = Layers[i];
					
					// Tabs stack by index and shift up by the scroll offset, e.g. TabHeight 30,
					// index 2 and offset 15 give Y = 60 - 15 = 45.
					layer.TabRectangle = new Rectangle(ClientRectangle.X, ClientRectangle.Y + TabHeight * i - scrollOffset, Size.Width, TabHeight);

					DrawTabItem(e, layer);
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);

            //Set Colours
			Color backColour = Color.White;
			if (Program.theme == Program.ThemeType.def) {
				backColour = colourPalette.LightBackNormColour;
			} else if (Program.theme == Program.ThemeType.dark) {
				backColour = colourPalette.DarkBackNormColour;
			}

            //Draw Background
			using (SolidBrush brush = new SolidBrush(backColour)) {
				e.Graphics.FillRectangle(brush, e.ClipRectangle);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if (Layers != null && Layers.Count > 0) {
				for (int i = 0; i < Layers.Count; i++) {
					CanvasLayer layer = Layers[i];
					// Uses the rectangles from the last paint; the first tab that contains the
					// point wins.
					if (layer.TabRectangle.Contains(e.Location)) {
						if(ProjectHandler == null) { break; }
						ProjectHandler.SetLayer(layer);
						break;
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			// Cleared first, so moving over empty space below the last tab removes the hover
			// highlight.
			FocusedLayer = null;
			if (Layers != null && Layers.Count > 0) {
				for (int i = 0; i < Layers.Count; i++) {
					CanvasLayer layer = Layers[i];
					if (layer.TabRectangle.Contains(e.Location)) {
						FocusedLayer = layer;
						break;
					}
				}
			}
			Invalidate();
		}

		protected override void OnMouseLeave(System.EventArgs e) {
			base.OnMouseLeave(e);
			FocusedLayer = null;
			Invalidate();
		}

		public void DrawTabItem(PaintEventArgs e, CanvasLayer layer) {
			//Set Colours
			Color foreColour = Color.Black;
			Color backColour = Color.White;
			if (Program.theme == Program.ThemeType.def) {
				// Active is checked before hot, so a hovered active layer keeps its selected
				// colours.
				if (layer.Equals(ActiveLayer)) { //Active
					foreColour = colourPalette.LightForeSelectedColour;
					backColour = colourPalette.LightBackSelectedColour;
				} else if (layer.Equals(FocusedLayer)) { //Hot
					foreColour = colourPalette.LightForeHotColour;
					backColour = colourPalette.LightBackHotColour;
				} else { //Normal
					foreColour = colourPalette.LightForeNormColour;
					backColour = colourPalette.LightBackNormColour;
				}
			}else if(Program.theme == Program.ThemeType.dark) {
				if (layer.Equals(ActiveLayer)) { //Active
					foreColour = colourPalette.DarkForeSelectedColour;
					backColour = colourPalette.DarkBackSelectedColour;
				} else if (layer.Equals(FocusedLayer)) { //Hot
					foreColour = colourPalette.DarkForeHotColour;
					backColour = colourPalette.DarkBackHotColour;
				} else { //Normal
					foreColour = colourPalette.DarkForeNormColour;
					backColour = colourPalette.DarkBackNormColour;
				}
			}

			//Text bounds
			Rectangle textBounds = new Rectangle(layer.TabRectangle.X + TabHeight + 3, layer.TabRectangle.Y, layer.TabRectangle.Width - TabHeight + 3, layer.TabRectangle.Height);

			//Draw Background
			using (SolidBrush brush = new SolidBrush(backColour)) {
				e.Graphics.FillRectangle(brush, layer.TabRectangle);
			}

			//Draw Text
			using (SolidBrush brush = new SolidBrush(foreColour)) {
				e.Graphics.DrawString(layer.Name, Font, brush, textBounds, stringFormat);
			}

			//Draw Preview
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
			// Fits the longer image side into TabHeight - 4; a 64x32 image with TabHeight 30 gets
			// scale 26/64, so it is drawn at 26x13.
			float scale = (TabHeight - 4) / (float)Math.Max(layer.Image.Width, layer.Image.Height);
            int imageWidth = (int)Math.Floor(layer.Image.Width * scale);
            int imageHeight = (int)Math.Floor(layer.Image.Height * scale);
			// Centres the thumbnail in the TabHeight square; for 26x13 that gives offsets
			// floor(4/2) = 2 and floor(17/2) = 8.
			int imagePosX = layer.TabRectangle.X + (int)Math.Floor(Math.Abs(TabHeight - imageWidth) / 2f);
			int imagePosY = layer.TabRectangle.Y + (int)Math.Floor(Math.Abs(TabHeight - imageHeight) / 2f);
			// The AlphaBrush fill goes down first, so transparent image pixels show that fill
			// instead of the tab colour.
			e.Graphics.FillRectangle(Program.form.canvas.AlphaBrush, imagePosX, imagePosY, imageWidth, imageHeight);
			e.Graphics.DrawImage(layer.Image, imagePosX, imagePosY, imageWidth, imageHeight);
		}

		protected override void OnSizeChanged(System.EventArgs e) {
			base.OnSizeChanged(e);
			Redraw();
		}

		public void UpdateScrollbar() {
			scrollOffset = 0;
			if (Layers != null && Scrollbar != null) {
				// Scrolls only when the tabs are taller than the control, e.g. 10 tabs x 30 = 300
				// against a height of 200 gives Maximum 100.
				if (TabHeight * Layers.Count > Size.Height) {
					Scrollbar.Visible = true;
					Scrollbar.Maximum = TabHeight * Layers.Count - Size.Height;
					// The offset is Value times Maximum, truncated to int; with Maximum 100 a
					// Value of 0.5 gives 50.
					scrollOffset = (int)(Scrollbar.Value * Scrollbar.Maximum);
				} else {
					Scrollbar.Visible = false;
					Scrollbar.Value = 0;
				}
			} else if(Scrollbar != null) {
				Scrollbar.Visible = false;
				Scrollbar.Value = 0;
			}
		}

		/// <summary>
		/// Only requests a repaint; the next OnPaint reads the new offset back from Scrollbar.
		/// </summary>
		public void ScrollBar_ValueChanged(float value) {
			if(Layers != null && Scrollbar != null) {
				Redraw();
			}
		}
	}
}
