using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Security.Permissions;

namespace FontControl
{
    /// <summary>
    /// ComboBox displaying all available typefaces in the current environment.
    /// </summary>
    public class FontComboBox : ComboBox
    {
        /// <summary>
        /// 利用可能なTypefaceを全てコンボボックスのアイテムとして追加する
        /// </summary>
        public FontComboBox()
        {
            // Fonts.SystemTypefaces is taken once and then searched again for every face, so
            // building the list is quadratic in the number of installed typefaces.
            ICollection<Typeface> typefaces = Fonts.SystemTypefaces;
            if (null != typefaces)
            {
                List<TypefaceListItem> list = new List<TypefaceListItem>();
                foreach (Typeface tf in typefaces)
                {
                    bool syn_italic = false;
                    bool syn_bold = false;
                    // An italic or oblique face is skipped when its family has an upright face of
                    // the same weight and stretch.
                    if (tf.Style == FontStyles.Italic || tf.Style == FontStyles.Oblique)
                    {
                        if (searchTypeface(typefaces, tf.FontFamily, FontStyles.Normal, tf.Weight, tf.Stretch))
                        {
                            continue;
                        }
                        syn_italic = true; //Italicを合成する必要あり
                    }
                    if (tf.Weight == FontWeights.Bold)
                    {
                        // A bold face is skipped when its family has a normal-weight face of the
                        // same style and stretch.
                        if (searchTypeface(typefaces, tf.FontFamily, tf.Style, FontWeights.Normal, tf.Stretch))
                        {
                            continue;
                        }
                        syn_bold = true; //Boldを合成する必要あり
                    }
                    //Italic及びBoldを合成する必要がないならば追加
                    if (!(syn_bold && syn_italic))
                    {
                        list.Add(new TypefaceListItem(tf));
                    }
                    else if(!searchTypeface(typefaces, tf.FontFamily, FontStyles.Normal, FontWeights.Bold, tf.Stretch)){
                        list.Add(new TypefaceListItem(tf));
                    }
                }

                TypefaceListItem[] items = list.ToArray();
                // Sorting by display name puts faces with equal text next to each other, which the
                // duplicate check below depends on.
                Array.Sort(items);

                foreach (TypefaceListItem item in items)
                {
                    // Items whose typeface has family maps return early from the constructor and
                    // keep null Content, so they are dropped here.
                    if (item.Content != null)
                    {
                        // Only the previous item is compared, so a duplicate is removed only when
                        // it sorts directly after an item with the same text.
                        if (Items.Count <= 0
                            || !Equals((Items[Items.Count - 1] as TypefaceListItem).Content, item.Content))
                            Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// フォントコレクションから指定のスタイルのフォントが存在するか否かを返す
        /// </summary>
        /// <param name="typefaceCollection">フォントコレクション</param>
        /// <param name="family">検索するフォントのファミリ</param>
        /// <param name="style">検索するフォントのスタイル</param>
        /// <param name="weight">検索するフォントのウェイト</param>
        /// <param name="stretch">検索するフォントの幅</param>
        /// <returns>検索した結果</returns>
        private static bool searchTypeface(ICollection<Typeface> typefaceCollection, FontFamily family, FontStyle style, FontWeight weight, FontStretch stretch)
        {
            foreach (Typeface tf in typefaceCollection)
            {
                if (tf.FontFamily.Equals(family) && tf.Style == style && tf.Weight == weight && tf.Stretch == stretch)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
