/*
 * A layered bitmap document with one active layer, where every layer is rescaled to the object's
 * width and height. The public constructors either build a single blank layer or pass loading to
 * FileSystem according to the file extension. AddLayer is the only shown path into Layers, and it
 * also sets the active layer and the layer's Parent. Removing the last remaining layer instead
 * asks the owning tab control's project handler to drop the whole object. Draw paints the layers
 * in list order and then an optional grid, while saving and exporting go through dialogs on
 * Program.form using overridable filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using Pixel_Studio.Controls;
using Pixel_Studio.Project;
using Pixel_Studio.Utils;
using Pixel_Studio.Graphics;
using Pixel_Studio.Properties;

namespace Pixel_Studio
{
    public class CanvasObject
    {
        #region Members

        /// <summary>
        /// Canvas size in pixels; AddLayer stretches every incoming layer bitmap to exactly this
        /// size.
        /// </summary>
        public int width;
        public int height;

        public float drawOffsetX;
        public float drawOffsetY;

        /// <summary>
        /// Set from the ShowGrid setting in both public constructors; Draw reads it on each paint.
        /// </summary>
        public bool viewGrid;

        [Browsable(false)]
        public ObjectTabControl ObjectTabControl { get; set; }

        public Rectangle TabRectangle { get; set; }

        public Bitmap ActiveImage
        {
            get
            {
                if ( ActiveLayer != null )
                    return ActiveLayer.Image;
                else
                    return null;
            }
        }

        public CanvasLayer ActiveLayer { get; protected set; }
        public List<CanvasLayer> Layers { get; protected set; }

        /// <summary>
        /// Returns -1 when Layers is null, which can only happen after the protected constructor,
        /// because both public constructors create the list first.
        /// </summary>
        public int LayerCount
        {
            get
            {
                if ( Layers != null )
                    return Layers.Count;
                else
                    return -1;
            }
        }

        public String Name { get; protected set; }

        #region Settings

        public float scale = 1.0f;

        public virtual bool CanSave { get; set; } = true;
        public virtual bool CanExport { get; set; } = true;

        public virtual string SaveFilter { get; set; } = "PS Image (*.psi)|*.psi";
        public virtual string ExportFilter { get; set; } = "All Images (*.png, *.jpg)|*.png;*.jpg";

        public virtual String ObjectType { get; set; } = "OBJ";
        public virtual String LayerPrefix { get; set; } = "Layer";

        #endregion

        #endregion

        #region Constructors

        protected CanvasObject() { }

        public CanvasObject( String name, int width, int height )
        {
            Layers = new List<CanvasLayer>();
            this.width = width;
            this.height = height;

            SetName( name );
            AddLayer( new CanvasLayer( ImageUtil.CreateImage( width, height ) ) );

            viewGrid = Settings.Default.ShowGrid;
        }

        /// <summary>
        /// Width and height are not set here, so they stay 0 unless the FileSystem loader sets
        /// them; an unrecognised extension leaves Layers empty and ActiveLayer null.
        /// </summary>
        public CanvasObject( String path )
        {
            Layers = new List<CanvasLayer>();
            LoadFromPath( path );

            viewGrid = Settings.Default.ShowGrid;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The comparison is exact and case-sensitive, so a path ending in ".PNG" matches neither
        /// branch and loads nothing.
        /// </summary>
        public virtual void LoadFromPath( String path )
        {
            string extension = System.IO.Path.GetExtension( path );
            if ( extension == ".png" || extension == ".jpg" )
            {
                FileSystem.LoadImageFromImg( this, path );
            }
            else if ( extension == ".psi" )
            {
                FileSystem.LoadImageFromPSI( this, path );
            }
        }

        public void SetName( String name ) { SetName( name, true ); }
        public void SetName( String name, bool redraw )
        {
            this.Name = name;
        }

        /// <summary>
        /// Only a layer already in Layers can become active; any other layer throws instead of
        /// being added.
        /// </summary>
        public void SetLayer( CanvasLayer layer )
        {
            if ( Layers.Contains( layer ) )
                ActiveLayer = layer;
            else
                throw new ArgumentException( "Layer does not exist in Layers", "layer" );
        }

        public void SetLayer( int index ) { ActiveLayer = Layers[index]; }

        /// <summary>
        /// The new layer is named from the count before it is added, so with two layers it becomes
        /// "Layer2".
        /// </summary>
        public void NewLayer() { NewLayer( LayerPrefix + LayerCount ); }

        public void NewLayer( String name ) { AddLayer( new CanvasLayer( name, width, height ) ); }

        public void AddLayer( CanvasLayer layer ) { AddLayer( LayerCount, layer ); }

        /// <summary>
        /// The bitmap is replaced by a copy scaled to the canvas size, so a mismatched image is
        /// stretched rather than cropped; the inserted layer always becomes active, and the
        /// one-argument overload appends by passing LayerCount as the index.
        /// </summary>
        public void AddLayer( int index, CanvasLayer layer )
        {
            layer.SetImage( new Bitmap( layer.Image, width, height ) );
            Layers.Insert( index, layer );
            this.ActiveLayer = layer;

            layer.Parent = this;
        }

        /// <summary>
        /// The active layer's old index is applied to the shortened list minus one, with
        /// wraparound: with three layers and layer 0 active, after removal (0 + 2 - 1) % 2 = 1
        /// becomes active.
        /// </summary>
        public void RemoveLayer( CanvasLayer layer )
        {
            if ( LayerCount > 1 )
            {
                int setIndex = Layers.IndexOf( ActiveLayer );

                layer.Parent = null;
                Layers.Remove( layer );
                SetLayer( Layers[(setIndex + LayerCount - 1) % LayerCount] );
            }
            else
            {
                if ( ObjectTabControl != null )
                {
                    if ( ObjectTabControl.ProjectHandler != null )
                    {
                        ObjectTabControl.ProjectHandler.RemoveProject( this );
                    }
                }
            }
        }

        /// <summary>
        /// Same selection rule as the overload above, but by position; an index outside the list
        /// throws from List.RemoveAt after Parent has already been read.
        /// </summary>
        public void RemoveLayer( int index )
        {
            if ( LayerCount > 1 )
            {
                int setIndex = Layers.IndexOf( ActiveLayer );

                Layers[index].Parent = null;
                Layers.RemoveAt( index );
                SetLayer( Layers[(setIndex + LayerCount - 1) % LayerCount] );
            }
            else
            {
                if ( ObjectTabControl != null )
                {
                    if ( ObjectTabControl.ProjectHandler != null )
                    {
                        ObjectTabControl.ProjectHandler.RemoveProject( this );
                    }
                }
            }
        }

        /// <summary>
        /// Up means toward index 0, drawn earlier and so further underneath; index 0 wraps to the
        /// end, since with three layers (0 + 2) % 3 = 2 and inserting at 2 after removal appends.
        /// </summary>
        public void MoveLayerUp( CanvasLayer layer )
        {
            if ( Layers.Contains( layer ) )
            {
                int newIndex = (Layers.IndexOf( layer ) + LayerCount - 1) % LayerCount;
                Layers.Remove( layer );
                Layers.Insert( newIndex, layer );
            }
            else
                throw new ArgumentException( "Layer doesnt exist in Layers", "layer" );
        }

        /// <summary>
        /// Down means toward the end; the last index wraps to the front, since with three layers (2
        /// + 3 + 1) % 3 = 0.
        /// </summary>
        public void MoveLayerDown( CanvasLayer layer )
        {
            if ( Layers.Contains( layer ) )
            {
                int newIndex = (Layers.IndexOf( layer ) + LayerCount + 1) % LayerCount;
                Layers.Remove( layer );
                Layers.Insert( newIndex, layer );
            }
            else
                throw new ArgumentException( "Layer doesnt exist in Layers", "layer" );
        }

        public virtual bool Save( string path )
        {
            return FileSystem.SaveImage( this, path );
        }

        public virtual bool Export( string path )
        {
            return FileSystem.ExportImage( this, path );
        }

        /// <summary>
        /// Returns false when the dialog is cancelled, otherwise whatever Save reports.
        /// </summary>
        public virtual bool OpenSaveDialog()
        {
            Program.form.saveFileDialog.Filter = this.SaveFilter;
            if ( Program.form.saveFileDialog.ShowDialog() == DialogResult.OK )
            {
                return Save( Program.form.saveFileDialog.FileName );
            }

            return false;
        }

        public virtual bool OpenExportDialog()
        {
            Program.form.exportFileDialog.Filter = this.ExportFilter;
            if ( Program.form.exportFileDialog.ShowDialog() == DialogResult.OK )
            {
                return Export( Program.form.exportFileDialog.FileName );
            }

            return false;

        }

        /// <summary>
        /// The parameters are the on-screen rectangle and shadow the canvas size fields;
        /// nearest-neighbour with half pixel offset keeps enlarged pixels as sharp, aligned
        /// squares.
        /// </summary>
        public virtual void Draw( int x, int y, int width, int height, PaintEventArgs e )
        {
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;

            // Layers are drawn from index 0 upward, so a higher index covers the lower ones.
            for ( int i = 0; i < LayerCount; i++ )
            {
                e.Graphics.DrawImage( Layers[i].Image, x, y, width, height );
            }

            if ( viewGrid )
            {
                Grid.DrawGrid( Program.GridType, x, y, width, height, this, e );
            }
        }

        /// <summary>
        /// Returns the canvas field, not the size passed to Draw.
        /// </summary>
        public int GetWidth()
        {
            return this.width;
        }

        public int GetHeight()
        {
            return this.height;
        }

        #endregion
    }
}
