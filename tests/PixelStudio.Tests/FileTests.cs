/*
 * xUnit tests that drive loading, saving, exporting and closing through the main form's project
 * handler and menu items. xUnit builds a new class instance per test, so each test gets a fresh
 * form and its own temporary folder, which Dispose deletes with its contents. TwoLayerImage
 * supplies a known two-layer image whose pixels tell the layers apart after a round trip.
 */
using System;
using System.Drawing;
using System.IO;
using Pixel_Studio;
using Xunit;

namespace PixelStudio.Tests
{
    public class FileTests : IDisposable
    {
        private readonly MainForm form = TestUtil.NewForm();
        private readonly string dir = TestUtil.NewFolder();
        /// <summary>
        /// Red is opaque and HalfBlue has alpha 128, so a pixel that blends them or loses a layer
        /// shows up in the asserts.
        /// </summary>
        private static readonly Color Red = Color.FromArgb(255, 255, 0, 0);
        private static readonly Color HalfBlue = Color.FromArgb(128, 0, 0, 255);

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private CanvasObject TwoLayerImage()
        {
            // Bottom layer Layer0 gets red at (0,0) and (1,0). The new layer Top becomes active
            // and gets half-blue at (0,0) only, leaving (1,0) transparent on it.
            CanvasObject image = new CanvasObject("Two", 4, 3);
            image.ActiveImage.SetPixel(0, 0, Red);
            image.ActiveImage.SetPixel(1, 0, Red);
            image.NewLayer("Top");
            image.ActiveImage.SetPixel(0, 0, HalfBlue);
            return image;
        }

        [Fact]
        public void NewImageOpensAsATabWithOneTransparentLayer()
        {
            CanvasObject image = new CanvasObject("Sprite", 5, 4);
            form.projectHandler.AddProject(image);

            Assert.Same(image, form.tabControl.ActiveProject);
            Assert.Equal("Sprite", image.Name);
            CanvasLayer layer = Assert.Single(image.Layers);
            Assert.Equal(new Size(5, 4), layer.Image.Size);
            Assert.Equal(0, layer.Image.GetPixel(4, 3).A);
        }

        [Fact]
        public void PngOpensAsOneLayerNamedAfterTheFile()
        {
            string path = Path.Combine(dir, "tile.png");
            using (Bitmap png = new Bitmap(3, 2))
            {
                png.SetPixel(1, 0, Red);
                png.Save(path);
            }

            form.projectHandler.OpenFile(path);

            CanvasObject image = form.projectHandler.ActiveProject;
            Assert.Equal("tile", image.Name);
            Assert.Equal(3, image.width);
            Assert.Equal(2, image.height);
            Assert.Equal(Red, Assert.Single(image.Layers).Image.GetPixel(1, 0));
        }

        [Fact]
        public void SavedPsiOpensWithItsLayerNamesOrderAndPixels()
        {
            string path = Path.Combine(dir, "two.psi");
            Assert.True(TwoLayerImage().Save(path));

            form.projectHandler.OpenFile(path);

            CanvasObject image = form.projectHandler.ActiveProject;
            Assert.Equal("two", image.Name);
            Assert.Equal(new[] { 4, 3 }, new[] { image.width, image.height });
            // The stored names come back in saved order, while the project name comes from the
            // file name.
            Assert.Equal(new[] { "Layer0", "Top" }, image.Layers.ConvertAll(l => l.Name));
            Assert.Equal(Red, image.Layers[0].Image.GetPixel(1, 0));
            Assert.Equal(HalfBlue, image.Layers[1].Image.GetPixel(0, 0));
            Assert.Equal(0, image.Layers[1].Image.GetPixel(1, 0).A);
        }

        [Fact]
        public void ExportFlattensTheLayersWithTheUpperOneOnTop()
        {
            CanvasObject image = TwoLayerImage();
            // An opaque blue over the red at (0,0) leaves no blend, so the flattened pixel must be
            // exactly blue.
            image.ActiveImage.SetPixel(0, 0, Color.Blue);
            string png = Path.Combine(dir, "flat.png");
            string jpg = Path.Combine(dir, "flat.jpg");

            Assert.True(image.Export(png));
            Assert.True(image.Export(jpg));

            using (Bitmap flat = new Bitmap(png))
            {
                Assert.Equal(new Size(4, 3), flat.Size);
                // Compared as ARGB because Color equality also compares whether a colour is named,
                // and Color.Blue is.
                Assert.Equal(Color.Blue.ToArgb(), flat.GetPixel(0, 0).ToArgb());
                Assert.Equal(Red, flat.GetPixel(1, 0));
                Assert.Equal(0, flat.GetPixel(2, 0).A);
            }
            // A JPEG file starts with the bytes FF D8, so this checks that the .jpg path chose
            // JPEG.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new ArraySegment<byte>(File.ReadAllBytes(jpg), 0, 2));
        }

        [Fact]
        public void PsaOpensAsAnAnimationThatShowsOnlyItsActiveFrame()
        {
            string path = Path.Combine(dir, "walk.psa");
            // SaveImage writes the same format whatever the extension, so a plain image saved as
            // .psa opens as an animation.
            Assert.True(TwoLayerImage().Save(path));

            form.projectHandler.OpenFile(path);

            CanvasAnimation animation = Assert.IsType<CanvasAnimation>(form.projectHandler.ActiveProject);
            Assert.Equal(2, animation.LayerCount);
            Assert.Contains("*.psa", animation.SaveFilter);
            // An animation reports CanExport false, so Export is off while Save stays on.
            Assert.False(form.exportMenuItem.Enabled);
            Assert.True(form.saveMenuItem.Enabled);

            // With the top frame active only it is drawn, so the bottom frame's red at (1, 0) must
            // not show.
            animation.SetLayer(1);
            using (Bitmap shown = new Bitmap(4, 3))
            {
                using (Graphics g = Graphics.FromImage(shown))
                {
                    animation.Draw(0, 0, 4, 3, new System.Windows.Forms.PaintEventArgs(g, new Rectangle(0, 0, 4, 3)));
                }
                Assert.Equal(0, shown.GetPixel(1, 0).A);
            }

            form.projectHandler.NewLayer();
            // Two frames already exist, so the new one is numbered 2 after the Frame prefix.
            Assert.Equal("Frame2", animation.ActiveLayer.Name);
        }

        [Fact]
        public void CloseRemovesTheActiveProjectAndSoDoesRemovingItsLastLayer()
        {
            form.projectHandler.AddProject(new CanvasObject("First", 2, 2));
            form.projectHandler.AddProject(new CanvasObject("Second", 2, 2));

            form.closeMenuItem.PerformClick();
            Assert.Equal("First", Assert.Single(form.projectHandler.Projects).Name);

            // Removing the only layer of the remaining project closes it too, leaving no active
            // project and the Close item disabled.
            form.removeLayerMenuItem.PerformClick();
            Assert.Empty(form.projectHandler.Projects);
            Assert.Null(form.projectHandler.ActiveProject);
            Assert.False(form.closeMenuItem.Enabled);
        }

        [Fact]
        public void AnUnknownExtensionOpensNothing()
        {
            string path = Path.Combine(dir, "tile.gif");
            using (Bitmap gif = new Bitmap(2, 2))
            {
                gif.Save(path);
            }

            // GIF is not among the handled extensions, so nothing opens and no error escapes.
            form.projectHandler.OpenFile(path);

            Assert.Empty(form.projectHandler.Projects);
        }

        [Fact]
        public void SaveAndExportReturnFalseWhenTheFileCannotBeWritten()
        {
            // The missing subfolder makes File.Create throw, which both methods turn into false.
            string missing = Path.Combine(dir, "missing", "image");
            CanvasObject image = TwoLayerImage();

            Assert.False(image.Save(missing + ".psi"));
            Assert.False(image.Export(missing + ".png"));
        }
    }
}
