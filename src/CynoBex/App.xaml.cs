using System;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Samples.Printing.PrinterExtension;

namespace CynoBex
{
    /// <summary>
    /// The start: waits for the print system's printing-preferences event and shows the
    /// preferences window for it. The first window created is the main window, so the
    /// application ends when it closes.
    /// </summary>
    public partial class App : Application
    {
        private PrinterExtensionManager m_Manager;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            m_Manager = new PrinterExtensionManager();
            m_Manager.PrintPreferencesRequested += PrintPreferencesRequested;
            m_Manager.Start();
        }

        private void PrintPreferencesRequested(object sender, PrinterExtensionEventArgs e)
        {
            // The event may come from another thread; the window belongs to the UI thread.
            Dispatcher.Invoke(new Action(() =>
            {
                PrintPreferenceWindow window = new PrintPreferenceWindow();
                window.Initialize(e);
                if (e.WindowParent != IntPtr.Zero)
                {
                    new WindowInteropHelper(window).Owner = e.WindowParent;
                }
                window.Show();
            }));
        }
    }
}
