/*
 * Reads printer hardware details (A3 support, tray count, driver versions, printer image and tray
 * outlines) from the queue's property bag by fixed property names. Each method is one
 * PropertyBagCommon lookup. GetImageArea also splits the stored outline text into one entry per
 * tray. SettingData builds its hardware snapshot from these readers.
 */
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
    /// <summary>
    /// キューのプロパティバッグからプリンタの情報を読み込むクラス
    /// </summary>
    public static class QueuePB
    {
        //-----------------------------
        // A3プリンタ ("True"/"False").
        //-----------------------------
        private const string A3Printer = "A3Printer";
        //-----------------------------
        // トレイ数.
        //-----------------------------
        private const string TrayCount = "TrayCount";
        //-----------------------------
        // "モデル名,a.b.c.d".
        //-----------------------------
        private const string DriverVersion = "DriverVersion";
        private const string InternalVersion = "InternalVersion";
        //-----------------------------
        // resource.bin内のプリンタ画像と、トレイ毎の枠 ("x,y x,y x,y x,y" を ';' で区切る).
        //-----------------------------
        private const string PrinterImage = "PrinterImage";
        private const string ImageArea = "ImageArea";

        /// <summary>
        /// Returns the stored text as it is, not a bool; SettingData keeps it as the A3A4 option
        /// string and puts "UnSupport" in its place when it is null.
        /// </summary>
        public static string IsA3Printer(IPrinterPropertyBag propertyBag)
        {
            return PropertyBagCommon.GetString(propertyBag, A3Printer);
        }

        public static int GetTrayCount(IPrinterPropertyBag propertyBag)
        {
            return PropertyBagCommon.GetInt(propertyBag, TrayCount);
        }

        public static string GetDriverVer(IPrinterPropertyBag propertyBag)
        {
            return PropertyBagCommon.GetString(propertyBag, DriverVersion);
        }

        public static string GetInternalVer(IPrinterPropertyBag propertyBag)
        {
            return PropertyBagCommon.GetString(propertyBag, InternalVersion);
        }

        //-----------------------------
        // 固有画像が無ければnull (既定の画像を使う).
        //-----------------------------
        public static string GetPrinterImage(IPrinterPropertyBag propertyBag, string driverName, int trayCount)
        {
            return PropertyBagCommon.GetString(propertyBag, PrinterImage);
        }

        public static string[] GetImageArea(IPrinterPropertyBag propertyBag, string imageFile)
        {
            string area = PropertyBagCommon.GetString(propertyBag, ImageArea);
            // Gives null both when no image file was given and when no area is stored, so callers
            // cannot tell the two cases apart; e.g. image "a.png" with area "0,0 10,0 10,5
            // 0,5;20,0 30,0 30,5 20,5" yields two tray outlines.
            if (string.IsNullOrEmpty(imageFile) || area == null)
            {
                return null;
            }
            return area.Split(';');
        }
    }
}
