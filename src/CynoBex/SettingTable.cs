/*
 * Gathers per-printer data that the dialogs share: the print helper used to query paper options,
 * the default setting from slot 0 of the SettingList, the constraint table from an embedded text
 * resource, and the help page path next to the assembly. The constructor only stores the helper
 * and an empty constraint table. SetParam must run before StanderdSetting, HelpName or the loaded
 * table can be used. Paper sizes are looked up through the helper by the option index stored in a
 * SettingData.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Samples.Printers.Extensions;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
    /// <summary>
    /// プリンタ毎の情報: 既定の設定、制約条件テーブル、ヘルプ、用紙サイズ
    /// </summary>
    public class SettingTable
    {
        /// <summary>
        /// 制約条件テーブル (ConstrainedTable.txt)
        /// </summary>
        public class Constrained
        {
            /// <summary>
            /// [featureA, valueA, featureB, valueB]: AとBは同時に設定できない
            /// </summary>
            public Collection<string[]> ConstrainedArray = new Collection<string[]>();

            /// <summary>
            /// [feature, "第一候補|第二候補"]: 制約に掛かった時の変更先
            /// </summary>
            public Collection<string[]> ReturnArray = new Collection<string[]>();
        }

        /// <summary>
        /// A manifest resource name, so it must match the embedded file's default namespace plus
        /// its file name.
        /// </summary>
        private const string ConstrainedTableName = "CynoBex.ConstrainedTable.txt";

        public PrintHelperClass PrintHelper { get; private set; }
        public SettingData StanderdSetting { get; private set; }
        public Constrained ConstrainedCache { get; private set; }
        public string HelpName { get; private set; }

        public SettingTable(PrintHelperClass printHelper)
        {
            PrintHelper = printHelper;
            ConstrainedCache = new Constrained();
        }

        public void SetParam(SettingList settingList, IPrinterPropertyBag queueProperties, string driverName)
        {
            // This is the same object that slot 0 holds now. If SetDefaultSetting later puts a new
            // object into slot 0, this property still refers to the old one until SetParam runs
            // again.
            StanderdSetting = settingList[0];
            // Reads the resource anew on each call and replaces the empty table the constructor
            // created.
            ConstrainedCache = LoadConstrained();
            // Resolves to the Help\Help.html file in the assembly's folder; whether that file
            // exists is not checked.
            HelpName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Help", "Help.html");
        }

        //-----------------------------
        // 出力用紙のサイズ (1/1000mm). 用紙に合わせる時は合わせるサイズ.
        //-----------------------------
        public Point GetPaperSize(SettingData data)
        {
            if (data.ToBool(CheckNum.JobFitToPage))
            {
                return PrintTicketConvert.PTConvert.GetFitToSize(PrintHelper, data);
            }
            return GetPaperSizeOri(data);
        }

        //-----------------------------
        // 原稿の用紙サイズ (1/1000mm).
        //-----------------------------
        public Point GetPaperSizeOri(SettingData data)
        {
            return GetPaperSizeOri(data.ToString(ComboNum.PageMediaSize));
        }

        public Point GetPaperSizeOri(string index)
        {
            string feature = MyCast.ToStr(ComboNum.PageMediaSize);
            string[] names = PrintHelper.GetOptionInfoVelrotro(feature);
            // The combo's stored index picks the option name, e.g. index "2" selects names[2]. The
            // helper returns an array of sizes for the names it is given, and only the first is
            // used. An index beyond the list throws IndexOutOfRangeException.
            return PrintHelper.GetOptionSizeVelrotro(feature, new string[] { names[Cast.ToU(index)] })[0];
        }

        //-----------------------------
        // 1行に1つ、空白で区切る. 4項目は制約、2項目は変更先、"#"で始まる行は注釈.
        //-----------------------------
        private static Constrained LoadConstrained()
        {
            Constrained table = new Constrained();
            // If the resource name does not match, GetManifestResourceStream returns null and the
            // StreamReader constructor throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ConstrainedTableName))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Spaces and tabs both separate fields, and runs of them count as one, so "A
                    // 1\tB  2" gives four fields.
                    string[] row = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (row.Length == 0 || row[0].StartsWith("#")) continue;
                    // Rows with any other field count, such as 3 or 5, are dropped without notice.
                    if (row.Length == 4)
                    {
                        table.ConstrainedArray.Add(row);
                    }
                    else if (row.Length == 2)
                    {
                        table.ReturnArray.Add(row);
                    }
                }
            }
            return table;
        }
    }
}
