/*
 * Describes one listed blob by path and size. The constructor does not set LastUpdateDate, so it
 * stays DateTime.MinValue until assigned.
 */
using System;

namespace Talsaro.App.DaldaVik
{
    public class BlobInfo
    {
        public string Path { get; set; } = string.Empty;

        public DateTime LastUpdateDate { get; set; } = DateTime.MinValue;

        public uint Size { get; set; } = 0;

        public BlobInfo(string path, uint size)
        {
            Path = path;
            Size = size;
        }
    }
}
