using System.Collections.Generic;
using System.Drawing;

namespace Pixel_Studio
{
    /// <summary>
    /// Copies of a layer's image taken before each change; Undo puts the newest copy back.
    /// </summary>
    public class LayerHistory
    {
        private CanvasLayer layer;
        private Stack<Bitmap> undoPoints = new Stack<Bitmap>();

        public LayerHistory( CanvasLayer layer )
        {
            this.layer = layer;
        }

        public void AddUndoPoint()
        {
            undoPoints.Push( (Bitmap)layer.Image.Clone() );
        }

        public void Undo()
        {
            if ( undoPoints.Count > 0 )
                layer.SetImage( undoPoints.Pop() );
        }
    }
}
