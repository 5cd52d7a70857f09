/*
 * Builds and runs the settings window for a radio dispatcher device, turning the shared static
 * tables in Values into many hand-built controls and writing every user edit back into those
 * tables. The constructor runs each setup method first, then creates the DispRadioDevice link,
 * then calls update(). That order matters because the update methods find the generated controls
 * by their child position or by their Grid row and column. Change handlers copy control state back
 * into Values.sysval, relays, relay_times, analysis, messages and holidays, mostly as single bits
 * inside packed bytes. The Global flags (connected, messaging, receiving, sending, connecting,
 * restoring, waiting) are shared with the device code; they decide which tab may be shown, whether
 * the window may close, and which message buttons are enabled. The messaging tab encodes message
 * numbers into byte commands that disp sends.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Input;
using System.Windows.Threading;

/* Windows/DispRadio.xaml.cs
 * Handles all DispRadio window states
 */

namespace ZalvaVio_2
{
    /// <summary>
    /// Interaction logic for DispRadio.xaml
    /// </summary>
    public partial class DispRadio : Window
    {
        /// <summary>
        /// Link to the device, created in the constructor after the controls exist and given this
        /// window. Every connect, disconnect, play, record, delete and display-state call goes
        /// through it.
        /// </summary>
        DispRadioDevice disp;
        /// <summary>
        /// File helper used for save, load, import, print and the saveExit call when the window
        /// closes.
        /// </summary>
        DispFile file = new DispFile();

        /// <summary>
        /// Set by windowClick and read or cleared only through isClickedRecently and
        /// resetRecentClick, so other code can ask whether a mouse press happened since the last
        /// reset.
        /// </summary>
        bool recentClick = false;

        /// <summary>
        /// A no-op delegate passed to Dispatcher.Invoke at Render priority. The dispatcher first
        /// processes pending work at higher priority, including rendering, so a button's new
        /// "Please wait..." caption is drawn before the blocking device call that follows.
        /// </summary>
        private static Action EmptyDelegate = delegate() { };

        /**********************************************/
        /* Setup 
                    Description: Fill all values to main window and do 
                    some initial setup here.
        */
        public DispRadio()
        {
            // Must run first, because every setup method adds children to panels and grids
            // declared in the XAML.
            InitializeComponent();
            // Fills the shared Values tables that update() reads at the end of the constructor.
            Values.setupDispValues();
            setup();
            setupSensorTab();
            setupRelays();
            setupAnalysis();
            setupMessages();
            setupMisc();
            setupFileOp();
            setupConnect();
            setupSchedule();
            // The device object is created only after all generated controls exist, since it is
            // handed this window.
            disp = new DispRadioDevice(this);
            // Copies the freshly prepared Values into every tab. It depends on the exact child
            // order built by the setup calls above.
            update();
        }

        public void setup()
        {
            // Colours the connect tab header red.
            connectTab.Foreground = System.Windows.Media.Brushes.Firebrick;
        }

        public void setupConnect()
        {
            // Clearing first lets this method run again (tabChange calls it on the connect tab
            // while disconnected) without listing the same port twice.
            portsOpen.Items.Clear();
            String[] availablePorts = General.availablePorts();

            foreach (string port in availablePorts)
            {
                portsOpen.Items.Add(port);
            }

            // With at least one port, the last one listed is preselected and connecting is
            // allowed. With none, both controls are disabled and the NoComText notice is shown
            // instead.
            if (portsOpen.Items.Count > 0)
            {
                portsOpen.SelectedIndex = portsOpen.Items.Count - 1;
                portsOpen.IsEnabled = true;
                connectButton.IsEnabled = true;
                NoComText.Visibility = Visibility.Hidden;
            }
            else
            {
                portsOpen.IsEnabled = false;
                connectButton.IsEnabled = false;
                NoComText.Visibility = Visibility.Visible;
            }
        }

        public void setupSensorTab() 
        { 
            // Builds 13 on/off rows. Each row adds a TextBlock and then a StackPanel, so the
            // button panel for row i is child 2*i+1 of manualZonesOnOff; updateSensorTab relies on
            // that position.
            for (int i = 0; i < 13; i++)
            {
                TextBlock newText = new TextBlock();
                StackPanel buttons = new StackPanel();
                RadioButton on = new RadioButton();
                RadioButton off = new RadioButton();

                on.Content = "On";
                off.Content = "Off";
                off.Margin = new Thickness(5, 0, 0, 0);
                // Both buttons of a row share mainZoneChange. It finds the zone from the Grid.Row
                // of the parent panel, so the row set on the panel below is what ties a button to
                // its bit.
                on.Checked += new RoutedEventHandler(mainZoneChange);
                off.Checked += new RoutedEventHandler(mainZoneChange);

                buttons.Children.Add(on);
                buttons.Children.Add(off);
                // The panel name is not read anywhere in this class; rows are located by Grid.Row
                // and child position instead.
                buttons.Name = "turnzone" + i;
                buttons.Orientation = System.Windows.Controls.Orientation.Horizontal;
                buttons.Margin = new Thickness(0,4,0,0);

                buttons.SetCurrentValue(Grid.ColumnProperty, 2);
                buttons.SetCurrentValue(Grid.RowProperty, i);

                newText.Margin = new Thickness(0,3, 5, 5);
                
                // Labels skip 9 and 10. Rows 0–7 read Zone 1–8 and rows 8–12 read Zone 11–15, e.g.
                // i = 8 gives "Zone 11". The same numbering is used on the relay and analysis
                // tabs.
                if (i > 7)
                    newText.Text = "Zone " + (i + 3);
                else
                    newText.Text = "Zone " + (i + 1);

                newText.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                newText.SetCurrentValue(Grid.RowProperty, i);

                manualZonesOnOff.Children.Add(newText);
                manualZonesOnOff.Children.Add(buttons);
            }

            // Four normally-open or normally-closed rows, each covering a pair of zones. Row i is
            // bit i of sysval[30] in openCloseChange and updateSensorTab.
            for (int i = 0; i < 4; i++)
            {
                TextBlock newText = new TextBlock();
                StackPanel buttons = new StackPanel();
                RadioButton open = new RadioButton();
                RadioButton close = new RadioButton();

                open.Content = "Open";
                close.Content = "Closed";
                close.Margin = new Thickness(5, 0, 0,0);
                open.Checked += new RoutedEventHandler(openCloseChange);
                close.Checked += new RoutedEventHandler(openCloseChange); 

                buttons.Children.Add(open);
                buttons.Children.Add(close);
                buttons.Name = "no_nc" + i;
                buttons.Orientation = System.Windows.Controls.Orientation.Horizontal;
                buttons.Margin = new Thickness(0, 4, 0, 0);

                buttons.SetCurrentValue(Grid.ColumnProperty, 2);
                buttons.SetCurrentValue(Grid.RowProperty, i);

                newText.Margin = new Thickness(0, 3, 5, 5);
                // Pair label from i: i = 2 gives "Zone 5/6".
                newText.Text = "Zone " + (((i * 2) + 1) + "/" + ((i * 2) + 2));

                newText.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                newText.SetCurrentValue(Grid.RowProperty, i);

                normallyOpenClose.Children.Add(newText);
                normallyOpenClose.Children.Add(buttons);
            }

            // Builds 14 holiday rows inside holidayPanel. Each row is a StackPanel holding the
            // number label (child 0), the month combo (child 1), "/" (child 2) and the day combo
            // (child 3). The holiday handlers and updateSensorTab index these children directly.
            for (int i = 0; i < 14; i++)
            {
                TextBlock month = new TextBlock();
                TextBlock slashText = new TextBlock();
                StackPanel holidays = new StackPanel();
                ComboBox monthBox = new ComboBox();
                ComboBox dayBox = new ComboBox();

                holidays.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                holidays.Orientation = System.Windows.Controls.Orientation.Horizontal;

                holidays.SetCurrentValue(Grid.RowProperty, i);
                // Numbers 10–14 (i > 8) drop the 6-pixel left indent so their wider text lines up
                // with the single-digit rows.
                if (i > 8)
                    month.Margin = new Thickness(0, 5, 15, 5);
                else
                    month.Margin = new Thickness(6, 5, 15, 5);
                month.Text = (i + 1) + ". ";

                slashText.Margin = new Thickness(5);
                slashText.Text = "/";

                dayBox.Name = "";
                dayBox.Width = 40;
                dayBox.SelectionChanged += new SelectionChangedEventHandler(boxday_SelectionChanged);
                // The day combo starts with a single item 0. It is not filled with days here.
                dayBox.Items.Add(0);
                
                monthBox.Name = "";
                monthBox.Width = 40;
                monthBox.SelectionChanged += new SelectionChangedEventHandler(boxmonth_SelectionChanged);
                // Month items 0 to 12. Index 0 stands for no holiday and index n for month n,
                // which lets updateSensorTab set SelectedIndex straight from the stored month.
                for (int j = 0; j < 13; j++)
                {
                    ComboBoxItem temp = new ComboBoxItem();
                    temp.Content = j;
                    monthBox.Items.Add(temp);
                }

                holidays.Children.Add(month);
                holidays.Children.Add(monthBox);
                holidays.Children.Add(slashText);
                holidays.Children.Add(dayBox);

                // holidayPanel already holds one child ahead of these rows, so holiday i ends up
                // at child i+1. updateSensorTab and boxday_SelectionChanged both adjust for that
                // offset.
                holidayPanel.Children.Add(holidays);
            }
        }

        public void setupRelays()
        {
            // Lays out relay_grid. Row 0 is the header, row 1 carries column titles (1–8 and
            // "External" in column 9), and rows 2–14 are zone rows with a check box in each of
            // columns 1–9.
            for (int i = 0; i < 15; i++)
            {
                if (i == 0)
                {
                    TextBlock relayHeader = new TextBlock();
                    relayHeader.Text = "Relays";
                    relayHeader.HorizontalAlignment = HorizontalAlignment.Center;
                    relayHeader.Margin = new Thickness(0, 0, 0, 5);

                    relayHeader.SetCurrentValue(Grid.RowProperty, i);
                    relayHeader.SetCurrentValue(Grid.ColumnProperty, 1);
                    relayHeader.SetCurrentValue(Grid.ColumnSpanProperty, 9);

                    relay_grid.Children.Add(relayHeader);
                }
                else if (i == 1)
                {
                    // Column titles are numbered 1–8, and column 9 is titled "External";
                    // activate_relay_check treats column 9 as the external relay.
                    for (int j = 1; j < 10; j++)
                    {
                        TextBlock number = new TextBlock();

                        if (j == 9)
                            number.Text = "External";
                        else
                            number.Text = "" + j;

                        number.HorizontalAlignment = HorizontalAlignment.Center;

                        number.SetCurrentValue(Grid.RowProperty, i);
                        number.SetCurrentValue(Grid.ColumnProperty, j);

                        relay_grid.Children.Add(number);
                    }
                }
                else
                {
                    TextBlock zoneLabel = new TextBlock();
                    // Rows 2–9 become Zone 1–8 (i - 1) and rows 10–14 become Zone 11–15 (i + 1).
                    // For example, i = 10 gives "Zone 11".
                    if (i < 10)
                        zoneLabel.Text = "Zone " + (i - 1);
                    else
                        zoneLabel.Text = "Zone " + (i + 1);
                    
                    zoneLabel.VerticalAlignment = VerticalAlignment.Center;
                    zoneLabel.SetCurrentValue(Grid.RowProperty, i);
                    zoneLabel.SetCurrentValue(Grid.ColumnProperty, 0);

                    relay_grid.Children.Add(zoneLabel);

                    for (int j = 1; j < 10; j++)
                    {
                        CheckBox box = new CheckBox();
                        box.HorizontalAlignment = HorizontalAlignment.Center;
                        box.VerticalAlignment = VerticalAlignment.Center;
                        box.SetCurrentValue(Grid.RowProperty, i);
                        box.SetCurrentValue(Grid.ColumnProperty, j);
                        // Checked and Unchecked both go to activate_relay_check, which reads the
                        // box's own row and column to pick the byte and bit to change. Setting
                        // IsChecked in code, as updateRelays does, also runs it.
                        box.Checked += new RoutedEventHandler(activate_relay_check);
                        box.Unchecked += new RoutedEventHandler(activate_relay_check);

                        relay_grid.Children.Add(box);
                    }
                }
            }

            //ON Times
            for (int i = 0; i < 10; i++)
            {
                // Lays out relay_times_grid. Row 0 is the header, row 1 holds the Minutes and
                // Seconds titles, and rows 2–9 are Relay 1–8, each with a minutes combo in column
                // 1 and a seconds combo in column 2.
                if (i == 0)
                {
                    TextBlock onTimeText = new TextBlock();
                    onTimeText.Text = "On Time";
                    onTimeText.HorizontalAlignment = HorizontalAlignment.Center;
                    onTimeText.Margin = new Thickness(0, 0, 0, 5);

                    onTimeText.SetCurrentValue(Grid.RowProperty, i);
                    onTimeText.SetCurrentValue(Grid.ColumnProperty, 1);
                    onTimeText.SetCurrentValue(Grid.ColumnSpanProperty, 2);

                    relay_times_grid.Children.Add(onTimeText);
                }
                else if (i == 1)
                {
                    for (int j = 1; j < 3; j++)
                    {
                        TextBlock labels = new TextBlock();

                        if (j == 1)
                            labels.Text = "Minutes";
                        else
                            labels.Text = "Seconds";
                            
                        labels.HorizontalAlignment = HorizontalAlignment.Center;

                        labels.SetCurrentValue(Grid.RowProperty, i);
                        labels.SetCurrentValue(Grid.ColumnProperty, j);

                        relay_times_grid.Children.Add(labels);
                    }
                }
                else
                {
                    TextBlock zoneLabel = new TextBlock();
                    zoneLabel.Text = "Relay " + (i - 1);
                    zoneLabel.VerticalAlignment = VerticalAlignment.Center;
                    zoneLabel.SetCurrentValue(Grid.RowProperty, i);
                    zoneLabel.SetCurrentValue(Grid.ColumnProperty, 0);

                    relay_times_grid.Children.Add(zoneLabel);

                    // j counts down, so the seconds combo (column 2) is added to Children
                    // immediately before the minutes combo (column 1). relay_time_min relies on
                    // this, taking IndexOf(minutes box) - 1 to reach its seconds box.
                    for (int j = 2; j > 0; j--)
                    {
                        ComboBox box = new ComboBox();
                        box.Margin = new Thickness(5);
                        box.SetCurrentValue(Grid.RowProperty, i);
                        box.SetCurrentValue(Grid.ColumnProperty, j);

                        relay_times_grid.Children.Add(box);

                        if (j == 1)
                        {
                            // Minutes 0 to 10. The index equals the minute count, and that index
                            // is what relay_time_min stores.
                            for (int k = 0; k < 11; k++)
                            {
                                box.Items.Add(k);
                            }
                            box.SelectionChanged += new SelectionChangedEventHandler(relay_time_min);
                        }
                        else
                        {
                            // Seconds 0, 15, 30 and 45. The index is the value divided by 15, the
                            // same mapping used by relay_time_sec and updateRelays.
                            for (int k = 0; k < 4; k++)
                            {
                                box.Items.Add(k * 15);
                            }
                            box.SelectionChanged += new SelectionChangedEventHandler(relay_time_sec);
                        }
                    }
                }
            }
        }

        public void setupAnalysis()
        {
            //Setup the unlisted zones (group selection)
            for (int i = 0; i < 8; i++)
            {
                // Each of the 8 rows in leftZonePanel is a panel with a label (child 0) and a
                // group combo (child 1). A row's position in the panel gives zones 1–8 as index
                // 0–7.
                StackPanel panel = new StackPanel();

                panel.Margin = new Thickness(0, 0, 0, 5);
                panel.Orientation = Orientation.Horizontal;

                TextBlock label = new TextBlock();

                label.Text = "Zone " + (i + 1);
                label.Margin = new Thickness(7, 3, 5, 0);

                ComboBox groupDrop = new ComboBox();

                // 13 choices: index 0 is "No Group" and index n is "Group n".
                // zone_analysis_group_change subtracts 1 to get the group row in Values.analysis.
                for (int j = 0; j < 13; j++)
                {
                    String groupText = "No Group";

                    if (j > 0)
                    {
                        groupText = "Group " + j;
                    }

                    groupDrop.Items.Add(groupText);
                }

                groupDrop.Width = 100;
                groupDrop.SelectionChanged += new SelectionChangedEventHandler(zone_analysis_group_change);

                panel.Children.Add(label);
                panel.Children.Add(groupDrop);

                leftZonePanel.Children.Add(panel);
            }

            // The right panel holds Zone 11–15. zone_analysis_group_change tells it apart by the
            // panel name "rightZonePanel" and adds 8 to the row position, giving zone index 8–12.
            for (int i = 0; i < 5; i++)
            {
                StackPanel panel = new StackPanel();

                panel.Margin = new Thickness(0, 0, 0, 5);
                panel.Orientation = Orientation.Horizontal;

                TextBlock label = new TextBlock();

                label.Text = "Zone " + (i + 11);
                label.Margin = new Thickness(7, 3, 5, 0);

                ComboBox groupDrop = new ComboBox();

                for (int j = 0; j < 13; j++)
                {
                    String groupText = "No Group";

                    if (j > 0)
                    {
                        groupText = "Group " + j;
                    }

                    groupDrop.Items.Add(groupText);
                }

                groupDrop.Width = 100;
                groupDrop.SelectionChanged += new SelectionChangedEventHandler(zone_analysis_group_change);

                panel.Children.Add(label);
                panel.Children.Add(groupDrop);

                rightZonePanel.Children.Add(panel);
            }

            // Builds numAlarmSec. Row 0 holds column titles, and rows 1–12 hold Group 1–12. Every
            // row panel gets Grid.Row, which updateAnalysis and the alarm handlers use (minus 1)
            // as the group index 0–11.
            for (int i = 0; i < 13; i++)
            {
                //set up number of alarms required (setings)
                StackPanel panel = new StackPanel();

                panel.Orientation = Orientation.Horizontal;
                panel.SetCurrentValue(Grid.RowProperty, i);

                if (i == 0)
                {
                    for (int j = 1; j < 3; j++)
                    {
                        TextBlock label = new TextBlock();

                        if (j == 1)
                        {
                            label.Text = "Number of Alarms";
                            label.Margin = new Thickness(125, 0, 0, 5);
                        }
                        else
                        {
                            label.Text = "Seconds";
                            label.Margin = new Thickness(40, 0, 0, 5);
                        }

                        panel.Children.Add(label);
                    }
                }
                else
                {
                    TextBlock label = new TextBlock();
                    label.Text = "Group " + i;

                    // Two-digit group labels (10–12) get a 29-pixel left margin instead of 35 so
                    // the combos stay aligned.
                    if (i < 10)
                        label.Margin = new Thickness(35, 4, 0, 8);
                    else
                        label.Margin = new Thickness(29, 4, 0, 8);

                    panel.Children.Add(label);

                    for (int j = 0; j < 2; j++)
                    {
                        ComboBox dropDownBox = new ComboBox();

                        dropDownBox.Width = 90;

                        panel.Children.Add(dropDownBox);

                        if (j == 0)
                        {
                            // The name is set, but the handlers find the group from the parent
                            // panel's Grid.Row, not from this name.
                            dropDownBox.Name = "alarm_num" + (i - 1);
                            dropDownBox.Margin = new Thickness(50, 0, 0, 5);
                            // Alarm count choices are 2 and 3, so index = count - 2, matching
                            // alarm_num_change and updateAnalysis.
                            for (int k = 2; k < 4; k++)
                            {
                                dropDownBox.Items.Add(k);
                            }

                            dropDownBox.SelectionChanged += new SelectionChangedEventHandler(alarm_num_change);
                        }
                        else
                        {
                            dropDownBox.Name = "alarm_sec" + (i - 1);
                            dropDownBox.Margin = new Thickness(22, 0, 0, 5);
                            // Seconds choices 30, 40, … 240 (22 items), so index = seconds/10 - 3.
                            // For example, 120 seconds is index 9.
                            for (int k = 30; k < 250; k = k + 10)
                            {
                                dropDownBox.Items.Add(k);
                            }

                            dropDownBox.SelectionChanged += new SelectionChangedEventHandler(alarm_sec_change);
                        }
                    }
                }

                numAlarmSec.Children.Add(panel);
            }
        }

        public void setupMessages()
        {
            // Adds User Message 0 to 27. The selected index is used unshifted as the message
            // number in buildRecCommand, buildDelCommand, buildPlayCommand and Values.recordings.
            for (int i = 0; i < 28; i++)
            {
                String userMessage = "User Message " + i;
                CustomMessage.Items.Add(userMessage);
            }

            // Gives each message list a valid selection before any handler reads SelectedIndex.
            ManualRecordZone.SelectedIndex = 0;
            autoRecordZone.SelectedIndex = 0;
            CustomMessage.SelectedIndex = 0;
        }

        public void setupMisc()
        {
            // Default interval choice. updateMisc may replace it from sysval[15].
            house_interval.SelectedIndex = 2;
        }

        public void setupFileOp()
        {
            // Makes the load option the default choice for FileContinue_Click.
            loadSettings.IsChecked = true;
        }

        public void setupSchedule()
        {
            //Create zones for all days
            for (int k = 0; k < 8; k++)
            {
                Grid schedGrid = new Grid();
                schedGrid.Name = "dow" + k;
                schedGrid.Margin = new Thickness(0, 10, 0, 0);

                // 51 columns. Column 0 is a fixed 30 units wide for the day name, and the other 50
                // take equal star widths, giving two columns per hour label.
                for (int i = 0; i < 51; i++)
                {
                    ColumnDefinition sectionDefine = new ColumnDefinition();

                    if (i == 0)
                    {
                        GridLengthConverter glc = new GridLengthConverter();
                        GridLength gl = (GridLength)glc.ConvertFromString("30");
                        sectionDefine.Width = gl;
                    }

                    schedGrid.ColumnDefinitions.Add(sectionDefine);
                }

                for (int i = 0; i < 3; i++)
                {
                    RowDefinition rowDefine = new RowDefinition();

                    schedGrid.RowDefinitions.Add(rowDefine);
                }

                TextBlock dayOfWeekText = new TextBlock();
                dayOfWeekText.Text = General.dayOfWeek(k);
                dayOfWeekText.SetCurrentValue(Grid.RowProperty, 1);

                TextBlock amText = new TextBlock();
                amText.Text = "am";
                amText.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                // The am and pm labels sit at columns 13 and 37, each spanning two columns.
                amText.SetCurrentValue(Grid.ColumnProperty, 13);
                amText.Margin = new Thickness(-6, 0, 0, 3);

                TextBlock pmText = new TextBlock();
                pmText.Text = "pm";
                pmText.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                pmText.SetCurrentValue(Grid.ColumnProperty, 37);
                pmText.Margin = new Thickness(-6, 0, 0, 3);

                schedGrid.Children.Add(amText);
                schedGrid.Children.Add(pmText);

                schedGrid.Children.Add(dayOfWeekText);

                // Writes 25 hour labels 12, 1 … 11, 12, 1 … 11, 12 at columns 1, 3, … 49, two
                // columns apart. After 12 the counter restarts at 1.
                int curHour = 12;
                int curPos = 1;
                for (int i = 0; i < 25; i++)
                {
                    TextBlock hourText = new TextBlock();
                    hourText.Text = "" + curHour;
                    hourText.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                    hourText.SetCurrentValue(Grid.RowProperty, 3);
                    hourText.SetCurrentValue(Grid.ColumnProperty, curPos);

                    int hourMod = 0;
                    // Single-digit hours (i = 1–9 and 13–21) shift left by 3, and the two-digit
                    // ones (12, 10, 11) by 6, so each label centres on its column edge. For
                    // example, i = 10 is "10" and gets -6.
                    if (i >= 1 && (i <= 9 || i >= 13) && i <= 21)
                        hourMod = -3;
                    else
                        hourMod = -6;

                    hourText.Margin = new Thickness(hourMod, 0, 0, 0);


                    if (curHour == 12)
                        curHour = 1;
                    else
                        curHour++;

                    curPos += 2;

                    schedGrid.Children.Add(hourText);
                }

                scheduleHolder.Children.Add(schedGrid);
            }

            // Draws the colour key for the schedule grids into keygrid.
            Schedule.drawKey(keygrid);
        }


        /**********************************************/
        /* UPDATE
                    Description: Transfers all internal values to the DispRadio
                    form. It is important that all values be updated.
        */
        public void clearSystemNoBatteryTies()
        {
            // Puts 255, the end-of-sequence marker, into all 15 slots of message row 25, so
            // getZonesTiedCount returns 0 and drawZone shows nothing for that row.
            for (int i = 0; i < 15; i++)
                Values.messages[25, i] = 255; //No Battery Low
        }

        public void update()
        {
            // Refreshes every tab from Values. FileContinue_Click relies on this method throwing
            // when the imported data does not fit these controls.
            updateSensorTab();
            updateRelays();
            updateAnalysis();
            updateMessages();
            updateSecurity();
            updateMisc();
            updateAlarmHistory();
            updateTroubleshoot();
            updateSchedule();
        }

        public void updateSensorTab()
        {
            // Bits 0–7 of sysval[22] are the on/off state of rows 0–7 (Zone 1–8). The button panel
            // for row i is child 2*i+1 of manualZonesOnOff.
            BitArray manual_on_offs = General.readByte(Values.sysval[22]);
            for (int i = 0; i < 8; i++)
            {
                StackPanel panel = (StackPanel)manualZonesOnOff.Children[(i * 2) + 1];
                RadioButton on = (RadioButton)panel.Children[0];
                RadioButton off = (RadioButton)panel.Children[1];
                
                // Checking one radio button of the pair clears the other. The resulting Checked
                // event runs mainZoneChange, which writes the same bit back.
                if(manual_on_offs[i])
                    on.IsChecked = true;
                else
                    off.IsChecked = true;
            }

            // Bits 0–4 of sysval[31] are rows 8–12 (Zone 11–15). 2*i+17 equals 2*(i+8)+1, so i = 0
            // reaches child 17, the panel of row 8.
            BitArray manual_on_offs2 = General.readByte(Values.sysval[31]);
            for (int i = 0; i < 5; i++)
            {
                StackPanel panel = (StackPanel)manualZonesOnOff.Children[(i * 2) + 17];
                RadioButton on = (RadioButton)panel.Children[0];
                RadioButton off = (RadioButton)panel.Children[1];

                if (manual_on_offs2[i])
                    on.IsChecked = true;
                else
                    off.IsChecked = true;
            }

            // A set bit in sysval[30] selects "Open" (child 0); a clear bit selects "Closed".
            BitArray manual_open_close = General.readByte(Values.sysval[30]);

            for (int i = 0; i < 4; i++)
            {
                StackPanel panel = (StackPanel)normallyOpenClose.Children[(i * 2) + 1];
                RadioButton no = (RadioButton)panel.Children[0];
                RadioButton nc = (RadioButton)panel.Children[1];

                if (manual_open_close[i])
                    no.IsChecked = true;
                else
                    nc.IsChecked = true;
            }

            activeSensor.SelectedIndex = Values.sysval[2];
            // A stored 1 shows index 0 and anything else shows index 1.
            // zone_supervision_on_off_SelectionChanged applies the reverse mapping.
            zone_supervision_on_off.SelectedIndex = Values.sysval[41] == 1 ? 0 : 1;

            // Holidays are stored as month/day pairs at [2i] and [2i+1]. Month 0 means an empty
            // slot.
            for (int i = 0; i < 14; i++)
            {
                int month = Values.holidays[i * 2];
                int day = Values.holidays[i * 2 + 1];

                StackPanel holidayTextPanel = (StackPanel)holidayPanel.Children[i + 1]; //add one to match up because of menu bar

                ComboBox dayBox = (ComboBox) holidayTextPanel.Children[3];
                ComboBox monthBox = (ComboBox) holidayTextPanel.Children[1];

                if (month == 0)
                    monthBox.SelectedIndex = 0;
                else
                {
                    // The month is set before the day so its SelectionChanged handler, which
                    // passes both combos to Holiday.monthChange, runs before the day index day - 1
                    // is applied (day 1 is index 0).
                    monthBox.SelectedIndex = month;
                    dayBox.SelectedIndex = day - 1;
                }
            }
        }

        public void updateRelays()
        {
            // Both combos take the stored byte directly as their index.
            ext_relay_min.SelectedIndex = Values.sysval[43];
            relay_mode.SelectedIndex = Values.sysval[42];

            // External relay column. Bits 0–7 of sysval[23] map to grid rows 2–9 in column 9. Each
            // row/column pair holds only one element, so First returns the check box.
            BitArray relays = General.readByte(Values.sysval[23]);
            for (int i = 0; i < 8; i++)
            {
                int row = i + 2;
                int column = 9;

                CheckBox box = (CheckBox) relay_grid.Children
                                       .Cast<UIElement>()
                                       .First(e => Grid.GetRow(e) == row
                                           && Grid.GetColumn(e) == column);

                if (relays[i] == true)
                {
                    box.IsChecked = true;
                }
                else
                {
                    box.IsChecked = false;
                }
            }

            // Bits 0–4 of sysval[33] map to the External check boxes of rows 10–14 (Zone 11–15).
            BitArray relays2 = General.readByte(Values.sysval[33]);
            for (int i = 0; i < 5; i++)
            {
                int row = i + 10;
                int column = 9;

                CheckBox box = (CheckBox)relay_grid.Children
                                       .Cast<UIElement>()
                                       .Last(e => Grid.GetRow(e) == row
                                           && Grid.GetColumn(e) == column);

                if (relays2[i] == true)
                {
                    box.IsChecked = true;
                }
                else
                {
                    box.IsChecked = false;
                }
            }

            // Values.relays[j] holds one byte per zone row j+2, and bit i is the check box in
            // column i+1 (relays 1–8).
            for (int j = 0; j < 13; j++)
            {
                BitArray bitA = General.readByte(Values.relays[j]);

                for (int i = 0; i < 8; i++)
                {
                    int row = j + 2;
                    int column = i + 1;

                    CheckBox box = (CheckBox) relay_grid.Children
                                         .Cast<UIElement>()
                                         .Last(e => Grid.GetRow(e) == row
                                             && Grid.GetColumn(e) == column);

                    if (bitA[i] == true)
                    {
                        box.IsChecked = true;
                    }
                    else
                    {
                        box.IsChecked = false;
                    }
                }
            }

            // For relay j, the combos in row j+2 are found by column: 1 for minutes and 2 for
            // seconds.
            for (int j = 0; j < 8; j++)
            {
                int row = j + 2;

                ComboBox minBox = (ComboBox)relay_times_grid.Children
                                       .Cast<UIElement>()
                                       .Last(e => Grid.GetRow(e) == row
                                           && Grid.GetColumn(e) == 1);

                ComboBox secBox = (ComboBox)relay_times_grid.Children
                                       .Cast<UIElement>()
                                       .Last(e => Grid.GetRow(e) == row
                                           && Grid.GetColumn(e) == 2);

                // Stored seconds 0, 15, 30 or 45 map to index 0–3. Any other value leaves the
                // seconds box as it was.
                if (Values.relay_times[j, 1] == 0)
                {
                    secBox.SelectedIndex = 0;
                }
                else if (Values.relay_times[j, 1] == 15)
                {
                    secBox.SelectedIndex = 1;
                }
                else if (Values.relay_times[j, 1] == 30)
                {
                    secBox.SelectedIndex = 2;
                }
                else if (Values.relay_times[j, 1] == 45)
                {
                    secBox.SelectedIndex = 3;
                }

                // Minutes are set last. relay_time_min then rebuilds the seconds list, and at 10
                // minutes it narrows it to just "0".
                minBox.SelectedIndex = Values.relay_times[j, 0];
            }
        }

        public void updateAnalysis()
        {
            // A stored 0 shows index 1 (off) and any other value shows index 0 (on), the reverse
            // of zone_analysis_on_off_SelectionChanged.
            int enabled = Values.sysval[32];

            zone_analysis_on_off.SelectedIndex = (enabled == 0 ? 1 : 0);

            // For each group row 1–12: analysis[i,2] holds the alarm count (2 or 3) and
            // analysis[i,3] holds seconds. They become indexes count - 2 and seconds/10 - 3, e.g.
            // 60 seconds gives index 3.
            for (int i = 0; i < 12; i++)
            {
                int valueRow = i + 1;

                StackPanel panel = (StackPanel)numAlarmSec.Children
                                       .Cast<UIElement>()
                                       .Last(e => Grid.GetRow(e) == valueRow);

                ComboBox alarmNumBox = (ComboBox)panel.Children[1];
                ComboBox alarmSecBox = (ComboBox)panel.Children[2];

                int valueAlarm = Values.analysis[i, 2] - 2;
                int valueSec = (Values.analysis[i, 3]) / 10 - 3;

                alarmNumBox.SelectedIndex = valueAlarm;
                alarmSecBox.SelectedIndex = valueSec;
            }

            //All 8 of the general zones
            for (int k = 0; k < 8; k++)
            {
                StackPanel panel = (StackPanel)leftZonePanel.Children[k];
                ComboBox group = (ComboBox)panel.Children[1];

                int groupSelect = 0;

                for (int i = 0; i < 12; i++)
                {
                    //do bit comparison for each group
                    if (k < 8)
                    {
                        BitArray b = General.readByte(Values.analysis[i, 0]);
                        if (b[k])
                        {
                            groupSelect = i + 1;
                            //break look because we know the group
                            break;
                        }
                    }
                    else
                    {
                        BitArray b = General.readByte(Values.analysis[i, 1]);
                        if (b[k - 8])
                        {
                            groupSelect = i + 1;
                            //break look because we know the group
                            break;
                        }
                    }
                }

                group.SelectedIndex = groupSelect;
            }

            //5 Special Zones //k "zone number"
            for (int k = 0; k < 5; k++)
            {
                StackPanel panel = (StackPanel)rightZonePanel.Children[k];
                ComboBox group = (ComboBox)panel.Children[1];

                // Right-panel zones use kMod 8–12, so they are read from bit kMod - 8 of
                // analysis[i,1]. For example, k = 2 (Zone 13) checks bit 2.
                int kMod = k+8; //actual zone number 8 - 12

                int groupSelect = 0;

                for (int i = 0; i < 12; i++) //i = group
                {
                    //do bit comparison for each group
                    if (kMod < 8)
                    {
                        BitArray b = General.readByte(Values.analysis[i, 0]);
                        if (b[kMod])
                        {
                            groupSelect = i + 1;
                            //break look because we know the group
                            break;
                        }
                    }
                    else
                    {
                        BitArray b = General.readByte(Values.analysis[i, 1]);
                        if (b[kMod - 8])
                        {
                            groupSelect = i + 1;
                            //break look because we know the group
                            break;
                        }
                    }
                }

                group.SelectedIndex = groupSelect;
            }
        }

        public void updateMessages()
        {
            //Update General
            mode.SelectedIndex = Values.sysval[3];
            // A stored 1 shows index 0 and anything else shows index 1. The same sysval[27] value
            // is shown in two text boxes.
            power_on_off_messages.SelectedIndex = Values.sysval[36] == 1 ? 0 : 1;
            space.Text = "" + Values.sysval[27];
            space2.Text = "" + Values.sysval[27];

            // Resets all message selectors to their first entry and redraws the tied-message
            // sequence for that zone.
            ManualRecordZone.SelectedIndex = 0;
            autoRecordZone.SelectedIndex = 0;
            CustomMessage.SelectedIndex = 0;
            PreSelection.SelectedIndex = 0;

            drawZone(ManualRecordZone.SelectedIndex);

            //Disable various buttons
            if (Global.connected)
                SeqPlayButton.IsEnabled = true;
            else
                SeqPlayButton.IsEnabled = false;

            // Refreshes button enablement for the three message groups from Global.connected and
            // the recording state.
            autoButtons();
            preButtons(); //Since the sound files are always there...
            customButtons();
        }

        public void updateSecurity()
        {
            // The low two bits of sysval[6] pick the mode: none set gives 0, bit 0 gives 1, bit 1
            // gives 2. security_mode_SelectionChanged stores the index itself, so indexes 1 and 2
            // become bytes 1 and 2, the same bits. If both bits are set, the selection is left
            // unchanged.
            BitArray security_message_mode = General.readByte(Values.sysval[6]);

            if (!security_message_mode[0] && !security_message_mode[1])
                security_mode.SelectedIndex = 0;
            else if (security_message_mode[0] && !security_message_mode[1])
                security_mode.SelectedIndex = 1;
            else if (!security_message_mode[0] && security_message_mode[1])
                security_mode.SelectedIndex = 2;
        }

        public void updateMisc()
        {
            int comboCheckHoldoffDis = Values.sysval[0];
            int[] zero_delay = { 5, 10, 15, 30, 45, 60, 90, 120 };

            // Passes the stored holdoff value and the value list the combo is matched against to
            // General.variableComboCheck, which picks the selection.
            General.variableComboCheck(comboCheckHoldoffDis, zero_delay, alarm_holdoff);

            int comboCheckBusyTime = Values.sysval[1];
            int[] normal_delay = { 0, 5, 10, 15, 30, 45, 60, 90 };

            General.variableComboCheck(comboCheckBusyTime, normal_delay, busy_time);

            BitArray remote_access_bits = General.readByte(Values.sysval[4]);

            // Same two-bit decoding as updateSecurity, for sysval[4].
            if (!remote_access_bits[0] && !remote_access_bits[1])
                remote_access.SelectedIndex = 0;
            else if (remote_access_bits[0] && !remote_access_bits[1])
                remote_access.SelectedIndex = 1;
            else if (!remote_access_bits[0] && remote_access_bits[1])
                remote_access.SelectedIndex = 2;

            int comboCheckExtraBroad = Values.sysval[5];
            int[] broadcasts = { 0, 1, 2, 3 };

            General.variableComboCheck(comboCheckExtraBroad, broadcasts, extra_broadcasts);

            // The ID is shown as two zero-padded two-digit halves. For example, sysval[7] = 3 and
            // sysval[8] = 7 show "0307". IDlostFocus splits the text back the same way.
            String idnumFirst = Values.sysval[7] + "";
            String idnumSecond = Values.sysval[8] + "";

            if (idnumFirst.Length == 1)
                idnumFirst = "0" + idnumFirst;
            if (idnumSecond.Length == 1)
                idnumSecond = "0" + idnumSecond;

            id_num.Text = idnumFirst + idnumSecond;

            // The voltage is the whole part, a dot, and a zero-padded fraction: 12 and 5 show
            // "12.05".
            String highVolt = Values.sysval[20] + "";
            String lowVolt = Values.sysval[21] + "";

            if (lowVolt.Length == 1)
                lowVolt = "0" + lowVolt;

            voltage.Text = highVolt + "." + lowVolt;

            String verHigh = Values.sysval[18] + "";
            String verLow = Values.sysval[19] + "";

            if (verLow.Length == 1)
                verLow = "0" + verLow;

            software_version.Text = verHigh + "." + verLow;

            int radioVersion = Values.sysval[14];

            // Radio types 0–10 are used as the index directly. Larger values fall back to index 0.
            radio_type.SelectedIndex = (radioVersion < 11 ? radioVersion : 0);
            daylight_savings.IsChecked = Values.sysval[45] == 1;

            // sysval[15] = 0 means house messages are off (index 1). Otherwise it holds twice the
            // interval, so half of it is matched strictly against 8, 12, 24, 48 and 96. A stored
            // 48 selects the 24 entry.
            int tempJamHours = Values.sysval[15];
            int houseMessageOn = tempJamHours == 0 ? 1 : 0;

            house_message_on_off.SelectedIndex = houseMessageOn;

            int[] times_available = { 8, 12, 24, 48, 96 };

            General.variableComboCheckStrict(tempJamHours / 2, times_available, house_interval);

            int jamTimeStart = Values.sysval[16];
            int jamTimeEnd = Values.sysval[17];

            // Start and end hours are 0–23, and anything else becomes 0. An end of 255 is kept as
            // a marker meaning the end equals the start.
            jamTimeStart = jamTimeStart < 24 ? jamTimeStart : 0;
            if (jamTimeEnd != 255)
                jamTimeEnd = jamTimeEnd < 24 ? jamTimeEnd : 0;

            int jamTimeStartSet; //meridian
            // Converts a 24-hour value to a 12-hour index plus meridian. For example, 15 becomes
            // index 3 with meridian 1, and 0 becomes index 0 with meridian 0.
            // house_start_SelectionChanged reverses this, mapping 12 am to 0.
            if (jamTimeStart > 11)
            {
                jamTimeStart -= 12;
                jamTimeStartSet = 1;
            }
            else
            {
                jamTimeStartSet = 0;
            }

            int jamTimeEndSet;
            // With the 255 marker, the end combos copy the start selection.
            // house_end_SelectionChanged writes 255 again when the two match.
            if (jamTimeEnd == 255)
            {
                jamTimeEnd = jamTimeStart;
                jamTimeEndSet = jamTimeStartSet;
            }
            else if (jamTimeEnd > 11)
            {
                jamTimeEnd -= 12;
                jamTimeEndSet = 1;
            }
            else
            {
                jamTimeEndSet = 0;
            }

            house_start_hour.SelectedIndex = jamTimeStart;
            house_start_meridian.SelectedIndex = jamTimeStartSet;

            house_end_time.SelectedIndex = jamTimeEnd;
            house_end_meridian.SelectedIndex = jamTimeEndSet;
        }

        public void updateAlarmHistory()
        {
            // Rebuilds all 100 alarm lines from Values.alarms[k, 0..8]. Fields 0–3 are month, day,
            // hour and minute; the meaning of fields 4–7 depends on the event type in field 8.
            Events.Children.Clear();

            for (int k = 0; k < 100; k++)
            {
                Byte month = Values.alarms[k, 0];
                Byte day = Values.alarms[k, 1];
                Byte hour = Values.alarms[k, 2];
                Byte min = Values.alarms[k, 3];

                Byte onOff = Values.alarms[k,4];
                Byte batVolt = Values.alarms[k,5];
                Byte batVolt2 = Values.alarms[k, 6];
                Byte sysError = Values.alarms[k, 7];
                Byte evType = Values.alarms[k, 8];

                // Pads the minute to two digits, e.g. 5 becomes "05".
                String min_String = min.ToString().Length == 1 ? "0" + min.ToString() : min.ToString();
                String answer = "";

                TextBlock newBlock;

                // Month 0 marks an empty record.
                if (month == 0)
                {
                    answer = (k + 1) + ". No Alarm";
                }
                else if (evType == 1 || evType == 2 || evType == 3 || evType == 4)
                {
                    String type = "";
                    int volt = 0;

                    if (evType == 2 || evType == 4)
                        volt = batVolt2;
                    else if (evType == 1)
                    {
                        if (batVolt2 == 1)
                            type = "Key switch";
                        else if (batVolt2 == 2)
                            type = "Key switch - battery ok";
                    }
                    else if (evType == 3)
                    {
                        if (batVolt2 == 1)
                            type = "Key switch";
                        else if (batVolt2 == 2)
                            type = "Bad battery recovery";
                        else if (batVolt2 == 3)
                            type = "System cold start";
                        else
                            type = "Other";
                    }

                    String sayVolts = "";

                    if (evType == 1)
                        sayVolts = "Device Powered Off (" + month + "/" + day + " - " + hour + ":" + min_String + " - " + type + ")";
                    else if (evType == 2)
                        sayVolts = "Device Battery Dead (" + month + "/" + day + " - " + hour + ":" + min_String + " - " + batVolt + "." + volt + " Volts)";
                    else if (evType == 3)
                        sayVolts = "Device Powered On (" + month + "/" + day + " - " + hour + ":" + min_String + " - " + type + ")";
                    else if (evType == 4)
                        sayVolts = "Device Battery Low (" + month + "/" + day + " - " + hour + ":" + min_String + " - " + batVolt + "." + volt + " Volts)";

                    answer = (k + 1) + ". " + sayVolts;
                }
                else
                {
                    // Any other event type is a zone alarm. Bits of field 4 name zones 1–8, and
                    // bits 0–4 of field 5 name zones 11–15.
                    BitArray onOffs = General.readByte(onOff);
                    BitArray zonesUpper = General.readByte(batVolt);

                    String onesFound = "";
                    bool notFirst = false;
                    // Walks bits from 7 down to 0. Bits 0–3 give zones 4 − i (bit 0 is zone 4, bit
                    // 3 is zone 1); bits 4, 5, 6 and 7 give zones 6, 7, 5 and 8. For example, bits
                    // 7 and 0 set give "8, 4". notFirst keeps the separator off the first entry.
                    for (int i = 7; i >= 0; i--)
                    {
                        if (onOffs[i] == true)
                        {
                            if (i < 4)
                            {
                                if (!notFirst)
                                {
                                    notFirst = true;
                                    onesFound = onesFound + (4 - i);
                                }
                                else
                                {
                                    onesFound = onesFound + ", " + (4 - i);
                                }
                            }

                            if (i == 4)
                            {
                                if (!notFirst)
                                {
                                    notFirst = true;
                                    onesFound = onesFound + "6";
                                }
                                else
                                {
                                    onesFound = onesFound + ", 6";
                                }
                            }

                            if (i == 5)
                            {
                                if (!notFirst)
                                {
                                    notFirst = true;
                                    onesFound = onesFound + "7";
                                }
                                else
                                {
                                    onesFound = onesFound + ", 7";
                                }
                            }

                            if (i == 6)
                            {
                                if (!notFirst)
                                {
                                    notFirst = true;
                                    onesFound = onesFound + "5";
                                }
                                else
                                {
                                    onesFound = onesFound + ", 5";
                                }
                            }

                            if (i == 7)
                            {
                                if (!notFirst)
                                {
                                    notFirst = true;
                                    onesFound = onesFound + "8";
                                }
                                else
                                {
                                    onesFound = onesFound + ", 8";
                                }
                            }
                        }
                    }

                    // Bits 0–4 of the second byte are appended as zones 11–15, after the lower
                    // zones.
                    for (int i = 0; i < 5; i++)
                    {
                        if (zonesUpper[i] == true)
                        {
                            if (!notFirst)
                            {
                                notFirst = true;
                                onesFound = onesFound + (11 + i);
                            }
                            else
                            {
                                onesFound = onesFound + ", " + (11 + i);
                            }
                        }
                    }


                    // sysError = 1 marks the line with a leading asterisk. The text is otherwise
                    // identical.
                    if (sysError == 1)
                    {
                        answer = "*" + (k + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + min_String + " - Zone(s) " + onesFound + ")";
                    }
                    else
                    {
                        answer = (k + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + min_String + " - Zone(s) " + onesFound + ")";
                    }
                }

                newBlock = new TextBlock();
                newBlock.Padding = new Thickness(5, 2, 0, 2);
                newBlock.Text = answer;
                Events.Children.Add(newBlock);
            }           
        }

        public void updateTroubleshoot()
        {
            // Rebuilds 10 error lines from Values.errors. Month 0 means no data; an error number
            // of 0 is shown as a plain "Error", and any other number as "System Error n".
            ErrorStack.Children.Clear();
            for (int k = 0; k < 10; k++)
            {
                int month = Values.errors[k, 0];
                int day = Values.errors[k, 1];
                int hour = Values.errors[k, 2];
                int min = Values.errors[k, 3];

                int batVolt = Values.errors[k, 4];
                int errorNum = Values.errors[k, 5];

                String answer = "";
                String min_String = min.ToString().Length == 1 ? "0" + min.ToString() : min.ToString();

                if (month == 0)
                {
                    answer = "No Error Data";
                }
                else
                {
                    if (errorNum == 0)
                    {
                        answer = "Error (" + month + "/" + day + ", " + hour + ":" + min_String + ", " + batVolt + ")";
                    }
                    else
                    {
                        answer = "System Error " + errorNum + " (" + month + "/" + day + ", " + hour + ":" + min_String + ", " + batVolt + ")";
                    }
                }

                TextBlock newBlock = new TextBlock();
                newBlock.Text = (k+1) + ". " + answer;
                newBlock.Padding = new Thickness(5, 2, 0, 2);
                ErrorStack.Children.Add(newBlock);
            }

            // Rebuilds 100 voltage lines from Values.voltage. Fields 4 and 5 are printed as
            // whole.fraction without padding.
            VoltageStack.Children.Clear();
            for (int k = 0; k < 100; k++)
            {
                int month = Values.voltage[k, 0];
                int day = Values.voltage[k, 1];
                int hour = Values.voltage[k, 2];
                int min = Values.voltage[k, 3];

                int batVolt = Values.voltage[k, 4];
                int batVolt2 = Values.voltage[k, 5];

                String answer = "";
                String min_String = min.ToString().Length == 1 ? "0" + min.ToString() : min.ToString();

                if (month == 0)
                {
                    answer = "No Voltage Data";
                }
                else
                {
                    answer = "Voltage Data (" + month + "/" + day + ", " + hour + ":" + min_String + ", " + batVolt + "." + batVolt2 + ")";
                }

                TextBlock newBlock = new TextBlock();
                newBlock.Text = (k+1) + ". " + answer;
                newBlock.Padding = new Thickness(5, 2, 0, 2);
                VoltageStack.Children.Add(newBlock);
            }
        }

        public void updateSchedule()
        {
            // Resets every drawing control to its first entry, so the grids show zone index 0 and
            // the time range starts at the first choice.
            zone_draw.SelectedIndex = 0;
            zone_copy.SelectedIndex = 0;
            draw_dow.SelectedIndex = 0;
            drawhour0.SelectedIndex = 0;
            drawhour1.SelectedIndex = 0;
            drawmin0.SelectedIndex = 0;
            drawmin1.SelectedIndex = 0;
            drawmeri0.SelectedIndex = 0;
            drawmeri1.SelectedIndex = 0;
            drawonoff.SelectedIndex = 0;
            Schedule.drawZone(zone_draw.SelectedIndex, scheduleHolder);
            // The copy-target list is rebuilt for the zone now being drawn.
            updateZonesToCopy();
        }

        public void updateZonesToCopy()
        {
            // Lists zones 1–8 then 11–15 (13 entries), in the same order as the zone_draw indexes.
            // Removing position zone_draw.SelectedIndex drops the zone being drawn, so it is never
            // offered as its own copy target. For example, index 8 removes 11.
            zone_copy.Items.Clear();

            for (int i = 0; i < 8; i++)
            {
                zone_copy.Items.Add(i + 1);
            }

            for (int i = 0; i < 5; i++)
            {
                zone_copy.Items.Add(i + 11);
            }

            int curDraw = zone_draw.SelectedIndex;

            zone_copy.Items.RemoveAt(curDraw);
            zone_copy.SelectedIndex = 0;
        }





        /**********************************************/
        /* TAB CHANGE
                    Description: Handles certain processes when tab is clicked
        */
        private void tabChange(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so combo boxes inside the tabs raise it here
            // too. Only events whose source is a TabControl are treated as tab switches.
            if (e.Source is TabControl)
            {
                TabControl tabControl = sender as TabControl;
                int tabIndex = tabControl.SelectedIndex;

                // While a recording is in progress, the messaging tab (index 4) is forced back
                // into view.
                if (Global.messaging)
                {
                    tabControl.SelectedIndex = 4;
                    e.Handled = true;
                    return;
                }

                // During any device transfer or wait, the connect tab (index 9) is forced back
                // into view.
                if (Global.connecting || Global.receiving || Global.sending || Global.restoring || Global.waiting)
                {
                    tabControl.SelectedIndex = 9;
                    e.Handled = true;
                    return;
                }

                // Entering the schedule tab (3) redraws it, and entering the messaging tab (4)
                // refreshes its selections and buttons.
                if (tabIndex == 3)
                {
                    updateSchedule();
                    e.Handled = true;
                }

                if (tabIndex == 4)
                {
                    updateMessages();
                    e.Handled = true;
                }
                else if (tabIndex == 9)
                {
                    // On the connect tab, ports are only rescanned while disconnected, so an open
                    // connection keeps its listed port.
                    if (!Global.connected)
                        setupConnect();

                    e.Handled = true;
                }
            }
        }

        private void closeWindow(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is refused while any device operation flag is set. Setting e.Cancel keeps
            // the window open.
            if (Global.receiving || Global.sending || Global.connecting || Global.restoring || Global.messaging || Global.waiting)
            {
                MessageBox.Show("You must wait for your ongoing device operation to end before exiting the program; please wait.", "Please Wait", MessageBoxButton.OK, MessageBoxImage.Information);
                e.Cancel = true;
            }
            else
            {
                // A connected session is disconnected before the save prompt. In both branches,
                // answering Yes writes the settings through file.saveSettings.
                if (Global.connected)
                {
                    bool temp = disp.disconnect();
                    MessageBoxResult result = MessageBox.Show("Would you like to save the settings you have made to file?", "Save File", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        file.saveSettings();
                    }
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show("Would you like to save the settings you have made to file?", "Save File", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        file.saveSettings();
                    }
                }
            }
            // Runs for every close that was not cancelled, after the optional save.
            if (!e.Cancel) file.saveExit();
        }

        /**********************************************/
        /* IS CLICKED RECENTLY
                    Description: Used for the menu for a quick check
                    to see if mouse was pressed down.
        */
        public bool isClickedRecently()
        {
            // Reports whether windowClick has fired since the last resetRecentClick.
            return recentClick;
        }

        /**********************************************/
        /* RESET CLICK
                    Description: Button to set recent click to false
        */
        public void resetRecentClick()
        {
            recentClick = false;
        }

        /**********************************************/
        /* WINDOW CLICK
                    Description: When the window is clicked, store this data
        */
        private void windowClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            recentClick = true;
        }

        /**********************************************/
        /* BOX MONTH/DAY CHANGED
                    Description: When the month or day is changed for a holiday
                    we update how our lists show things.
        */
        private void boxmonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The day combo is child 3 of the same holiday row panel as the month combo that
            // changed.
            ComboBox month = sender as ComboBox;
            StackPanel panel = (StackPanel)month.Parent;
            ComboBox day = (ComboBox)panel.Children[3];

            Holiday.monthChange(month, day);
        }
        private void boxday_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox day = sender as ComboBox;
            StackPanel panel = (StackPanel)day.Parent;
            StackPanel mainPanel = (StackPanel)panel.Parent;

            // Subtracting 1 for the extra first child of holidayPanel gives the holiday slot 0–13.
            int index = mainPanel.Children.IndexOf(panel) - 1;
            
            ComboBox month = (ComboBox)panel.Children[1];

            Holiday.dayChange(month, day, index);
        }

        /**********************************************/
        /* Sensor Tab
                    Description: Functions that handle data from the sensor tab
        */
        private void openCloseChange(object sender, RoutedEventArgs e)
        {
            RadioButton rad_button = sender as RadioButton;
            // The zone pair comes from the Grid.Row stored on the parent panel. An unset row
            // counts as 0. Only the button that became checked raises Checked, so each change runs
            // this once.
            int zone_type = (int)(rad_button.Parent.ReadLocalValue(Grid.RowProperty) != DependencyProperty.UnsetValue ? rad_button.Parent.ReadLocalValue(Grid.RowProperty) : 0);

            BitArray val = General.readByte(Values.sysval[30]);

            // "Open" sets the pair's bit in sysval[30] and "Closed" clears it;
            // General.storeByteSysval then writes the modified bits back to the same index.
            if ((String)rad_button.Content == "Open")
                val[zone_type] = true;
            else
                val[zone_type] = false;

            General.storeByteSysval(val, 30);
        }

        private void mainZoneChange(object sender, RoutedEventArgs e)
        {
            RadioButton rad_button = sender as RadioButton;
            int zone_type = (int)(rad_button.Parent.ReadLocalValue(Grid.RowProperty) != DependencyProperty.UnsetValue ? rad_button.Parent.ReadLocalValue(Grid.RowProperty) : 0);

            // Rows 8–12 (Zone 11–15) live in bits 0–4 of sysval[31], and rows 0–7 in sysval[22].
            // For example, row 9 (Zone 12) changes bit 1 of sysval[31].
            if (zone_type > 7)
            {
                BitArray val = General.readByte(Values.sysval[31]);
                if ((String)rad_button.Content == "On")
                    val[zone_type - 8] = true;
                else
                    val[zone_type - 8] = false;

                General.storeByteSysval(val, 31);
            }
            else
            {
                BitArray val = General.readByte(Values.sysval[22]);
                if ((String)rad_button.Content == "On")
                    val[zone_type] = true;
                else
                    val[zone_type] = false;

                General.storeByteSysval(val, 22);
            }
        }

        private void activeSensor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // The selected index is stored directly as the byte.
            Values.sysval[2] = (byte)com.SelectedIndex;
        }

        private void zone_supervision_on_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // Index 0 (on) stores 1 and index 1 stores 0.
            Values.sysval[41] = com.SelectedIndex == 0 ? (byte)1 : (byte)0;
        }

        private void relay_time_min(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;

            // At 10 minutes, the only seconds choice left is "0". Below 10, the four seconds
            // choices are rebuilt and the previous seconds index is restored. Rebuilding the list
            // changes the seconds selection, so relay_time_sec runs and records it again.
            if (com.SelectedIndex == 10)
            {
                // The seconds combo sits just before this one in the grid's Children, because
                // setupRelays adds column 2 before column 1.
                int index = ((Grid)com.Parent).Children.IndexOf(com) - 1;
                ComboBox sec = (ComboBox)((Grid)com.Parent).Children[index];
                sec.Items.Clear();
                sec.Items.Add("0");
                sec.SelectedIndex = 0;
            }
            else
            {
                int index = ((Grid)com.Parent).Children.IndexOf(com) - 1;
                ComboBox sec = (ComboBox)((Grid)com.Parent).Children[index];
                int secIndex = sec.SelectedIndex;
                sec.Items.Clear();
                sec.Items.Add("0");
                sec.Items.Add("15");
                sec.Items.Add("30");
                sec.Items.Add("45");
                sec.SelectedIndex = secIndex;
            }

            // Grid row 2–9 becomes relay 0–7, and the minute index is stored as the minute count.
            Values.relay_times[((int)com.ReadLocalValue(Grid.RowProperty)) - 2, 0] = (byte)com.SelectedIndex;
        }

        private void relay_time_sec(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;

            Byte timeVal = 0;

            // Maps index 0–3 to 0, 15, 30 or 45 seconds. A cleared list (index -1) stores 0.
            if (com.SelectedIndex == 0)
            {
                timeVal = 0;
            }
            else if (com.SelectedIndex == 1)
            {
                timeVal = 15;
            }
            else if (com.SelectedIndex == 2)
            {
                timeVal = 30;
            }
            else if (com.SelectedIndex == 3)
            {
                timeVal = 45;
            }

            Values.relay_times[((int)com.ReadLocalValue(Grid.RowProperty)) - 2, 1] = timeVal;
        }

        private void relay_mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            
            // The mode index is stored directly as the byte.
            Values.sysval[42] = (byte)com.SelectedIndex;
        }

        private void ext_relay_min_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;

            Values.sysval[43] = (byte)com.SelectedIndex;
        }

        private void activate_relay_check(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            //Which relays need to be checked
            int xColumn = ((int)checkBox.ReadLocalValue(Grid.ColumnProperty)) - 1;
            int yRow = ((int)checkBox.ReadLocalValue(Grid.RowProperty)) - 2;

            // Relay columns change bit xColumn of Values.relays for that zone. CopyTo packs the 8
            // bits back into one byte, with bit 0 as the lowest.
            if (xColumn < 8) //Regular Ones
            {
                 BitArray relays_activated = General.readByte(Values.relays[yRow]);
                 if ((bool)checkBox.IsChecked)
                     relays_activated[xColumn] = true;
                 else
                     relays_activated[xColumn] = false;

                 Byte[] cReturn = new Byte[1];
                 relays_activated.CopyTo(cReturn, 0);
                 Values.relays[yRow] = cReturn[0];
            }
            else
            {
                // External relays for zone rows 0–7 are bits of sysval[23]. Rows 8–12 use bits 0–4
                // of sysval[33]. For example, grid row 11 in column 9 becomes yRow 9, which is
                // sysval[33] bit 1.
                if (yRow < 8) //First Byte
                {
                    BitArray relays_activated2 = General.readByte(Values.sysval[23]);

                    if ((bool)checkBox.IsChecked)
                        relays_activated2[yRow] = true;
                    else
                        relays_activated2[yRow] = false;

                    Byte[] returnByte = new Byte[1];
                    relays_activated2.CopyTo(returnByte, 0);
                    Values.sysval[23] = returnByte[0];
                }
                else //Second Byte System
                {
                    BitArray relays_activated2 = General.readByte(Values.sysval[33]);

                    if ((bool)checkBox.IsChecked)
                        relays_activated2[yRow - 8] = true;
                    else
                        relays_activated2[yRow - 8] = false;

                    Byte[] returnByte = new Byte[1];
                    relays_activated2.CopyTo(returnByte, 0);
                    Values.sysval[33] = returnByte[0];
                }
            }
        }

        /**********************************************/
        /* ZONE GROUP ANALYSIS CHANGE
                    Description: If the group that any zone is selected to be at is changed
                    then we set up everything required to update this change accordingly.
        */
        private void zone_analysis_group_change(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            StackPanel panel = (StackPanel)com.Parent;
            StackPanel panel2 = (StackPanel)panel.Parent;

            // The row position inside its panel gives zone 0–7. Rows from rightZonePanel are
            // shifted to 8–12 so they address the second analysis byte.
            int index = panel2.Children.IndexOf(panel);

            if(panel2.Name == "rightZonePanel")
            {
                index += 8;
            }

            // Combo index minus 1 gives group row 0–11; -1 means "No Group".
            int newSelected = com.SelectedIndex - 1;

            int curSelected = 0;
            // The previous group comes from the item just deselected. With no previous item, or
            // when it was "No Group", group row 0 is used. A zone that was in no group has no bit
            // set anywhere, so clearing it in row 0 changes nothing.
            if (e.RemovedItems.Count > 0)
                curSelected = com.Items.IndexOf(e.RemovedItems[0]) -1; //"No Group"

            if (curSelected == -1)
            {
                curSelected = 0;
            }

            // Choosing "No Group" only clears the zone's bit in its old group.
            if (newSelected == -1) //Ignore Zone
            {
                if (index < 8)
                {
                    BitArray bitArrayOldGroup = General.readByte(Values.analysis[curSelected, 0]);
                    bitArrayOldGroup[index] = false;

                    Byte[] cReturn = new Byte[1];
                    bitArrayOldGroup.CopyTo(cReturn, 0);
                    Values.analysis[curSelected, 0] = cReturn[0];
                }
                else
                {
                    BitArray bitArrayOldGroup = General.readByte(Values.analysis[curSelected, 1]);
                    bitArrayOldGroup[index - 8] = false;

                    Byte[] cReturn = new Byte[1];
                    bitArrayOldGroup.CopyTo(cReturn, 0);
                    Values.analysis[curSelected, 1] = cReturn[0];
                }
            }
            else
            {
                // Moving between groups clears the bit in the old group and then sets it in the
                // new one. For example, Zone 3 moving from Group 2 to Group 5 clears analysis[1,0]
                // bit 2 and sets analysis[4,0] bit 2.
                if (index < 8)
                {
                    BitArray bitArrayOldGroup = General.readByte(Values.analysis[curSelected, 0]);
                    bitArrayOldGroup[index] = false;

                    Byte[] cReturnOld = new Byte[1];
                    bitArrayOldGroup.CopyTo(cReturnOld, 0);
                    Values.analysis[curSelected, 0] = cReturnOld[0];

                    BitArray bitArrayNewGroup = General.readByte(Values.analysis[newSelected, 0]);
                    bitArrayNewGroup[index] = true;

                    Byte[] cReturnNew = new Byte[1];
                    bitArrayNewGroup.CopyTo(cReturnNew, 0);
                    Values.analysis[newSelected, 0] = cReturnNew[0];
                }
                else
                {
                    BitArray bitArrayOldGroup = General.readByte(Values.analysis[curSelected, 1]);
                    bitArrayOldGroup[index - 8] = false;

                    Byte[] cReturnOld = new Byte[1];
                    bitArrayOldGroup.CopyTo(cReturnOld, 0);
                    Values.analysis[curSelected, 1] = cReturnOld[0];

                    BitArray bitArrayNewGroup = General.readByte(Values.analysis[newSelected, 1]);
                    bitArrayNewGroup[index - 8] = true;

                    Byte[] cReturnNew = new Byte[1];
                    bitArrayNewGroup.CopyTo(cReturnNew, 0);
                    Values.analysis[newSelected, 1] = cReturnNew[0];
                }
            }
        }

        private void zone_analysis_on_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // Index 0 (on) stores 1 and index 1 stores 0; updateAnalysis reads it back the same
            // way.
            Values.sysval[32] = com.SelectedIndex == 0 ? (byte)1 : (byte)0;
        }

        private void alarm_num_change(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            StackPanel panel = (StackPanel)com.Parent;

            // The panel's Grid.Row (1–12) minus 1 gives the group row.
            int yRow = ((int)panel.GetValue(Grid.RowProperty)) - 1;

            // Index 0 or 1 stores 2 or 3 alarms.
            Values.analysis[yRow, 2] = (Byte)(com.SelectedIndex + 2);
        }

        private void alarm_sec_change(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            StackPanel panel = (StackPanel)com.Parent;

            int yRow = ((int)panel.GetValue(Grid.RowProperty)) - 1;

            // The index becomes seconds: (index + 3) * 10, so index 9 stores 120.
            Values.analysis[yRow, 3] = (Byte)((com.SelectedIndex + 3) * 10);
        }




        /**********************************************/
        /* Messaging Tab
                    Description: Functions that handle data from the messaging tab
        */
        //On Reset etc of Custom Message
        public void customButtons()
        {
            // Whether the selected user message already has a recording, checked by its unshifted
            // index.
            bool messageExists = Messages.isRecordedMessage(CustomMessage.SelectedIndex);
            
            // When connected, Record is enabled only for an empty slot, and Play, Delete and Tie
            // only for a recorded one. When disconnected, only Tie stays tied to whether a
            // recording exists.
            if (Global.connected)
            {
                SeqPlayButton.IsEnabled = true;

                if (messageExists)
                {
                    CustomRecord.IsEnabled = false;
                    CustomPlayback.IsEnabled = true;
                    CustomDelete.IsEnabled = true;
                    CustomTie.IsEnabled = true;
                }
                else
                {
                    CustomRecord.IsEnabled = true;
                    CustomPlayback.IsEnabled = false;
                    CustomDelete.IsEnabled = false;
                    CustomTie.IsEnabled = false;
                }
            }
            else
            {
                SeqPlayButton.IsEnabled = false;
                CustomRecord.IsEnabled = false;
                CustomPlayback.IsEnabled = false;
                CustomDelete.IsEnabled = false;

                if (messageExists)
                    CustomTie.IsEnabled = true;
                else
                    CustomTie.IsEnabled = false;
            }
        }

        //Handles the automatic message buttons
        public void autoButtons()
        {
            if (Global.connected)
            {
                // The zone index is shifted to its message number before the recording is looked
                // up.
                int realMessageNum = shiftZoneAuto(autoRecordZone.SelectedIndex);
                bool messageExists = Messages.isRecordedMessage(realMessageNum);

                if (messageExists)
                {
                    autoPlay.IsEnabled = true;
                    autoRecord.IsEnabled = false;
                    autoDelete.IsEnabled = true;
                }
                else
                {
                    autoPlay.IsEnabled = false;
                    autoRecord.IsEnabled = true;
                    autoDelete.IsEnabled = false;
                }
            }
            else
            {
                autoPlay.IsEnabled = false;
                autoRecord.IsEnabled = false;
                autoDelete.IsEnabled = false;
            }
        }

        public void preButtons()
        {
            // Playing a preset message needs only a connection.
            if (Global.connected)
            {
                prePlay.IsEnabled = true;
            }
            else
            {
                prePlay.IsEnabled = false;
            }
        }

        public int shiftZone(int source)
        {
            // Uses the same zone-to-message mapping as shiftZoneAuto.
            return shiftZoneAuto(source);
        }

        public int shiftZoneAuto(int source)
        {
            // Zone index 0–7 becomes message 1–8, index 8–12 becomes 11–15, and index 13 or more
            // adds 10 (13 becomes 23). A negative index takes the first branch, so -1 becomes 0.
            int realMessageNum = 0;
            if (source < 8)
                realMessageNum = source + 1;
            else if (source > 7 && source < 13)
                realMessageNum = source + 3;
            else if (source > 12)
                realMessageNum = source + 10;

            return realMessageNum;
        }


        /**********************************************************/
        /* Zone is Automatic
                    Description: This will figure out the number of zones
                    tied together so that we can determine how to execute
                    certain aspects of the program.
        ***********************************************************/
        public int getZonesTiedCount(int zone, bool shift)
        {
            int zoneCount = 0;

            // Counts the filled slots of Values.messages[zone, 0..14] up to the first 255 marker,
            // so the result is 0–15.
            for (int i = 0; i < 15; i++)
            {
                if (Values.messages[zone, i] == 255)
                {
                    break;
                }
                zoneCount++;
            }

            // With shift set, a full row reports 14, so a caller writing at that index stays
            // inside the 15 slots.
            if (shift)
            {
                if (zoneCount > 14)
                    zoneCount = 14;
            }

            return zoneCount;
        }

        public void drawZone(int zone)
        {
            // The combo index is turned into the message row first, using the same mapping as the
            // button code.
            zone = shiftZone(zone);

            MessageSeq.Text = "Message Sequence: ";

            // Builds "Message Sequence: " followed by each slot until the first 255. Values below
            // 100 are user messages, and 100 or more name entry value - 100 of PreSelection. From
            // the second entry on, each gets a " + " separator.
            for (int i = 0; i < 15; i++)
            {
                if (Values.messages[zone, i] != 255)
                {
                    if (MessageSeq.Text == "Message Sequence: ")
                    {
                        if (Values.messages[zone, i] < 100)
                            MessageSeq.Text += "User Message " + (Values.messages[zone, i]);
                        else
                        {
                            ComboBoxItem temp = (ComboBoxItem)PreSelection.Items.GetItemAt(Values.messages[zone, i] - 100);
                            MessageSeq.Text += temp.Content;
                        }
                    }
                    else
                    {
                        if (Values.messages[zone, i] < 100)
                            MessageSeq.Text += " + User Message " + (Values.messages[zone, i]);
                        else
                        {
                            ComboBoxItem temp = (ComboBoxItem)PreSelection.Items.GetItemAt(Values.messages[zone, i] - 100);
                            MessageSeq.Text += " + " + temp.Content;
                        }
                    }
                }
                else
                    return;
            }
        }

        public void addCustomMessage(int zone)
        {
            zone = shiftZone(zone);
            int zoneCount = getZonesTiedCount(zone, true);

            // Counting '+' gives the number of separators. At 14 the text already shows 15
            // messages, so nothing more is added.
            if ((MessageSeq.Text.Length - MessageSeq.Text.Replace("+", "").Length) != 14)
            {
                if (MessageSeq.Text == "Message Sequence: ")
                    MessageSeq.Text += CustomMessage.Text;
                else
                    MessageSeq.Text += " + " + CustomMessage.Text;

                // User messages are stored by their plain index in the first empty slot.
                Values.messages[zone, zoneCount] = (Byte)(CustomMessage.SelectedIndex);

                zoneCount++;
            }
        }

        public void addPreMessage(int zone)
        {
            zone = shiftZone(zone);

            int zoneCount = getZonesTiedCount(zone, true);
            

            if ((MessageSeq.Text.Length - MessageSeq.Text.Replace("+", "").Length) != 14)
            {
                if (MessageSeq.Text == "Message Sequence: ")
                    MessageSeq.Text += PreSelection.Text;
                else
                    MessageSeq.Text += " + " + PreSelection.Text;


                // Preset messages are stored as 100 plus their index, e.g. index 3 becomes 103,
                // which drawZone and SeqPlayButton_Click tell apart from user messages.
                Values.messages[zone, zoneCount] = (Byte)(100 + PreSelection.SelectedIndex);

                zoneCount++;
            }
        }

        //Remove just one message
        public void removeMessage(int zone)
        {
            zone = shiftZone(zone);

            // The count of filled slots locates the last one, which is reset to 255. An empty row
            // is left alone.
            int removeOne = getZonesTiedCount(zone, false);

            if (removeOne > 0)
            {
                Values.messages[zone, removeOne-1] = 255;
            }

            int last;
            // The text is cut just before " + " of the last entry, e.g. "…User Message 2 + User
            // Message 5" becomes "…User Message 2". With no separator, the header alone remains.
            last = MessageSeq.Text.LastIndexOf("+");
            
            if(last == -1 || last == 0)
                MessageSeq.Text = "Message Sequence: ";
            else
                MessageSeq.Text = MessageSeq.Text.Substring(0, last - 1);
        }

        //Remove all messages for a particular zone
        public void removeAllMessages(int zone)
        {
            zone = shiftZone(zone);

            // Clears all 15 slots of the zone's row to the 255 marker.
            for (int i = 0; i < 15; i++)
            {
                Values.messages[zone, i] = 255;
            }

            MessageSeq.Text = "Message Sequence: ";
        }

        public Byte[] buildPlayCommand(int source, bool shift, int offset)
        {
            // The message number is either the shifted zone or source + offset. prePlay_Click
            // passes offset 100, so preset index 5 becomes 105.
            int messageNum = 0;
            if (shift)
            {
                messageNum = shiftZoneAuto(source);
            }
            else
            {
                messageNum = source + offset;
            }

            // Each decimal digit goes into its own byte, with 0 sent as 10. For example, 105 gives
            // 1, 10, 5 at indexes 4–6 of the array taken from Global.play3, which is returned.
            if (messageNum > 99)
            {
                String messageNumby3 = messageNum + "";

                byte first = (byte)Convert.ToInt32(messageNumby3.Substring(0, 1));
                byte second = (byte)Convert.ToInt32(messageNumby3.Substring(1, 1));
                byte third = (byte)Convert.ToInt32(messageNumby3.Substring(2, 1));

                first = first == 0 ? (byte)10 : first;
                second = second == 0 ? (byte)10 : second;
                third = third == 0 ? (byte)10 : third;

                Byte[] playCommand3 = Global.play3;

                playCommand3.SetValue(first, 4);
                playCommand3.SetValue(second, 5);
                playCommand3.SetValue(third, 6);

                return playCommand3;
            }
            else if (messageNum > 9)
            {
                String messageNumby3 = messageNum + "";

                byte first = (byte)Convert.ToInt32(messageNumby3.Substring(0, 1));
                byte second = (byte)Convert.ToInt32(messageNumby3.Substring(1, 1));

                first = first == 0 ? (byte)10 : first;
                second = second == 0 ? (byte)10 : second;

                Byte[] playCommand2 = Global.play2;

                playCommand2.SetValue(first, 4);
                playCommand2.SetValue(second, 5);

                return playCommand2;
            }
            else
            {
                // Single digits use index 4 of the array from Global.play. Message 0 is sent as
                // 10.
                Byte[] playCommand = Global.play;

                byte regular = (byte)messageNum;

                regular = regular == 0 ? (byte)10 : regular;

                playCommand.SetValue(regular, 4);

                return playCommand;
            }
        }

        public Byte[] buildPlaySeqCommand(int source, int key)
        {
            int sourceUsed = source;
            
            // The sequence key (0 first, 1 middle, 2 last in SeqPlayButton_Click) is also sent
            // with 0 as 10.
            Byte keyUsed = (byte)key;

            keyUsed = keyUsed == 0 ? (byte)10 : keyUsed;

            // Digits are encoded as in buildPlayCommand. The key always goes two positions after
            // the last digit: index 8 for three digits, 7 for two, 6 for one.
            if (sourceUsed > 99)
            {
                String messageNumby3 = sourceUsed + "";

                byte first = (byte)Convert.ToInt32(messageNumby3.Substring(0, 1));
                byte second = (byte)Convert.ToInt32(messageNumby3.Substring(1, 1));
                byte third = (byte)Convert.ToInt32(messageNumby3.Substring(2, 1));

                first = first == 0 ? (byte)10 : first;
                second = second == 0 ? (byte)10 : second;
                third = third == 0 ? (byte)10 : third;

                Byte[] playCommand3 = Global.playSequence3;

                playCommand3.SetValue(first, 4);
                playCommand3.SetValue(second, 5);
                playCommand3.SetValue(third, 6);

                playCommand3.SetValue(keyUsed, 8);

                return playCommand3;
            }
            else if (sourceUsed > 9)
            {
                String messageNumby3 = sourceUsed + "";

                byte first = (byte)Convert.ToInt32(messageNumby3.Substring(0, 1));
                byte second = (byte)Convert.ToInt32(messageNumby3.Substring(1, 1));

                first = first == 0 ? (byte)10 : first;
                second = second == 0 ? (byte)10 : second;

                Byte[] playCommand2 = Global.playSequence2;

                playCommand2.SetValue(first, 4);
                playCommand2.SetValue(second, 5);

                playCommand2.SetValue(keyUsed, 7);

                return playCommand2;
            }
            else
            {
                Byte[] playCommand = Global.playSequence;

                byte regular = (byte)sourceUsed;

                regular = regular == 0 ? (byte)10 : regular;

                playCommand.SetValue(regular, 4);

                playCommand.SetValue(keyUsed, 6);

                return playCommand;
            }
        }

        /// <summary>
        /// Builds a record command with the same digit encoding as buildPlayCommand, but only one-
        /// and two-digit forms exist, filled into the arrays from Global.rec and Global.rec2.
        /// </summary>
        public Byte[] buildRecCommand(int source, bool shift)
        {
            int messageNum = 0;
            if (shift)
            {
                messageNum = shiftZoneAuto(source);
            }
            else
            {
                messageNum = source;
            }

            if (messageNum > 9)
            {
                String messageNumby3 = messageNum + "";

                byte first = (byte)Convert.ToInt32(messageNumby3.Substring(0, 1));
                byte second = (byte)Convert.ToInt32(messageNumby3.Substring(1, 1));

                first = first == 0 ? (byte)10 : first;
                second = second == 0 ? (byte)10 : second;

                Byte[] playCommand2 = Global.rec2;

                playCommand2.SetValue(first, 4);
                playCommand2.SetValue(second, 5);

                return playCommand2;
            }
            else
            {
                Byte[] playCommand = Global.rec;

                byte regular = (byte)messageNum;

                regular = regular == 0 ? (byte)10 : regular;

                playCommand.SetValue(regular, 4);

                return playCommand;
            }
        }

        /// <summary>
        /// Same shape as buildRecCommand, filling the arrays from Global.del and Global.del2.
        /// </summary>
        public Byte[] buildDelCommand(int source, bool shift)
        {
            int messageNum = 0;
            if (shift)
            {
                messageNum = shiftZoneAuto(source);
            }
            else
            {
                messageNum = source;
            }

            if (messageNum > 9)
            {
                String messageNumby3 = messageNum + "";

                byte first = (byte)Convert.ToInt32(messageNumby3.Substring(0, 1));
                byte second = (byte)Convert.ToInt32(messageNumby3.Substring(1, 1));

                first = first == 0 ? (byte)10 : first;
                second = second == 0 ? (byte)10 : second;

                Byte[] playCommand2 = Global.del2;

                playCommand2.SetValue(first, 4);
                playCommand2.SetValue(second, 5);

                return playCommand2;
            }
            else
            {
                Byte[] playCommand = Global.del;

                byte regular = (byte)messageNum;

                regular = regular == 0 ? (byte)10 : regular;

                playCommand.SetValue(regular, 4);

                return playCommand;
            }
        }

        /**********************************************/
        /* VALUE CHANGES
                    Description: Handles the value changes that occur in this tab
        */
        private void mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // The mode index is stored, and it also decides which group box is visible: 0 shows
            // groupBox1, 1 shows groupBox2.
            Values.sysval[3] = (byte)com.SelectedIndex;

            if (mode.SelectedIndex == 0)
            {
                groupBox1.Visibility = Visibility.Visible;
                groupBox2.Visibility = Visibility.Hidden;
            }
            else if (mode.SelectedIndex == 1)
            {
                groupBox1.Visibility = Visibility.Hidden;
                groupBox2.Visibility = Visibility.Visible;
            }

            // Button states are refreshed because the visible group changed.
            autoButtons();
            customButtons();
            preButtons();
        }

        private void power_on_off_messages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // Index 0 (on) stores 1 and index 1 stores 0.
            Values.sysval[36] = com.SelectedIndex == 0 ? (byte)1 : (byte)0;
        }

        private void autoRecordZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            autoButtons();
        }

        private void CustomMessage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            customButtons();
        }

        private void ManualRecordZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws the sequence for the newly chosen zone and re-enables Play Sequence only
            // while connected.
            drawZone(ManualRecordZone.SelectedIndex);

            if (Global.connected)
                SeqPlayButton.IsEnabled = true;
            else
                SeqPlayButton.IsEnabled = false;
        }

        private void PreSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            preButtons();
        }

        //Automatic Buttons
        private void autoRecord_Click(object sender, RoutedEventArgs e)
        {
            // Global.messaging makes this button a toggle. The first click starts recording for
            // the shifted zone message and sets the flag, which keeps tabChange pinned to this
            // tab. The second click stops it.
            if (!Global.messaging)
            {
                disp.setDisplay(7);
                Global.messaging = true;
                Byte[] recCommand = buildRecCommand(autoRecordZone.SelectedIndex, true);
                disp.autoRec(recCommand);
            }
            else
            {
                // When stopping while connected, the slot is marked as recorded before stopAutoRec
                // is called. Without a connection, only the local state and caption are reset.
                if (Global.connected)
                {
                    int autoRecordZone_selectedIndex = autoRecordZone.SelectedIndex;
                    int realMessageNum = shiftZoneAuto(autoRecordZone_selectedIndex);
                    Values.recordings[realMessageNum] = 1;

                    disp.setDisplay(8);
                    disp.stopAutoRec();
                }
                else
                {
                    Global.recording = false;
                    autoRecord.Content = "Record New Message";
                    Global.messaging = false;
                    autoButtons();

                    disp.setDisplay(8);
                }
            }
        }
        private void autoPlay_Click(object sender, RoutedEventArgs e)
        {
            // The caption is rendered before disp.play blocks, and messaging stays set only for
            // the duration of the call.
            autoPlay.Content = "Please wait...";
            autoPlay.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            Global.messaging = true;
            Byte[] playCommand = buildPlayCommand(autoRecordZone.SelectedIndex, true, 0);
            disp.play(playCommand);
            Global.messaging = false;
            autoPlay.Content = "Playback Recording";
        }

        private void autoDelete_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, the slot is marked empty and the buttons are refreshed before
            // the delete command is built and sent.
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete this message?", "Confirm Delete Action", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                int autoRecordZone_selectedIndex = autoRecordZone.SelectedIndex;
                int realMessageNum = shiftZoneAuto(autoRecordZone_selectedIndex);
                Values.recordings[realMessageNum] = 0;
                autoButtons();

                Global.messaging = true;
                autoDelete.Content = "Please wait...";
                autoDelete.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
                Byte[] playCommand = buildDelCommand(autoRecordZone.SelectedIndex, true);
                disp.del(playCommand);
                autoDelete.Content = "Delete Recording";
                Global.messaging = false;
            }
        }
        
        //Custom Messages
        private void CustomRecord_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle as autoRecord_Click, but for user messages, which use the unshifted list
            // index as the message number and recordings slot.
            if (!Global.messaging)
            {
                disp.setDisplay(7);
                Global.messaging = true;
                Byte[] recCommand = buildRecCommand(CustomMessage.SelectedIndex, false);
                disp.customRec(recCommand);
            }
            else
            {
                if (Global.connected)
                {
                    int CustomMessage_selectedIndex = CustomMessage.SelectedIndex;
                    Values.recordings[CustomMessage_selectedIndex] = 1;

                    disp.setDisplay(8);
                    disp.stopCustomRec();
                }
                else
                {
                    Global.recording = false;
                    CustomRecord.Content = "Record New Message";
                    Global.messaging = false;
                    customButtons();
                    preButtons();

                    disp.setDisplay(8);
                }

            }
        }
        private void CustomDelete_Click(object sender, RoutedEventArgs e)
        {
            // Confirms, marks the user slot empty, then sends the delete command for the unshifted
            // index.
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete this message?", "Confirm Delete Action", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                int CustomMessage_selectedIndex = CustomMessage.SelectedIndex;
                Values.recordings[CustomMessage_selectedIndex] = 0;
                customButtons();

                Global.messaging = true;
                CustomDelete.Content = "Please wait...";
                CustomDelete.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
                Byte[] playCommand = buildDelCommand(CustomMessage.SelectedIndex, false);
                disp.del(playCommand);
                CustomDelete.Content = "Delete Recording";
                Global.messaging = false;
            }
        }
        private void CustomPlayback_Click(object sender, RoutedEventArgs e)
        {
            // Plays the selected user message by its plain index, with the same render-then-block
            // pattern as autoPlay_Click.
            Global.messaging = true;
            CustomPlayback.Content = "Please wait...";
            CustomPlayback.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            Byte[] playCommand = buildPlayCommand(CustomMessage.SelectedIndex, false, 0);
            disp.play(playCommand);
            CustomPlayback.Content = "Playback Recording";
            Global.messaging = false;

        }

        private void prePlay_Click(object sender, RoutedEventArgs e)
        {
            Global.messaging = true;
            prePlay.Content = "Please wait...";
            prePlay.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            // Offset 100 turns preset index n into message 100 + n.
            Byte[] playCommand = buildPlayCommand(PreSelection.SelectedIndex, false, 100);
            disp.play(playCommand);
            prePlay.Content = "Playback Recording";
            Global.messaging = false;
        }

        private void SeqPlayButton_Click(object sender, RoutedEventArgs e)
        {
            // The tied messages for the chosen zone are played in slot order. Stored values, user
            // (under 100) or preset (100 and up), are used as message numbers directly.
            int zone = shiftZone(ManualRecordZone.SelectedIndex);
            int zoneCount = getZonesTiedCount(zone, false);

            Global.messaging = true;
            SeqPlayButton.Content = "Please wait...";
            SeqPlayButton.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            for (int i = 0; i < zoneCount; i++)
            {
                // A lone message uses the plain play command. Longer sequences send key 0 for the
                // first, 2 for the last and 1 for each in between; with three entries the keys are
                // 0, 1, 2.
                if (zoneCount == 1)
                {
                    int source = Values.messages[zone, i];
                    Byte[] playCommand = buildPlayCommand(source, false, 0);
                    disp.play(playCommand);
                }
                else
                {
                    if (i == 0)
                    {
                        int source = Values.messages[zone, i];
                        Byte[] playCommand = buildPlaySeqCommand(source, 0);
                        disp.play(playCommand);
                    }
                    else if (i == zoneCount - 1)
                    {
                        int source = Values.messages[zone, i];
                        Byte[] playCommand = buildPlaySeqCommand(source, 2);
                        disp.play(playCommand);
                    }
                    else
                    {
                        int source = Values.messages[zone, i];
                        Byte[] playCommand = buildPlaySeqCommand(source, 1);
                        disp.play(playCommand);
                    }
                }
            }
            SeqPlayButton.Content = "Play Sequence";
            Global.messaging = false;
        }

        private void CustomTie_Click(object sender, RoutedEventArgs e)
        {
            // Appends the selected user message to the chosen zone's sequence.
            addCustomMessage(ManualRecordZone.SelectedIndex);
        }
        private void preTie_Click(object sender, RoutedEventArgs e)
        {
            addPreMessage(ManualRecordZone.SelectedIndex);
        }
        private void UntieButton_Click(object sender, RoutedEventArgs e)
        {
            removeMessage(ManualRecordZone.SelectedIndex);
        }

        private void UntieButtonAll_Click(object sender, RoutedEventArgs e)
        {
            removeAllMessages(ManualRecordZone.SelectedIndex);
        }

        private void updatePassword_Click(object sender, RoutedEventArgs e)
        {
            // The old password must match Values.password as text, and both new entries must be
            // non-empty and equal.
            if (passold.Password == Values.password.ToString())
            {
                if (passnew0.Password == "")
                {
                    MessageBox.Show("You must enter a new password, to change your old one.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    if (passnew0.Password == passnew1.Password)
                    {
                        // The new number is stored whole and also split into a high byte
                        // (sysval[24]) and a low byte (sysval[25]). For example, 1234 gives 4 and
                        // 1234 - 1024 = 210.
                        int newPasswordInt = Convert.ToInt32(passnew0.Password);
                        Values.password = newPasswordInt;

                        byte first = (byte)(newPasswordInt / 256);
                        byte second = (byte)(newPasswordInt - (first * 256));

                        Values.sysval[24] = first;
                        Values.sysval[25] = second;

                        MessageBox.Show("Your password has been succesfully changed to: " + passnew0.Password, "Password Change", MessageBoxButton.OK, MessageBoxImage.Information);

                        // The three password boxes are cleared after a successful change.
                        passold.Password = "";
                        passnew0.Password = "";
                        passnew1.Password = "";

                    }
                    else
                    {
                        MessageBox.Show("You must enter the same password in both of the new password fields.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            else
            {
                MessageBox.Show("You have entered the old password incorrenctly. If you don't have a password set by default, see the help file for more information.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void security_mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is stored as the byte. Indexes 1 and 2 set bit 0 or bit 1, which
            // updateSecurity decodes.
            Values.sysval[6] = (byte)security_mode.SelectedIndex;
        }

        /**********************************************/
        /* Misc Values
                    Description: Functions that handle data from the misc tab
        */  
        private void spaceCheck(object sender, KeyEventArgs e)
        {
            // Swallows the Space key. WPF text boxes do not deliver a typed space through
            // text-input events, so passChange cannot reject it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void passChange(object sender, TextCompositionEventArgs e)
        {
            String text = e.Text;
            // Any non-digit character in the typed text rejects the whole input.
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (!Char.IsDigit(c))
                {
                    e.Handled = true;
                    break;
                }
            }
        }

        private void IDlostFocus(object sender, RoutedEventArgs e)
        {
            // Splits the typed ID into the two stored bytes. Empty gives 0/1, one or two digits
            // give 0/n, three digits give the first digit and the last two, and four digits give
            // two and two. For example, "307" gives 3 and 7. Longer text leaves the bytes
            // unchanged.
            if (id_num.Text.Length == 0)
            {
                Values.sysval[7] = 0;
                Values.sysval[8] = 1;
            }
            else if (id_num.Text.Length == 1 || id_num.Text.Length == 2)
            {
                Values.sysval[7] = 0;
                Values.sysval[8] = (byte)Convert.ToInt32(id_num.Text);
            }
            else if (id_num.Text.Length == 3)
            {
                Values.sysval[7] = (byte)Convert.ToInt32(id_num.Text.Substring(0, 1));
                Values.sysval[8] = (byte)Convert.ToInt32(id_num.Text.Substring(1, 2));
            }
            else if (id_num.Text.Length == 4)
            {
                Values.sysval[7] = (byte)Convert.ToInt32(id_num.Text.Substring(0, 2));
                Values.sysval[8] = (byte)Convert.ToInt32(id_num.Text.Substring(2, 2));
            }

            // An all-zero ID is replaced by 0/1.
            if (Values.sysval[7] == 0 && Values.sysval[8] == 0)
            {
                Values.sysval[7] = 0;
                Values.sysval[8] = 1;
            }

            // The text box is rewritten in the padded four-digit form used by updateMisc, e.g. 3
            // and 7 show "0307".
            String idnumFirst = Values.sysval[7] + "";
            String idnumSecond = Values.sysval[8] + "";

            if (idnumFirst.Length == 1)
                idnumFirst = "0" + idnumFirst;

            if (idnumSecond.Length == 1)
                idnumSecond = "0" + idnumSecond;

            id_num.Text = idnumFirst + idnumSecond;
        }

        private void alarm_holdoff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The number shown in the newly selected item is stored, not its index.
            ComboBoxItem temp = (ComboBoxItem)e.AddedItems[0];
            String value = temp.Content.ToString();

            Values.sysval[0] = (Byte)Convert.ToInt32(value);
        }

        private void busy_time_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem temp = (ComboBoxItem)e.AddedItems[0];
            String value = temp.Content.ToString();

            Values.sysval[1] = (Byte)Convert.ToInt32(value);
        }

        private void remote_access_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stored as the index. Indexes 1 and 2 set bit 0 or bit 1, read back by updateMisc.
            Values.sysval[4] = (byte)remote_access.SelectedIndex;
        }

        private void extra_broadcasts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem temp = (ComboBoxItem)e.AddedItems[0];
            String value = temp.Content.ToString();

            Values.sysval[5] = (Byte)Convert.ToInt32(value);
        }

        private void radio_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The radio type index is stored directly; updateMisc only uses values below 11 as an
            // index.
            Values.sysval[14] = (byte)radio_type.SelectedIndex;
        }

        private void daylight_savings_Checked(object sender, RoutedEventArgs e)
        {
            // The check state is stored as 1 or 0.
            if (daylight_savings.IsChecked == true)
                Values.sysval[45] = 1;
            else
                Values.sysval[45] = 0;
        }

        private void house_message_on_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 (off) stores 0. Otherwise twice the chosen interval is stored, so 24 becomes
            // 48, which updateMisc halves again.
            ComboBoxItem temp = (ComboBoxItem)house_interval.Items[house_interval.SelectedIndex];
            Values.sysval[15] = house_message_on_off.SelectedIndex == 1 ? (byte)0 : (byte)(Convert.ToInt32(temp.Content) * 2);
        }

        private void house_interval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The interval is only written while house messages are on, so changing it while off
            // keeps sysval[15] at 0.
            if (Values.sysval[15] > 0)
            {
                ComboBoxItem temp = (ComboBoxItem)house_interval.Items[house_interval.SelectedIndex];
                Values.sysval[15] = (byte)((Convert.ToInt32(temp.Content) * 2));
            }
        }

        private void house_start_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Converts the 12-hour choice to 0–23: 12 am becomes 0, 3 pm becomes 15, and 12 pm
            // stays 12.
            int hour = Convert.ToInt32(((ComboBoxItem)house_start_hour.SelectedItem).Content.ToString());
            int meridian = house_start_meridian.SelectedIndex;

            if (hour == 12 && meridian == 0)
                hour = 0;
            else if (hour != 12 && meridian == 1)
                hour += 12;

            Values.sysval[16] = (byte)hour;
        }

        private void house_end_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int hour = Convert.ToInt32(((ComboBoxItem)house_end_time.SelectedItem).Content.ToString());
            int meridian = house_end_meridian.SelectedIndex;

            if (hour == 12 && meridian == 0)
                hour = 0;
            else if (hour != 12 && meridian == 1)
                hour += 12;


            // An end equal to the start is stored as 255; updateMisc reads that value back as the
            // start selection.
            if (house_end_time.SelectedIndex == house_start_hour.SelectedIndex && house_end_meridian.SelectedIndex == house_start_meridian.SelectedIndex)
                Values.sysval[17] = 255;
            else
                Values.sysval[17] = (byte)hour;

        }

        private void alarmHistoryFlag_Checked(object sender, RoutedEventArgs e)
        {
            // The check state is stored as 1 or 0.
            if (alarmHistoryFlag.IsChecked == false)
                Values.sysval[26] = 0;
            else
                Values.sysval[26] = 1;
        }

        /**********************************************/
        /* Save & Load
                    Description: Load settings from file, Save settings to file or file
                    Continue handles the other operations
        */
        private void FileContinue_Click(object sender, RoutedEventArgs e)
        {
            // Exactly one file operation runs, taken from the first checked option in this order.
            if (importSettings.IsChecked == true)
            {
                file.importSettings();

                // Imported data that does not fit this window makes update throw. Any exception is
                // reported as a settings file for a different device.
                try
                {
                    update();
                }
                catch
                {
                    MessageBox.Show("The settings file you have selected is not for a Dispatcher (Radio Version).", "Invalid File", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (FileSaveComp.IsChecked == true)
            {
                file.saveSettings();
            }
            else if (loadSettings.IsChecked == true)
            {
                file.loadSettings();
                update();
            }
            else if (saveAlarms.IsChecked == true)
            {
                file.saveAlarms();
            }
            else if (saveVoltage.IsChecked == true)
            {
                GeneralFile.saveVoltage();
            }
            else if (saveErrors.IsChecked == true)
            {
                GeneralFile.saveErrors();
            }
            else if (printAlarms.IsChecked == true)
            {
                // Printing runs while Application.Current.MainWindow points at this window. The
                // previous main window is put back afterwards.
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;

                GeneralFile.printAlarms();
                Application.Current.MainWindow = prevWin;     
            }
            else if (printVoltage.IsChecked == true)
            {
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;

                GeneralFile.printVoltage();
                Application.Current.MainWindow = prevWin;
            }
            else if (printErrors.IsChecked == true)
            {
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;

                GeneralFile.printErrors();
                Application.Current.MainWindow = prevWin;
            }
            else if (printSettings.IsChecked == true)
            {
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;

                file.printDispRConfig();
                Application.Current.MainWindow = prevWin;
            }
        }

        /**********************************************/
        /* Connect
                    Description: Functions that handle connection and device reading/sending data
        */
        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            // The same button connects or disconnects depending on Global.connected. The port name
            // is the selected combo item.
            if (!Global.connected)
            {
                bool temp = disp.connect((String)portsOpen.Items.GetItemAt(portsOpen.SelectedIndex));

                // A failed connect is reported as a busy port, and the device display is reset to
                // state 0.
                if (!temp)
                {
                    MessageBox.Show("The port you attempted to connect to is already in use.", "Connection Failed");
                    disp.setDisplay(0);
                }
            }
            else if (Global.connected)
            {
                bool temp = disp.disconnect();

                if (!temp)
                {
                    MessageBox.Show("Failed to close your currently open port.", "Connection Failed");
                }
            }
        }

        private void loadSettingsConnect_Click(object sender, RoutedEventArgs e)
        {
            // Moves the device display to state 2 and sets receiving. That flag keeps tabChange
            // pinned to the connect tab and blocks closing.
            disp.setDisplay(2);
            Global.receiving = true;
        }

        private void sendSettingsConnect_Click(object sender, RoutedEventArgs e)
        {
            // Sending settings starts with disp.checkTime.
            disp.checkTime();
        }

        private void DeviceRestore_Click(object sender, RoutedEventArgs e)
        {
            // A factory restore needs confirmation. It then sets display state 5 and the restoring
            // flag.
            MessageBoxResult result = MessageBox.Show("This will restore your device to factory settings, would you like to continue?", "Caution: Device restore", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                disp.setDisplay(5);
                Global.restoring = true;
            }
        }

        private void changeTime_Click(object sender, RoutedEventArgs e)
        {
            // The chosen date and time are saved, the time panel is hidden, and the waiting state
            // is swapped for sending, with display state 4.
            disp.saveDateTime();
            timeChangeArea.Visibility = Visibility.Collapsed;
            Global.waiting = false;
            disp.setDisplay(4);
            Global.sending = true;
        }

        private void unlockPass_Click(object sender, RoutedEventArgs e)
        {
            // The typed password is compared with Values.password as text. On a match, the window
            // is refreshed from the values read from the device and Global.connected is set.
            if (passConnect.Password == Values.password.ToString())
            {
                disp.setDisplay(3);
                update();
                passwordArea.Visibility = Visibility.Collapsed;
                Global.waiting = false;
                Global.connected = true;
                MessageBox.Show("The password you entered was correct, all setting have been read from your device.", "Connection Successful", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("You have entered the password incorrectly.", "Incorrect Password", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        
        private void cancelPass_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling the password prompt ends the wait and drops the connection.
            Global.waiting = false;
            disp.disconnect();
            passwordArea.Visibility = Visibility.Collapsed;
        }
        
        private void hour_changed(object sender, TextChangedEventArgs e)
        {
            TextBox tempBox = sender as TextBox;
            int current;

            // An empty box counts as 0. Values above 23 are replaced by 23, and that assignment
            // raises this handler once more, which then leaves 23 alone.
            if (tempBox.Text == "")
            {
                current = 0;
            }
            else
            {
                current = Convert.ToInt32(tempBox.Text);
            }

            if (current > 23)
            {
                tempBox.Text = "23";
            }
        }

        private void min_changed(object sender, TextChangedEventArgs e)
        {
            TextBox tempBox = sender as TextBox;
            int current;

            // Same clamp as hour_changed, with 59 as the upper limit.
            if (tempBox.Text == "")
            {
                current = 0;
            }
            else
            {
                current = Convert.ToInt32(tempBox.Text);
            }

            if (current > 59)
            {
                tempBox.Text = "59";
            }
        } 

        private void copySchedule_Click(object sender, RoutedEventArgs e)
        {
            // The target is the number shown in zone_copy minus 1, e.g. 11 gives 10. The source is
            // the zone_draw index.
            int zoneToCopyInto = Convert.ToInt32(zone_copy.SelectedItem) - 1;
            Schedule.copySchedule(zone_draw.SelectedIndex, zoneToCopyInto);
        }

        private void zone_draw_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws the grids for the new zone and rebuilds the copy list without it.
            int selected = zone_draw.SelectedIndex;

            Schedule.drawZone(selected, scheduleHolder);
            updateZonesToCopy();
        }

        private void drawupdate_Click(object sender, RoutedEventArgs e)
        {
            // Builds the start (0) and end (1) times from the meridian, hour and minute combos.
            int[] time0 = Schedule.assembleTime(0, drawmeri0, drawhour0, drawmin0);
            int[] time1 = Schedule.assembleTime(1, drawmeri1, drawhour1, drawmin1);

            Byte andByte = 0;

            // draw_dow picks the days: 0 all 8 grids, 1 days 0–4, 2 days 5–6, and 3 or more the
            // single day SelectedIndex - 3.
            if(draw_dow.SelectedIndex == 0) //All
            {
                int zone = zone_draw.SelectedIndex;
                int onOff = drawonoff.SelectedIndex;

                // Zone indexes 8–12 live in Values.gain as bits 0–4, and zones 0–7 in
                // Values.schedule. For example, zone index 9 uses gain bit 1.
                if (zone > 7)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        // For each of the 48 slots of a day, the zone's bit is set for choice 0
                        // and cleared otherwise. That byte goes to Schedule.updateGain along with
                        // the time range, the day, the slot and the choice.
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitA = General.readByte(Values.gain[i, j]);

                            bitA[zone - 8] = onOff == 0;

                            Byte[] newUpdate = new Byte[1];
                            bitA.CopyTo(newUpdate, 0);
                            andByte = newUpdate[0];

                            Schedule.updateGain(time0, time1, i, j, zone - 8, onOff, andByte);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            // Same per-slot step for zones 0–7, using Values.schedule and
                            // Schedule.updateOnOff.
                            BitArray bitA = General.readByte(Values.schedule[i, j]);

                            bitA[zone] = onOff == 0;

                            Byte[] newUpdate = new Byte[1];
                            bitA.CopyTo(newUpdate, 0);
                            andByte = newUpdate[0];

                            Schedule.updateOnOff(time0, time1, i, j, zone, onOff, andByte);
                        }
                    }
                }
            }
            else if (draw_dow.SelectedIndex == 1) //Weekdays
            {
                int zone = zone_draw.SelectedIndex;
                int onOff = drawonoff.SelectedIndex;

                if (zone > 7)
                {
                    // Weekdays are days 0–4.
                    for (int i = 0; i < 5; i++) //<-- Days
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitA = General.readByte(Values.gain[i, j]);

                            bitA[zone - 8] = onOff == 0;

                            Byte[] newUpdate = new Byte[1];
                            bitA.CopyTo(newUpdate, 0);
                            andByte = newUpdate[0];

                            Schedule.updateGain(time0, time1, i, j, zone - 8, onOff, andByte);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 5; i++) //<-- Days
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitA = General.readByte(Values.schedule[i, j]);

                            bitA[zone] = onOff == 0;

                            Byte[] newUpdate = new Byte[1];
                            bitA.CopyTo(newUpdate, 0);
                            andByte = newUpdate[0];

                            Schedule.updateOnOff(time0, time1, i, j, zone, onOff, andByte);
                        }
                    }
                }
            }
            else if (draw_dow.SelectedIndex == 2) //Weekends
            {
                int zone = zone_draw.SelectedIndex;
                int onOff = drawonoff.SelectedIndex;

                if (zone > 7)
                {
                    // Weekend days are 5 and 6.
                    for (int i = 5; i < 7; i++) //<--DAYS
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitA = General.readByte(Values.gain[i, j]);

                            bitA[zone - 8] = onOff == 0;

                            Byte[] newUpdate = new Byte[1];
                            bitA.CopyTo(newUpdate, 0);
                            andByte = newUpdate[0];

                            Schedule.updateGain(time0, time1, i, j, zone - 8, onOff, andByte);
                        }
                    }
                }
                else
                {
                    for (int i = 5; i < 7; i++) //<--DAYS
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitA = General.readByte(Values.schedule[i, j]);

                            bitA[zone] = onOff == 0;

                            Byte[] newUpdate = new Byte[1];
                            bitA.CopyTo(newUpdate, 0);
                            andByte = newUpdate[0];

                            Schedule.updateOnOff(time0, time1, i, j, zone, onOff, andByte);
                        }
                    }
                }
            }
            else //Individual Day
            {
                int zone = zone_draw.SelectedIndex;
                int onOff = drawonoff.SelectedIndex;

                if (zone > 7)
                {
                    // A single day is index draw_dow.SelectedIndex - 3; for example, selection 3
                    // edits day 0.
                    for (int j = 0; j < 48; j++)
                    {
                        BitArray bitA = General.readByte(Values.gain[draw_dow.SelectedIndex - 3, j]);

                        bitA[zone - 8] = onOff == 0;

                        Byte[] newUpdate = new Byte[1];
                        bitA.CopyTo(newUpdate, 0);
                        andByte = newUpdate[0];

                        Schedule.updateGain(time0, time1, draw_dow.SelectedIndex - 3, j, zone - 8, onOff, andByte);
                    }
                }
                else
                {
                    for (int j = 0; j < 48; j++)
                    {
                        BitArray bitA = General.readByte(Values.schedule[draw_dow.SelectedIndex - 3, j]);

                        bitA[zone] = onOff == 0;

                        Byte[] newUpdate = new Byte[1];
                        bitA.CopyTo(newUpdate, 0);
                        andByte = newUpdate[0];

                        Schedule.updateOnOff(time0, time1, (draw_dow.SelectedIndex - 3), j, zone, onOff, andByte);
                    }
                }
            }


            // Redraws the grids so the edited slots appear.
            Schedule.drawZone(zone_draw.SelectedIndex, scheduleHolder);
        }
    }
}
