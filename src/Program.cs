using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Pixel_Studio.Properties;

namespace Pixel_Studio
{
    static class Program
    {
        public enum ThemeType
        {
            light,
            dark,
            def = light
        }

        public static MainForm form;
        public static ThemeType theme = ThemeType.dark;

        /// <summary>
        /// The dash style of the grid lines, chosen by Settings.Default.GridStyle (0 solid, 1 dash,
        /// 2 dot, 3 dash-dot, 4 dash-dot-dot).
        /// </summary>
        public static DashStyle GridType
        {
            get
            {
                return (DashStyle)Settings.Default.GridStyle;
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            form = new MainForm();
            Application.Run(form);
        }
    }
}
