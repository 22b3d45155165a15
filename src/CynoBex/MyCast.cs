/*
 * Static conversion helpers between enum member names, feature names and option indexes.
 * FeatureToIndex searches the ComboNum, CheckNum and RadioNum member names in that order and
 * reports the matching control kind through its ref argument. The value helpers fetch option name
 * arrays from PrintHelperClass and convert between an array position and a name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Samples.Printers.Extensions;

namespace CynoBex
{
    public static class MyCast
    {
        public static string ToStr(object index)
        {
            // The argument must be a boxed enum value; the result is that member's name, or null
            // when the value has no named member.
            return Enum.GetName(index.GetType(), index);
        }
        //-------------------------------------------------------
        //指定したフィーチャーがどのリストのどの要素か調べる
        //-------------------------------------------------------
        public static int FeatureToIndex(string feature, ref Type type)
        {
            int i = -1;
            // type is overwritten at each stage, so when the feature is found nowhere the result
            // is -1 with type left as RadioButton.
            type = typeof(ComboBox);
            i = Array.IndexOf(Enum.GetNames(typeof(ComboNum)), feature);
            if (i < 0)
            {
                type = typeof(CheckBox);
                i = Array.IndexOf(Enum.GetNames(typeof(CheckNum)), feature);
            }
            if (i < 0)
            {
                type = typeof(RadioButton);
                i = Array.IndexOf(Enum.GetNames(typeof(RadioNum)), feature);
            }
            return i;
        }
        //----------------------------------------
        // 値から名前を得る
        //---------------------
        public static string ValueToName(string feature, string value, PrintHelperClass printHelper)
        {
            string[] names = printHelper.GetOptionInfoVelrotro(feature);
            // The value string is converted with Cast.ToU and used as an array position; a
            // position outside names throws IndexOutOfRangeException.
            return names[Cast.ToU(value)];
        }
        //----------------------------------------
        //	値から表示名を得る
        //---------------------
        public static string ValueToDisplayName(string feature, string value, PrintHelperClass printHelper)
        {
            string[] names = printHelper.GetOptionInfoVelrotro(feature, "DisplayName");
            return names[Cast.ToU(value)];
        }

        //---------------------
        // 名前から値を得る
        //---------------------
        public static int NameToValue(string feature, string name, PrintHelperClass printHelper)
        {
            string[] names = printHelper.GetOptionInfoVelrotro(feature);
            // Returns -1 when name is not among the option names.
            return Array.IndexOf(names, name);
        }
    }
}
