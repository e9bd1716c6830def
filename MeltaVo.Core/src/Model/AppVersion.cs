/*
 * Holds a three-part numeric version and compares versions part by part. Major decides first, then
 * minor, then micro, and the first part that differs settles the result. GreatherThan and
 * SmallerThan are strict, so two equal versions give false from both, and IsEqual covers that
 * case. ToVersionString and FromVersionString convert to and from dotted text such as "2.5.1".
 */
using System;

namespace MeltaVo.Core.Model
{
    public class AppVersion
    {
        /// <summary>
        /// Yields 0.0.0, the same value FromVersionString uses for any part it cannot read.
        /// </summary>
        public AppVersion(): this(0, 0, 0)
        {
        }

        public AppVersion(int major, int minor, int micro)
        {
            MajorNr = major;
            MinorNr = minor;
            MicroNr = micro;
        }

        public int MajorNr { get; set; }

        public int MinorNr { get; set; }

        public int MicroNr { get; set; }

        public bool GreatherThan(AppVersion other)
        {
            // A null version counts as lower than any version, so this returns true here, while
            // SmallerThan returns false.
            if (other == null)
            {
                return true;
            }
            else if (MajorNr > other.MajorNr)
            {
                return true;
            }
            else if (MajorNr < other.MajorNr)
            {
                return false;
            }
            else
            {
                if (MinorNr > other.MinorNr)
                {
                    return true;
                }
                else if (MinorNr < other.MinorNr)
                {
                    return false;
                }
                else 
                {
                    // Reached only when major and minor tie; for 1.2.3 against 1.2.3 the micro
                    // parts are equal too, so the result is false.
                    if (MicroNr > other.MicroNr)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        public bool SmallerThan(AppVersion other)
        {
            if (other == null)
            {
                return false;
            }
            else if (MajorNr < other.MajorNr)
            {
                return true;
            }
            else if (MajorNr > other.MajorNr)
            {
                return false;
            }
            else
            {
                if (MinorNr < other.MinorNr)
                {
                    return true;
                }
                else if (MinorNr > other.MinorNr)
                {
                    return false;
                }
                else
                {
                    if (MicroNr < other.MicroNr)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        public bool IsEqual(AppVersion other)
        {
            // Null is never equal, even to 0.0.0.
            if (other != null)
            {
                return MajorNr == other.MajorNr && MinorNr == other.MinorNr && MicroNr == other.MicroNr;
            }
            return false;
        }

        public string ToVersionString()
        {
            return $"{MajorNr}.{MinorNr}.{MicroNr}";
        }

        public static AppVersion FromVersionString(string versionString)
        {
            AppVersion answer = new AppVersion();

            string[] versionParts = versionString.Split(".".ToCharArray());

            int majorNr = 0;
            int minorNr = 0;
            int microNr = 0;

            if (versionParts.Length > 0)
            {
                // TryParse sets its out value to 0 on failure, so "1.x.3" gives 1.0.3 and an empty
                // string gives 0.0.0.
                int.TryParse(versionParts[0], out majorNr);
            }

            if (versionParts.Length > 1)
            {
                int.TryParse(versionParts[1], out minorNr);
            }

            if (versionParts.Length > 2)
            {
                int.TryParse(versionParts[2], out microNr);
            }

            // Writes over the zeros that the default constructor set.
            answer.MajorNr = majorNr;
            answer.MinorNr = minorNr;
            answer.MicroNr = microNr;

            return answer;
        }
    }
}
