/*
 * Shows windows and message boxes: a dialog held modal over its owner, an error notice with one OK
 * button, and a yes/no warning whose answer goes back to the caller.
 */
using System.Windows;
using CynoBex.Properties;

namespace CynoBex
{
    public static class LoadWindow
    {
        /// <summary>
        /// Shows the window modally over its owner; the caller reads DialogResult afterwards.
        /// </summary>
        public static void ShowWindow(Window window, Window owner)
        {
            window.Owner = owner;
            window.ShowDialog();
        }

        public static void LoadError(string message)
        {
            MessageBox.Show(message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult LoadWarning(string message)
        {
            // The caller acts on Yes or No; the title comes from the resources.
            return MessageBox.Show(message, Resources.Warning_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }
    }
}
