/*
 * Reads and writes two integer indexes in a user printer property bag under fixed keys. Reads go
 * through PropertyBagCommon.GetInt, so a missing key reads as 0 and is stored as 0, and a null bag
 * reads as 0. Writes call SetInt on the bag directly.
 */
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
    /// <summary>
    /// ユーザーAPIでのパラメータの値の読み書きの拡張用のクラス
    /// </summary>
    public class UserPB
    {
        /// <summary>
        /// The bag passed to the constructor; both properties read and write through it.
        /// </summary>
        private IPrinterPropertyBag userPropertyBag;

        //-----------------------------
        // ユーザー設定のインデックス.
        //-----------------------------
        private const string LastSettingIndex = "LastSettingIndex";
        //-----------------------------
        // 透かしのインデックス.

        private const string LastWatermarkIndex = "LastWatermarkIndex";
        //--------------------------------------------------------
        //	P　U　B　Access.
        //--------------------------------------------------------
        //-----------------------------
        // ユーザー設定のインデックス.
        //-----------------------------
        public int LastSetting
        {
            get
            {
                return PropertyBagCommon.GetInt(userPropertyBag, LastSettingIndex);
            }
            set
            {
                // Writes go straight to the bag, so a null bag throws here while the getter
                // returns 0.
                userPropertyBag.SetInt(LastSettingIndex, value);
            }
        }
        //-----------------------------
        // 透かしのインデックス.
        //-----------------------------
        public int LastWatermark
        {
            get
            {
                return PropertyBagCommon.GetInt(userPropertyBag, LastWatermarkIndex);
            }
            set
            {
                // Same write path as LastSetting, under the watermark key.
                userPropertyBag.SetInt(LastWatermarkIndex, value);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserPB(IPrinterPropertyBag up)
        {
            userPropertyBag = up;
        }
    }
}
