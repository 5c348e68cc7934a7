using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxreRia.Utils;

namespace IxreRia.BLManager.Entities
{
    /// <summary>
    /// The picture(s) of a device with its clickable hotspots.
    /// </summary>
    public class DevicePicture
    {
        /// <summary>
        /// An empty picture without hotspots.
        /// </summary>
        public DevicePicture()
        {
            Hotspots = new HotspotCollection();
            Files = new List<string>();
            Width = 800;
            Height = 320;
        }

        /// <summary>
        /// The hotspots on the picture.
        /// </summary>
        public IxreRia.BLManager.Entities.HotspotCollection Hotspots { get; set; }

        /// <summary>
        /// The pictures, read from the picture files (Data/Images/) each time; a picture whose file is missing is blank.
        /// </summary>
        public List<ImageSource> Images
        {
            get
            {
                List<ImageSource> images = new List<ImageSource>();
                foreach (string file in Files.Count > 0 ? Files : new List<string> { string.Empty })
                {
                    string path = ConfigClass.GetDataFile(Path.Combine("Data", "Images", file));
                    if (File.Exists(path))
                    {
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.UriSource = new Uri(path, UriKind.Absolute);
                        image.EndInit();
                        image.Freeze();
                        images.Add(image);
                    }
                    else
                    {
                        images.Add(BitmapSource.Create(Width, Height, 96, 96, PixelFormats.Pbgra32, null, new byte[Width * Height * 4], Width * 4));
                    }
                }
                return images;
            }
        }

        /// <summary>
        /// File names of the pictures (in Data/Images/).
        /// </summary>
        internal List<string> Files { get; set; }

        /// <summary>
        /// Size of the picture in pixels (the hotspot coordinates' space).
        /// </summary>
        internal int Width { get; set; }

        /// <summary>
        /// Height of the picture in pixels.
        /// </summary>
        internal int Height { get; set; }
    }
}
