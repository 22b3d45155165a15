/*
 * Edits the watermark text, font and color in a dialog. The constructor gives an empty font name a
 * default chosen by the UI language, builds a ParamHelper over the data and copies it, then sets
 * up the controls, the color button and the font list selection. Color and font changes go into
 * paramHelper.m_SetData and redraw the WaterCanvas preview, and OK calls CopyChangeData before
 * setting DialogResult to true. OK is enabled only while the watermark text is non-empty.
 */
using Microsoft.Samples.Printers.Extensions;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using System.Windows;
using System.Windows.Controls;

namespace CynoBex
{
    /// <summary>
    /// WatermarksSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class WatermarksSettingWindow : MyWindow
    {
        /// <summary>
        /// パラメータ管理
        /// </summary>
        private ParamHelper paramHelper;

        /// <summary>
        /// プリンタ情報
        /// </summary>
        private SettingTable m_SetTable;

        #region 既定のフォント名

        const string defaultFontNameJa = "ＭＳ Ｐゴシック";
        const string defaultFontName = "Arial";

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="settingTable">SettingTable</param>
        /// <param name="settingData">SettingData</param>
        /// <param name="userPropertyBag">ユーザープロパティ</param>
        public WatermarksSettingWindow(SettingTable settingTable, SettingData settingData, IPrinterPropertyBag userPropertyBag)
        {
            // The default is written to the passed settingData before the ParamHelper is built
            // from it, so the working copy starts with a font name.
            if (string.IsNullOrEmpty(settingData.ToString(TextNum.PageWatermarkTextFontName)))
            {
                // Only a Japanese UI gets the Japanese font; every other language gets Arial.
                if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja")
                {
                    settingData.SetString(TextNum.PageWatermarkTextFontName, defaultFontNameJa);
                }
                else
                {
                    settingData.SetString(TextNum.PageWatermarkTextFontName, defaultFontName);
                }
            }

            m_SetTable = settingTable;
            // The data is copied before InitializeComponent, so controls created by it, and the
            // color button below, read the prepared values.
            paramHelper = new ParamHelper(settingTable, settingData, this);
            paramHelper.CopyData();
            InitializeComponent();

            // 色選択コントロールの設定
            WatermarkColorButton.Initialize(userPropertyBag, paramHelper.m_SetData.ToString(TextNum.PageWatermarkTextFontColor));

            // ウインドウ番号の設定
            this.windowNum = WindowNum.WatermarksSettingWindow;

            // 初期値
            paramHelper.Init(false);

            HelpName = m_SetTable.HelpName;

            // 透かし文字にフォーカスを合わせる
            PageWatermarkTextTextUI.Focus();

            // The font list is selected last, after Init has set the other controls.
            PageWatermarkFontBox_Initialize();
        }

        /// <summary>
        /// ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Name)
            {
                case "WatermarkColorButton":
                    // The color is stored and the preview redrawn only when the picker reports
                    // true; otherwise nothing changes.
                    if (WatermarkColorButton.Result == true)
                    {
                        paramHelper.m_SetData.SetString(TextNum.PageWatermarkTextFontColor, WatermarkColorButton.Color);
                        WaterCanvas.Write(paramHelper.m_SetData, m_SetTable);
                    }
                    break;

                case "OkButton":
                    // The edits are committed through CopyChangeData before DialogResult is set;
                    // closing any other way skips this.
                    paramHelper.CopyChangeData();
                    DialogResult = true;
                    CloseWindow();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 透かし文字が変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageWatermarkTextTextUI_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetOKButton();
        }

        /// <summary>
        /// OKボタンが読み込まれた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Loaded(object sender, RoutedEventArgs e)
        {
            // Running the check on load gives OK the right state before any text is typed.
            SetOKButton();
        }

        /// <summary>
        /// OKボタンの状態を変更する
        /// </summary>
        private void SetOKButton()
        {
            if (string.IsNullOrEmpty(PageWatermarkTextTextUI.Text))
            {
                OkButton.IsEnabled = false;
            }
            else
            {
                OkButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// 透かし文字のフォント設定初期化
        /// </summary>
        private void PageWatermarkFontBox_Initialize()
        {
            ComboBox box = this.PageWatermarkFontBox;
            int index;

            for (index = 0; index < box.Items.Count; index++)
            {
                // The first pass matches the stored name against each font's UniqueName.
                if ((box.Items[index] as FontControl.TypefaceListItem).UniqueName == paramHelper.m_SetData.ToString(TextNum.PageWatermarkTextFontName))
                {
                    box.SelectedIndex = index;
                    return;
                }
            }

            // If no UniqueName matches, a second pass compares the item's text for items with
            // Content; if neither pass matches, the selection is left unchanged.
            for (index = 0; index < box.Items.Count; index++)
            {
                FontControl.TypefaceListItem item = box.Items[index] as FontControl.TypefaceListItem;
                if(item.Content != null && item.ToString() == paramHelper.m_SetData.ToString(TextNum.PageWatermarkTextFontName))
                {
                    box.SelectedIndex = index;
                    return;
                }
            }
        }

        /// <summary>
        /// フォントが変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageWatermarkFontBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // The UniqueName of the chosen font is stored, not its display text, and the preview
            // is redrawn with it.
            paramHelper.m_SetData.SetString(TextNum.PageWatermarkTextFontName, (comboBox.SelectedItem as FontControl.TypefaceListItem).UniqueName);
            WaterCanvas.Write(paramHelper.m_SetData, m_SetTable);
        }
    }
}
