/*
 * Static helpers that replace control text with resource strings. Keys are built as feature plus
 * "_" plus the item name. The feature comes from a ComboBox's Name via UINames.ComboFeature, and
 * CheckFeature redirects two features so they reuse another feature's strings. LoadComboBox fills
 * item captions, LoadPaper does the same and then hides the CustomMediaSize item, and PaperList
 * holds a fixed set of paper names.
 */
namespace CynoBex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Res = CynoBex.Properties.Resources;

    public static class LoadString
    {
        public static string LoadFeature(object ob)
        {
            // The exact type is compared, so a ComboBox subclass or any other control yields an
            // empty feature. Keys then become "_" plus the item name.
            Type type = ob.GetType();
            if (type == typeof(ComboBox))
            {
                return UINames.ComboFeature((ob as FrameworkElement).Name);
            }

            return "";
        }

        // ほかのfeatureがRes内で共通の場合追加
        private static string CheckFeature(string feature)
        {
            // For example, a JobFitToSize item named X is looked up under
            // MyCast.ToStr(ComboNum.PageMediaSize) + "_X", sharing the paper size strings. Any
            // other feature is returned unchanged.
            if (feature == MyCast.ToStr(ComboNum.JobFitToSize)) return MyCast.ToStr(ComboNum.PageMediaSize);
            if (feature == MyCast.ToStr(ComboNum.JobCoverPageSource)) return MyCast.ToStr(ComboNum.PageInputBin);
            return feature;
        }
        public static string LoadStr(string resource)
        {
            // ResourceManager.GetString returns null for a missing key, which is why callers test
            // with IsNullOrEmpty.
            return Res.ResourceManager.GetString(resource);
        }
        public static string LoadStr(string feature, string name)
        {
            return LoadStr(CheckFeature(feature) + "_" + name);
        }
        public static void LoadComboBox(ItemsControl comboBox)
        {
            string feature = CheckFeature(LoadFeature(comboBox));
            // options
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                // Each item is expected to be a ComboBoxItem whose Name completes the resource
                // key.
                ComboBoxItem cbi = comboBox.Items[i] as ComboBoxItem;
                string p = LoadStr(feature + "_" + cbi.Name);

                // When no string is found, the item keeps the Content set in XAML.
                if (!string.IsNullOrEmpty(p))
                {
                    cbi.Content = p;
                }
            }
        }

        public static void LoadPaper(ItemsControl comboBox)
        {
            LoadComboBox(comboBox);
            // サイズ選択における
            // 「ユーザー定義サイズ」が存在するローカルプリンタのプロパティ画面を開くと、
            // rundll32.exeでエラーが発生するバグの回避方法は下記と同じで、
            // ユーザー定義サイズのみ削除をお願いします。
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                // The loop stops at the first item named CustomMediaSize, so only that one is
                // disabled and collapsed. Collapsed also removes it from layout.
                if (((ComboBoxItem)comboBox.Items[i]).Name == "CustomMediaSize")
                {
                    ((ComboBoxItem)comboBox.Items[i]).IsEnabled = false;
                    ((ComboBoxItem)comboBox.Items[i]).Visibility = Visibility.Collapsed;
                    return;
                }
            }
        }
        /// <summary>
        /// A public static array, so any caller can read it, and also change its elements.
        /// </summary>
        public static string[] PaperList = new string[]
        {
            "ISOA3",
            "ISOA4",
            "ISOA5",
            "ISOA6",
            "JISB4",
            "JISB5",
            "JISB6",
            "NorthAmericaLetter",
            "NorthAmericaLegal",
            "Legal135",
            "OtherMetricFolio",
            "NorthAmericaExecutive",
            "NorthAmericaTabloid",
            "NorthAmericaTabloidExtra",
            "A3Nobi",
            "A3Wide",
            "JapanHagakiPostcard",
            "JapanDoubleHagakiPostcardRotated",
            "JapanChou3Envelope",
            "JapanChou4Envelope",
            "JapanChou40Envelope",
            "JapanYou0Envelope",
            "JapanYou4Envelope",
            "JapanKaku2Envelope",
            "JapanKaku3Envelope",
            "JapanKaku8Envelope",
            "ISODLEnvelope",
            "ISOC4Envelope",
            "ISOC5Envelope",
            "ISOC6Envelope",
            "NorthAmericaNumber10Envelope",
            "NorthAmericaNumber9Envelope",
            "NorthAmericaMonarchEnvelope",
            "IndexCard",
            "NorthAmerica4x6",
            "NorthAmerica5x7",
            "NorthAmericaStatement",
            "PRC8K260x368",
            "PRC8K270x390",
            "PRC8K273x394",
            "PRC16K184x260",
            "PRC16K195x270",
            "PRC16K197x273",
            "B6Half",
            "Square8_5x8_5",
            "Folio210x330"
        };
    }
}
