/*
 * Finds an embedded resource in a given assembly by the end of its manifest name and returns it as
 * a stream, a byte array or a string. The byte and string helpers both go through
 * GetEmbeddedResourceStream, so they share its rules: no match gives null, and more than one match
 * throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MeltaVo.Core.Utils
{
    public static class ResourceLoader
    {
        public static Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName)
        {
            var names = assembly.GetManifestResourceNames();
            // A suffix match that ignores case, so "data.json" finds "App.Resources.data.json". A
            // short suffix can match several names and reach the exception below.
            var matchingNames = names.Where(x => x.EndsWith(resourceFileName, StringComparison.CurrentCultureIgnoreCase))
                .ToArray();

            if (!matchingNames.Any())
            {
                return null;
            }

            if (matchingNames.Count() > 1)
            {
                // The message lists every matching name on its own line so the ambiguity can be
                // resolved.
                throw new Exception(string.Format("Multiple resources ending with {0} found: {1}{2}", resourceFileName,
                    Environment.NewLine, string.Join(Environment.NewLine, matchingNames)));
            }


            return assembly.GetManifestResourceStream(matchingNames.Single());
        }

        public static byte[] GetEmbeddedResourceBytes(Assembly assembly, string resourceFileName)
        {
            var stream = GetEmbeddedResourceStream(assembly, resourceFileName);

            if (stream is null)
            {
                return default(byte[]);
            }

            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);

                // ToArray copies everything read from the resource into a new array.
                return ms.ToArray();
            }
        }

        public static string GetEmbeddedResourceString(Assembly assembly, string resourceFileName)
        {
            var stream = GetEmbeddedResourceStream(assembly, resourceFileName);

            if (stream is null)
            {
                return default;
            }

            // StreamReader detects a byte order mark and otherwise reads UTF-8. Disposing the
            // reader also disposes the resource stream.
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
