using System;
using System.Drawing;

namespace Pixel_Studio
{
    public class CanvasLayer
    {
        public String Name { get; set; }
        public Bitmap Image { get; private set; }
        public CanvasObject Parent { get; set; }
        public Rectangle TabRectangle { get; set; }
        public LayerHistory history { get; private set; }

        /// <summary>
        /// The first layer of a new image, named as NewLayer would name it in an empty image.
        /// </summary>
        public CanvasLayer( Bitmap image ) : this( "Layer0", image ) { }

        public CanvasLayer( String name, int width, int height ) : this( name, Utils.ImageUtil.CreateImage( width, height ) ) { }

        private CanvasLayer( String name, Bitmap image )
        {
            Name = name;
            Image = image;
            history = new LayerHistory( this );
        }

        public void SetImage( Bitmap image )
        {
            Image = image;
        }
    }
}
