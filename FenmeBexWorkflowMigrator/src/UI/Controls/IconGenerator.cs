/*
 * Wraps an image in a single-entry ICO container built in memory, made of a six-byte header, one
 * sixteen-byte directory entry and the image saved as PNG, and loads an Icon from that stream.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace FenmeBex.WorkflowMigrator.UI.Controls
{
    public static class IconGenerator
    {
        public static Icon IconFromImage(Image img)
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // ICO header: a reserved zero, type 1 for an icon, then a count of one image
                    // entry.
                    bw.Write((short)0);
                    bw.Write((short)1);
                    bw.Write((short)1);
                    var width = img.Width;
                    // The directory entry holds sizes in one byte, and the ICO format uses 0 to
                    // mean 256, so any width of 256 or more is written as 0.
                    if (width >= 256)
                    {
                        width = 0;
                    }

                    bw.Write((byte)width);
                    var height = img.Height;
                    if (height >= 256)
                    {
                        height = 0;
                    }

                    bw.Write((byte)height);
                    bw.Write((byte)0);
                    bw.Write((byte)0);
                    bw.Write((short)0);
                    bw.Write((short)0);
                    // The PNG's byte count is unknown until it has been written, so a zero
                    // placeholder goes here and is patched once the image is saved.
                    var imageSizePosition = ms.Position;
                    bw.Write(0);
                    // The stream is at 18 after the placeholder, and adding four for this offset
                    // field gives 22, the 6-byte header plus the 16-byte entry, where the PNG data
                    // begins.
                    var imageOffset = (int)ms.Position + 4;
                    bw.Write(imageOffset);
                    img.Save(ms, ImageFormat.Png);
                    var imageSize = (int)ms.Position - imageOffset;
                    ms.Seek(imageSizePosition, SeekOrigin.Begin);
                    bw.Write(imageSize);
                    // Rewind so the Icon constructor reads from the header.
                    ms.Seek(0, SeekOrigin.Begin);

                    return new Icon(ms);
                }
            }
        }
    }
}
