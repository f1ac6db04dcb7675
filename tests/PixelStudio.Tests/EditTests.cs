using System.Drawing;
using System.Windows.Forms;
using Pixel_Studio;
using Pixel_Studio.Controls;
using Pixel_Studio.Properties;
using Pixel_Studio.Renderers;
using Xunit;

namespace PixelStudio.Tests
{
    public class EditTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a new form. Settings and
        /// Program.theme are static and shared.
        /// </summary>
        private readonly MainForm form = TestUtil.NewForm();
        private static readonly Color Black = Color.FromArgb(255, 0, 0, 0);
        private static readonly Color White = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color Lime = Color.FromArgb(255, 0, 255, 0);

        private CanvasObject Open(string name, int width, int height)
        {
            CanvasObject image = new CanvasObject(name, width, height);
            form.projectHandler.AddProject(image);
            // At scale 10 each image pixel covers ten screen pixels.
            image.scale = 10;
            TestUtil.Paint(form.canvas);
            // The canvas ignores the first move over a newly shown project.
            TestUtil.OnCanvas(form, "OnMouseMove", MouseButtons.None, 0, 0);
            return image;
        }

        private void Stroke(MouseButtons button, params Point[] pixels)
        {
            // Down at the first point, a move through every point including the first, then up at
            // the last. An empty list throws.
            TestUtil.OnCanvas(form, "OnMouseDown", button, pixels[0].X, pixels[0].Y);
            foreach (Point p in pixels)
                TestUtil.OnCanvas(form, "OnMouseMove", button, p.X, p.Y);
            Point last = pixels[pixels.Length - 1];
            TestUtil.OnCanvas(form, "OnMouseUp", button, last.X, last.Y);
        }

        private static Rectangle Middle(Rectangle r)
        {
            // A 1×1 rectangle at the centre, so its Location lies inside the tab.
            return new Rectangle(r.X + r.Width / 2, r.Y + r.Height / 2, 1, 1);
        }

        [Fact]
        public void ClickingATabMakesItsProjectActiveAndHoverHighlightsIt()
        {
            CanvasObject first = Open("First", 2, 2);
            CanvasObject second = Open("Second", 3, 3);
            TestUtil.Paint(form.tabControl);
            Point onFirst = Middle(first.TabRectangle).Location;

            // Hovering sets the focused tab before any click.
            TestUtil.Mouse(form.tabControl, "OnMouseMove", MouseButtons.None, onFirst.X, onFirst.Y);
            Assert.Same(first, form.tabControl.FocusedObject);
            TestUtil.Mouse(form.tabControl, "OnMouseDown", MouseButtons.Left, onFirst.X, onFirst.Y);

            Assert.Same(first, form.projectHandler.ActiveProject);
            Assert.Same(first.Layers, form.layerView.Layers);
            Assert.Equal(10, form.canvas.ImageScale);
            Assert.NotSame(second, form.tabControl.ActiveProject);
        }

        [Fact]
        public void LayerMenuAndListAddRemoveMoveAndPickLayers()
        {
            CanvasObject image = Open("Layers", 2, 2);
            CanvasLayer bottom = image.ActiveLayer;

            form.newLayerMenuItem.PerformClick();
            CanvasLayer top = image.ActiveLayer;
            // The second layer follows Layer0.
            Assert.Equal("Layer1", top.Name);

            TestUtil.Paint(form.layerView);
            Point onBottom = Middle(bottom.TabRectangle).Location;
            TestUtil.Mouse(form.layerView, "OnMouseDown", MouseButtons.Left, onBottom.X, onBottom.Y);
            Assert.Same(bottom, image.ActiveLayer);

            // The active bottom layer moved down wraps to the top: [top, bottom].
            form.moveLayerDownMenuItem.PerformClick();
            Assert.Equal(new[] { top, bottom }, image.Layers);
            form.moveLayerUpMenuItem.PerformClick();
            Assert.Equal(new[] { bottom, top }, image.Layers);

            form.removeLayerMenuItem.PerformClick();
            Assert.Same(top, Assert.Single(image.Layers));
        }

        [Fact]
        public void LayerMovesAndTheActiveLayerAfterARemovalWrapAround()
        {
            CanvasObject image = Open("Wrap", 2, 2);
            image.NewLayer();
            image.NewLayer();
            CanvasLayer[] layers = image.Layers.ToArray();

            image.MoveLayerUp(layers[0]);
            Assert.Equal(new[] { layers[1], layers[2], layers[0] }, image.Layers);
            image.MoveLayerDown(layers[0]);
            Assert.Equal(layers, image.Layers);

            image.SetLayer(0);
            image.RemoveLayer(2);
            Assert.Same(layers[1], image.ActiveLayer);
            image.RemoveLayer(layers[1]);
            Assert.Same(layers[0], Assert.Single(image.Layers));
            Assert.Same(layers[0], image.ActiveLayer);
        }

        [Fact]
        public void RemovingAProjectKeepsTheActiveIndex()
        {
            CanvasObject first = Open("First", 1, 1);
            CanvasObject second = Open("Second", 1, 1);
            CanvasObject third = Open("Third", 1, 1);

            // Removing the last project, active at index 2, leaves index 1 active.
            form.projectHandler.RemoveProject(third);
            Assert.Same(second, form.projectHandler.ActiveProject);

            form.projectHandler.SetActiveProject(first);
            // Removing index 0 while it is active makes the next project, now at index 0, active.
            form.projectHandler.RemoveProject(0);
            Assert.Same(second, form.projectHandler.ActiveProject);
            // A project that has already been removed throws.
            Assert.Throws<System.ArgumentException>(() => form.projectHandler.RemoveProject(first));
        }

        /// <summary>
        /// Counts the thumb pixels down the middle column. This assumes the dark theme and a track
        /// drawn in another colour.
        /// </summary>
        private int ThumbLength()
        {
            Bitmap bar = TestUtil.Paint(form.scrollbar);
            int length = 0;
            for (int y = 0; y < bar.Height; y++)
                if (bar.GetPixel(bar.Width / 2, y).ToArgb() == new Scrollbar.ColourPalatte().DarkForeNormColour.ToArgb())
                    length++;
            return length;
        }

        [Fact]
        public void TheScrollbarOfALongLayerListFollowsItsLengthAndScrollsByWheelAndDrag()
        {
            CanvasObject image = Open("Many", 2, 2);
            // Shown because Visible reads false while any parent is hidden.
            form.Show();
            // Layers are added until the list is taller than the view, so a scrollbar is needed.
            while (image.LayerCount * form.layerView.TabHeight <= form.layerView.Height)
                image.NewLayer();
            TestUtil.Paint(form.layerView);
            Assert.True(form.scrollbar.Visible);
            int fewLayersThumb = ThumbLength();
            // Twice the view height of layers gives a thumb covering a smaller share, so a shorter
            // one.
            while (image.LayerCount * form.layerView.TabHeight < form.layerView.Height * 2)
                image.NewLayer();
            TestUtil.Paint(form.layerView);
            Assert.True(ThumbLength() < fewLayersThumb);
            Assert.Equal(0, image.Layers[0].TabRectangle.Y);

            // -120 is one wheel notch toward the user, which scrolls the first tab above the top.
            TestUtil.Mouse(form.layerView, "OnMouseWheel", MouseButtons.None, 5, 5, -120);
            TestUtil.Paint(form.layerView);
            Assert.True(image.Layers[0].TabRectangle.Y < 0);

            // Dragging the thumb from the top to the full height sets Value 1, which puts the last
            // tab's bottom on the view's bottom.
            TestUtil.Mouse(form.scrollbar, "OnMouseDown", MouseButtons.Left, 2, 0);
            TestUtil.Mouse(form.scrollbar, "OnMouseMove", MouseButtons.Left, 2, form.scrollbar.Height);
            Assert.Equal(1, form.scrollbar.Value);
            TestUtil.Paint(form.layerView);
            Assert.Equal(form.layerView.Height, image.Layers[image.LayerCount - 1].TabRectangle.Bottom);
        }

        [Fact]
        public void ToolButtonsSetTheForeAndBackToolsAndSwapToolsSwapsThem()
        {
            TestUtil.Mouse(form.eraser, "OnMouseUp", MouseButtons.Right, 1, 1);
            TestUtil.Mouse(form.rectangleTool, "OnMouseUp", MouseButtons.Left, 1, 1);

            Assert.Same(form.rectangleTool, form.canvas.foreTool);
            Assert.Same(form.eraser, form.canvas.backTool);
            // The back tool shows a 2-pixel border and the fore tool its colour, black by default.
            // The pencil, now unused, shows neither.
            Assert.Equal(2, form.eraser.FlatAppearance.BorderSize);
            Assert.Equal(Color.Black, form.rectangleTool.BackColor);
            Assert.Equal(0, form.pencil.FlatAppearance.BorderSize);

            form.swapToolsMenuItem.PerformClick();
            Assert.Same(form.eraser, form.canvas.foreTool);
            Assert.Same(form.rectangleTool, form.canvas.backTool);

            // A side without a tool ignores clicks on the canvas.
            CanvasObject image = Open("NoTools", 4, 4);
            form.canvas.SetForeTool(null);
            form.canvas.SetBackTool(null);
            Stroke(MouseButtons.Left, new Point(1, 1));
            Stroke(MouseButtons.Right, new Point(2, 2));
            // Both strokes leave the pixel transparent.
            Assert.Equal(0, image.ActiveImage.GetPixel(1, 1).A);
        }

        [Fact]
        public void SwappedToolsTakeTheColoursOfTheirNewSideWithSimpleTools()
        {
            // The pencil stays fore from the constructor; the eraser becomes back.
            form.canvas.SetBackTool(form.eraser);
            form.canvas.SetForeColour(Color.Red);
            form.canvas.SetBackColour(Color.Blue);

            form.canvas.SwitchTools();

            // After the swap each tool takes its new side's colour: the eraser red, the pencil
            // blue.
            Assert.Equal(Color.Red, form.eraser.forePen.Color);
            Assert.Equal(Color.Blue, form.pencil.backPen.Color);
            Assert.Equal(Color.Red, form.eraser.BackColor);
        }

        [Fact]
        public void PencilDrawsDotsAndStrokesInTheForeAndBackColours()
        {
            CanvasObject image = Open("Pencil", 8, 8);

            // The jump from (2,1) to (5,1) is joined, so (3,1) and (4,1) are filled too.
            Stroke(MouseButtons.Left, new Point(1, 1), new Point(2, 1), new Point(5, 1));
            Stroke(MouseButtons.Right, new Point(7, 7));

            for (int x = 1; x <= 5; x++)
                Assert.Equal(Black, image.ActiveImage.GetPixel(x, 1));
            Assert.Equal(0, image.ActiveImage.GetPixel(6, 1).A);
            Assert.Equal(White, image.ActiveImage.GetPixel(7, 7));
        }

        [Fact]
        public void PencilShiftLinesAreDrawnOnReleaseAndJoinAClickToTheLastPoint()
        {
            CanvasObject image = Open("Lines", 8, 8);
            // This click sets the last point at (0,0) for the shift-line.
            Stroke(MouseButtons.Left, new Point(0, 0));

            TestUtil.HoldKey(form, "shift", Keys.Shift, () =>
            {
                TestUtil.OnCanvas(form, "OnMouseDown", MouseButtons.Left, 0, 4);
                TestUtil.OnCanvas(form, "OnMouseMove", MouseButtons.Left, 3, 4);
                // While dragging, the line is only previewed and the image is untouched.
                Assert.Equal(0, image.ActiveImage.GetPixel(2, 4).A);
                TestUtil.OnCanvas(form, "OnMouseUp", MouseButtons.Left, 6, 4);
            });

            // The shift-press joins (0,0) to (0,4); the release then draws (0,4) to (6,4).
            for (int y = 0; y <= 4; y++)
                Assert.Equal(Black, image.ActiveImage.GetPixel(0, y));
            for (int x = 0; x <= 6; x++)
                Assert.Equal(Black, image.ActiveImage.GetPixel(x, 4));
        }

        [Fact]
        public void EraserWritesTransparentPixelsByDotDragAndShiftClick()
        {
            CanvasObject image = Open("Erase", 6, 6);
            using (Graphics g = Graphics.FromImage(image.ActiveImage))
                g.Clear(Color.Red);
            form.canvas.SetForeTool(form.eraser);

            Stroke(MouseButtons.Left, new Point(0, 0), new Point(3, 0));
            // The shift-click at (3,3) joins from the drag's last point (3,0), clearing column 3.
            TestUtil.HoldKey(form, "shift", Keys.Shift, () => Stroke(MouseButtons.Left, new Point(3, 3)));

            for (int i = 0; i <= 3; i++)
            {
                Assert.Equal(0, image.ActiveImage.GetPixel(i, 0).A);
                Assert.Equal(0, image.ActiveImage.GetPixel(3, i).A);
            }
            Assert.Equal(255, image.ActiveImage.GetPixel(4, 4).A);
        }

        [Fact]
        public void RectangleIsPreviewedWhileDraggingAndWrittenOnReleaseOverBothCorners()
        {
            CanvasObject image = Open("Rect", 8, 8);
            form.canvas.SetForeTool(form.rectangleTool);

            TestUtil.OnCanvas(form, "OnMouseDown", MouseButtons.Left, 1, 1);
            TestUtil.OnCanvas(form, "OnMouseMove", MouseButtons.Left, 4, 3);
            Point screen = TestUtil.CanvasPoint(form, 4, 3);
            // At scale 10, ten pixels below the image top is row 1, on the previewed top edge at
            // column 4.
            Assert.Equal(Black.ToArgb(), TestUtil.Paint(form.canvas).GetPixel(screen.X, (int)form.canvas.GetDrawY() + 10).ToArgb());
            Assert.Equal(0, image.ActiveImage.GetPixel(4, 3).A);
            TestUtil.OnCanvas(form, "OnMouseUp", MouseButtons.Left, 4, 3);

            foreach (Point corner in new[] { new Point(1, 1), new Point(4, 1), new Point(1, 3), new Point(4, 3) })
                Assert.Equal(Black, image.ActiveImage.GetPixel(corner.X, corner.Y));
            // Only the outline is written: the inside (2,2) and (5,3) beyond the corner stay
            // clear.
            Assert.Equal(0, image.ActiveImage.GetPixel(2, 2).A);
            Assert.Equal(0, image.ActiveImage.GetPixel(5, 3).A);
        }

        [Fact]
        public void UndoRestoresTheLayerOneStrokeAtATime()
        {
            CanvasObject image = Open("Undo", 4, 4);
            Stroke(MouseButtons.Left, new Point(0, 0), new Point(3, 0));
            Stroke(MouseButtons.Left, new Point(0, 2), new Point(3, 2));

            // Each stroke pushed one undo point, so the first undo removes only the second stroke.
            form.undoMenuItem.PerformClick();
            Assert.Equal(Black, image.ActiveImage.GetPixel(3, 0));
            Assert.Equal(0, image.ActiveImage.GetPixel(3, 2).A);

            form.undoMenuItem.PerformClick();
            Assert.Equal(0, image.ActiveImage.GetPixel(3, 0).A);
        }

        [Fact]
        public void ControlClickSamplesAnOpaqueColourAndOutsideTheImageBlack()
        {
            CanvasObject image = Open("Sample", 4, 4);
            image.ActiveImage.SetPixel(2, 2, Color.FromArgb(100, Lime));
            form.canvas.SetBackTool(form.rectangleTool);
            // A white rectangle from the back tool; the sample below must not repeat it.
            Stroke(MouseButtons.Right, new Point(0, 0), new Point(3, 1));

            TestUtil.HoldKey(form, "ctrl", Keys.Control, () =>
            {
                TestUtil.OnCanvas(form, "OnMouseDown", MouseButtons.Left, 2, 2);
                TestUtil.OnCanvas(form, "OnMouseUp", MouseButtons.Left, 2, 2);
                TestUtil.OnCanvas(form, "OnMouseDown", MouseButtons.Right, 9, 9);
                TestUtil.OnCanvas(form, "OnMouseUp", MouseButtons.Right, 9, 9);
            });
            // The sample's release does not write the last rectangle again in the sampled colour.
            Assert.Equal(White, image.ActiveImage.GetPixel(3, 1));

            Color stored = image.ActiveImage.GetPixel(2, 2);
            Assert.Equal(100, stored.A);
            // The sample's alpha 100 is raised to 255 in the fore colour, while the stored pixel
            // keeps 100.
            Assert.Equal(Color.FromArgb(255, stored), form.canvas.globalForeColour);
            Assert.Equal(Color.FromArgb(255, stored), form.pencil.forePen.Color);
            // (9,9) lies outside the 4×4 image, so the back colour becomes black.
            Assert.Equal(Black, form.canvas.globalBackColour);
        }

        [Fact]
        public void ControlWheelZoomsWithinItsLimitsAndTheMiddleButtonPans()
        {
            CanvasObject image = Open("Zoom", 4, 4);
            image.scale = 4;

            TestUtil.HoldKey(form, "ctrl", Keys.Control, () =>
            {
                // One notch of 120 takes scale 4 to 4.4. The large deltas below check the limits
                // 1000 and 0.001.
                TestUtil.Mouse(form.canvas, "OnMouseWheel", MouseButtons.None, 10, 10, 120);
                Assert.Equal(4.4f, image.scale, 3);
                TestUtil.Mouse(form.canvas, "OnMouseWheel", MouseButtons.None, 10, 10, 120 * 100000);
                Assert.Equal(1000f, image.scale);
                TestUtil.Mouse(form.canvas, "OnMouseWheel", MouseButtons.None, 10, 10, -120 * 20);
                Assert.Equal(0.001f, image.scale);
            });

            image.drawOffsetX = image.drawOffsetY = 0;
            TestUtil.Mouse(form.canvas, "OnMouseDown", MouseButtons.Middle, 10, 10);
            TestUtil.Mouse(form.canvas, "OnMouseMove", MouseButtons.Middle, 15, 13);
            TestUtil.Mouse(form.canvas, "OnMouseUp", MouseButtons.Middle, 20, 30);
            // The pan uses the release point: 20 − 10 = 10 and 30 − 10 = 20. The move in between
            // does not add to it.
            Assert.Equal(10, image.drawOffsetX);
            Assert.Equal(20, image.drawOffsetY);
        }

        private int GridColumns(CanvasObject image)
        {
            Bitmap shown = TestUtil.Paint(form.canvas);
            int y = (int)form.canvas.GetDrawY() + 5;
            int left = (int)form.canvas.GetDrawX();
            int columns = 0;
            // Scans one row 5 pixels into the image, 2 pixels in from each side. A 4-wide image at
            // scale 10 is 40 wide; cells of 2 put one line at 20.
            for (int x = left + 2; x < left + image.width * image.scale - 2; x++)
                if (shown.GetPixel(x, y).ToArgb() != White.ToArgb())
                    columns++;
            return columns;
        }

        [Fact]
        public void ViewGridTogglesTheGridOfTheActiveProjectInTheSettingsCellSize()
        {
            CanvasObject image = Open("Grid", 4, 4);
            using (Graphics g = Graphics.FromImage(image.ActiveImage))
                g.Clear(White);
            Assert.False(form.gridMenuItem.Checked);
            Assert.Equal(0, GridColumns(image));
            Settings.Default.GridWidth = 2;
            try
            {
                form.gridMenuItem.PerformClick();
                Assert.True(image.viewGrid);
                Assert.True(form.gridMenuItem.Checked);
                Assert.Equal(1, GridColumns(image));

                // ShowGrid sets the starting viewGrid of new projects.
                Settings.Default.ShowGrid = true;
                Assert.True(new CanvasObject("Shown", 1, 1).viewGrid);
            }
            finally
            {
                // Reload drops the unsaved changes, so later tests read the stored settings.
                Settings.Default.Reload();
            }
        }

        [Fact]
        public void TheDarkThemePaintsTheDarkPalettesAndTheCheckImage()
        {
            CanvasObject image = Open("Dark", 2, 2);
            Assert.Equal(Program.ThemeType.dark, Program.theme);

            Bitmap tabs = TestUtil.Paint(form.tabControl);
            Point onTab = Middle(image.TabRectangle).Location;
            // 30 pixels left of the tab's centre is still inside the tab.
            Assert.Equal(form.tabControl.colourPalette.DarkBackSelectedColour.ToArgb(), tabs.GetPixel(onTab.X - 30, onTab.Y).ToArgb());
            // (1,1) lies outside the drawn image, on the canvas background.
            Assert.Equal(Color.FromArgb(30, 30, 30).ToArgb(), TestUtil.Paint(form.canvas).GetPixel(1, 1).ToArgb());

            using (Bitmap menu = new Bitmap(20, 20))
            using (Graphics g = Graphics.FromImage(menu))
            {
                // Passes as long as drawing the check mark does not throw.
                new MenuStripRenderer().DrawItemCheck(new ToolStripItemImageRenderEventArgs(g, form.gridMenuItem, new Rectangle(2, 2, 16, 16)));
            }
        }
    }
}
