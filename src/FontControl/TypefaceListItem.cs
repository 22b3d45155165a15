/*
 * Combo box item for one typeface. The constructor sets Content to a localized family name, plus
 * the face name for non-regular faces, and sets UniqueName the same way from en-us names. Items
 * compare by display text through IComparable, which FontComboBox uses with Array.Sort before
 * removing neighbouring duplicates.
 */
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace FontControl
{
    internal class TypefaceListItem : ComboBoxItem, IComparable
    {
        #region properties

        /// <summary>
        /// Typefaceのユニークネーム
        /// </summary>
        public string UniqueName { get; private set; }

        #endregion properties

        #region member fields
        private string _displayName;
        #endregion member fields

        public TypefaceListItem(Typeface typeface)
        {
            //コンボボックスの内容を決める
            if (typeface.FontFamily.FamilyMaps.Count > 0)
            {
                return;
            }

            string familyName = GetDisplayName(typeface.FontFamily);
            string faceName = GetDisplayName(typeface);
            string standerdFaceName = GetStanderdName(typeface.FaceNames);
            string standerdFamilyName = GetStanderdName(typeface.FontFamily.FamilyNames);

            // Regular faces are listed under the family name alone. Every other face gets " "
            // plus its face name, so a bold face stays apart from its family's regular face.
            if (faceName == "Regular"
                || standerdFaceName == "Regular")
            {
                _displayName = familyName;
                UniqueName = standerdFamilyName;
            }
            else
            {
                _displayName = familyName + " " + faceName;
                UniqueName = standerdFamilyName + " " + standerdFaceName;
            }

            Content = _displayName;
        }

        public override string ToString()
        {
            return _displayName;
        }

        int IComparable.CompareTo(object obj)
        {
            // The comparison is culture-aware and case-sensitive, and the other item's ToString
            // supplies its display name.
            return string.Compare(_displayName, obj.ToString(), false, System.Globalization.CultureInfo.CurrentCulture);
        }

        internal static string GetDisplayName(Typeface typeface)
        {
            return NameDictionaryHelper.GetDisplayName(typeface.FaceNames);
        }

        internal static string GetDisplayName(FontFamily family)
        {
            return NameDictionaryHelper.GetDisplayName(family.FamilyNames);
        }

        /// <summary>
        /// LanguageSpecificStringDictionaryから、en-usを基本として適した文字列を返す
        /// </summary>
        public static string GetStanderdName(LanguageSpecificStringDictionary nameDictionary)
        {
            // The en-us entry is tried first, then the first value the dictionary enumerates, and
            // an empty dictionary gives null.
            XmlLanguage standerd = XmlLanguage.GetLanguage("en-us");
            string displayName;
            if (nameDictionary.TryGetValue(standerd, out displayName))
            {
                return displayName;
            }
            else if (nameDictionary.Count > 0)
            {
                foreach (string name in nameDictionary.Values)
                {
                    return name;
                }
            }

            return null;
        }

    }
}
