using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Pixel_Studio.Controls
{
    /// <summary>
    /// Tab strip for the open projects; it holds no list of its own and reads both the projects and
    /// the active one through ProjectHandler, so it draws nothing until ProjectHandler is set.
    /// </summary>
    public class ObjectTabControl : Control
    {
        [Browsable(false)]
        public Components.ProjectHandler ProjectHandler { get; set; }
        /// <summary>
        /// Returns null rather than an empty list when no handler is attached, so every caller
        /// checks for null before Count.
        /// </summary>
        private List<CanvasObject> Projects
        {
            get
            {
                if (ProjectHandler != null)
                {
                    return ProjectHandler.Projects;
                }
                return null;
            }
        }
        /// <summary>
        /// Holds a reference to the active project
        /// </summary>
        public CanvasObject ActiveProject
        {
            get
            {
                if (ProjectHandler != null)
                {
                    return ProjectHandler.ActiveProject;
                }
                return null;
            }
        }
        /// <summary>
        /// Holds a reference to the object being hovered ontop of
        /// </summary>
        public CanvasObject FocusedObject { get; private set; }
        /// <summary>
        /// The width of each tab item
        /// </summary>
        public int TabWidth { get; set; } = 100;
        /// <summary>
        /// The height of the bottom line
        /// </summary>
        public int BottomLine { get; set; } = 2;
        /// <summary>
        /// A list of colours that are applied to the tab items
        /// </summary>
        public ColourPalatte colourPalette;
        /// <summary>
        /// Centres tab captions both ways inside each tab rectangle; it is shared by every tab
        /// drawn.
        /// </summary>
        public StringFormat stringFormat;
        /// <summary>
        /// Set false by RegenerateRectangles and true after each paint; tab rectangles are
        /// recomputed on every paint whatever its value.
        /// </summary>
        private bool generatedRectangles;

        public ObjectTabControl()
        {
            DoubleBuffered = true;
            generatedRectangles = false;
            colourPalette = new ColourPalatte();
            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
        }
        /// <summary>
        /// Light and dark colour sets, each with normal, hot (hovered) and selected (active) fore
        /// and back colours.
        /// </summary>
        public class ColourPalatte
        {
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
        public void Redraw()
        {
            Invalidate();
        }
        /// <summary>
        /// Flag the display rectangles for regeneration
        /// Usually used for when the size of the control has been changed (the tab items will reorganise themselves)
        /// </summary>
        public void RegenerateRectangles()
        {
            generatedRectangles = false;
        }
        /* Rendering */
        public void DrawTabItem(PaintEventArgs e, CanvasObject canvasObject)
        {
            // These defaults are kept only when Program.theme is neither light nor dark.
            Color foreColour = Color.Black;
            Color backColour = Color.White;
            if (Program.theme == Program.ThemeType.light)
            {
                // Active is tested before hovered, so hovering the active tab keeps the selected
                // colours.
                if (canvasObject.Equals(ActiveProject))
                {
                    foreColour = colourPalette.LightForeSelectedColour;
                    backColour = colourPalette.LightBackSelectedColour;
                }
                else if (canvasObject.Equals(FocusedObject))
                {
                    foreColour = colourPalette.LightForeHotColour;
                    backColour = colourPalette.LightBackHotColour;
                }
                else
                {
                    foreColour = colourPalette.LightForeNormColour;
                    backColour = colourPalette.LightBackNormColour;
                }
            }
            else if (Program.theme == Program.ThemeType.dark)
            {
                if (canvasObject.Equals(ActiveProject))
                {
                    foreColour = colourPalette.DarkForeSelectedColour;
                    backColour = colourPalette.DarkBackSelectedColour;
                }
                else if (canvasObject.Equals(FocusedObject))
                {
                    foreColour = colourPalette.DarkForeHotColour;
                    backColour = colourPalette.DarkBackHotColour;
                }
                else
                {
                    foreColour = colourPalette.DarkForeNormColour;
                    backColour = colourPalette.DarkBackNormColour;
                }
            }
            // draw rectangle
            using (SolidBrush brush = new SolidBrush(backColour))
            {
                e.Graphics.FillRectangle(brush, canvasObject.TabRectangle);
            }
            // draw text
            using (SolidBrush brush = new SolidBrush(foreColour))
            {
                e.Graphics.DrawString(canvasObject.Name, Font, brush, canvasObject.TabRectangle, stringFormat);
            }
        }
        /// <summary>
        /// Each tab's TabRectangle is assigned here, so hit testing in the mouse handlers uses the
        /// layout of the last paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // When visual styles are unavailable, no tabs are drawn and their rectangles are not
            // laid out.
            if (!TabRenderer.IsSupported)
            {
                return;
            }
            // draw tabs
            if (Projects != null && Projects.Count > 0)
            {
                for (int i = 0; i < Projects.Count; i++)
                {
                    CanvasObject tab = Projects[i];
                    // Tabs are laid left to right at a fixed TabWidth, leaving BottomLine pixels
                    // under them; with TabWidth 100 the third tab (i = 2) starts at x = 200. Tabs
                    // past the control's width are not wrapped.
                    tab.TabRectangle = new Rectangle(ClientRectangle.X + TabWidth * i, ClientRectangle.Y, TabWidth, Size.Height - BottomLine);

                    DrawTabItem(e, tab);
                }
            }
            generatedRectangles = true;
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // draw background
            Color lineColour = Color.Black;
            Color backColour = Color.White;
            if (Program.theme == Program.ThemeType.light)
            {
                backColour = colourPalette.LightBackNormColour;
                // The bottom line takes the selected colour whenever any project is active, not
                // only under the active tab.
                if (ActiveProject != null)
                {
                    lineColour = colourPalette.LightBackSelectedColour;
                }
                else if (FocusedObject != null)
                {
                    lineColour = colourPalette.LightBackHotColour;
                }
                else
                {
                    lineColour = colourPalette.LightBackNormColour;
                }
            }
            else if (Program.theme == Program.ThemeType.dark)
            {
                backColour = colourPalette.DarkBackNormColour;
                if (ActiveProject != null)
                {
                    lineColour = colourPalette.DarkBackSelectedColour;
                }
                else if (FocusedObject != null)
                {
                    lineColour = colourPalette.DarkBackHotColour;
                }
                else
                {
                    lineColour = colourPalette.DarkBackNormColour;
                }
            }
            // Fills only the clip rectangle; the bottom line is placed at the control's bottom
            // edge, so a partial repaint does not draw it inside the tabs.
            using (SolidBrush brush = new SolidBrush(backColour))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
            // draw bottom line
            using (SolidBrush brush = new SolidBrush(lineColour))
            {
                e.Graphics.FillRectangle(brush, new Rectangle(ClientRectangle.X, ClientRectangle.Y + ClientRectangle.Height - BottomLine, ClientRectangle.Width, BottomLine));
            }
        }
        /* Behaviours */
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (Projects != null && Projects.Count > 0)
            {
                for (int i = 0; i < Projects.Count; i++)
                {
                    CanvasObject tab = Projects[i];
                    // The first tab containing the point wins; tabs never overlap, so at most one
                    // matches.
                    if (tab.TabRectangle.Contains(e.Location))
                    {
                        if (ProjectHandler != null)
                        {
                            ProjectHandler.SetActiveProject(tab);
                        }
                        break;
                    }
                }
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Cleared first so that moving off every tab leaves no hovered tab.
            FocusedObject = null;
            if (Projects != null && Projects.Count > 0)
            {
                for (int i = 0; i < Projects.Count; i++)
                {
                    CanvasObject tab = Projects[i];
                    if (tab.TabRectangle.Contains(e.Location))
                    {
                        FocusedObject = tab;
                        break;
                    }
                }
            }
            // Repaints on every move so hover colours follow the pointer.
            Invalidate();
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Without this the last hovered tab would stay highlighted after the pointer leaves.
            FocusedObject = null;
            Invalidate();
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RegenerateRectangles();
        }
    }
}
