using System;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
    /// <summary>
    /// ダイアログの設定値 (コントロール毎の文字列) と、設定を保存した時のプリンタのハード情報
    /// </summary>
    public class SettingData
    {
        //-----------------------------
        // キューのプロパティバッグの名前.
        //-----------------------------
        private const string OptionDuplex = "OptionDuplex";
        private const string OptionColorPrintSupport = "OptionColorPrintSupport";
        private const string Option1200DPISupport = "Option1200DPISupport";
        //-----------------------------
        // PTConvert.SettingToStringが書くハード情報の名前.
        //-----------------------------
        private const string DeviceTrayCount = "TrayCount";
        private const string DeviceA3A4 = "OKOptionA3A4";
        private const string DeviceDuplex = "OKOptionDuplex";
        private const string DeviceColorPrintSupport = "OKOptionColorPrintSupport";
        private const string DeviceQuality = "OKOption1200DPISupport";
        //-----------------------------
        // プリンタがオプションを報告しない.
        //-----------------------------
        private const string UnSupport = "UnSupport";

        /// <summary>
        /// Each array is sized by the enum's Count member, and its slots stay null until SetString
        /// or LoadSettingListData fills them.
        /// </summary>
        private string[] m_Combo = new string[(int)ComboNum.Count];
        private string[] m_Check = new string[(int)CheckNum.Count];
        private string[] m_Radio = new string[(int)RadioNum.Count];
        private string[] m_Text = new string[(int)TextNum.Count];

        public string Name { get; set; }

        //-----------------------------
        // ハード情報. オプションは "True"/"False"/"UnSupport".
        //-----------------------------
        public int TrayCount { get; set; }
        public string A3A4 { get; set; }
        public string Duplex { get; set; }
        public string ColorPrintSupport { get; set; }
        public string Quality { get; set; }
        public bool IsDeviceInfo { get; set; }

        /// <summary>
        /// Leaves TrayCount at 0 and every option string null, which IsDeviceData reads as having
        /// no hardware data.
        /// </summary>
        public SettingData()
        {
        }

        /// <summary>
        /// プリンタの現在のハード情報を読み込む
        /// </summary>
        public SettingData(IPrinterPropertyBag propertyBag)
        {
            TrayCount = QueuePB.GetTrayCount(propertyBag);
            // A missing property becomes "UnSupport", so all four option strings are non-null
            // after this constructor. TrayCount has no such fallback.
            A3A4 = QueuePB.IsA3Printer(propertyBag) ?? UnSupport;
            Duplex = PropertyBagCommon.GetString(propertyBag, OptionDuplex) ?? UnSupport;
            ColorPrintSupport = PropertyBagCommon.GetString(propertyBag, OptionColorPrintSupport) ?? UnSupport;
            Quality = PropertyBagCommon.GetString(propertyBag, Option1200DPISupport) ?? UnSupport;
        }

        /// <summary>
        /// Returns the raw stored string, which is null for a slot that was never set.
        /// </summary>
        public string ToString(ComboNum num) { return m_Combo[(int)num]; }
        public string ToString(CheckNum num) { return m_Check[(int)num]; }
        public string ToString(RadioNum num) { return m_Radio[(int)num]; }
        public string ToString(TextNum num) { return m_Text[(int)num]; }

        public void SetString(ComboNum num, string value) { m_Combo[(int)num] = value; }
        public void SetString(CheckNum num, string value) { m_Check[(int)num] = value; }
        public void SetString(RadioNum num, string value) { m_Radio[(int)num] = value; }
        public void SetString(TextNum num, string value) { m_Text[(int)num] = value; }

        public int ToU(ComboNum num)
        {
            // For a combo box the stored string is the index of the selected option;
            // SettingTable.GetPaperSizeOri uses it the same way to pick an option name.
            return Cast.ToU(ToString(num));
        }

        public void SetInt(ComboNum num, int value)
        {
            SetString(num, Cast.ToString(value));
        }

        //-----------------------------
        // チェックボックスはオフが"0"、オンが最後のオプション.
        //-----------------------------
        public bool ToBool(CheckNum num)
        {
            // Any nonzero value counts as on, so a check box whose last option is stored as "2"
            // reads as true. SetBool itself only writes "1" or "0".
            return Cast.ToU(ToString(num)) != 0;
        }

        public void SetBool(CheckNum num, bool value)
        {
            SetString(num, value ? "1" : "0");
        }

        public double ToDouble(TextNum num)
        {
            return Cast.ToDouble(ToString(num));
        }

        public void SetDouble(TextNum num, double value)
        {
            SetString(num, Cast.ToString(value));
        }

        /// <summary>
        /// Copies one control's string into target and leaves target's name and hardware fields
        /// alone.
        /// </summary>
        public void Copy(SettingData target, ComboNum num) { target.SetString(num, ToString(num)); }
        public void Copy(SettingData target, CheckNum num) { target.SetString(num, ToString(num)); }
        public void Copy(SettingData target, RadioNum num) { target.SetString(num, ToString(num)); }
        public void Copy(SettingData target, TextNum num) { target.SetString(num, ToString(num)); }

        /// <summary>
        /// 名前とハード情報を含めて全部をtargetへ写す
        /// </summary>
        public void Clone(SettingData target)
        {
            // The value arrays are copied element by element into target's own arrays, so later
            // edits to either object leave the other's slots unchanged.
            target.LoadSettingListData(this);
            target.Name = Name;
            target.IsDeviceInfo = IsDeviceInfo;
            CopyDeviceData(this, target);
        }

        /// <summary>
        /// 保存した設定の設定値だけを読み込む
        /// </summary>
        public void LoadSettingListData(SettingData entry)
        {
            // Copies into the existing arrays rather than replacing them. Both sides have the same
            // enum-sized lengths, so every slot is overwritten; the strings themselves are shared,
            // which is harmless because strings are immutable.
            Array.Copy(entry.m_Combo, m_Combo, m_Combo.Length);
            Array.Copy(entry.m_Check, m_Check, m_Check.Length);
            Array.Copy(entry.m_Radio, m_Radio, m_Radio.Length);
            Array.Copy(entry.m_Text, m_Text, m_Text.Length);
        }

        /// <summary>
        /// 保存した設定から読んだハード情報を設定する
        /// </summary>
        public void setDeviceData(SettingData data, SettingList.DeviceDataCollection deviceDataList)
        {
            // Parse leaves the list null when the text is broken.
            if (deviceDataList == null) return;
            // Entries are matched by name. Unknown names are skipped, and with a duplicate name
            // the later entry wins. A field with no entry keeps the value the target already had;
            // in ToSettingListData, that is the value cloned from this object.
            foreach (SettingList.DeviceData deviceData in deviceDataList)
            {
                // Every write goes to the data argument, not to this object.
                switch (deviceData.Name)
                {
                    case DeviceTrayCount:
                        data.TrayCount = Cast.ToU(deviceData.Value);
                        break;
                    case DeviceA3A4:
                        data.A3A4 = deviceData.Value;
                        break;
                    case DeviceDuplex:
                        data.Duplex = deviceData.Value;
                        break;
                    case DeviceColorPrintSupport:
                        data.ColorPrintSupport = deviceData.Value;
                        break;
                    case DeviceQuality:
                        data.Quality = deviceData.Value;
                        break;
                }
            }
        }

        public bool IsDeviceData(SettingData data)
        {
            // Checks the data argument against the defaults of the parameterless constructor. For
            // example, TrayCount 0 with Duplex "UnSupport" still returns true, because "UnSupport"
            // is not null.
            return data.TrayCount != 0 || data.A3A4 != null || data.Duplex != null
                || data.ColorPrintSupport != null || data.Quality != null;
        }

        /// <summary>
        /// プリンタの現在のハード情報を設定する
        /// </summary>
        public void AddNowDeviceData(SettingData data, IPrinterPropertyBag propertyBag)
        {
            // A temporary SettingData is built from the queue's property bag only so that its five
            // hardware fields can be copied into data.
            CopyDeviceData(new SettingData(propertyBag), data);
        }

        /// <summary>
        /// 設定一覧に加える、名前を付けた写し
        /// </summary>
        public SettingData ToSettingListData(string name, SettingList.DeviceDataCollection deviceDataList)
        {
            SettingData data = new SettingData();
            // Clone first copies this object's hardware fields. setDeviceData then replaces only
            // the fields named in the list, and a null list leaves all the cloned values in place.
            Clone(data);
            // Set after Clone, because Clone copies this object's Name over the target's.
            data.Name = name;
            setDeviceData(data, deviceDataList);
            return data;
        }

        public SettingData ToSettingListData(string name, IPrinterPropertyBag propertyBag)
        {
            SettingData data = new SettingData();
            Clone(data);
            data.Name = name;
            // Unlike the overload that takes a list, this replaces every hardware field with the
            // queue's current values.
            AddNowDeviceData(data, propertyBag);
            return data;
        }

        private static void CopyDeviceData(SettingData source, SettingData target)
        {
            // Name and IsDeviceInfo are not part of this copy; Clone sets them separately.
            target.TrayCount = source.TrayCount;
            target.A3A4 = source.A3A4;
            target.Duplex = source.Duplex;
            target.ColorPrintSupport = source.ColorPrintSupport;
            target.Quality = source.Quality;
        }
    }
}
