/*
 * Answers two kinds of availability questions for a printer settings dialog. The IsFind overloads
 * look up fixed static tables that pair each combo box, check box, radio button or text box
 * identifier with the window it belongs to. They report true only when the identifier is listed
 * with exactly the given window. IsFeatureExist and IsParameterExist instead ask a
 * PrintHelperClass whether a feature or parameter named after the identifier exists. The only
 * state is the five tables, and no shown code changes them after initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ErrorCheck
{
    using Microsoft.Samples.Printers.Extensions;

    public static class ObjectCheck
    {
        /// <summary>
        /// ウインドウの存在確認
        /// </summary>
        /// <param name="comboNum"></param>
        /// <param name="windowNum"></param>
        /// <returns></returns>
        public static bool IsFind(CynoBex.ComboNum comboNum, CynoBex.WindowNum windowNum)
        {
            // Contains here is the ICollection<KeyValuePair> form, so the key must be present and
            // its stored window must equal windowNum. A key listed under another window gives
            // false. For example, PageMediaSize with LayoutOptionWindow1 is false, because the
            // table maps it to PrintPreferenceWindow.
            KeyValuePair<CynoBex.ComboNum, CynoBex.WindowNum> pair = new KeyValuePair<CynoBex.ComboNum, CynoBex.WindowNum>(comboNum, windowNum);
            return ComboBoxTable.Contains(pair);
        }

        /// <summary>
        /// This is the same key-and-window match as the combo box overload, made against
        /// CheckBoxTable.
        /// </summary>
        public static bool IsFind(CynoBex.CheckNum checkNum, CynoBex.WindowNum windowNum)
        {
            KeyValuePair<CynoBex.CheckNum, CynoBex.WindowNum> pair = new KeyValuePair<CynoBex.CheckNum, CynoBex.WindowNum>(checkNum, windowNum);
            return CheckBoxTable.Contains(pair);
        }

        /// <summary>
        /// This is the same key-and-window match, made against RadioButtonTable.
        /// </summary>
        public static bool IsFind(CynoBex.RadioNum radioNum, CynoBex.WindowNum windowNum)
        {
            KeyValuePair<CynoBex.RadioNum, CynoBex.WindowNum> pair = new KeyValuePair<CynoBex.RadioNum, CynoBex.WindowNum>(radioNum, windowNum);
            return RadioButtonTable.Contains(pair);
        }

        public static bool IsFind(CynoBex.TextNum textNum, CynoBex.WindowNum windowNum)
        {
            KeyValuePair<CynoBex.TextNum, CynoBex.WindowNum> pair = new KeyValuePair<CynoBex.TextNum, CynoBex.WindowNum>(textNum, windowNum);
            // A text box can sit on two windows. JobBindAllDocumentsGutter maps to
            // LayoutOptionWindow1 in TextBoxTable and to LayoutOptionWindow2 in TextBoxTable2,
            // because one dictionary cannot hold the same key twice. Both tables are checked, so
            // either window gives true.
            if (TextBoxTable.Contains(pair)) return true;
            if (TextBoxTable2.Contains(pair)) return true;

            return false;
        }

        /// <summary>
        /// Feature使用可能の確認
        /// </summary>
        /// <param name="index"></param>
        /// <param name="printHelper"></param>
        /// <returns></returns>
        public static bool IsFeatureExist<T>(T index, PrintHelperClass printHelper)
        {
            // A null helper gives false instead of an exception.
            if (printHelper == null)
            {
                return false;
            }
            // The identifier, of any type T, is turned into its name string through
            // CynoBex.MyCast.ToStr, and that string is what the helper looks up.
            if (printHelper.FeatureExistsVelrotro(CynoBex.MyCast.ToStr(index)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parameter使用可能の確認
        /// </summary>
        /// <param name="index"></param>
        /// <param name="printHelper"></param>
        /// <returns></returns>
        public static bool IsParameterExist<T>(T index, PrintHelperClass printHelper)
        {
            // A null helper gives false here too.
            if (printHelper == null)
            {
                return false;
            }
            // This is the parameter-side check. It matches the text box identifiers that
            // PTConvert.SaveToPT sends through SetParameterOptionVelrotro rather than as features.
            if (printHelper.ParameterExistsVelrotro(CynoBex.MyCast.ToStr(index)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Each combo box identifier maps to exactly one window, and an identifier not listed makes
        /// IsFind false for every window. LayoutOptionWindow3_Custom is a different value from
        /// LayoutOptionWindow3, so PagePosterXDirectionPages asked with LayoutOptionWindow3 gives
        /// false.
        /// </summary>
        private static IDictionary<CynoBex.ComboNum, CynoBex.WindowNum> ComboBoxTable = new Dictionary<CynoBex.ComboNum, CynoBex.WindowNum>()
        {
            { CynoBex.ComboNum.PageMediaSize, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.PageInputBin, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.PageMediaType, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.PageMediaWeight, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.JobLayoutType, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.JobNUpAllDocumentsContiguously, CynoBex.WindowNum.LayoutOptionWindow1 },
            { CynoBex.ComboNum.JobBindAllDocuments, CynoBex.WindowNum.LayoutOptionWindow1 },
            { CynoBex.ComboNum.JobDuplexAllDocumentsContiguously, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.JobFitToSize, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.JobCoverPageSource,CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.ComboNum.JobCoverPageMediaType, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.ComboNum.JobCoverPageMediaWeight, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.ComboNum.JobNUpBorderline, CynoBex.WindowNum.LayoutOptionWindow1 },
            { CynoBex.ComboNum.JobNUpPresentationDirectionForPortrait, CynoBex.WindowNum.LayoutOptionWindow1 },
            { CynoBex.ComboNum.JobNUpPresentationDirectionForLandscape, CynoBex.WindowNum.LayoutOptionWindow1 },
            { CynoBex.ComboNum.JobBookletSignature, CynoBex.WindowNum.LayoutOptionWindow2 },
            { CynoBex.ComboNum.PagePoster, CynoBex.WindowNum.LayoutOptionWindow3 },
            { CynoBex.ComboNum.PagePosterXDirectionPages, CynoBex.WindowNum.LayoutOptionWindow3_Custom },
            { CynoBex.ComboNum.PagePosterYDirectionPages, CynoBex.WindowNum.LayoutOptionWindow3_Custom },
            { CynoBex.ComboNum.JobTonerSave, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.ComboNum.PageWatermarkPosition, CynoBex.WindowNum.WatermarksSettingWindow },
        };

        /// <summary>
        /// Entries mapped to WindowNum.Undef, such as JobLDAPUser, match only when IsFind is called
        /// with Undef itself. CheckNum.JobBindAllDocuments belongs to LayoutOptionWindow2 here,
        /// while ComboNum.JobBindAllDocuments is on LayoutOptionWindow1. They are different enum
        /// types, so the lookups never mix.
        /// </summary>
        private static IDictionary<CynoBex.CheckNum, CynoBex.WindowNum> CheckBoxTable = new Dictionary<CynoBex.CheckNum, CynoBex.WindowNum>()
        {
            { CynoBex.CheckNum.DocumentCollate, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.CheckNum.JobFitToPage, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.CheckNum.JobPrint1stPageAsCoverPage, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.CheckNum.JobAutoTraySwitch, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.CheckNum.JobMediaCheckMPT, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.CheckNum.JobMediaCheck, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.CheckNum.JobLongEdgeFeedFromMPT, CynoBex.WindowNum.TrayOptionWindow },
            { CynoBex.CheckNum.JobBookletTwoPagesBooklet, CynoBex.WindowNum.LayoutOptionWindow2 },
            { CynoBex.CheckNum.JobBookletRightToLeft, CynoBex.WindowNum.LayoutOptionWindow2 },
            { CynoBex.CheckNum.JobBindAllDocuments, CynoBex.WindowNum.LayoutOptionWindow2 },
            { CynoBex.CheckNum.PagePosterCropMarks, CynoBex.WindowNum.LayoutOptionWindow3 },
            { CynoBex.CheckNum.PagePosterOverlap, CynoBex.WindowNum.LayoutOptionWindow3 },
            { CynoBex.CheckNum.PagePortraitDirection, CynoBex.WindowNum.PrintPreferenceWindow},
            { CynoBex.CheckNum.PageLandscapeDirection, CynoBex.WindowNum.PrintPreferenceWindow},
            { CynoBex.CheckNum.PageWatermarkFirstPageOnly, CynoBex.WindowNum.WatermarksWindow },
            { CynoBex.CheckNum.PageWatermarkTextFontBold, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.CheckNum.PageWatermarkTextFontItalic, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.CheckNum.JobLDAPUser, CynoBex.WindowNum.Undef},

        };

        /// <summary>
        /// PageResolution is listed under Undef, so it matches no real window. SaveToPT derives its
        /// value from PageQuality rather than from a control.
        /// </summary>
        private static IDictionary<CynoBex.RadioNum, CynoBex.WindowNum> RadioButtonTable = new Dictionary<CynoBex.RadioNum, CynoBex.WindowNum>()
        {
            { CynoBex.RadioNum.PageOrientation, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.RadioNum.PageOutputColor, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.RadioNum.PageResolution, CynoBex.WindowNum.Undef},
            { CynoBex.RadioNum.PageQuality, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.RadioNum.PagePosterSheetOrientation, CynoBex.WindowNum.LayoutOptionWindow3_Custom },
            { CynoBex.RadioNum.JobTrueTypeFormat,CynoBex.WindowNum.FontSettingWindow},
            { CynoBex.RadioNum.PageWatermarkTrim, CynoBex.WindowNum.WatermarksSettingWindow },
        };

        /// <summary>
        /// Holds the first window for each text box. Several entries sit under Undef and match only
        /// a query with Undef.
        /// </summary>
        private static IDictionary<CynoBex.TextNum, CynoBex.WindowNum> TextBoxTable = new Dictionary<CynoBex.TextNum, CynoBex.WindowNum>()
        {
            { CynoBex.TextNum.JobBindAllDocumentsGutter, CynoBex.WindowNum.LayoutOptionWindow1 },
            { CynoBex.TextNum.PagePosterCropMarksColor, CynoBex.WindowNum.Undef },
            { CynoBex.TextNum.PagePosterOverlappedMargin, CynoBex.WindowNum.LayoutOptionWindow3 },
            { CynoBex.TextNum.PageScaling, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.TextNum.JobCopiesAllDocuments, CynoBex.WindowNum.PrintPreferenceWindow },
            { CynoBex.TextNum.PageWatermarkTextText, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.TextNum.PageWatermarkTextFontSize, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.TextNum.PageWatermarkTextAngle, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.TextNum.PageWatermarkTextFontName, CynoBex.WindowNum.Undef },
            { CynoBex.TextNum.PageWatermarkTextFontColor, CynoBex.WindowNum.Undef },
            { CynoBex.TextNum.PageWatermarkAdjustmentX, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.TextNum.PageWatermarkAdjustmentY, CynoBex.WindowNum.WatermarksSettingWindow },
            { CynoBex.TextNum.JobFitToSizeWidth, CynoBex.WindowNum.Undef },
            { CynoBex.TextNum.JobFitToSizeHeight, CynoBex.WindowNum.Undef }
        };

        /// <summary>
        /// Only the gutter text box has a second window. The text box IsFind consults this table
        /// after TextBoxTable finds no match.
        /// </summary>
        private static IDictionary<CynoBex.TextNum, CynoBex.WindowNum> TextBoxTable2 = new Dictionary<CynoBex.TextNum, CynoBex.WindowNum>()
        {
            { CynoBex.TextNum.JobBindAllDocumentsGutter, CynoBex.WindowNum.LayoutOptionWindow2 },
        };
    }
}
