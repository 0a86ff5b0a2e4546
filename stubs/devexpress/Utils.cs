// Stand-in for DevExpress.Utils (DevExpress WinForms, not served): appearance settings and the image
// collection used by SelectCloudFolderForm, on System.Drawing and a WinForms ImageList.
// ImageCollectionStreamer converts from bytes (a .resx entry with mimetype
// application/x-microsoft.net.object.bytearray.base64): one image file (PNG, BMP...) holding a
// horizontal strip of square images, each as wide as the strip is high.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        private readonly Action<AppearanceObject> changed;
        private Font font;

        internal AppearanceObject(Action<AppearanceObject> changed)
        {
            this.changed = changed;
            Options = new AppearanceOptions(this);
        }

        public Font Font
        {
            get => font;
            // Setting Font here leaves UseFont unchanged, so the font reaches the control only
            // once UseFont is true; DevExpress turns UseFont on when Font is assigned.
            set { font = value; Changed(); }
        }

        public AppearanceOptions Options { get; }

        internal void Changed()
        {
            changed?.Invoke(this);
        }

        // Applies the font to the owner control when UseFont is on.
        internal static Action<AppearanceObject> FontOf(Control control)
        {
            return a =>
            {
                if (a.Options.UseFont && a.Font != null)
                {
                    control.Font = a.Font;
                }
            };
        }
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject owner;
        private bool useFont;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseFont
        {
            get => useFont;
            set { useFont = value; owner.Changed(); }
        }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        internal readonly ImageList ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

        public ImageCollection(IContainer container)
        {
            container?.Add(this);
            Images = new Images(ImageList);
        }

        public Images Images { get; }

        public ImageCollectionStreamer ImageStream
        {
            // Always reads back null in this stub, whereas DevExpress returns a streamer holding
            // the collection's images for serialization.
            get => null;
            set
            {
                ImageList.Images.Clear();
                Image strip = value?.Strip;
                if (strip == null || strip.Height == 0)
                {
                    return;
                }
                int size = strip.Height;
                ImageList.ImageSize = new Size(size, size);
                for (int x = 0; x + size <= strip.Width; x += size)
                {
                    Bitmap tile = new Bitmap(size, size);
                    using (Graphics g = Graphics.FromImage(tile))
                    {
                        g.DrawImage(strip, new Rectangle(0, 0, size, size), new Rectangle(x, 0, size, size), GraphicsUnit.Pixel);
                    }
                    ImageList.Images.Add(tile);
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ImageList.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class Images
    {
        private readonly ImageList list;

        internal Images(ImageList list)
        {
            this.list = list;
        }

        // Names the image at index; an index with no image (no strip in the resources) is left alone.
        public void SetKeyName(int index, string name)
        {
            if (index >= 0 && index < list.Images.Count)
            {
                list.Images.SetKeyName(index, name);
            }
        }
    }

    [TypeConverter(typeof(ImageCollectionStreamerConverter))]
    public sealed class ImageCollectionStreamer
    {
        internal ImageCollectionStreamer(Image strip)
        {
            Strip = strip;
        }

        internal Image Strip { get; }
    }

    internal class ImageCollectionStreamerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(byte[]) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is byte[] bytes)
            {
                return new ImageCollectionStreamer(new Bitmap(new MemoryStream(bytes)));
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
