using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace IxreRia.DownloaderEngine
{
    /// <summary>
    /// Reads files of an update feed. A feed address (ConfData.UpdateUrl / DBUpdateUrl) is a base: an http(s) URL, a
    /// file URI or a folder path; its files are named relative to it.
    /// </summary>
    internal static class UpdateFeed
    {
        /// <summary>
        /// Time allowed for a server to answer.
        /// </summary>
        private const int TimeoutMilliseconds = 15000;

        /// <summary>
        /// Reads a feed file. <paramref name="onChunk"/> (may be null) gets the fraction read so far (NaN when the length is
        /// unknown); when it returns false reading stops and null is returned.
        /// </summary>
        /// <exception cref="ArgumentException">the address is empty</exception>
        /// <exception cref="IOException">the file cannot be read</exception>
        /// <exception cref="WebException">the server cannot be reached or has no such file</exception>
        internal static byte[] Read(string baseAddress, string fileName, Func<double, bool> onChunk)
        {
            if (string.IsNullOrWhiteSpace(baseAddress))
            {
                throw new ArgumentException("No update address is configured.");
            }
            string address = baseAddress.Trim();
            Uri uri;
            if (Uri.TryCreate(address, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                WebRequest request = WebRequest.Create(address.TrimEnd('/') + "/" + fileName);
                request.Timeout = TimeoutMilliseconds;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    return Copy(stream, response.ContentLength, onChunk);
                }
            }
            string folder = uri != null && uri.IsFile ? uri.LocalPath : address;
            using (FileStream stream = File.OpenRead(Path.Combine(folder, fileName)))
            {
                return Copy(stream, stream.Length, onChunk);
            }
        }

        /// <summary>
        /// The version written in a version file (its first line that is not empty or a '#' comment, e.g. "1.2.0.0"),
        /// or null when that line is no version.
        /// </summary>
        internal static Version ParseVersion(byte[] content)
        {
            Version version;
            string text = content == null ? "" : Encoding.UTF8.GetString(content).TrimStart('\uFEFF');
            string line = text.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0 && !l.StartsWith("#"));
            return Version.TryParse(line ?? "", out version) ? version : null;
        }

        private static byte[] Copy(Stream stream, long length, Func<double, bool> onChunk)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                byte[] buffer = new byte[16384];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    copy.Write(buffer, 0, read);
                    if (onChunk != null && !onChunk(length > 0 ? (double)copy.Length / length : double.NaN))
                    {
                        return null;
                    }
                }
                return copy.ToArray();
            }
        }
    }
}
