using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Pixel_Studio;

namespace PixelStudio.Tests
{
    /// <summary>
    /// Creates the main form as Program does, and drives its controls as the mouse and keyboard would.
    /// </summary>
    static class TestUtil
    {
        public static MainForm NewForm()
        {
            Program.form = new MainForm();
            return Program.form;
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pixel-studio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Calls a control's protected event method, such as OnMouseDown, as a real event would.
        /// </summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        public static void Mouse(Control control, string method, MouseButtons button, int x, int y, int delta = 0)
        {
            Raise(control, method, new MouseEventArgs(button, 1, x, y, delta));
        }

        /// <summary>
        /// Paints the control into a bitmap of its size, which also lays out its tabs and draw area.
        /// </summary>
        public static Bitmap Paint(Control control)
        {
            Bitmap image = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(image))
            {
                PaintEventArgs e = new PaintEventArgs(g, control.ClientRectangle);
                Raise(control, "OnPaintBackground", e);
                Raise(control, "OnPaint", e);
            }
            return image;
        }

        /// <summary>
        /// The canvas point over the centre of an image pixel, after the canvas was painted.
        /// </summary>
        public static Point CanvasPoint(MainForm form, int x, int y)
        {
            float scale = form.canvas.ImageScale;
            return new Point((int)(form.canvas.GetDrawX() + (x + 0.5f) * scale), (int)(form.canvas.GetDrawY() + (y + 0.5f) * scale));
        }

        public static void OnCanvas(MainForm form, string method, MouseButtons button, int x, int y)
        {
            Point p = CanvasPoint(form, x, y);
            Mouse(form.canvas, method, button, p.X, p.Y);
        }

        /// <summary>
        /// Holds a real key (xdotool on the X display) while the action runs, since the tools read
        /// Control.ModifierKeys from the keyboard.
        /// </summary>
        public static void HoldKey(MainForm form, string key, Keys modifier, Action action)
        {
            form.Show();
            Point over = form.toolPanel.PointToScreen(new Point(5, form.toolPanel.Height - 5));
            Xdotool("mousemove " + over.X + " " + over.Y + " keydown " + key);
            try
            {
                WaitFor(() => Control.ModifierKeys == modifier);
                action();
            }
            finally
            {
                Xdotool("keyup " + key);
                WaitFor(() => Control.ModifierKeys == Keys.None);
            }
        }

        private static void Xdotool(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
            {
                p.WaitForExit();
            }
        }

        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 5000)
                    throw new TimeoutException("the key did not reach the form");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
