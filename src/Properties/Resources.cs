using System.Drawing;

namespace Pixel_Studio.Properties
{
    /// <summary>
    /// Images embedded in the assembly under Properties.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap renderer_dark_check
        {
            get
            {
                return new Bitmap(typeof(Resources), "renderer_dark_check.png");
            }
        }
    }
}
