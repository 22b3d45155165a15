using System.Windows;

namespace CynoBex
{
    /// <summary>
    /// Base of the dialogs.
    /// </summary>
    public class MyWindow : MyWindowParent
    {
        /// <summary>
        /// Closes without a result, so DialogResult stays null and the caller keeps its data.
        /// </summary>
        protected void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
