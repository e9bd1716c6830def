/*
 * Validates Dutch and foreign phone numbers, Dutch postal codes and e-mail addresses with regular
 * expressions. Phone and postal checks first remove spaces. They then test the result against each
 * pattern list in turn through MatchesRegex, which succeeds on the first match. The pattern lists
 * are rebuilt on every property read. Mobile validation accepts Dutch mobile or foreign numbers,
 * and general phone validation also accepts Dutch landlines.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MeltaVo.Core.Utils
{
    public static class ValidationUtils
    {
        /// <summary>
        /// Landline forms: +31 or 0031, then nine digits whose first is not 0 or 6, e.g.
        /// "+31201234567"; or a national form starting with 0 and an optional dash after the first
        /// three or four digits, e.g. "020-1234567".
        /// </summary>
        static List<string> IsValidNLLocalNumberRegexPatterns
        {
            get
            {
                return new List<string>
                {
                    @"^\+31[1-57-9]\d{8}$",
                    @"^0031[1-57-9]\d{8}$",
                    @"^0[1-9]\d-?[1-9]\d{6}$",
                    @"^0[1-9]{2}\d-?[1-9]\d{5}$",
                };
            }
        }

        /// <summary>
        /// Mobile forms: 06 with an optional dash, 00316 or +316, each followed by eight digits,
        /// e.g. "0612345678".
        /// </summary>
        static List<string> IsValidNLMobileNumberRegexPatterns
        {
            get
            {
                return new List<string>
                {
                    @"^06-?\d{8}$",
                    @"^00316\d{8}$",
                    @"^\+316\d{8}$",
                };
            }
        }

        /// <summary>
        /// Foreign forms: + or 00 followed by digits that do not start with 31. The + form allows 8
        /// to 19 digits and the 00 form 8 to 18.
        /// </summary>
        static List<string> IsValidForeignNumberRegexPatterns
        {
            get
            {
                return new List<string>
                {
                    @"^\+(?!31)\d{8,19}$",
                    @"^00(?!31)\d{8,18}$",
               };
            }
        }

        /// <summary>
        /// Four digits, optional spaces and two letters in either case, e.g. "1234 AB".
        /// </summary>
        static List<string> IsValidNLPostalCodeRegexPatterns
        {
            get
            {
                return new List<string>
                {
                    @"^\d{4} *[a-zA-Z]{2}$",
                };
            }
        }

        public static PhoneValidationResult MobilePhoneValidationResult(string mobileNumber)
        {
            if (string.IsNullOrWhiteSpace(mobileNumber))
            {
                return PhoneValidationResult.Invalid;
            }

            // Eerst de spaties halen en kijken wat er over blijft en dit testen 
            // 06 of 0031 (6 of 7 cijfers) + -/spatie? + 8 more digits
            string phone = mobileNumber.Replace(" ", string.Empty);

            // Only ' ' is removed, so "06 1234 5678" passes but "06.12345678" fails. Dutch
            // landline numbers are not accepted by this method.
            return IsValidNLMobileNumber(phone) || IsValidForeignNumber(phone)
                ? PhoneValidationResult.Valid
                : PhoneValidationResult.Invalid;
        }

        public static PhoneValidationResult ValidatePhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return PhoneValidationResult.Invalid;
            }

            // Eerst de spaties halen en kijken wat er over blijft en dit testen 
            // 06 of 0031 (6 of 7 cijfers) + -/spatie? + 8 more digits
            string phone = phoneNumber.Replace(" ", string.Empty);

            var result = PhoneValidationResult.Invalid;
            // A whitespace-only input becomes empty after removing spaces, and MatchesRegex
            // returns false for it.
            if (IsValidNLMobileNumber(phone) || IsValidNLLocalNumber(phone) || IsValidForeignNumber(phone))
            {
                result = PhoneValidationResult.Valid;
            }

            return result;
        }

        static bool IsValidNLLocalNumber(string phoneNumber)
        {
            return MatchesRegex(phoneNumber, IsValidNLLocalNumberRegexPatterns);
        }

        static bool IsValidNLMobileNumber(string phoneNumber)
        {
            return MatchesRegex(phoneNumber, IsValidNLMobileNumberRegexPatterns);
        }

        static bool IsValidForeignNumber(string phoneNumber)
        {
            return MatchesRegex(phoneNumber, IsValidForeignNumberRegexPatterns);
        }

        static bool MatchesRegex(string value, List<string> regexPatterns)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            foreach (var pattern in regexPatterns)
            {
                var regex = Regex.Match(value, pattern);
                if (regex.Success)
                {
                    return true;
                }
            }

            return false;
        }

        public static PostalCodeValidationResult ValidatePostalCode(string postalCode)
        {
            if (string.IsNullOrEmpty(postalCode))
            {
                return PostalCodeValidationResult.Invalid;
            }

            // Eerst de spaties halen en kijken wat er over blijft en dit testen 
            string postCodeString = postalCode.Replace(" ", string.Empty);
            return IsValidNLPostalCode(postCodeString)
                ? PostalCodeValidationResult.Valid
                : PostalCodeValidationResult.Invalid;
        }

        static bool IsValidNLPostalCode(string postalCode)
        {
            return MatchesRegex(postalCode, IsValidNLPostalCodeRegexPatterns);
        }

        static readonly string EmailValidatePattern = @"\A(?:[a-z0-9!#$%&'*+\/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+\/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
        public static bool IsValidEmail(string emailAddress)
        {
            if (string.IsNullOrEmpty(emailAddress))
            {
                return false;
            }
            return Regex.IsMatch(emailAddress, EmailValidatePattern, RegexOptions.IgnoreCase);

        }
    }
}
