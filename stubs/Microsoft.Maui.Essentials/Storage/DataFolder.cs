// Part of the stand-in for Microsoft.Maui.Essentials: the one data folder (MELTAVO_DATA_DIR) under which
// preferences, app data and cache are kept.
using System;
using System.IO;

namespace Microsoft.Maui.Storage
{
    public static class DataFolder
    {
        public static string Root
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("MELTAVO_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Path.GetTempPath(), "meltavo-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string Sub(string name)
        {
            var dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
