/*
 * Picks one string from a language-keyed name dictionary for the current UI culture. An exact
 * language entry wins. Otherwise each entry is ranked 0 to 2 by how closely its tag relates to the
 * user's tag, and the first entry with the highest rank is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Media;

namespace FontControl
{
    internal static class NameDictionaryHelper
    {
        /// <summary>
        /// LanguageSpecificStringDictionaryから、最も適したDisplayNameの文字列を返す
        /// </summary>
        public static string GetDisplayName(LanguageSpecificStringDictionary nameDictionary)
        {
            XmlLanguage localeOfCurrUiCurrent = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
            string displayName;
            if (nameDictionary.TryGetValue(localeOfCurrUiCurrent, out displayName))
            {
                return displayName;
            }

            string @default = string.Empty;
            // Ranks are never below 0, so on a non-empty dictionary the first entry always
            // replaces the default; only an empty dictionary returns string.Empty.
            int maxRank = -1;

            foreach (KeyValuePair<XmlLanguage, string> pair in nameDictionary)
            {
                int rank = GetRelatedness(pair.Key, localeOfCurrUiCurrent);

                // The strict comparison keeps the earliest entry among equal ranks, in the
                // dictionary's enumeration order.
                if (rank > maxRank)
                {
                    maxRank = rank;
                    @default = pair.Value;
                }
            }

            return @default;
        }

        // keyLang, userLangの関連度を調べて返す。最大値2(keyLangが完全にマッチ)
        private static int GetRelatedness(XmlLanguage keyLang, XmlLanguage userLang)
        {
            CultureInfo keyCulture;
            CultureInfo userCulture;

            try
            {
                // A tag that .NET does not recognise throws ArgumentException and gets rank 0.
                keyCulture = CultureInfo.GetCultureInfoByIetfLanguageTag(keyLang.IetfLanguageTag);
                userCulture = CultureInfo.GetCultureInfoByIetfLanguageTag(userLang.IetfLanguageTag);
            }
            catch (ArgumentException)
            {
                return 0;
            }

            // A specific culture such as ja-JP is replaced by its neutral parent ja, while a
            // neutral culture stays as is.
            if (!userCulture.IsNeutralCulture)
            {
                userCulture = userCulture.Parent;
            }

            // For user "en-US", key "en" is a prefix of the user tag, so it ranks 2.
            if (IsPrefixOf(keyLang.IetfLanguageTag, userLang.IetfLanguageTag) || userCulture.Equals(keyCulture))
            {
                return 2;
            }

            // For key "en-GB" and user "en-US", TrimSuffix gives "en", which is a prefix of
            // "en-GB", so the key ranks 1.
            if (IsPrefixOf(TrimSuffix(userLang.IetfLanguageTag), keyLang.IetfLanguageTag) || userCulture.Equals(keyCulture.Parent))
            {
                return 1;
            }

            return 0;
        }

        private static string TrimSuffix(string tag)
        {
            int pos = tag.LastIndexOf('-');

            // "zh-Hant-TW" becomes "zh-Hant"; a tag with no hyphen, or only a leading one, is
            // returned unchanged.
            return (pos > 0) ? tag.Substring(0, pos) : tag;
        }

        private static bool IsPrefixOf(string prefix, string tag)
        {
            // The prefix must be strictly shorter and followed by a hyphen: ("en", "en-US") is
            // true, while ("en", "eng") and equal tags are false; the ordinal comparison is
            // case-sensitive.
            return (prefix.Length < tag.Length)
                && (tag[prefix.Length] == '-')
                && (string.CompareOrdinal(prefix, 0, tag, 0, prefix.Length) == 0);
        }
    }
}
