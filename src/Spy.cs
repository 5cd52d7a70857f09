/*
 * Code-behind for a WPF window that builds its XAML layout and closes when its close button is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalvaVio_2
{
    /// <summary>
    /// Interaction logic for Spy.xaml
    /// </summary>
    public partial class Spy : Window
    {
        public Spy()
        {
            // Creates the controls declared in the markup.
            InitializeComponent();
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
