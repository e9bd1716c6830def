/*
 * Event arguments carrying the language switched to, which is set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace MeltaVo.Core.Services
{
    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageChangedEventArgs(LanguageType toLanguage)
        {
            ToLanguage = toLanguage;
        }

        public LanguageType ToLanguage { get; private set; }
    }
}
