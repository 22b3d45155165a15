using System;
using System.Windows;
using System.Windows.Input;

namespace CynoBex
{
    /// <summary>
    /// Base of every window: which window it is, its help file, and help on F1 or a right click
    /// for the controls whose styles name the handlers below.
    /// </summary>
    public class MyWindowParent : Window
    {
        public WindowNum windowNum;

        public string HelpName { get; set; }

        private bool m_Closed;

        /// <summary>
        /// Closes the window once. The commit callback may call it off the UI thread, and dialogs
        /// call it after setting DialogResult, which has already closed them.
        /// </summary>
        public void CloseWindow()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(CloseWindow));
                return;
            }
            if (!m_Closed)
            {
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            m_Closed = true;
            base.OnClosed(e);
        }

        /// <summary>
        /// Objectにマウスの右クリックを登録
        /// </summary>
        protected void Object_ButtonUp(object sender, MouseButtonEventArgs e)
        {
            LoadHelp.ViewHelpObject(sender as FrameworkElement, HelpName);
        }

        /// <summary>
        /// ObjectにF1キーを登録
        /// </summary>
        protected void Object_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                LoadHelp.ViewHelpObject(sender as FrameworkElement, HelpName);
            }
        }
    }
}
