/*
 * Starts the application by showing the Home window as a modal dialog during startup.
 */
using System.Windows;

namespace ZalvaVio_2
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup (StartupEventArgs e)
        {
            Home homeWindow = new Home ();
            homeWindow.ShowDialog ();
        }
    }
}
