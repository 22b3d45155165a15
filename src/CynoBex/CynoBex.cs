/*
 * Helpers and one collection for a printer settings window. Cast writes numbers as invariant text
 * for stored settings and as culture text for display, and it parses text back, giving 0 on
 * failure. UINames adds a control-kind suffix to a feature name and strips it off again.
 * WatermarkCollection reads tab-separated watermark rows from a printer property bag when it is
 * built. It copies a row to and from SettingData field by field in the order of its private enum,
 * finds the row equal to a SettingData, and writes the rows back with Save. HelpButton opens help
 * for the window that contains it.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Printing;
using System.Collections.ObjectModel;
using System.Resources;
using System.Security.Permissions;

namespace CynoBex
{
    /// <summary>
    /// 必要な単位へ数値を変換するクラス
    /// </summary>
    static public class Cast
    {

        //設定ファイル　プロパティバック　等で使用
        /// <summary>
        /// 设置文件和属性保留等使用
        /// </summary>
        static public string ToString(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        //設定ファイル　プロパティバック　等で使用
        ///<summary>
        /// 设置文件和属性保留等使用
        /// </summary>
        static public string ToString(int value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        //画面表示　ユーザーインターフェイス　等で使用
        ///<summary>
        /// 画面显示,用户界面等使用
        /// </summary>
        static public string ToView(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        //画面表示　ユーザーインターフェイス　等で使用
        ///<summary>
        /// 画面显示,用户界面等使用
        /// </summary>
        static public string ToView(int value)
        {
            return value.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        //Stringからintへの暗黙的な変換はないのでtoUで作る
        //またこの関数はstringがintに変換できない時も正の値のみ許可
        //書いて漏れたときは0を返す
        ///<summary>
        /// 将整数文本转换成整数
        /// </summary>
        static public int ToU(string value)
        {
            int number = 0;
            // TryParse fails on null, empty, non-numeric or out-of-range text, and the sign check
            // then rejects negatives: "12" gives 12, while "-5", "abc" and "99999999999" all give
            // 0.
            if (int.TryParse(value,out number)
                && number >= 0)
            {
                return number;
            }
            return 0;
        }

        ///<summary>
        /// 将小数文本转换成小数
        /// </summary>
        static public double ToDouble(string value)
        {
            double number = 0;
            // Parsed with the invariant culture that ToString(double) writes; anything
            // unparsable becomes 0.
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return 0;
        }


    }

    //UIの名前を作るための静的クラス
    static public class UINames
    {
        /// <summary>
        /// These suffixes are added to a feature name to form control names, and the *Feature
        /// methods remove the same constants, so changing one constant changes both directions.
        /// </summary>
        private const string AddComboBox = "Box";
        private const string AddCheckBox = "Chk";
        private const string AddRadioButton = "Panel";
        private const string AddTextBox = "UI";
        //Comboboxの名前を返す
        ///<summary>
        /// 返回组合框
        /// </summary>
        static public string ComboBox(string feature)
        {
            return feature + AddComboBox;
        }

        //Checkboxの名前を返す
        ///<summary>
        /// 返回选择框
        /// </summary>
        static public string CheckBox(string feature)
        {
            return feature + AddCheckBox;   
        }

        //Radioの名前を返す
        static public string RadioButton(string feature)
        {
            return feature + AddRadioButton;
        }

        //TextBoxの名前を返す
        static public string TextBox(string feature)
        {
            return feature + AddTextBox;
        }

        //featureの名前を返す
        ///<summary>
        /// 返回全部名称
        /// </summary>
        static public string ComboFeature(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // Replace removes every occurrence of the suffix, not only a trailing one, so
                // "PageSizeBox" gives "PageSize"; a null or empty name gives null.
                return name.Replace(AddComboBox, "");
            }
            return null;
        }
        //featureの名前を返す
        ///<summary>
        /// 返回全部名称
        /// </summary>
        static public string CheckFeature(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return name.Replace(AddCheckBox, "");
            }
            return null;
        }
        //featureの名前を返す
        ///<summary>
        /// 返回全部名称
        /// </summary>
        static public string RadioFeature(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return name.Replace(AddRadioButton, "");
            }
            return null;
        }

    }

    //透かしの設定内容を管理する
    ///<summary>
    /// 设置内容
    /// </summary>
    class WatermarkCollection : Collection<string[]>
    {

        //透かし内容のenum
        private enum WMNum
        {
            /// <summary>
            /// The member order fixes the column position of each field in a row, and
            /// PageWatermarkCount (11) is the row length that Convert allocates.
            /// </summary>
            PageWatermarkTextText,
            PageWatermarkTrim,
            PageWatermarkPosition,
            PageWatermarkTextFontSize,
            PageWatermarkTextAngle,
            PageWatermarkTextFontName,
            PageWatermarkTextFontColor,
            PageWatermarkTextFontBold,
            PageWatermarkTextFontItalic,
            PageWatermarkAdjustmentX,
            PageWatermarkAdjustmentY,
            PageWatermarkCount
        }


        /// <summary>
        /// The row count is stored under "WatermarkCount" and the rows under "Watermark1",
        /// "Watermark2" and so on, numbered from 1.
        /// </summary>
        static private string WatermarkName = "Watermark";
        static private string WatermarkCount = "WatermarkCount";

        private IPrinterPropertyBag m_PropertyBag;
        //プリンタからプロパティバックを受けて内容を読み込む
        public WatermarkCollection(IPrinterPropertyBag propertyBag)
        {
            m_PropertyBag = propertyBag;
            //内容の個数
            int count = PropertyBagCommon.GetInt(m_PropertyBag, WatermarkCount);
            // The loop runs from 1 to the stored count, and a row key that returns null is
            // skipped, so Count can end up smaller than the stored count.
            for (int i = 1; i <= count; i++)
            {
                string rowText = PropertyBagCommon.GetString(m_PropertyBag, WatermarkName + Cast.ToString(i));
                if (rowText != null)
                {
                    // Save writes a tab after every field, so a stored 11-field row splits back
                    // into 12 elements with an empty last one; only the enum positions are read.
                    Add(rowText.Split('\t'));
                }
            }
        }

        //プロパティバックに保存
        public void Save()
        {
            // The current Count is written first, then each row under a key numbered from 1, which
            // is the layout the constructor reads.
            m_PropertyBag.SetInt(WatermarkCount, Count);
            int i = 0;
            foreach (string[] row in this)
            {
                string rowText = "";
                for (int j = 0; j < row.Length; j++)
                {
                    rowText += row[j] + "\t";
                }
                m_PropertyBag.SetString(WatermarkName + Cast.ToString(i + 1), rowText);
                i++;
            }
        }

        //設定ファイルで一つの透かしを使用する時に使用
        //セットする値はここで決める
        public void Export(SettingData settingData, int index)
        {
            // Each column is copied into the SettingData entry of the same feature, grouped by
            // control kind; a null settingData or a negative index leaves everything unchanged.
            if (settingData != null && index >= 0)
            {
                settingData.SetString(TextNum.PageWatermarkTextText, this[index][(int)WMNum.PageWatermarkTextText]);
                settingData.SetString(TextNum.PageWatermarkTextFontSize, this[index][(int)WMNum.PageWatermarkTextFontSize]);
                settingData.SetString(TextNum.PageWatermarkTextAngle, this[index][(int)WMNum.PageWatermarkTextAngle]);
                settingData.SetString(TextNum.PageWatermarkTextFontName, this[index][(int)WMNum.PageWatermarkTextFontName]);
                settingData.SetString(TextNum.PageWatermarkTextFontColor, this[index][(int)WMNum.PageWatermarkTextFontColor]);
                settingData.SetString(CheckNum.PageWatermarkTextFontBold, this[index][(int)WMNum.PageWatermarkTextFontBold]);
                settingData.SetString(CheckNum.PageWatermarkTextFontItalic, this[index][(int)WMNum.PageWatermarkTextFontItalic]);
                settingData.SetString(TextNum.PageWatermarkAdjustmentX, this[index][(int)WMNum.PageWatermarkAdjustmentX]);
                settingData.SetString(TextNum.PageWatermarkAdjustmentY, this[index][(int)WMNum.PageWatermarkAdjustmentY]);
                settingData.SetString(ComboNum.PageWatermarkPosition, this[index][(int)WMNum.PageWatermarkPosition]);
                settingData.SetString(RadioNum.PageWatermarkTrim, this[index][(int)WMNum.PageWatermarkTrim]);
                
            }
        }

        //設定ファイルから文字列配列に変換
        //変換するときにnullは処理できない
        //下記部分がnullでないことを事前に判断している
        public static string[] Convert(SettingData settingData)
        {
            if (settingData != null)
            {
                // This is the reverse of Export: it builds an 11-element row in enum order that
                // can be added to the collection or compared by IsMatch.
                string[] data = new string[(int)WMNum.PageWatermarkCount];
                data[(int)WMNum.PageWatermarkTextText]          = settingData.ToString(TextNum.PageWatermarkTextText);
                data[(int)WMNum.PageWatermarkTextFontSize]      = settingData.ToString(TextNum.PageWatermarkTextFontSize);
                data[(int)WMNum.PageWatermarkTextAngle]         = settingData.ToString(TextNum.PageWatermarkTextAngle);
                data[(int)WMNum.PageWatermarkTextFontName]      = settingData.ToString(TextNum.PageWatermarkTextFontName);
                data[(int)WMNum.PageWatermarkTextFontColor]     = settingData.ToString(TextNum.PageWatermarkTextFontColor);
                data[(int)WMNum.PageWatermarkTextFontBold]      = settingData.ToString(CheckNum.PageWatermarkTextFontBold);
                data[(int)WMNum.PageWatermarkTextFontItalic]    = settingData.ToString(CheckNum.PageWatermarkTextFontItalic);
                data[(int)WMNum.PageWatermarkAdjustmentX]       = settingData.ToString(TextNum.PageWatermarkAdjustmentX);
                data[(int)WMNum.PageWatermarkAdjustmentY]       = settingData.ToString(TextNum.PageWatermarkAdjustmentY);
                data[(int)WMNum.PageWatermarkPosition]          = settingData.ToString(ComboNum.PageWatermarkPosition);
                data[(int)WMNum.PageWatermarkTrim]              = settingData.ToString(RadioNum.PageWatermarkTrim);
                return data;
            }
            return null;
        }


        //配列内の設定と指定した設定が同じかを判断
        //設定の選択に使用
        
        /// <returns>
        /// オプション一致が一つなら、そのインデックスを返す
        /// 複数あれば最後のインデックスと一致するものがあれば、それを返す
        /// その他の場合は最初の値
        /// が一つもなければ-1
        /// </returns>
        public int SelectIndex(SettingData settingData, int lastIndex)
        {
            Collection<int> foundIndex = new Collection<int>();

            // If rows 1 and 3 both match, a lastIndex of 3 returns 3 and a lastIndex of 0 returns
            // 1; if no row matches, the result is -1.
            for (int i = 0; i < Count; i++)
            {
                if (IsMatch(settingData, i))
                {
                    foundIndex.Add(i);
                }
            }
            if (foundIndex.Count == 1)
            {
                return foundIndex[0];
            }
            else if (foundIndex.Count > 1)
            {
                for (int i = 0; i < foundIndex.Count; i++)
                {
                    if (foundIndex[i] == lastIndex)
                    {
                        return foundIndex[i];
                    }
                }
                return foundIndex[0];
            }
            return -1;
        }

        //設定が完全に一致しているかを判断する
        private bool IsMatch(SettingData setting, int index)
        {
            // String == compares ordinally and with case, and all 11 fields must be equal, so a
            // stored font size of "10" does not match "10.0".
            if (this[index][(int)WMNum.PageWatermarkTextText] == setting.ToString(TextNum.PageWatermarkTextText)
                && this[index][(int)WMNum.PageWatermarkTextFontSize] == setting.ToString(TextNum.PageWatermarkTextFontSize)
                && this[index][(int)WMNum.PageWatermarkTextAngle] == setting.ToString(TextNum.PageWatermarkTextAngle)
                && this[index][(int)WMNum.PageWatermarkTextFontName] == setting.ToString(TextNum.PageWatermarkTextFontName)
                && this[index][(int)WMNum.PageWatermarkTextFontColor] == setting.ToString(TextNum.PageWatermarkTextFontColor)
                && this[index][(int)WMNum.PageWatermarkTextFontBold] == setting.ToString(CheckNum.PageWatermarkTextFontBold)
                && this[index][(int)WMNum.PageWatermarkTextFontItalic] == setting.ToString(CheckNum.PageWatermarkTextFontItalic)
                && this[index][(int)WMNum.PageWatermarkAdjustmentX] == setting.ToString(TextNum.PageWatermarkAdjustmentX)
                && this[index][(int)WMNum.PageWatermarkAdjustmentY] == setting.ToString(TextNum.PageWatermarkAdjustmentY)
                && this[index][(int)WMNum.PageWatermarkPosition] == setting.ToString(ComboNum.PageWatermarkPosition)
                && this[index][(int)WMNum.PageWatermarkTrim] == setting.ToString(RadioNum.PageWatermarkTrim)
                )
            {
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// 外部のドキュメントを開くボタン
    /// </summary>
    public class HelpButton : Button
    {
        public HelpButton()
        {
            // The handler is attached in the constructor, so every instance reacts to its own
            // Click with no wiring in XAML.
            Click += new RoutedEventHandler(HelpButton_Click);
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            // If the window is not a MyWindowParent, window is null and reading HelpName throws.
            MyWindowParent window = Window.GetWindow(fe) as MyWindowParent;
            // The help name is read from the enclosing window, not from the button, and the button
            // itself is passed as the element.
            LoadHelp.ViewHelpBtn(fe, window.HelpName);
        }
    }
}
