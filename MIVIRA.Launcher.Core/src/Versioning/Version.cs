/*
 * Dotted numeric version, parsed into integer parts and compared part by part.
 */
using System;
using System.Linq;

namespace MIVIRA.Launcher.Core.Versioning
{
    public class Version : IVersion
    {
        private readonly int[] _parts;

        private Version(int[] parts)
        {
            _parts = parts;
        }

        public static Version Parse(string version)
        {
            // Each part goes through int.Parse, so 1.2a throws and 01.2 prints back as 1.2.
            return new Version(version.Trim().Split('.').Select(int.Parse).ToArray());
        }

        public int CompareTo(IVersion other)
        {
            var otherParts = ((Version)other)._parts;

            for (int i = 0; i < Math.Max(_parts.Length, otherParts.Length); i++)
            {
                // Missing parts count as 0, so 1.2 equals 1.2.0; the cast above throws for other
                // IVersion types.
                int result = _parts.ElementAtOrDefault(i).CompareTo(otherParts.ElementAtOrDefault(i));

                if (result != 0)
                    return result;
            }

            return 0;
        }

        public override string ToString()
        {
            return string.Join(".", _parts);
        }
    }
}
