/*
 * Looks up localized strings in the generated Messages resources and adjusts the case of their
 * first letter by text type. Get resolves a key, hands back the key itself when nothing is found,
 * and formats only values it found; Format applies the same casing rules to text the caller
 * already has. Casing depends on the current company from CompanyUtils, so the same key can render
 * differently per company.
 */
using System;
using System.Linq;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Services.Text
{
    public class TextService : ITextService
    {
        public string Get(string key, TextType type = TextType.Default)
        {
            var rawValue = GetValueForKey(key);
            // An unresolved key, including a null or empty one, comes back unchanged, skipping
            // both string.Format and the casing rules.
            return rawValue == key
                ? key
                : ApplyFormattingRules(rawValue, type);
        }

        public string Get(string key, TextType type = TextType.Default, params object[] args)
        {
            var rawValue = GetValueForKey(key);
            return rawValue == key
                ? key
                : ApplyFormattingRules(string.Format(rawValue, args), type);
        }

        private string GetValueForKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            try
            {
                // The key is tried as given, then with dots turned into underscores, so
                // login.title can also find a resource named login_title.
                return Messages.Messages.ResourceManager.GetString(key, Messages.Messages.Culture) ??
                    Messages.Messages.ResourceManager.GetString(key.Replace(".", "_"), Messages.Messages.Culture) ?? key;
            }
            catch (System.Exception ex)
            {
                // Any lookup error is logged and the key is returned, so callers do not see the
                // exception.
                LogTrace.TaggedTrace(GetType().Name, "Error during parsing of translation", ex);
                return key;
            }
        }

        public string Format(string value, TextType type = TextType.Default) => ApplyFormattingRules(value, type);

        /// <summary>
        /// Null or empty args skip string.Format, so braces in plain text pass through untouched.
        /// </summary>
        public string Format(string value, TextType type = TextType.Default, params object[] args) =>
            args is { Length: > 0 } ?
                ApplyFormattingRules(string.Format(value, args), type) :
                ApplyFormattingRules(value, type);

        private string ApplyFormattingRules(string text, TextType type)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            if (!text.Any(char.IsLetter))
            {
                // return the string as is if it has no letters
                return text;
            }

            // Since at least one letter exists, this loop stops inside the string; for "  hello"
            // the index ends at 2.
            var index = 0;
            while (!char.IsLetter(text[index]))
            {
                // skip the non letters which are 'whitespaced' at the beginning of the text
                index++;
            }

            var company = CompanyUtils.Current;
            // Literal \n sequences become real newlines for every type, including Default, which
            // otherwise leaves the casing alone.
            var newText = text.Replace("\\n", "\n").ToCharArray();
            switch (type)
            {
                case TextType.Title:
                    // For titles, actions and labels the first letter is lowered for DALDAREN and
                    // raised for other companies; bodies are always raised.
                    newText[index] = company == OperationCompany.DALDAREN ? char.ToLower(newText[index]) : char.ToUpper(newText[index]);
                    break;

                case TextType.Body:
                    newText[index] = char.ToUpper(newText[index]);
                    break;

                // Buttons have their first letter (daldaren: not) capitalized
                case TextType.Action:
                    newText[index] = company == OperationCompany.DALDAREN ? char.ToLower(newText[index]) : char.ToUpper(newText[index]);
                    break;

                // Labels have their first letter (daldaren: not) capitalized
                case TextType.Label:
                    newText[index] = company == OperationCompany.DALDAREN ? char.ToLower(newText[index]) : char.ToUpper(newText[index]);
                    break;
            }

            return new string(newText);
        }
    }
}
