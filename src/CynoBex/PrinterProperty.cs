/*
 * Defines zero-based integer IDs for the windows and for the check boxes, radio buttons, pull-down
 * lists and text boxes of a print settings UI, plus string constants for output methods and paper
 * sources. Only the first member of each enum has an explicit value, so every other member takes
 * its position: for example, TrayOptionWindow is 1. Every control enum ends in Count, which equals
 * the number of controls before it, while WindowNum ends in Undef. The enums are separate types,
 * so CheckNum.JobBindAllDocuments (9) and ComboNum.JobBindAllDocuments (6) are different IDs
 * despite the shared name.
 */
using System.Printing;

namespace CynoBex
{
    // ウインドウ
    public enum WindowNum
    {
        // 印刷基本画面
        PrintPreferenceWindow = 0,

        // [給紙]タブ詳細
        TrayOptionWindow,

        // フォント設定画面
        FontSettingWindow,

        // [出力方法]-[多ページ印刷]選択時
        LayoutOptionWindow1,

        // [出力方法]-[小冊子印刷]選択時
        LayoutOptionWindow2,

        // [出力方法]-[ポスター印刷]選択時
        LayoutOptionWindow3,

        // [レイアウト設定]-[ポスター]-[ポスター]-[カスタム設定]ボタン押下時
        LayoutOptionWindow3_Custom,

        // [透かし設定]ボタン押下時
        WatermarksWindow,

        // [透かし詳細設定]ボタン押下時
        WatermarksSettingWindow,

        // [印刷方法の選択]ボタン押下時
        DriverSettingWindow1,
        /// <summary>
        /// Takes value 10 and shares the button comment above with DriverSettingWindow1. Undef
        /// comes last at 11. Inserting a window anywhere earlier renumbers every member after it,
        /// which matters wherever these values are stored or compared as integers.
        /// </summary>
        DriverSettingWindow2,

        // 未定義
        Undef
    }

    // チェックボックス一覧
    public enum CheckNum
    {
        // [部単位で印刷]チェックボックスのID
        DocumentCollate = 0,

        // [印刷可能領域に合わせて印刷]チェックボックスのID
        JobFitToPage,

        // [印刷時の1ページ目を表紙に利用]チェックボックスのID
        JobPrint1stPageAsCoverPage,

        // [用紙切替を自動に設定]チェックボックスのID
        JobAutoTraySwitch,

        // [MPTモード]チェックボックスのID
        JobMediaCheckMPT,

        // [異なる用紙の混在]チェックボックスのID
        JobMediaCheck,

        // [長辺送りでMPTより先に給紙]チェックボックスのID
        JobLongEdgeFeedFromMPT,

        // [ページを2分割して製本する]チェックボックスのID
        JobBookletTwoPagesBooklet,

        // [右綴じで製本する]チェックボックスのID
        JobBookletRightToLeft,

        // [製本専用設定]チェックボックスのID
        JobBindAllDocuments,

        // [クロップマーク]チェックボックスのID
        PagePosterCropMarks,

        // [重ね印刷]チェックボックスのID
        PagePosterOverlap,

        // [縦向き時に右回りで印刷]チェックボックスのID
        PagePortraitDirection,

        // [横向き時に右回りで印刷]チェックボックスのID
        PageLandscapeDirection,

        // [最初の1ページ目のみに印刷]チェックボックスのID
        PageWatermarkFirstPageOnly,

        // [太文字にする]チェックボックスのID
        PageWatermarkTextFontBold,

        // [斜体にする]チェックボックスのID
        PageWatermarkTextFontItalic,

        // [ユーザーごとにマイホルダへ印刷する]チェックボックスのID
        JobLDAPUser,
        
        /// <summary>
        /// Count is 18 here because the eighteen IDs above run from 0 to 17 without gaps. The same
        /// rule gives RadioNum.Count 7, ComboNum.Count 21 and TextNum.Count 14. It stays correct
        /// only while new IDs go before it and no member is given an explicit value.
        /// </summary>
        Count
    }

    // ラジオボタンの数
    public enum RadioNum
    {
        // [印刷の向き]ラジオボタンのID
        PageOrientation = 0,

        // [出力色]ラジオボタンのID
        PageOutputColor,

        // [印刷解像度]ラジオボタンのID
        PageResolution,

        // [印刷品質]ラジオボタンのID
        PageQuality,

        // [出力用紙の向き]ラジオボタンのID
        PagePosterSheetOrientation,

        // [データ形式]ラジオボタンのID
        JobTrueTypeFormat,

        // [切れないように回转、倾斜、縮小する]ラジオボタンのID
        PageWatermarkTrim,

        // アイテムの数
        Count
    }

    // プルダウンリストの数
    public enum ComboNum
    {
        // [用紙サイズ]プルダウンリストのID
        PageMediaSize = 0,

        // [給紙元]プルダウンリストのID
        PageInputBin,

        // [種類]プルダウンリストのID
        PageMediaType,

        // [用紙の厚さ]プルダウンリストのID
        PageMediaWeight,

        // [出力方法]プルダウンリストのID
        JobLayoutType,

        // [ページを全文書で連続印刷する]プルダウンリストのID
        JobNUpAllDocumentsContiguously,

        // [全文書から作成した製本]プルダウンリストのID
        JobBindAllDocuments,

        // [全文書に対して両面印刷を連続して行う]プルダウンリストのID
        JobDuplexAllDocumentsContiguously,

        // [サイズに合わせて拡大・縮小する]プルダウンリストのID
        JobFitToSize,

        // [給紙元]プルダウンリストのID
        JobCoverPageSource,

        // [用紙の種類]プルダウンリストのID
        JobCoverPageMediaType,

        // [用紙の厚さ]プルダウンリストのID
        JobCoverPageMediaWeight,

        // [罫線]プルダウンリストのID
        JobNUpBorderline,

        // [印刷の向きの変更]プルダウンリストのID
        JobNUpPresentationDirectionForPortrait,

        // [印刷の向きの変更]プルダウンリストのID
        JobNUpPresentationDirectionForLandscape,

        // [折る枚数]プルダウンリストのID
        JobBookletSignature,

        // [ページ分割印刷]プルダウンリストのID
        PagePoster,

        // [X方向のページ数]プルダウンリストのID
        PagePosterXDirectionPages,

        // [Y方向のページ数]プルダウンリストのID
        PagePosterYDirectionPages,

        // [トナーセーブ]プルダウンリストのID
        JobTonerSave,

        // [位置]プルダウンリストのID
        PageWatermarkPosition,

        // アイテムの数
        Count
    }

    // テキストボックスの数
    public enum TextNum
    {
        // [とじしろ]テキストボックスのID
        JobBindAllDocumentsGutter = 0,

        // [クロップマーク色]テキストボックスのID
        PagePosterCropMarksColor,

        // [重ねる印刷幅]テキストボックスのID
        PagePosterOverlappedMargin,

        // [拡大/縮小]テキストボックスのID
        PageScaling,

        // [すべての文書の部数]テキストボックスのID
        JobCopiesAllDocuments,

        // [透かし文字列]テキストボックスのID
        PageWatermarkTextText,

        // [透かし文字列フォントサイズ]テキストボックスのID
        PageWatermarkTextFontSize,

        // [透かし文字列角度]テキストボックスのID
        PageWatermarkTextAngle,

        // [透かし文字列フォント]テキストボックスのID
        PageWatermarkTextFontName,

        // [透かし文字列フォント色]テキストボックスのID
        PageWatermarkTextFontColor,

        // [調整量X]テキストボックスのID
        PageWatermarkAdjustmentX,

        // [調整量Y]テキストボックスのID
        PageWatermarkAdjustmentY,

        // [サイズに合わせて拡大・縮小する]-[幅]テキストボックスのID
        JobFitToSizeWidth,

        // [サイズに合わせて拡大・縮小する]-[高さ]テキストボックスのID
        JobFitToSizeHeight,

        // アイテムの数
        Count
    }

    /// <summary>
    /// 出力方法リスト
    /// </summary>
    public static class LayoutType
    {
        /// <summary>
        /// 多ページ印刷
        /// </summary>
        public const string PagesPerSheet = "PagesPerSheet";

        /// <summary>
        /// 小冊子印刷
        /// </summary>
        public const string Booklet = "Booklet";

        /// <summary>
        /// ポスター印刷
        /// </summary>
        public const string PosterPrint = "PosterPrint";
    }

    /// <summary>
    /// 給紙元リスト
    /// </summary>
    public static class Tray
    {
        /// <summary>
        /// AutoSelect and Auto are separate values whose text differs, so a comparison against one
        /// will not match the other.
        /// </summary>
        public const string AutoSelect = "AutoSelect";
        public const string Auto = "Auto";
        /// <summary>
        /// Each constant's value is the same text as its name, so the string, not a number, is what
        /// identifies the paper source.
        /// </summary>
        public const string MultiPurposeTray = "MultiPurposeTray";
        /// <summary>
        /// Tray1 through Tray5 follow the pattern Tray plus a digit from 1 to 5.
        /// </summary>
        public const string Tray1 = "Tray1";
        public const string Tray2 = "Tray2";
        public const string Tray3 = "Tray3";
        public const string Tray4 = "Tray4";
        public const string Tray5 = "Tray5";

        /// <summary>
        /// Manual is kept apart from the numbered trays and the automatic choices.
        /// </summary>
        public const string Manual = "Manual";
    }
}
