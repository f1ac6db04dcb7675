/*
 * Checks that a freshly built main form shares one project handler among its views, starts with
 * the pencil and Save disabled, and that adding a project updates the tabs, layer list and Save
 * item. Test parallelization is turned off for the assembly because tests share the static
 * Program.form and live WinForms controls.
 */
using System.Windows.Forms;
using Pixel_Studio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PixelStudio.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainFormJoinsTabsCanvasAndLayersThroughOneHandler()
        {
            Program.form = new MainForm();
            var handler = Program.form.projectHandler;
            Assert.Same(handler, Program.form.tabControl.ProjectHandler);
            Assert.Same(handler, Program.form.canvas.ProjectHandler);
            Assert.Same(handler, Program.form.layerView.ProjectHandler);
            Assert.Same(Program.form.pencil, Program.form.canvas.foreTool);
            Assert.False(Program.form.saveMenuItem.Enabled);

            var image = new CanvasObject("Sprite", 8, 8);
            handler.AddProject(image);

            Assert.Same(image, Program.form.tabControl.ActiveProject);
            Assert.Same(image.ActiveLayer, Program.form.layerView.ActiveLayer);
            Assert.Same(image.Layers, Program.form.layerView.Layers);
            Assert.Same(Program.form.tabControl, image.ObjectTabControl);
            Assert.True(Program.form.saveMenuItem.Enabled);
            Assert.Equal(Program.ThemeType.dark, Program.theme);
        }
    }
}
