using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CynoBex
{
    /// <summary>
    /// Opens the help page at a topic: a help button's name, or the feature of a control.
    /// </summary>
    public static class LoadHelp
    {
        private const string AddTextBox = "UI";

        public static void ViewHelpBtn(FrameworkElement element, string helpName)
        {
            ViewHelp(helpName, element.Name);
        }

        public static void ViewHelpObject(FrameworkElement element, string helpName)
        {
            ViewHelp(helpName, GetFeature(element));
        }

        /// <summary>
        /// Controls are named feature + suffix (UINames). A radio button is named after its panel,
        /// and a list item has no name, so their container gives the feature.
        /// </summary>
        private static string GetFeature(FrameworkElement element)
        {
            if (element is RadioButton)
            {
                return UINames.RadioFeature((element.Parent as FrameworkElement).Name);
            }
            if (element is ListBoxItem)
            {
                element = ItemsControl.ItemsControlFromItemContainer(element);
            }
            string name = element.Name;
            if (element is Selector)
            {
                return UINames.ComboFeature(name);
            }
            if (element is CheckBox)
            {
                return UINames.CheckFeature(name);
            }
            if (name.EndsWith(AddTextBox, StringComparison.Ordinal))
            {
                return name.Substring(0, name.Length - AddTextBox.Length);
            }
            return name;
        }

        private static void ViewHelp(string helpName, string topic)
        {
            if (string.IsNullOrEmpty(helpName))
            {
                return;
            }
            Process.Start(new Uri(helpName).AbsoluteUri + "#" + topic);
        }
    }
}
