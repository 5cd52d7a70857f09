/*
 * Shows a start window that writes the app version and date once, then keeps a clock running from
 * a half-second timer. Picking a device in the list swaps in one of four preloaded images.
 * Continue saves the chosen index in Values.system, then opens a modal window for indexes 0, 2, 4
 * and 6 or shows an unavailable message for 1, 3 and 5. Help opens a compiled help file stored
 * beside the program.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Threading;

namespace ZalvaVio_2 {
    ///<summary>
    /// Interaction logic for home.xaml
    ///</summary>
    public partial class Home : System.Windows.Window {
        /// <summary>
        /// Each image is loaded once per window and shared by a pair of indexes: 0-1 agent, 2-3 dt,
        /// 4-5 disp, and 6 spy alone.
        /// </summary>
        BitmapImage agent = new BitmapImage(new Uri("pack://application:,,,/res/agent.png"));
        BitmapImage dt = new BitmapImage(new Uri("pack://application:,,,/res/dt.png"));
        BitmapImage disp = new BitmapImage(new Uri("pack://application:,,,/res/disp.png"));
        BitmapImage spy = new BitmapImage(new Uri("pack://application:,,,/res/spy.png"));

        //Constructor
        public Home() {
            InitializeComponent();
            // These calls run after InitializeComponent, because they write to controls that it
            // creates.
            setupDisplay();
            setVersion();
            setDate();
            setTime();
        }

        //Sets up the display. Page defaults.
        private void setupDisplay() {
            homeDevice.SelectedIndex = 0;
        }

        //Sets the version on the UI.
        public void setVersion() {
            String ver = System.Windows.Application.ResourceAssembly.GetName().Version.ToString(2);
            homeVersion.Text = "Version: " + ver;
        }

        //Sets the date on the UI.
        public void setDate() {
            // The date is written once at construction; only the time is refreshed afterwards.
            String date = "Date: " + DateTime.Now.ToString("MM/dd/yyyy");
            homeDate.Text = date;
        }

        //Starts the time ticker.
        public void setTime() {
            System.Windows.Threading.DispatcherTimer displayTime = new System.Windows.Threading.DispatcherTimer();
            displayTime.Tick += new EventHandler(timeUpdate);
            // A 500 ms interval ticks twice a second, so the seconds shown lag the clock by at
            // most half a second.
            displayTime.Interval = new TimeSpan(0, 0, 0, 0, 500);
            displayTime.Start();
        }

        //Updates the time based upon throttle on setTime.
        public void timeUpdate(object sender, EventArgs e) {
            // The timer runs on the window's dispatcher, so this handler can set homeTime
            // directly; HH gives 24-hour time, such as 14:05:09.
            homeTime.Text = "Time: " + DateTime.Now.ToString("HH:mm:ss");
        }

        //Feature not Usable message.
        private void notImplemented() {
            MessageBox.Show("The feature your have selected has not been implemented yet and is still in testing.", "Feature Unavailable", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
        }

        //Adjusts the image to the appropriate device.
        private void homeDevice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // An index of -1 or above 6 matches no branch and leaves the current image in place.
            if (homeDevice.SelectedIndex == 0 || homeDevice.SelectedIndex == 1)
                device.Source = agent;
            else if (homeDevice.SelectedIndex == 2 || homeDevice.SelectedIndex == 3)
                device.Source = dt;
            else if (homeDevice.SelectedIndex == 4 || homeDevice.SelectedIndex == 5)
                device.Source = disp;
            else if (homeDevice.SelectedIndex == 6)
                device.Source = spy;
        }

        //Moves the program along to it's next step with a value pass to be used in following pages.
        private void homeContinue_Click(object sender, RoutedEventArgs e) {
            int selectedDevice = homeDevice.SelectedIndex;
            // The index is stored before the switch, so it is saved even when the choice is
            // unavailable.
            Values.system = selectedDevice;
            // ShowDialog blocks here until the opened window closes; indexes outside 0-6 do
            // nothing.
            switch (selectedDevice) {
                case 0:
                    AgentRadio agent = new AgentRadio();
                    agent.ShowDialog();
                    break;
                case 1:
                    notImplemented();
                    break;
                case 2:
                    DTRadio DT = new DTRadio();
                    DT.ShowDialog();
                    break;
                case 3:
                    notImplemented();
                    break;
                case 4:
                    DispRadio disp = new DispRadio();
                    disp.ShowDialog();
                    break;
                case 5:
                    notImplemented();
                    break;
                case 6:
                    Spy spy = new Spy();
                    spy.ShowDialog();
                    break;
            }
        }

        //Sets up the help namespace for windows' inbuilt help handling and starts it off.
        private void help_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.HelpProvider help = new System.Windows.Forms.HelpProvider();
            // The path is built from the application base directory, so the help file must sit in
            // res next to the executable.
            help.HelpNamespace = AppDomain.CurrentDomain.BaseDirectory + "res/zalvavio.chm";
            System.Windows.Forms.Help.ShowHelp(null, help.HelpNamespace);
        }
    }
}
