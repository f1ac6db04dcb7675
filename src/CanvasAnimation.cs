/*
 * Shows a layered image as an animation. A .psa file is read with the same layered reader as .psi.
 * Painting draws only the active layer, scaled with sharp pixel edges, then the grid if it is
 * turned on.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Pixel_Studio.Project;
using Pixel_Studio.Graphics;

namespace Pixel_Studio
{
    /// <summary>
    /// An image whose layers are the frames of an animation; only the active frame is shown.
    /// </summary>
    public class CanvasAnimation : CanvasObject
    {
        /// <summary>
        /// False keeps the Export menu item disabled for animations.
        /// </summary>
        public override bool CanExport { get; set; } = false;
        public override string SaveFilter { get; set; } = "PS Animation (*.psa)|*.psa";
        public override String LayerPrefix { get; set; } = "Frame";

        public CanvasAnimation( String path ) : base( path ) { }

        public override void LoadFromPath( String path )
        {
            if ( System.IO.Path.GetExtension( path ) == ".psa" )
            {
                FileSystem.LoadImageFromPSI( this, path );
            }
        }

        public override void Draw( int x, int y, int width, int height, PaintEventArgs e )
        {
            // Nearest-neighbour scaling keeps each image pixel a hard-edged block instead of
            // blurring it.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;

            if ( ActiveLayer != null )
            {
                e.Graphics.DrawImage( ActiveLayer.Image, x, y, width, height );
            }

            if ( viewGrid )
            {
                Grid.DrawGrid( Program.GridType, x, y, width, height, this, e );
            }
        }
    }
}
