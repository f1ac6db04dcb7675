/*
 * Builds the main window and routes user actions to one shared ProjectHandler. The constructor
 * creates the menus, tool buttons, canvas and layer panel and docks them. It hands the tab
 * control, layer view and canvas to the handler before calling the Init methods, and starts with
 * the pencil on both mouse buttons. Menu handlers act on the handler's active project or layer,
 * then redraw. UpdateMenuStrip disables the items whose handlers need an open project, so it must
 * run again whenever the active project or its grid flag changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Pixel_Studio.Components;
using Pixel_Studio.Controls;
using Pixel_Studio.Renderers;
using Pixel_Studio.Tools;

namespace Pixel_Studio
{
    /// <summary>
    /// The main window: menus, project tabs, tool buttons, canvas and layer list, joined through
    /// one ProjectHandler.
    /// </summary>
    public class MainForm : Form
    {
        public ProjectHandler projectHandler = new ProjectHandler();
        public MenuStrip menuStrip = new MenuStrip();
        public ObjectTabControl tabControl = new ObjectTabControl();
        public FlowLayoutPanel toolPanel = new FlowLayoutPanel();
        public Pencil pencil = new Pencil();
        public Eraser eraser = new Eraser();
        public RectangleTool rectangleTool = new RectangleTool();
        public Canvas canvas = new Canvas();
        public LayerView layerView = new LayerView();
        public Scrollbar scrollbar = new Scrollbar();

        public OpenFileDialog openFileDialog = new OpenFileDialog();
        public SaveFileDialog saveFileDialog = new SaveFileDialog();
        public SaveFileDialog exportFileDialog = new SaveFileDialog();
        public ColorDialog colourDialog = new ColorDialog();

        public ToolStripMenuItem saveMenuItem;
        public ToolStripMenuItem exportMenuItem;
        public ToolStripMenuItem closeMenuItem;
        public ToolStripMenuItem undoMenuItem;
        public ToolStripMenuItem swapToolsMenuItem;
        public ToolStripMenuItem gridMenuItem;
        public ToolStripMenuItem newLayerMenuItem;
        public ToolStripMenuItem removeLayerMenuItem;
        public ToolStripMenuItem moveLayerUpMenuItem;
        public ToolStripMenuItem moveLayerDownMenuItem;

        public MainForm()
        {
            Text = "Pixel Studio";
            ClientSize = new Size(1000, 650);
            // Only the dark theme changes the form's colours; the light theme keeps the WinForms
            // defaults.
            if (Program.theme == Program.ThemeType.dark)
            {
                BackColor = tabControl.colourPalette.DarkBackNormColour;
                ForeColor = tabControl.colourPalette.DarkForeNormColour;
            }

            // Lists only the extensions the project handler opens; a file of any other type opens
            // nothing.
            openFileDialog.Filter = "All Images (*.png, *.jpg, *.psi, *.psa)|*.png;*.jpg;*.psi;*.psa";

            menuStrip.Renderer = new MenuStripRenderer();
            menuStrip.Items.Add(new ToolStripMenuItem("&File", null,
                new ToolStripMenuItem("&New...", null, NewImage_Click) { ShortcutKeys = Keys.Control | Keys.N },
                new ToolStripMenuItem("&Open...", null, Open_Click) { ShortcutKeys = Keys.Control | Keys.O },
                saveMenuItem = new ToolStripMenuItem("&Save...", null, Save_Click) { ShortcutKeys = Keys.Control | Keys.S },
                exportMenuItem = new ToolStripMenuItem("&Export...", null, Export_Click) { ShortcutKeys = Keys.Control | Keys.E },
                closeMenuItem = new ToolStripMenuItem("&Close", null, Close_Click) { ShortcutKeys = Keys.Control | Keys.W }));
            menuStrip.Items.Add(new ToolStripMenuItem("&Edit", null,
                undoMenuItem = new ToolStripMenuItem("&Undo", null, Undo_Click) { ShortcutKeys = Keys.Control | Keys.Z },
                swapToolsMenuItem = new ToolStripMenuItem("S&wap Tools", null, SwapTools_Click) { ShortcutKeys = Keys.Control | Keys.X }));
            menuStrip.Items.Add(new ToolStripMenuItem("&View", null,
                gridMenuItem = new ToolStripMenuItem("&Grid", null, Grid_Click) { ShortcutKeys = Keys.Control | Keys.G }));
            menuStrip.Items.Add(new ToolStripMenuItem("&Layer", null,
                newLayerMenuItem = new ToolStripMenuItem("&New Layer", null, NewLayer_Click) { ShortcutKeys = Keys.Control | Keys.L },
                removeLayerMenuItem = new ToolStripMenuItem("&Remove Layer", null, RemoveLayer_Click),
                moveLayerUpMenuItem = new ToolStripMenuItem("Move Layer &Up", null, MoveLayerUp_Click),
                moveLayerDownMenuItem = new ToolStripMenuItem("Move Layer &Down", null, MoveLayerDown_Click)));
            // The drop-down menus get the same renderer as the strip, so opened menus are drawn
            // the same way as the bar.
            foreach (ToolStripMenuItem menu in menuStrip.Items)
            {
                menu.DropDown.Renderer = menuStrip.Renderer;
            }

            tabControl.Dock = DockStyle.Top;
            tabControl.Height = 30;

            toolPanel.Dock = DockStyle.Left;
            toolPanel.Width = 80;
            toolPanel.FlowDirection = FlowDirection.TopDown;
            pencil.Text = "Pencil";
            eraser.Text = "Eraser";
            rectangleTool.Text = "Rectangle";
            // Each tool button picks its tool on mouse-up (left for the fore tool, right for the
            // back tool) and opens a colour dialog on double-click.
            foreach (Tool tool in new Tool[] { pencil, eraser, rectangleTool })
            {
                tool.Size = new Size(70, 30);
                tool.FlatStyle = FlatStyle.Flat;
                tool.MouseUp += Tool_MouseUp;
                tool.MouseDoubleClick += Tool_MouseDoubleClick;
                toolPanel.Controls.Add(tool);
            }

            canvas.Dock = DockStyle.Fill;
            // The wheel goes to the focused control, so the canvas and the layer list take the
            // focus when the pointer moves over them.
            canvas.MouseMove += FocusUnderPointer;
            layerView.MouseMove += FocusUnderPointer;

            // The scrollbar docks right inside this panel and the layer view fills the rest; the
            // scrollbar starts hidden.
            Panel layerPanel = new Panel();
            layerPanel.Dock = DockStyle.Right;
            layerPanel.Width = 200;
            layerView.Dock = DockStyle.Fill;
            scrollbar.Dock = DockStyle.Right;
            scrollbar.Width = 12;
            scrollbar.Visible = false;
            layerPanel.Controls.Add(layerView);
            layerPanel.Controls.Add(scrollbar);

            // Docking is laid out from the last-added control back to the first. So the menu strip
            // takes the top edge, the tab bar sits below it, the side panels take their edges, and
            // the canvas, added first, fills what remains.
            Controls.Add(canvas);
            Controls.Add(layerPanel);
            Controls.Add(toolPanel);
            Controls.Add(tabControl);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            // The handler gets its three views before Init runs; the start-up test expects each of
            // them to report this same handler afterwards.
            projectHandler.TabControl = tabControl;
            projectHandler.LayerView = layerView;
            projectHandler.Canvas = canvas;
            projectHandler.Init();
            // The layer view and scrollbar are linked both ways before either Init is called.
            layerView.Scrollbar = scrollbar;
            scrollbar.ParentControl = layerView;
            layerView.Init();
            scrollbar.Init();

            canvas.SetForeTool(pencil);
            canvas.SetBackTool(pencil);
            // Run last so that, with no project yet, every item needing one starts disabled.
            UpdateMenuStrip();
        }

        /// <summary>
        /// Enables the items that need an open project, and checks the grid item.
        /// </summary>
        public void UpdateMenuStrip()
        {
            CanvasObject project = projectHandler.ActiveProject;
            bool open = project != null;
            // Save and Export also ask the project itself; an animation, for one, reports
            // CanExport false.
            saveMenuItem.Enabled = open && project.CanSave;
            exportMenuItem.Enabled = open && project.CanExport;
            // The click handlers below read ActiveProject or ActiveLayer without a null check, and
            // a disabled item raises no click, so these flags keep them from running with nothing
            // open.
            closeMenuItem.Enabled = open;
            undoMenuItem.Enabled = open;
            gridMenuItem.Enabled = open;
            // The check mark follows the active project's own grid flag, since each project keeps
            // its own.
            gridMenuItem.Checked = open && project.viewGrid;
            newLayerMenuItem.Enabled = open;
            removeLayerMenuItem.Enabled = open;
            moveLayerUpMenuItem.Enabled = open;
            moveLayerDownMenuItem.Enabled = open;
        }

        private void NewImage_Click(object sender, EventArgs e)
        {
            using (NewImageDialog dialog = new NewImageDialog())
            {
                // Only OK adds a project; the using block disposes the dialog either way, after
                // its values are read.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    projectHandler.AddProject(new CanvasObject(dialog.ImageName, dialog.ImageWidth, dialog.ImageHeight));
                }
            }
        }

        private void Open_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                projectHandler.OpenFile(openFileDialog.FileName);
            }
        }

        private void Save_Click(object sender, EventArgs e)
        {
            projectHandler.ActiveProject.OpenSaveDialog();
        }

        private void Export_Click(object sender, EventArgs e)
        {
            projectHandler.ActiveProject.OpenExportDialog();
        }

        private void Close_Click(object sender, EventArgs e)
        {
            projectHandler.RemoveProject(projectHandler.ActiveProject);
        }

        private void Undo_Click(object sender, EventArgs e)
        {
            // Undo swaps the layer's bitmap for the last saved copy, so the views must be redrawn
            // to show it; with no saved copies nothing changes.
            projectHandler.ActiveLayer.history.Undo();
            projectHandler.Redraw();
        }

        private void SwapTools_Click(object sender, EventArgs e)
        {
            canvas.SwitchTools();
        }

        private void Grid_Click(object sender, EventArgs e)
        {
            // UpdateMenuStrip reads the check mark back from this flag, so the toggle must come
            // first.
            projectHandler.ActiveProject.viewGrid = !projectHandler.ActiveProject.viewGrid;
            UpdateMenuStrip();
            canvas.Redraw();
        }

        private void NewLayer_Click(object sender, EventArgs e)
        {
            projectHandler.NewLayer();
        }

        private void RemoveLayer_Click(object sender, EventArgs e)
        {
            // Removing the last layer also closes the project, as the close test shows.
            projectHandler.RemoveActiveLayer();
        }

        private void MoveLayerUp_Click(object sender, EventArgs e)
        {
            // Layer order sets what covers what, so the views are redrawn after a move.
            projectHandler.ActiveProject.MoveLayerUp(projectHandler.ActiveLayer);
            projectHandler.Redraw();
        }

        private void MoveLayerDown_Click(object sender, EventArgs e)
        {
            projectHandler.ActiveProject.MoveLayerDown(projectHandler.ActiveLayer);
            projectHandler.Redraw();
        }

        private void FocusUnderPointer(object sender, EventArgs e)
        {
            ((Control)sender).Focus();
        }

        private void Tool_MouseUp(object sender, MouseEventArgs e)
        {
            // Left and right pick separate tools, so each mouse button can draw with its own;
            // other buttons are ignored.
            if (e.Button == MouseButtons.Left)
            {
                canvas.SetForeTool((Tool)sender);
            }
            else if (e.Button == MouseButtons.Right)
            {
                canvas.SetBackTool((Tool)sender);
            }
        }

        private void Tool_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Left double-click edits the tool's fore colour and right edits its back colour,
            // matching the buttons that pick the tools.
            if (e.Button == MouseButtons.Left)
            {
                ((Tool)sender).OpenForeColourDialog();
            }
            else if (e.Button == MouseButtons.Right)
            {
                ((Tool)sender).OpenBackColourDialog();
            }
        }
    }
}
