/*
 * Loads key/value pairs from an embedded resource in a given assembly whose name ends with the
 * given filename. The resource is located first, then read line by line; blank lines, lines
 * starting with # and lines without = are skipped. Each remaining line is split at its first =,
 * both sides are trimmed, one pair of matching outer quotes is removed and literal \n sequences
 * become newlines. A missing resource yields an empty dictionary, while more than one matching
 * resource throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace MeltaVo.Core.Code.Common.Services.Text
{
    public static class TextFileReader
    {
        public static Dictionary<string, string> ReadTextFile(Assembly assembly, string filename)
        {
            var translations = new Dictionary<string, string>();

            var stream = GetEmbeddedResourceStream(assembly, filename);
            if (stream == null)
            {
                return translations;
            }

            using (var streamreader = new StreamReader(stream))
            {
                while (streamreader.Peek() >= 0)
                {
                    var line = streamreader.ReadLine();
                    if (IsCommentLine(line) || !line.Contains("="))
                    {
                        continue;
                    }

                    // Splitting at the first = keeps any later = inside the value, so url = a=b
                    // gives the key url and the value a=b.
                    var splitLineIndex = line.IndexOf('=');
                    var key = line.Substring(0, splitLineIndex).Trim();
                    var value = line.Substring(splitLineIndex + 1).Trim();
                    if ((value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal)) ||
                        (value.StartsWith("'", StringComparison.Ordinal) && value.EndsWith("'", StringComparison.Ordinal)))
                    {
                        value = value.Substring(1, value.Length - 2);
                    }

                    if (value.Contains("\\n"))
                    {
                        value = value.Replace("\\n", "\n");
                    }

                    // A key repeated later in the file replaces the earlier value instead of
                    // making Add throw.
                    if (translations.ContainsKey(key))
                    {
                        translations.Remove(key);
                    }

                    translations.Add(key, value);
                }
            }

            return translations;
        }

        private static bool IsCommentLine(string line)
        {
            return string.IsNullOrEmpty(line) || line.StartsWith("#", StringComparison.Ordinal);
        }

        private static Stream GetEmbeddedResourceStream(Assembly assembly, string filename)
        {
            var resourceNames = assembly.GetManifestResourceNames();
            // Matching is a case-insensitive suffix test, so en.txt would also match a resource
            // named X.ten.txt; such overlaps end in the exception below.
            var filteredResourceNames = resourceNames.Where(x => x.EndsWith(filename, StringComparison.CurrentCultureIgnoreCase)).ToArray();
            if (!filteredResourceNames.Any())
            {
                return null;
            }

            if (filteredResourceNames.Count() > 1)
            {
                throw new Exception($"Multiple resources ending with {filename} found: {System.Environment.NewLine}{string.Join(System.Environment.NewLine, filteredResourceNames)}");
            }

            return assembly.GetManifestResourceStream(filteredResourceNames.Single());
        }
    }
}
