/*
 * Loads images into a CanvasObject and writes them back out. Plain images become one layer with
 * the file's size. The layered reader and SaveImage walk the same field order, so a saved file
 * reads back with its size, layer names, order and pixels. The project name always comes from the
 * file name. Save and export report failure as false, while loading lets errors from the file or
 * reader propagate.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Pixel_Studio.Project
{
    /// <summary>
    /// Reads and writes images. The layered format (.psi, and .psa for animations) holds the
    /// width, the height and the layer count, then each layer's name and its PNG bytes, bottom
    /// layer first.
    /// </summary>
    public static class FileSystem
    {
        public static void LoadImageFromImg(CanvasObject obj, string path)
        {
            Bitmap image;
            // Copied so that the file is not kept open.
            using (Image file = Image.FromFile(path))
            {
                image = new Bitmap(file);
            }
            obj.width = image.Width;
            obj.height = image.Height;
            // "tile.png" names the project "tile"; the single layer takes the name Layer0.
            obj.SetName(Path.GetFileNameWithoutExtension(path));
            obj.AddLayer(new CanvasLayer(image));
        }

        public static void LoadImageFromPSI(CanvasObject obj, string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                obj.width = reader.ReadInt32();
                obj.height = reader.ReadInt32();
                obj.SetName(Path.GetFileNameWithoutExtension(path));
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // ReadString reads the length-prefixed string that BinaryWriter.Write(string)
                    // produced, and the next Int32 is the PNG byte count written before the bytes.
                    string name = reader.ReadString();
                    byte[] png = reader.ReadBytes(reader.ReadInt32());
                    CanvasLayer layer = new CanvasLayer(new Bitmap(new MemoryStream(png)));
                    // The layer is built under the default name, then renamed to the stored one.
                    layer.Name = name;
                    obj.AddLayer(layer);
                }
            }
        }

        public static bool SaveImage(CanvasObject obj, string path)
        {
            try
            {
                // File.Create replaces an existing file; if the folder is missing it throws and
                // the method returns false.
                using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
                {
                    writer.Write(obj.width);
                    writer.Write(obj.height);
                    writer.Write(obj.LayerCount);
                    foreach (CanvasLayer layer in obj.Layers)
                    {
                        // Each layer is encoded to PNG in memory first because its length must be
                        // written ahead of the bytes.
                        MemoryStream png = new MemoryStream();
                        layer.Image.Save(png, ImageFormat.Png);
                        writer.Write(layer.Name);
                        writer.Write((int)png.Length);
                        writer.Write(png.ToArray());
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Flattens the layers from index 0 upward into one image, saved as JPEG for .jpg and as
        /// PNG otherwise.
        /// </summary>
        public static bool ExportImage(CanvasObject obj, string path)
        {
            try
            {
                using (Bitmap image = Utils.ImageUtil.CreateImage(obj.width, obj.height))
                {
                    using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(image))
                    {
                        foreach (CanvasLayer layer in obj.Layers)
                        {
                            // Later layers are drawn over earlier ones with alpha blending, so
                            // index 0 is the bottom.
                            gfx.DrawImage(layer.Image, 0, 0, obj.width, obj.height);
                        }
                    }
                    // The comparison is exact, so only a lowercase .jpg gives JPEG, and JPEG keeps
                    // no transparency.
                    image.Save(path, Path.GetExtension(path) == ".jpg" ? ImageFormat.Jpeg : ImageFormat.Png);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
