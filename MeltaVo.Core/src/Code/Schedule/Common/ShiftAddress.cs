/*
 * Postal address of a shift location with two renderings: one plus-joined string for map queries
 * and a multi-line display text.
 */
using System.Text;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftAddress
    {
        public string Street { get; set; }

        public string HouseNumber { get; set; }

        public string HouseNumberSuffix { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Street, house number, suffix, postal code and city are joined with plus signs and one
        /// comma, then every space becomes a plus. Street "Main Street", number "12", suffix "A",
        /// postal code "1234 AB" and city "Town" give "Main+Street+12+A,1234+AB+Town". The comma is
        /// written even when every part is empty, which gives ",".
        /// </summary>
        public string GetMapLocationAddress()
        {
            var stringBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(Street))
            {
                stringBuilder.Append(Street);
                stringBuilder.Append("+");
            }

            if (!string.IsNullOrEmpty(HouseNumber))
            {
                stringBuilder.Append(HouseNumber);
            }

            if (!string.IsNullOrEmpty(HouseNumberSuffix))
            {
                stringBuilder.Append("+");
                stringBuilder.Append(HouseNumberSuffix);
            }

            stringBuilder.Append(",");

            if (!string.IsNullOrEmpty(PostalCode))
            {
                stringBuilder.Append(PostalCode);
                stringBuilder.Append("+");
            }

            if (!string.IsNullOrEmpty(City))
            {
                stringBuilder.Append(City);
            }

            var result = stringBuilder.ToString().Replace(" ", "+");

            return result;
        }

        /// <summary>
        /// The text has up to three lines: Name, then street and number with an optional dash and
        /// suffix, then postal code and city.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            // This stays true while nothing has been written, so a line break goes only between
            // lines and never before the first.
            var addNewLine = true;

            if (!string.IsNullOrEmpty(Name))
            {
                stringBuilder.Append(Name);
                addNewLine = false;
            }


            // The street line needs both street and house number. If either is missing the line is
            // dropped, and a suffix is then not shown either.
            if (!string.IsNullOrEmpty(Street) && !string.IsNullOrEmpty(HouseNumber))
            {
                if (!addNewLine)
                {
                    stringBuilder.Append("\n");
                }

                addNewLine = false;

                stringBuilder.Append($"{Street} {HouseNumber}");

                if (!string.IsNullOrEmpty(HouseNumberSuffix))
                {
                    stringBuilder.Append($"-{HouseNumberSuffix}");
                }
            }

            if (!string.IsNullOrEmpty(PostalCode) || !string.IsNullOrEmpty(City))
            {
                if (!addNewLine)
                {
                    stringBuilder.Append("\n");
                }

                // Both parts are written with a space between them, even when one of them is
                // empty.
                stringBuilder.Append($"{PostalCode} {City}");
            }

            return stringBuilder.ToString();
        }
    }
}
