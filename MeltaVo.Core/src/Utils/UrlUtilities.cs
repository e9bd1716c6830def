/*
 * URL helpers for vacancy links and search queries. GetVacancyIdentifierForUrl removes the listed
 * extra path segments and takes the path segment after the vacancy segment. ParseQueryString and
 * ParseVacancySearchQuery split a query on '&' and '=' and decode values with UrlDecode. UrlDecode
 * turns %XX, %uXXXX and '+' into bytes and then decodes those bytes with the given encoding.
 * ExtractInts pulls every run of digits out of a text and is used here for hour ranges.
 */
using MeltaVo.Core.Model.Vacancies;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MeltaVo.Core.Utils
{
    public static class UrlUtilities
    {
        private static readonly string VacancyStartSegment = "/vacatures/";
        /// <summary>
        /// Each read returns a new array. Every listed segment is collapsed to "/", so
        /// "/vacatures/app/123" becomes "/vacatures/123".
        /// </summary>
        public static string[] VacancyIgnoreSegments => new[] {"/app/", "/mobile/", "/delen/"};

        public static string GetVacancyIdentifierForUrl(string fullVacancyUrl)
        {
            // The vacancy segment is checked before the ignore segments are removed.
            if (string.IsNullOrEmpty(fullVacancyUrl) || !fullVacancyUrl.Contains(VacancyStartSegment)) return string.Empty;

            try
            {
                foreach (var ignoreSegment in VacancyIgnoreSegments)
                {
                    if (fullVacancyUrl.Contains(ignoreSegment))
                    {
                        fullVacancyUrl = fullVacancyUrl.Replace(ignoreSegment, "/");
                    }
                }

                var urn = new UriBuilder(fullVacancyUrl).Uri;
                if (urn?.Segments.Length >= 3)
                {
                    return urn?.Segments[2].Trim(' ', '/', '?');
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        public static Dictionary<string, string> ParseQueryString(string query)
        {
            var result = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(query)) return result;

            foreach (
                var s in
                query.TrimStart('?').Split(new[] {'&'}, StringSplitOptions.RemoveEmptyEntries))
            {
                // Empty pieces are removed, so "a=" and "=b" each give one part and "a=b=c" gives
                // three. Any count other than two stores the first part with an empty value. For
                // example, "=b" stores the key "b" with an empty value.
                var parts = s.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    // Only the value is URL-decoded; both key and value are trimmed. A repeated
                    // key overwrites the earlier value.
                    result[parts[0].Trim()] = UrlDecode(parts[1]).Trim();
                }
                else
                {
                    result[parts[0].Trim()] = string.Empty;
                }
            }

            return result;
        }

        public static VacancySearch ParseVacancySearchQuery(string searchQuery)
        {
            if (string.IsNullOrEmpty(searchQuery)) return null;
            
            // Paging defaults to the first 20 results.
            var search = new VacancySearch {From = 0, Size = 20};

            // All three facet buckets are created up front, so the FirstOrDefault lookups below
            // always find their bucket.
            search.FacetValues.Add(new FacetSearchValues {FacetCode = "di", ValueCodes = new List<string>() });
            search.FacetValues.Add(new FacetSearchValues {FacetCode = "el", ValueCodes = new List<string>() });
            search.FacetValues.Add(new FacetSearchValues {FacetCode = "te", ValueCodes = new List<string>() });

            foreach (
              var s in
              searchQuery.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = s.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                // Pairs without exactly two parts and unknown keys are skipped. A repeated facet
                // key adds another value, while a repeated scalar key overwrites the earlier
                // value.
                if (parts.Length == 2)
                {
                    //@"afstand=20"
                    if (parts[0].Trim() == "afstand")
                    {
                        //parse radius
                        search.Radius = NumberUtils.ParseInt(UrlDecode(parts[1]).Trim());
                    }

                    //@"locatie=34286"
                    if (parts[0].Trim() == "locatie")
                    {
                        //parse city
                        search.City = UrlDecode(parts[1]).Trim();
                    }

                    //zoekterm=afd
                    if(parts[0].Trim() == "zoekterm")
                    {
                        //parse text
                        search.Text = UrlDecode(parts[1]).Trim();
                    }

                    //@"urenperweek=24-92"
                    if (parts[0].Trim() == "urenperweek")
                    {
                        //parse hours
                        var ints = ExtractInts(UrlDecode(parts[1]).Trim());
                        // Exactly two numbers are needed: "24-92" gives MinHours 24 and MaxHours
                        // 92. "24" or "24-32-40" leave the hours unset.
                        if(ints?.Count == 2)
                        {
                            search.MinHours = ints[0];
                            search.MaxHours = ints[1];
                        }

                    }

                    //vakgebied=zorg-en-welzijn
                    if (parts[0].Trim() == "vakgebied") {
                        //"di"
                        search.FacetValues.FirstOrDefault(p => p.FacetCode == "di").ValueCodes.Add( UrlDecode(parts[1]).Trim());
                    }

                    //opleidingsniveau=hbo
                    if (parts[0].Trim() == "opleidingsniveau")
                    {
                        //"el"
                        search.FacetValues.FirstOrDefault(p => p.FacetCode == "el").ValueCodes.Add(UrlDecode(parts[1]).Trim());
                    }

                    //soortdienstverband=vast
                    if (parts[0].Trim() == "soortdienstverband")
                    {
                        //"te"
                        search.FacetValues.FirstOrDefault(p => p.FacetCode == "te").ValueCodes.Add(UrlDecode(parts[1]).Trim());
                    }

                    
                }
            }

            return search;
        }


        /// <summary>
        /// Every digit run becomes an int, so "24-92" gives [24, 92]. A run too large for an int
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public static List<int> ExtractInts(string input)
        {
            return Regex.Matches(input, @"\d+")
            .Cast<Match>()
            .Select(x => Convert.ToInt32(x.Value))
            .ToList();
        }

        /// <summary>
        /// Null or empty input becomes an empty string here, whereas the two-argument overload
        /// returns null for null.
        /// </summary>
        public static string UrlDecode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            return UrlDecode(str, Encoding.UTF8);
        }

        /// <summary>
        /// A char up to 255 is written as one raw byte, so %C3%A9 yields the bytes C3 and A9, which
        /// UTF-8 later decodes to "é". A larger char, such as one from %u20AC, is encoded with the
        /// target encoding.
        /// </summary>
        private static void WriteCharBytes(IList buf, char ch, Encoding e)
        {
            if (ch > 255)
            {
                foreach (var b in e.GetBytes(new char[] { ch }))
                    buf.Add(b);
            }
            else
                buf.Add((byte)ch);
        }

        public static string UrlDecode(string s, Encoding e)
        {
            if (s == null) return null;

            // Text with no '%' and no '+' needs no decoding and is returned as is.
            if (s.IndexOf('%') == -1 && s.IndexOf('+') == -1) return s;

            if (e == null) e = Encoding.UTF8;

            long len = s.Length;
            var bytes = new List<byte>();
            int xchar;
            char ch;

            int idx = 0;
            byte[] buf;
            while (idx < len)
            {
                ch = s[idx];

                // A '%' is decoded only when two more characters follow and the next one is not
                // '%'. Otherwise it falls through below and is copied literally.
                if (ch == '%' && idx + 2 < len && s[idx + 1] != '%')
                {
                    // %uXXXX needs the 'u' and four hex digits present, so "%u0041" decodes to
                    // 'A'.
                    if (s[idx + 1] == 'u' && idx + 5 < len)
                    {
                        // unicode hex sequence
                        xchar = GetChar(s, idx + 2, 4);
                        if (xchar != -1)
                        {
                            WriteCharBytes(bytes, (char)xchar, e);
                            // This skips the 'u' and four digits; the idx++ below skips the '%'.
                            idx += 5; // 0 - '%'
                        }
                        else
                            WriteCharBytes(bytes, '%', e);
                    }
                    else if ((xchar = GetChar(s, idx + 1, 2)) != -1)
                    {
                        WriteCharBytes(bytes, (char)xchar, e);
                        idx += 2;
                    }
                    else
                    {
                        // Invalid hex such as "%zz" keeps the '%', and decoding continues with the
                        // 'z'.
                        WriteCharBytes(bytes, '%', e);
                    }
                    idx++;
                    continue;
                }

                if (ch == '+')
                    WriteCharBytes(bytes, ' ', e);
                else
                    WriteCharBytes(bytes, ch, e);

                idx++;
            }

            buf = bytes.ToArray();
            bytes = null;
            return e.GetString(buf, 0, buf.Length);
        }

        private static int GetInt(byte b)
        {
            var c = (char)b;

            if (c >= '0' && c <= '9') return c - '0';

            if (c >= 'a' && c <= 'f') return c - 'a' + 10;

            if (c >= 'A' && c <= 'F') return c - 'A' + 10;

            return -1;
        }

        /// <summary>
        /// Reads the given number of hex digits from offset, most significant first: "4A" gives
        /// 4*16+10 = 74. A non-hex or non-ASCII character gives -1.
        /// </summary>
        private static int GetChar(string str, int offset, int length)
        {
            var value = 0;
            var end = length + offset;

            for (var i = offset; i < end; i++)
            {
                var ch = str[i];

                if (ch > 127) return -1;

                var current = GetInt((byte)ch);
                if (current == -1) return -1;

                value = (value << 4) + current;
            }

            return value;
        }
    }
}
