/*
 * Keeps the printer default at index 0, followed by the user's saved settings. The saved settings
 * live in the user property bag as a count plus one text per setting. Converting between text and
 * SettingData goes through the print helper's ticket (PTConvert). So loading and saving both
 * snapshot the ticket's bytes first and write them back afterwards. SetDefaultSetting later
 * replaces the placeholder at index 0 with values read from the queue's default ticket or from the
 * current one.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Printing;
using Microsoft.Samples.Printers.Extensions;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using PrintTicketConvert;

namespace CynoBex
{
    /// <summary>
    /// 印刷設定の一覧. 0番はプリンタの既定値、その後にユーザーが保存した設定が続く.
    /// ユーザー設定はユーザーのプロパティバッグに保存する ("SettingCount", "Setting1".."SettingN").
    /// </summary>
    public class SettingList : Collection<SettingData>
    {
        /// <summary>
        /// 保存した設定の文字列から読んだ内容
        /// </summary>
        public class DriverSettingData
        {
            public string SettingName { get; set; }
            public bool IsData { get; set; }
            public DeviceDataCollection DeviceDataList { get; set; }
            public Stream PTData { get; set; }
        }

        /// <summary>
        /// ハード情報の一項目 (DataTypeは "int" か "dsd:Bool")
        /// </summary>
        public class DeviceData
        {
            public string Name { get; set; }
            public string DataType { get; set; }
            public string Value { get; set; }
        }

        public class DeviceDataCollection : Collection<DeviceData>
        {
        }

        static private string SettingName = "Setting";
        static private string SettingCount = "SettingCount";

        private IPrinterPropertyBag m_PropertyBag;

        public SettingList(PrintHelperClass printHelper, IPrinterPropertyBag propertyBag)
        {
            m_PropertyBag = propertyBag;
            // This placeholder has only a name, and it must exist because SetDefaultSetting later
            // assigns slot 0 rather than inserting.
            Add(new SettingData() { Name = CynoBex.Properties.Resources.ManagementSetting_Default });

            // StringToSetting reads each setting through the ticket, so the ticket is put back
            // afterwards.
            byte[] ticket = ReadTicket(printHelper);
            int count = PropertyBagCommon.GetInt(m_PropertyBag, SettingCount);
            // Keys are 1-based: with SettingCount 2 the loop reads "Setting1" and "Setting2". A
            // missing key is skipped without ending the loop, so later settings still load.
            for (int i = 1; i <= count; i++)
            {
                string text = PropertyBagCommon.GetString(m_PropertyBag, SettingName + Cast.ToString(i));
                if (text != null)
                {
                    Add(PTConvert.StringToSetting(printHelper, text, m_PropertyBag));
                }
            }
            WriteTicket(printHelper, ticket);
        }

        /// <summary>
        /// プリンタの既定値を0番に設定する. キューが無い時は今のチケットの設定を使う.
        /// </summary>
        public void SetDefaultSetting(PrintHelperClass printHelper, PrintQueue queue)
        {
            SettingData data;
            if (queue != null)
            {
                byte[] ticket = ReadTicket(printHelper);
                // Writes the queue's default ticket in temporarily so LoadFromPT reads the printer
                // defaults. The saved bytes then put the user's ticket back.
                WriteTicket(printHelper, queue.DefaultPrintTicket.GetXmlStream().ToArray());
                data = PTConvert.LoadFromPT(printHelper);
                WriteTicket(printHelper, ticket);
            }
            else
            {
                data = PTConvert.LoadFromPT(printHelper);
            }
            data.Name = CynoBex.Properties.Resources.ManagementSetting_Default;
            this[0] = data;
        }

        //同じ名前の設定があればfalse
        public bool Check(string name)
        {
            // Compares against every entry, including the default at index 0, so the default's
            // resource name is also refused. The comparison is exact and case-sensitive.
            return !this.Any(data => data.Name == name);
        }

        //ユーザー設定をプロパティバッグに保存
        public void Save(PrintHelperClass printHelper)
        {
            // SettingToString writes each setting into the ticket, so the ticket is put back
            // afterwards.
            byte[] ticket = ReadTicket(printHelper);
            // Skip(1) leaves the printer default out, so it is never saved.
            Collection<string> texts = PTConvert.SettingToString(printHelper, this.Skip(1), m_PropertyBag);
            WriteTicket(printHelper, ticket);

            // Only the first texts.Count keys are rewritten. If fewer settings are saved than
            // before, the higher-numbered keys stay in the bag, but the constructor never reads
            // past SettingCount.
            m_PropertyBag.SetInt(SettingCount, texts.Count);
            for (int i = 0; i < texts.Count; i++)
            {
                m_PropertyBag.SetString(SettingName + Cast.ToString(i + 1), texts[i]);
            }
        }

        private static byte[] ReadTicket(PrintHelperClass printHelper)
        {
            // Copies the ticket's whole content into a byte array so that WriteTicket can restore
            // it later.
            using (Stream stream = printHelper.ticket.GetReadStream())
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static void WriteTicket(PrintHelperClass printHelper, byte[] ticket)
        {
            Stream stream = printHelper.ticket.GetWriteStream();
            stream.Write(ticket, 0, ticket.Length);
            // Closing finishes the write before printHelper.Reset is called.
            stream.Close();
            printHelper.Reset();
        }
    }
}
