/*
 * Wraps IPrinterPropertyBag reads so that a missing value, reported as FileNotFoundException,
 * becomes a default instead of an exception. GetInt returns 0 and also stores 0 under the missing
 * key, while both string getters return null. A null bag yields 0 or null without touching
 * anything.
 */
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
    public static class PropertyBagCommon
    {
        //-----------------------------------------------------
        // int値を指定して得る
        //-----------------------------------------------------
        public static int GetInt(IPrinterPropertyBag propertyBag, string feature)
        {
            int i = 0;
            try
            {
                // A null bag skips the read and returns 0.
                if (propertyBag != null)
                {
                    i = propertyBag.GetInt(feature);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // 値が存在しない場合は０を設定する。
                propertyBag.SetInt(feature, 0);
            }
            // Both a null bag and a missing value give 0, so a stored 0 cannot be told apart from
            // an absent one.
            return i;
        }
        //-----------------------------------------------------
        // String値を指定して得る
        //-----------------------------------------------------
        public static string GetString(IPrinterPropertyBag propertyBag, string feature)
        {
            try
            {
                if (propertyBag != null)
                {
                    return propertyBag.GetString(feature);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            return null;
        }
        //-----------------------------------------------------
        // String値を指定して得る-
        //-----------------------------------------------------
        public static string GetStringCheck(IPrinterPropertyBag propertyBag, string feature)
        {
            try
            {
                if (propertyBag != null)
                {
                    // Behaves the same as GetString: null for a null bag or a missing value.
                    return propertyBag.GetString(feature);
                }
            }
            catch (System.IO.FileNotFoundException)
            {
            }
            return null;
        }
    }
}
