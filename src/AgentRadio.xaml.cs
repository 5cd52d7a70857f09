/*
 * Drives the radio configuration window. It builds the repeated controls in code, copies the
 * shared Values arrays (sysval, messages, holidays, alarms, errors, voltage, schedule, recordings)
 * into those controls, and its event handlers write user changes back into the same arrays.
 * update() refreshes every tab; it runs after construction, after a settings import or load, and
 * after a correct connection password. Device work goes through one AgentRadioDevice instance. The
 * static Global flags (connected, messaging, receiving, sending, connecting, restoring, waiting)
 * decide which tab may be shown, whether the window may close and which message buttons are
 * enabled. The message tab also turns message numbers into the byte commands used for playback,
 * recording and deletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Ports;
using System.Windows.Input;

// This file handles all the main window events and user interaction with the GUI

namespace ZalvaVio_2
{
    public partial class AgentRadio : Window
    {
        /// <summary>
        /// Created in the constructor with a reference to this window. Every device command,
        /// display state change, connect and disconnect in this file goes through it.
        /// </summary>
        private AgentRadioDevice agent; //Class that contains all the radio device methods
        /// <summary>
        /// Set by any mouse click on the window and cleared only through resetRecentClick, so it
        /// records whether there was activity since the last reset.
        /// </summary>
        private Boolean recentClick = false; //Used to keep track of if a click has happened in order to reset the serial timeout timer
        /// <summary>
        /// Created with the window, so saving, loading and printing settings, including the save
        /// prompt in closeWindow, all share one instance.
        /// </summary>
        private AgentFile file = new AgentFile(); //Used for publicly handling of files

        /// <summary>
        /// Order matters. Values.setupAgentValues fills the shared arrays before any update reads
        /// them. The setup methods build the dynamic controls that the update methods later find by
        /// child position. update runs last, so every control exists when values are copied in.
        /// </summary>
        public AgentRadio() { //Initialize everything
            InitializeComponent();
            Values.setupAgentValues();
            setup();
            setupSensorTab();
            setupMessages();
            setupMisc();
            setupFileOp();
            setupConnect();
            setupSchedule();
            agent = new AgentRadioDevice(this);
            update();
        }

        //turn the connect tab red initially, because we're not connected
        public void setup()
        {
            connectTab.Foreground = Brushes.Firebrick; 

        }

        //look up all the open ports, and load them into the combobox
        public void setupConnect()
        {
            // Clearing first lets tabChange call this again each time the connect tab is opened
            // while disconnected, without listing ports twice.
            portsOpen.Items.Clear();

            foreach (string port in General.availablePorts())
            {
                portsOpen.Items.Add(port);
            }

            if (portsOpen.Items.Count > 0)
            {
                // The last port in the list is preselected, so with two ports listed the second
                // one is chosen.
                portsOpen.SelectedIndex = portsOpen.Items.Count - 1;
                portsOpen.IsEnabled = true;
                connectButton.IsEnabled = true;
                NoComText.Visibility = Visibility.Hidden;
            }
            else
            {
                // With no ports, both the list and the connect button are disabled and NoComText
                // is shown, so connectButton_Click cannot be clicked with an empty list from this
                // state.
                portsOpen.IsEnabled = false;
                connectButton.IsEnabled = false;
                NoComText.Visibility = Visibility.Visible;
            }

        }

        //create the on/off boxes for the sensor tab dynamically
        public void setupSensorTab()
        {
            //create for the on/off boxes
            for (int i = 0; i < 7; i++)
            {
                //make the text box
                TextBlock manualTextBox = new TextBlock();

                //make the on/off radio button box
                StackPanel manualStackOnOff = new StackPanel();
                // Both radio buttons share the StackPanel as parent and have no GroupName, so WPF
                // makes them mutually exclusive. Each raises Checked only when it becomes checked,
                // and that is when mainZoneChange writes the zone bit.
                RadioButton manualOnBox = new RadioButton();
                RadioButton manualOffBox = new RadioButton();
                manualOnBox.Content = "On";
                manualOffBox.Content = "Off";
                manualOffBox.Margin = new Thickness(5, 0, 0, 0);
                manualOnBox.Checked += new RoutedEventHandler(mainZoneChange);
                manualOffBox.Checked += new RoutedEventHandler(mainZoneChange);
                manualStackOnOff.Children.Add(manualOnBox);
                manualStackOnOff.Children.Add(manualOffBox);
                // mainZoneChange does not read this Name; it finds the zone through the Grid.Row
                // set below, so that row must equal the zone index 0 to 6.
                manualStackOnOff.Name = "turnzone" + i;
                manualStackOnOff.Orientation = Orientation.Horizontal;
                manualStackOnOff.Margin = new Thickness(0, 4, 0, 0);
                manualStackOnOff.SetCurrentValue(Grid.ColumnProperty, 2);
                manualStackOnOff.SetCurrentValue(Grid.RowProperty, i);
                manualTextBox.Margin = new Thickness(0, 3, 5, 5);
                // Rows 5 and 6 are labelled Zone 6 and Zone 7 (optional); rows 0 to 4 are labelled
                // Zone 1 to Zone 5.
                if (i > 4)
                    manualTextBox.Text = "Zone " + (i+1) + " (optional)";
                else
                    manualTextBox.Text = "Zone " + (i+1);
                manualTextBox.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                manualTextBox.SetCurrentValue(Grid.RowProperty, i);

                // Adding the text, then the panel, for each row puts row i's panel at child 2i+1
                // of manualZonesOnOff. updateSensorTab uses exactly that index, so nothing may be
                // inserted between them.
                manualZonesOnOff.Children.Add(manualTextBox);
                manualZonesOnOff.Children.Add(manualStackOnOff);

            }

            // Same layout as the loop above, for the external alarm grid. These buttons call
            // relayOnOffChange, which writes sysval[23] instead of sysval[22].
            for (int i = 0; i < 7; i++)
            {
                //make the text box
                TextBlock externalTextBox = new TextBlock();

                //make the on/off radio button box
                StackPanel externalStackOnOff = new StackPanel();
                RadioButton externalOnBox = new RadioButton();
                RadioButton externalOffBox = new RadioButton();
                externalOnBox.Content = "On";
                externalOffBox.Content = "Off";
                externalOffBox.Margin = new Thickness(5, 0, 0, 0);
                externalOnBox.Checked += new RoutedEventHandler(relayOnOffChange);
                externalOffBox.Checked += new RoutedEventHandler(relayOnOffChange);
                externalStackOnOff.Children.Add(externalOnBox);
                externalStackOnOff.Children.Add(externalOffBox);
                externalStackOnOff.Name = "relayzone" + i;
                externalStackOnOff.Orientation = Orientation.Horizontal;
                externalStackOnOff.Margin = new Thickness(0, 4, 0, 0);
                externalStackOnOff.SetCurrentValue(Grid.ColumnProperty, 2);
                externalStackOnOff.SetCurrentValue(Grid.RowProperty, i);
                externalTextBox.Margin = new Thickness(0, 3, 5, 5);
                if (i > 4)
                    externalTextBox.Text = "Zone " + (i + 1) + " (optional)";
                else
                    externalTextBox.Text = "Zone " + (i + 1);
                externalTextBox.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                externalTextBox.SetCurrentValue(Grid.RowProperty, i);

                // Same text-then-panel order as the manual grid, so updateSensorTab finds row i's
                // panel at child 2i+1 here too.
                externalAlarmOnOff.Children.Add(externalTextBox);
                externalAlarmOnOff.Children.Add(externalStackOnOff);

            }

            //create for the holiday box
            for (int i = 0; i < 14; i++)
            {
                // Each of the 14 holiday rows is a StackPanel holding, in order, the number label
                // (child 0), the month combo (child 1), the slash (child 2) and the day combo
                // (child 3). The selection handlers and updateSensorTab find the combos by these
                // positions.
                TextBlock holidayNum = new TextBlock();
                TextBlock holidaySlash = new TextBlock();
                StackPanel holdiayStack = new StackPanel();
                ComboBox boxmonth = new ComboBox();
                ComboBox boxday = new ComboBox();

                holdiayStack.HorizontalAlignment = HorizontalAlignment.Center;
                holdiayStack.Orientation = Orientation.Horizontal;
                holdiayStack.SetCurrentValue(Grid.RowProperty, i);
                // Labels 1 to 9 get an extra left margin of 6 so they line up with the two-digit
                // labels 10 to 14.
                if (i > 8)
                    holidayNum.Margin = new Thickness(0, 5, 15, 5);
                else
                    holidayNum.Margin = new Thickness(6, 5, 15, 5);
                holidayNum.Text = ((i + 1) + ". ");
                holidaySlash.Margin = new Thickness(5, 5, 5, 5);
                holidaySlash.Text = "/"; 
                boxday.Name = "";
                boxday.Width = 40;
                boxday.SelectionChanged += new SelectionChangedEventHandler(boxday_SelectionChanged);
                // The day combo holds only 0 here. boxmonth_SelectionChanged passes it to
                // Holiday.monthChange whenever this row's month changes.
                boxday.Items.Add(0); 


                boxmonth.Name = "";
                boxmonth.Width = 40;
                boxmonth.SelectionChanged += new SelectionChangedEventHandler(boxmonth_SelectionChanged);
                // Months are ComboBoxItems with content 0 to 12, so the selected index equals the
                // month number, with 0 at index 0.
                for (int j = 0; j < 13; j++)
                {
                    ComboBoxItem month = new ComboBoxItem();
                    month.Content = j;
                    boxmonth.Items.Add(month);
                }
                
                holdiayStack.Children.Add(holidayNum);
                holdiayStack.Children.Add(boxmonth);
                holdiayStack.Children.Add(holidaySlash);
                holdiayStack.Children.Add(boxday);
                // updateSensorTab reaches this row as holidayPanel.Children[i + 1], and
                // boxday_SelectionChanged subtracts one from the row's index. So holidayPanel is
                // expected to hold one child before these 14 rows.
                holidayPanel.Children.Add(holdiayStack);
            }
        }

        //build the user message list into the combo box
        public void setupMessages()
        {
            // Items are User Message 0 to User Message 27, so the selected index is the message
            // number used for recordings, ties and commands.
            for (int i = 0; i < 28; i++)
            {
                String messageNumber = "User Message " + i;
                CustomMessage.Items.Add(messageNumber);
            }
            ManualRecordZone.SelectedIndex = 0;
            autoRecordZone.SelectedIndex = 0; 
            CustomMessage.SelectedIndex = 0;
        }

        //for miscellaneous operations 
        public void setupMisc()
        {
            house_interval.SelectedIndex = 0;
        }

        //build off the file operations
        public void setupFileOp()
        {
            // loadSettings is the option FileContinue_Click acts on if the user picks nothing
            // else.
            loadSettings.IsChecked = true; 
        }

        /// <summary>
        /// Builds eight day grids, one for each General.dayOfWeek(i) with i from 0 to 7, stacks
        /// them in scheduleHolder and then draws the key. Schedule.drawZone later receives
        /// scheduleHolder to paint a zone onto these grids.
        /// </summary>
        public void setupSchedule()
        {
            
            for (int i = 0; i < 8; i++)
            {
                Grid dayOfWeek = new Grid();
                dayOfWeek.Name = "dow" + i;
                dayOfWeek.Margin = new Thickness(0, 10, 0, 0);
                // 51 columns: column 0 is fixed at 30 for the day name, and the other 50 share the
                // remaining width equally under default star sizing. Each hour label spans two of
                // them.
                for (int j = 0; j < 51; j++)
                {
                    ColumnDefinition scale = new ColumnDefinition();
                    if (j == 0)
                    {
                        GridLengthConverter converter = new GridLengthConverter();
                        // Converting the string "30" gives a GridLength of 30 device-independent
                        // pixels.
                        GridLength length = (GridLength)converter.ConvertFromString("30");
                        scale.Width = length;
                    }
                    dayOfWeek.ColumnDefinitions.Add(scale);
                }
                for (int v = 0; v < 3; v++)
                {
                    RowDefinition rowscale = new RowDefinition();
                    dayOfWeek.RowDefinitions.Add(rowscale);
                }
                TextBlock day = new TextBlock();
                day.Text = General.dayOfWeek(i);
                day.SetCurrentValue(Grid.RowProperty, 1);
                TextBlock am = new TextBlock();
                am.Text = "am";
                am.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                // Column 13 is where the label 6 falls (columns 1, 3, ... read 12, 1, 2, ...), and
                // the pm label at column 37 sits over the second 6.
                am.SetCurrentValue(Grid.ColumnProperty, 13);
                am.Margin = new Thickness(-6, 0, 0, 3);
                TextBlock pm = new TextBlock();
                pm.Text = "pm";
                pm.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                pm.SetCurrentValue(Grid.ColumnProperty, 37);
                pm.Margin = new Thickness(-6, 0, 0, 3);
                dayOfWeek.Children.Add(am);
                dayOfWeek.Children.Add(pm);
                dayOfWeek.Children.Add(day);
                // j2 is the hour label text. It starts at 12, counts 1 to 11, then wraps to 12
                // again. Columns 1, 3, ..., 49 therefore read 12, 1 ... 11, 12, 1 ... 11, 12,
                // which is 25 labels.
                int j2 = 12;
                for (int j = 1; j < 50; j += 2) //starts at 1 because that's where the 12pm/am is
                {
                    TextBlock hour = new TextBlock();
                    hour.Text = "" + j2;
                    hour.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                    // Row 3 is past the three rows defined above. Grid places a child with an
                    // out-of-range row in the last row, row 2.
                    hour.SetCurrentValue(Grid.RowProperty, 3);
                    hour.SetCurrentValue(Grid.ColumnProperty, j);
                    int shift = 0;
                    // Columns 3 to 19 and 27 to 43 hold the single-digit labels 1 to 9 and move
                    // left by 3. The two-digit labels 10, 11 and 12 move left by 6. For example,
                    // column 21 shows 10 and gets -6.
                    if ((j >= 3 && j <= 19) || (j >= 27 && j <= 43))
                        shift = -3;
                    else
                        shift = -6;
                    hour.Margin = new Thickness(shift, 0, 0, 0);
                    if (j2 == 12)
                        j2 = 1;
                    else
                        j2++;
                    dayOfWeek.Children.Add(hour);
                }
                scheduleHolder.Children.Add(dayOfWeek);
            }
            Schedule.drawKey(keygrid);
        }

        //zone 13 defines the system no battery ties
        public void clearSystemNoBatteryTies()
        {
            int i = 0;
            // Writes 255 into all 15 tie slots of row 13. That is the end marker where
            // getZonesTiedCount and drawZone stop, so row 13 reads as having no ties.
            while (i < 15)
            {
                Values.messages[13, i] = 255; //255 represents no value, settings to blank
                i++;
            }
        }

        //update all of the sub items to match the current agent values, populated by whatever we read off the device
        public void update()
        {
            // updateMessages and updateSchedule also reset the combo selections on their tabs to
            // the first item. A full refresh therefore goes back to the first zone on both tabs.
            updateSensorTab();
            updateMessages();
            updateSecurity();
            updateMisc();
            updateAlarmHistory();
            updateTroubleshoot();
            updateSchedule();
        }

        /// <summary>
        /// Mirrors sysval[22] and sysval[23] into the two zone grids, sysval[2] into activeSensor
        /// and the holidays array into the holiday rows. Checking a radio button raises its Checked
        /// handler, which writes the same bit straight back, so this refresh leaves both bytes as
        /// they were.
        /// </summary>
        public void updateSensorTab()
        {
            //update whether the zones are active - manual
            BitArray sensor_zones_manual = General.readByte(Values.sysval[22]);
            // Bit i of the byte decides zone i: set checks On, clear checks Off. The row's panel
            // is child 2i+1, as laid out by setupSensorTab.
            for (int i = 0; i < 7; i++)
            {
                //get to that statck panel
                StackPanel stack = (StackPanel)manualZonesOnOff.Children[(i*2)+1];

                //get the two checkbox players
                RadioButton onBox = (RadioButton)stack.Children[0];
                RadioButton offBox = (RadioButton)stack.Children[1];
                
                if (sensor_zones_manual[i])
                    onBox.IsChecked = true;
                else
                    offBox.IsChecked = true;
            }

            //update whether the zones are active - external alarms
            BitArray sensor_zones_external = General.readByte(Values.sysval[23]);
            for (int i = 0; i < 7; i++)
            {
                //get to that statck panel
                StackPanel stack = (StackPanel)externalAlarmOnOff.Children[(i * 2) + 1];

                //get the two checkbox players
                RadioButton onBox = (RadioButton)stack.Children[0];
                RadioButton offBox = (RadioButton)stack.Children[1];

                if (sensor_zones_external[i])
                    onBox.IsChecked = true;
                else
                    offBox.IsChecked = true;
            }

            //update the active sensor
            activeSensor.SelectedIndex = Values.sysval[2];
            
            //update the holidays
            for (int i = 0; i < 14; i++)
            {
                // holidays holds two bytes per holiday, month then day. Holiday 3 (i = 2) uses
                // holidays[4] and holidays[5].
                int month = Values.holidays[i*2]; 
                int day = Values.holidays[(i*2)+1];

                StackPanel whole = (StackPanel)holidayPanel.Children[i+1];

                // The local names are the reverse of setupSensorTab: Children[3] is the combo
                // built as boxday, and Children[1] is the one built as boxmonth. The month value
                // selects an index in Children[1], whose items 0 to 12 make index equal month. day
                // - 1 selects an index in Children[3]. With month 0, only Children[1] is set, to
                // 0.
                ComboBox monthBox = (ComboBox)whole.Children[3];
                ComboBox dayBox = (ComboBox)whole.Children[1]; 

                if (month == 0)
                {
                    dayBox.SelectedIndex = 0; 
                }
                else
                {
                    dayBox.SelectedIndex = month; 
                    monthBox.SelectedIndex = day - 1;
                }
            }
        }

        public void updateMessages()
        {
            //update the message manage and power on off for messages
            mode.SelectedIndex =  Values.sysval[3];
            // A stored 1 maps to index 0 and anything else to index 1.
            // power_on_off_messages_SelectionChanged writes the inverse: index 0 stores 1 and
            // index 1 stores 0.
            power_on_off_messages.SelectedIndex = (Values.sysval[36] == 1) ? 0 : 1;

            // Both text boxes show the same byte, sysval[27], in decimal.
            space.Text = "" + Values.sysval[27];
            space2.Text = "" + Values.sysval[27]; 

            ManualRecordZone.SelectedIndex = 0; //sometimes triggered but with the combo box
            autoRecordZone.SelectedIndex = 0; 
            CustomMessage.SelectedIndex = 0; //reset the sequence numbers
            PreSelection.SelectedIndex = 0;
            // After the reset ManualRecordZone is at 0, so this draws zone 0's tied sequence;
            // shiftZone leaves 0 unchanged.
            drawZone(ManualRecordZone.SelectedIndex);

            if (Global.connected)
            {
                SeqPlayButton.IsEnabled = true; 
            }
            else
            {
                SeqPlayButton.IsEnabled = false;
            }
            
            // Each of the three button helpers reads Global.connected and the current combo
            // selections, so they run after the selections are reset above.
            autoButtons(); 
            preButtons();
            customButtons();

            
        }

        public void updateSecurity()
        {
            // Bits 0 and 1 of sysval[6] give three modes: neither set is index 0, bit 0 only is 1,
            // bit 1 only is 2. With both set, the selection is left as it was.
            // security_mode_SelectionChanged stores the index directly, so 1 writes bit 0 and 2
            // writes bit 1, matching this decoding.
            BitArray security = General.readByte(Values.sysval[6]);
            if (!security[0] && !security[1])
                security_mode.SelectedIndex = 0;
            else if (security[0] && !security[1])
                security_mode.SelectedIndex = 1;
            else if (!security[0] && security[1])
                security_mode.SelectedIndex = 2;
        }

        public void updateMisc()
        {
            //all misc settings
            int holdoff = Values.sysval[0]; 
            int[] holdoffs = { 5, 10, 15, 30, 45, 60, 90, 120 };
            // The stored byte is passed with the list of allowed holdoff values.
            // alarm_holdoff_SelectionChanged stores the chosen number itself, not an index, so
            // sysval[0] holds, for example, 30.
            General.variableComboCheck(holdoff, holdoffs, alarm_holdoff);

            int busy = Values.sysval[1];
            int[] busies = { 0, 5, 10, 15, 30, 45, 60, 90 };
            // Same scheme for the busy time: sysval[1] holds the number shown, one of 0 to 90 in
            // this list.
            General.variableComboCheck(busy, busies, busy_time);

            // Same two-bit decoding as updateSecurity. remote_access_SelectionChanged stores the
            // index back, so 1 sets bit 0 and 2 sets bit 1.
            BitArray access = General.readByte(Values.sysval[4]);
            if (!access[0] && !access[1])
                remote_access.SelectedIndex = 0;
            else if (access[0] && !access[1])
                remote_access.SelectedIndex = 1;
            else if (!access[0] && access[1])
                remote_access.SelectedIndex = 2;

            int extra = Values.sysval[5];
            int[] extras = {0, 1, 2, 3};
            General.variableComboCheck(extra, extras, extra_broadcasts);

            // The ID is two bytes, each shown as two decimal digits: sysval[7] = 1 and sysval[8] =
            // 5 display as 0105. IDlostFocus splits the text back into the same two bytes.
            String idnumFirst = Values.sysval[7] + "";
            String idnumSecond = Values.sysval[8] + "";
            if (idnumFirst.Length == 1)
                idnumFirst = "0" + idnumFirst; 
            if (idnumSecond.Length == 1)
                idnumSecond = "0" + idnumSecond;
            id_num.Text = idnumFirst + idnumSecond;

            // The second byte is padded to two digits after the dot, so 12 and 5 show as 12.05.
            String volts = Values.sysval[20] + ""; //have to concatenate, or the space is interpreting it as addition instead
            String volts2 = Values.sysval[21] + "";
            if (volts2.Length == 1)
                volts2 = "0" + volts2;
            voltage.Text = volts + "." + volts2;

            // Same layout for the firmware version: 2 and 3 show as 2.03.
            String firmVersion = Values.sysval[18] + ""; //concatentate, for the same reasons
            String firmVersion2 = Values.sysval[19] + "";
            if (firmVersion2.Length == 1)
                firmVersion2 = "0" + firmVersion2;
            software_version.Text =firmVersion + "." + firmVersion2;

            int type = Values.sysval[14];
            // Types 0 to 10 are selected directly; 11 or more falls back to index 0.
            if (type < 11)
                radio_type.SelectedIndex = type;
            else
                radio_type.SelectedIndex = 0;

            int dls = Values.sysval[45];
            daylight_savings.IsChecked = dls == 1;
            
            // sysval[15] holds the house alarm interval doubled, with 0 meaning off. Here on_off
            // index 0 means on and index 1 means off.
            int housealarm = Values.sysval[15]; 
            int on_off;
            if (housealarm != 0)
                on_off = 0;
            else
                on_off = 1; 
            house_message_on_off.SelectedIndex = on_off;
            int[] intervals = { 8, 12, 24, 48, 96 };
            // Halving undoes the doubling done in the house message handlers, so a stored 48 looks
            // up the interval 24. When the message is off, 0 is looked up.
            General.variableComboCheckStrict((housealarm / 2), intervals, house_interval);
            
            int starthour = Values.sysval[16];
            int endhour = Values.sysval[17];
            

            // Hours outside 0 to 23 are treated as 0. An end hour of 255 is kept, because it marks
            // an end equal to the start.
            starthour = (starthour < 24) ? starthour : 0;
            if (endhour != 255) endhour = (endhour < 24) ? endhour : 0;

            // The 24-hour values become a 12-hour index plus a meridian. 15 gives index 3 with
            // meridian 1, 9 gives index 9 with meridian 0, and 0 gives index 0 with meridian 0.
            int starthour_and_meri;
            if (starthour > 11)
            {
                starthour -= 12;
                starthour_and_meri = 1; 
            }
            else
            {
                starthour_and_meri = 0; 
            }
            int endhour_and_meri;
            // An end of 255 copies the converted start hour and meridian.
            // house_end_SelectionChanged tests the same equality before writing 255.
            if (endhour == 255) { endhour = starthour; endhour_and_meri = starthour_and_meri; }
            else if (endhour > 11)
            {
                endhour -= 12;
                endhour_and_meri = 1;
            }
            else
            {
                endhour_and_meri = 0;
            }

            house_start_hour.SelectedIndex = starthour;
            house_start_meridian.SelectedIndex = starthour_and_meri;
            house_end_time.SelectedIndex = endhour;
            house_end_meridian.SelectedIndex = endhour_and_meri;
        }

        /// <summary>
        /// Rebuilds the 100-line alarm list from Values.alarms, nine bytes per entry: month, day,
        /// hour, minute, zone bits, whole volts, flag, event kind and event detail.
        /// </summary>
        public void updateAlarmHistory()
        {
            // Clearing first keeps repeated updates from appending a second set of 100 lines.
            Events.Children.Clear();
            for (int i = 0; i < 100; i++)
            {
                byte month = Values.alarms[i, 0];
                byte day = Values.alarms[i, 1];
                byte hour = Values.alarms[i, 2];
                byte min = Values.alarms[i, 3];
                byte zone = Values.alarms[i, 4];
                byte whole = Values.alarms[i, 5];
                byte flag = Values.alarms[i, 6];
                byte start_event = Values.alarms[i, 7];
                byte how_event = Values.alarms[i, 8];
                // Minutes are padded to two digits, so 5 shows as 05; hours and dates are not
                // padded.
                String minute = (min.ToString().Length == 1) ? "0" + min.ToString() : min.ToString();
                String itemValue = "";
                // Month 0 marks an empty slot. Kinds 1 to 4 are device power and battery events,
                // and any other kind is a zone alarm.
                if (month == 0) { itemValue = (i+1) + ". No Alarm"; }
                else if ((start_event == 1) || (start_event == 2) || (start_event == 3) || (start_event == 4))
                {
                    String input = "";
                    int shift_10x = 0;
                    // For battery events the voltage is shown as whole, a dot and how_event. For
                    // example, 11 and 4 show as "11.4 Volts".
                    if (start_event == 2 || start_event == 4)
                        shift_10x = how_event;
                    else if (start_event == 1)
                    {
                        // Kinds 1 and 3 use how_event as a code for the cause text. Codes not
                        // listed leave the text empty, so the line ends with " - )".
                        if (how_event == 1)
                            input = "Key switch";
                        else if (how_event == 2)
                            input = "Key switch - battery ok";
                    }
                    else if (start_event == 3)
                    {
                        if (how_event == 1)
                            input = "Key switch";
                        else if (how_event == 2)
                            input = "Bad battery recovery";
                        else if (how_event == 3)
                            input = "System cold start";
                    }
                    String end_event = "";
                    if (start_event == 1)
                        end_event = "Device Powered Off (" + month + "/" + day + " - " + hour + ":" + minute + " - " + input + ")";
                    else if (start_event == 2)
                        end_event = "Device Battery Dead (" + month + "/" + day + " - " + hour + ":" + minute + " - " + whole + "." + shift_10x + " Volts)";
                    else if (start_event == 3)
                        end_event = "Device Powered On (" + month + "/" + day + " - " + hour + ":" + minute + " - " + input + ")";
                    else if (start_event == 4)
                        end_event = "Device Battery Low (" + month + "/" + day + " - " + hour + ":" + minute + " - " + whole + "." + shift_10x + " Volts)";
                    itemValue = (i+1) + ". " + end_event;
                }
                else
                {
                    // BitArray indexes 3, 2, 1 and 0 stand for zones 1 to 4, index 6 for zone 5,
                    // index 4 for zone 6 and index 5 for zone 7; index 7 is not shown. Walking
                    // from index 7 down lists zones in the order 5, 7, 6, 1, 2, 3, 4, so with
                    // indexes 6 and 3 set the list reads "5, 1".
                    BitArray zones = General.readByte(zone); 
                    String zoneList = ""; 
                    // first records whether a zone has been written yet, so every later zone gets
                    // a ", " separator and the first does not.
                    bool first = false;
                    for (int z = 7; z >= 0; z--)
                    {
                        if (zones[z])
                        {
                            if (z < 4)
                            {
                                if (!first)
                                {
                                    first = true; 
                                    zoneList += (4-z).ToString(); 
                                }
                                else
                                {
                                    zoneList += ", " + (4-z).ToString(); 
                                }
                            }
                            else if (z == 4)
                            {
                                if (!first)
                                {
                                    first = true;
                                    zoneList += 6;
                                }
                                else
                                {
                                    zoneList += ", " + 6; 
                                }
                            }
                            else if (z == 5)
                            {
                                if (!first)
                                {
                                    first = true;
                                    zoneList += 7;
                                } 
                                else
                                {
                                    zoneList += ", " + 7;
                                }
                            }
                            else if (z == 6)
                            {
                                if (!first)
                                {
                                    first = true;
                                    zoneList += 5;
                                }
                                else
                                {
                                    zoneList += ", " + 5; 
                                }
                            }
                        }
                    }
                    // A flag of 1 puts a '*' in front of the entry number.
                    if (flag == 1)
                        itemValue = "*" + (i + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + minute + " - Zone(s) " + zoneList + ")";
                    else
                        itemValue = (i+1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + minute + " - Zone(s) " + zoneList + ")";
                }
                TextBlock historyEvent = new TextBlock();
                historyEvent.Padding = new Thickness(5, 2, 0, 2);
                historyEvent.Text = itemValue;
                Events.Children.Add(historyEvent);
            }
        }

        /// <summary>
        /// Rebuilds the 10-line error list and the 100-line voltage list from Values.errors and
        /// Values.voltage. In both, month 0 marks an empty slot, and minutes are padded to two
        /// digits.
        /// </summary>
        public void updateTroubleshoot()
        {
            ErrorStack.Children.Clear();
            for (int i = 0; i < 10; i++)
            {
                int month = Values.errors[i, 0];
                int day = Values.errors[i, 1];
                int hour = Values.errors[i, 2];
                int min = Values.errors[i, 3];
                String minStr = (min.ToString().Length == 1) ? "0" + min.ToString() : min.ToString();
                int error = Values.errors[i, 4];
                int sys_error = Values.errors[i, 5];
                String itemValue = ""; 
                if (month == 0)
                {
                    itemValue = "No Error Data"; 
                }
                else
                {
                    // A sys_error of 0 gives a plain Error line; any other value is printed as
                    // System Error N. Both forms show the error byte last.
                    if (sys_error == 0)
                    {
                        itemValue = "Error (" + month + "/" + day+ ", " + hour + ":" + minStr + ", " + error + ")";
                    }
                    else
                    {
                        itemValue = "System Error " + sys_error + " (" + month + "/" + day + ", " + hour + ":" + minStr + ", " + error + ")";
                    }
                }
                TextBlock errorTerm = new TextBlock(); 
                errorTerm.Text = (i + 1) + ". " + itemValue;
                errorTerm.Padding = new Thickness(5, 2, 0, 2);
                ErrorStack.Children.Add(errorTerm); 
            }

            VoltageStack.Children.Clear();
            for (int i = 0; i < 100; i++)
            {
                int month = Values.voltage[i, 0];
                int day = Values.voltage[i, 1];
                int hour = Values.voltage[i, 2];
                int min = Values.voltage[i, 3];
                int first = Values.voltage[i, 4];
                int second = Values.voltage[i, 5];
                String itemValue = "";
                String minStr = (min.ToString().Length == 1) ? "0" + min.ToString() : min.ToString();
                if (month == 0)
                {
                    itemValue = "No Voltage Data"; 
                }
                else
                {
                    // first and second are joined with a dot and no padding, so 12 and 5 show as
                    // 12.5 in this list.
                    itemValue = "Voltage Data (" + month + "/" + day + ", " + hour + ":" + minStr + ", " + first + "." + second + ")";
                }
                TextBlock voltageTerm = new TextBlock();
                voltageTerm.Text = (i+1) + ". " + itemValue;
                voltageTerm.Padding = new Thickness(5, 2, 0, 2);
                VoltageStack.Children.Add(voltageTerm);
            }
        }

        //update the schedule
        //start out by selecting zone one, and drawing its schedule to the screen
        //also add in the other zones into the combo box for the synchronization
        public void updateSchedule()
        {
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
            // Schedule.drawZone gets the selected zone index and the holder of the eight day grids
            // built by setupSchedule.
            Schedule.drawZone(zone_draw.SelectedIndex, scheduleHolder);
            // The copy list is rebuilt after drawing so it leaves out the zone now shown.
            updateZonesToCopy();
        }


        //copy, self explanatory
        public void updateZonesToCopy()
        {
            // The copy list holds zone numbers 1 to 7 minus the drawn one. With zone_draw at index
            // 2, RemoveAt(2) drops 3 and leaves 1, 2, 4, 5, 6, 7. copySchedule_Click subtracts one
            // from the chosen number to get back the zone index.
            zone_copy.Items.Clear();
            for (int i = 0; i < 7; i++)
                zone_copy.Items.Add(i + 1);
            int drawX = zone_draw.SelectedIndex;
            // zone_draw needs a selection here; with an index of -1, RemoveAt throws.
            zone_copy.Items.RemoveAt(drawX);
            zone_copy.SelectedIndex = 0; 
        }

        //for tab change
        private void tabChange(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from inner selectors such as combo boxes, so only events
            // raised by a TabControl itself are handled.
            if (e.Source is TabControl)
            {
                TabControl x = sender as TabControl;
                int current = x.SelectedIndex;
                // While a message operation runs, the tab is forced back to index 2, the message
                // tab. During any device transfer or wait it is forced to index 7, the connect
                // tab. The user stays on the page of the running operation.
                if (Global.messaging)
                {
                    x.SelectedIndex = 2; //message
                    e.Handled = true;
                }
                else if (Global.connecting || Global.receiving || Global.sending || Global.restoring || Global.waiting)
                {
                    x.SelectedIndex = 7;
                    e.Handled = true;
                }
                else
                {
                    // Opening the schedule tab (1) redraws it from Values. Opening the message tab
                    // (2) refreshes its controls and buttons. Opening the connect tab (7) while
                    // disconnected rescans the serial ports.
                    if (current == 1)
                    {
                        updateSchedule();
                        e.Handled = true;
                    }
                    if (current == 2)
                    {
                        updateMessages();
                        e.Handled = true; //indicate that it was taken care of elsewhere 
                    }
                    else if (current == 7)
                    {
                        if (!Global.connected)
                            setupConnect();
                        e.Handled = true;
                    }
                }
            }
        }

        //show a message asking if they want to save the file for later, before closing
        private void closeWindow(object sender, CancelEventArgs e)
        {
            // Closing is refused while any Global busy flag is set; setting e.Cancel keeps the
            // window open.
            if (Global.receiving || Global.sending || Global.connecting || Global.restoring || Global.messaging || Global.waiting)
            {
                MessageBox.Show("You must wait for your ongoing device operation to end before exiting the program; please wait.", "Please Wait", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                
                e.Cancel = true; //disable closing so we can wait until processing is done, to close. 
            }
            else
            {
                //check connection status
                if (Global.connected)
                {
                    //disconnect the serial port
                    bool state = agent.disconnect();
                    //save the settings to file
                    MessageBoxResult result = MessageBox.Show("Would you like to save the settings you have made to file?", "Save File",
                              MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        file.saveSettings();
                    }
                }
                else
                {
                    //save the settings to file
                    MessageBoxResult result = MessageBox.Show("Would you like to save the settings you have made to file?", "Save File",
                              MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        file.saveSettings();
                    }
                }
                

            }
            // saveExit runs only when the close goes ahead, after the optional save, including
            // when the user answered No.
            if (!e.Cancel) file.saveExit();
        }

        //for use with the serialtimeout, for when it actually exxpires
        public Boolean isClickedRecently()
        {
            // True when windowClick has fired since the last resetRecentClick call. The pair is
            // public so code outside this window can poll and clear it.
            return recentClick; 
        }

        //for use with the serialtimeout, for when it actually exxpires
        public void resetRecentClick()
        {
            recentClick = false;
        }
        
        //show that there has been activity recently, resetting serial timeout
        private void windowClick(object sender, MouseButtonEventArgs e)
        {
            recentClick = true;
        }

        //for use with the days in february
        private void boxmonth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox b = sender as ComboBox;
            StackPanel p = (StackPanel)b.Parent;
            // In the holiday row layout from setupSensorTab, Children[3] is the day combo.
            // Holiday.monthChange gets both combos of the changed row.
            ComboBox bDays = (ComboBox)p.Children[3]; 

            Holiday.monthChange(b, bDays); 
        }

        //for use with the days in february
        private void boxday_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox b = sender as ComboBox;
            StackPanel p = (StackPanel)b.Parent;
            StackPanel p2 = (StackPanel)p.Parent;
            // The row's index in holidayPanel minus one is the holiday number 0 to 13, because the
            // rows start at child 1. The month combo is child 1 of the row.
            int shifter = p2.Children.IndexOf(p) - 1; //holiday starts at 0
            ComboBox bMonth = (ComboBox)p.Children[1];

            Holiday.dayChange(bMonth, b, shifter); 
        }

        //set alerts for the external relay values
        private void relayOnOffChange(object sender, RoutedEventArgs e)
        {
            RadioButton on = sender as RadioButton;

            //get the rows we need to find values form
            int rowID;
            // The parent StackPanel carries Grid.Row equal to the zone index, set in
            // setupSensorTab. An UnsetValue result is treated as row 0.
            Object i = on.Parent.GetValue(Grid.RowProperty);
            if (i == DependencyProperty.UnsetValue)
                rowID = 0;
            else
                rowID = (int)(i);
            
            //manipulate the data flags
            BitArray manual_bits = General.readByte(Values.sysval[23]);
            // On sets bit rowID and Off clears it, then the byte is stored back as sysval[23]. For
            // example, checking On in row 2 of a zero byte sets bit 2.
            if ((String)on.Content == "On")
                manual_bits[rowID] = true;
            else
                manual_bits[rowID] = false;
            General.storeByteSysval(manual_bits, 23); 
        }
        
        //set alerts for the main zone values
        private void mainZoneChange(object sender, RoutedEventArgs e)
        {
            RadioButton on = sender as RadioButton;

            //get the rows we need to find values form
            int rowID;
            // Same row lookup as relayOnOffChange, for the manual zone grid.
            Object i = on.Parent.GetValue(Grid.RowProperty);
            if (i == DependencyProperty.UnsetValue)
                rowID = 0;
            else
                rowID = (int)(i);
            
            //manipulate the data flags
            BitArray manual_bits = General.readByte(Values.sysval[22]); 
            // On sets bit rowID and Off clears it in sysval[22], the byte updateSensorTab reads
            // for the manual grid.
            if ((String)on.Content == "On")
                manual_bits[rowID] = true;
            else
                manual_bits[rowID] = false;
            General.storeByteSysval(manual_bits, 22); 
        }

        //when the active sensor changes, make the changed reflected in the arrays
        private void activeSensor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox valSpot = sender as ComboBox;
            // The index is stored directly as sysval[2], the value updateSensorTab selects from.
            Values.sysval[2] = (byte)(valSpot.SelectedIndex); 
        }

        //buttons for the custom messages
        public void customButtons()
        {
            // When connected, Record is offered only for an unrecorded message, and Playback,
            // Delete and Tie only for a recorded one. When disconnected, only Tie stays available
            // for a recorded message; ties edit only Values.messages and the sequence text.
            Boolean recordedM = Messages.isRecordedMessage(CustomMessage.SelectedIndex);
            if (Global.connected)
            {
                SeqPlayButton.IsEnabled = true;
                if (recordedM)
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
                if (recordedM) 
                    CustomTie.IsEnabled = true; //they can still tie while not connected 
                else
                    CustomTie.IsEnabled = false; 
            }
        }

        //buttons for the auto messages
        public void autoButtons()
        {
            if (Global.connected)
            {
                // The auto zone index goes through shiftZoneAuto before the recordings lookup,
                // giving the same number buildRecCommand sends. Index 0 checks message 1, and
                // index 7 checks message 9.
                int fixDisplaceAuto = shiftZoneAuto(autoRecordZone.SelectedIndex);
                Boolean recordedM = Messages.isRecordedMessage(fixDisplaceAuto);
                //record new message is enabled, whenever we connect via usb, in this version
                if (recordedM)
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
            else //nothing here or in the other one should execute when you aren't connected
            {
                autoPlay.IsEnabled = false;
                autoRecord.IsEnabled = false;
                autoDelete.IsEnabled = false;
            }
        }

        //buttons for the pre-made messages
        public void preButtons()
        {
            // Premade playback depends only on the connection; no recording state is checked.
            if (Global.connected)
            {
               //pre ties are always active when you're using connected 
                prePlay.IsEnabled = true;
            }
            else
            {
                prePlay.IsEnabled = false; 
            }
        }

        //push the zone number off by two to mimic the radio software
        public int shiftZone(int source)
        {
            // Indexes 0 to 6 pass through, and 7 or more move up by two, so 6 stays 6 and 7
            // becomes 9; 7 and 8 are never produced. The result is the Values.messages row that
            // holds the zone's ties.
            int zoneRet = 0;
            if (source < 7)
                zoneRet = source;
            else if (source > 6)
                zoneRet = source + 2;
            return zoneRet;
        }

        //push the zone number off by one to mimic the radio software
        public int shiftZoneAuto(int source)
        {
            // Indexes 0 to 6 move up by one, and 7 or more by two: 0 becomes 1, 6 becomes 7, 7
            // becomes 9. 8 is never produced, and 0 comes only from negative input.
            int zoneRet = 0;
            if (source < 7)
                zoneRet = source + 1;
            else if (source > 6)
                zoneRet = source + 2;
            return zoneRet;
        }

        //draw the resulting numbers out
        public int getZonesTiedCount(int zone, Boolean trim)
        {
            // Counts slots from the start of the zone's row up to the first 255, so slots after a
            // 255 are ignored. A row with no 255 gives 15.
            int count = 0;
            for (int i = 0; i < 15; i++)
            {
                if (Values.messages[zone, i] == 255) //we've reached the end of zone tie for this zone
                {
                    break; //no point in going forward from here 
                }
                count++; //if we didn't break, count up
            }
            //make sure the count isn't overflowing, trim off any excess that might have been added
            if (trim)
            {
                // Capping at 14 lets the count serve as the write index for a new tie without
                // passing slot 14.
                if (count > 14) count = 14; 
            }
            return count;
        }

        //adds and removes from the message sequence the manual messages the user wants to create

        //places sequence into text box from the given zone
        public void drawZone(int zone) //zone is unshifted
        {
            // The text starts as the bare prefix. Comparing with the prefix tells whether the
            // current entry is the first, which gets no " + " separator.
            zone = shiftZone(zone); //shift the zone!
            MessageSeq.Text = "Message Sequence: ";
            for (int i = 0; i < 15; i++) //15 max per zone
            {
                if (Values.messages[zone, i] != 255) //see getZonesTiedCount
                {
                    if (MessageSeq.Text == "Message Sequence: ") //first one in the list
                    {
                        // Values below 100 are user message numbers. 100 and above are premade
                        // messages stored as 100 plus the PreSelection index, so 103 shows the
                        // content of PreSelection item 3.
                        if (Values.messages[zone, i] < 100) //if it's not the premades
                            MessageSeq.Text += "User Message " + Values.messages[zone, i];
                        else //grab message from the premade index
                        {
                            ComboBoxItem msg = (ComboBoxItem)PreSelection.Items.GetItemAt(Values.messages[zone, i] - 100);
                            MessageSeq.Text += msg.Content;
                        }
                    }
                    else //every later one gets a separator
                    {
                        if (Values.messages[zone, i] < 100)
                            MessageSeq.Text += " + User Message " + Values.messages[zone, i];
                        else
                        {
                            ComboBoxItem msg = (ComboBoxItem)PreSelection.Items.GetItemAt(Values.messages[zone, i] - 100);
                            MessageSeq.Text += " + " + msg.Content;
                        }
                    }
                }
                else
                    break;
            }
        }

        //add a particular message to the label
        public void addCustomMessage(int zone)
        {
            zone = shiftZone(zone); //shift the zone first
            int count = getZonesTiedCount(zone, true); //need to trim it down to avoid conflicts
            // The number of '+' characters in the sequence text is the entry count minus one, so
            // adding stops once 15 entries are shown (14 separators). The text and the Values row
            // change together, so they match only while MessageSeq shows this same zone.
            if (MessageSeq.Text.Length - (MessageSeq.Text.Replace("+", "")).Length != 14) //if there aren't the max allowed yet
            {
                if (MessageSeq.Text == "Message Sequence: ") //if it's a blank sequence
                    MessageSeq.Text += CustomMessage.Text;
                else
                    MessageSeq.Text += " + " + CustomMessage.Text;
                // The tie goes into the first free slot; with 14 or more ties, the capped count
                // writes into slot 14.
                Values.messages[zone, count] = (byte)(CustomMessage.SelectedIndex);
                count++;
            }
        }

        //for the pre-made messages
        public void addPreMessage(int zone)
        {
            zone = shiftZone(zone); //shift the zone first 
            int count = getZonesTiedCount(zone, true); //need to trim down to avoid conflicts
            // Same '+' count limit as addCustomMessage: at most 15 entries.
            if (MessageSeq.Text.Length - (MessageSeq.Text.Replace("+", "")).Length != 14)
            {
                if (MessageSeq.Text == "Message Sequence: ")
                    MessageSeq.Text += PreSelection.Text;
                else
                    MessageSeq.Text += " + " + PreSelection.Text;
                // Premade ties are stored as 100 plus the index, so drawZone and
                // SeqPlayButton_Click can tell them from user messages 0 to 27. PreSelection index
                // 2 stores 102.
                Values.messages[zone, count] = (byte)(100 + PreSelection.SelectedIndex);
                count++;
            }
        }

        //clear the last message tied
        public void removeMessage(int zone)
        {
            zone = shiftZone(zone); //shift the zone
            int count = getZonesTiedCount(zone, false); //don't trim this time
            // With no ties nothing is cleared in Values, and the text still goes through the
            // trimming below.
            if (count > 0)
            {
                Values.messages[zone, count - 1] = 255; //zero it out, write a different number that we ignore, but is the same length
            }
            // The text is cut just before the space that precedes the last '+'. "Message Sequence:
            // User Message 1 + User Message 2" becomes "Message Sequence: User Message 1". With no
            // '+' there was at most one entry, so the bare prefix is restored.
            int i = MessageSeq.Text.LastIndexOf("+");
            if (i == -1 || i == 0)
                MessageSeq.Text = "Message Sequence: ";
            else
                MessageSeq.Text = MessageSeq.Text.Substring(0, i - 1);
        }

        //clear all ties
        public void removeAllMessages(int zone)
        {
            zone = shiftZone(zone); //shift the zone!
            int i = 0;
            // Writes the 255 end marker into all 15 slots of the zone's row, so getZonesTiedCount
            // then returns 0.
            while (i < 15)
            {
                Values.messages[zone, i] = 255;
                i++;
            }
            MessageSeq.Text = "Message Sequence: ";
        }

        //TTS sequence play 
        public byte[] buildPlayCommand(int source, Boolean shift, int offset)
        {
            int value = 0;
            // With shift, source is an auto zone index passed through shiftZoneAuto. Otherwise
            // offset is added: 100 for a premade selection, 0 for a user message or a stored tie.
            if (shift)
            {
                value = shiftZoneAuto(source); //shifting the zone twice 
            }
            else
            {
                value = source + offset; //offset is used for premade 
            }
            byte[] build;
            // The value is split into decimal digits written from byte 4 on, and each 0 digit is
            // sent as 10. 105 uses Global.play3 with bytes 4, 5, 6 set to 1, 10, 5. 20 uses play2
            // with 2, 10. 0 uses play with 10.
            if (value > 99)
            {
                String hundred = "" + value;
                byte firstone = (byte)(Convert.ToInt32(hundred.Substring(0, 1)));
                byte secondone = (byte)(Convert.ToInt32(hundred.Substring(1, 1)));
                byte thirdone = (byte)(Convert.ToInt32(hundred.Substring(2, 1)));
                firstone = (firstone == 0) ? (byte)10 : firstone;
                secondone = (secondone == 0) ? (byte)10 : secondone;
                thirdone = (thirdone == 0) ? (byte)10 : thirdone;
                // build is the Global array itself, so each call overwrites bytes in that shared
                // template and returns the same array instance.
                build = Global.play3;
                build.SetValue(firstone, 4);
                build.SetValue(secondone, 5);
                build.SetValue(thirdone, 6);
            }
            else if (value > 9)
            {
                String ten = "" + value;
                byte firstone = (byte)(Convert.ToInt32(ten.Substring(0, 1)));
                byte secondone = (byte)(Convert.ToInt32(ten.Substring(1, 1)));
                firstone = (firstone == 0) ? (byte)10 : firstone;
                secondone = (secondone == 0) ? (byte)10 : secondone;
                build = Global.play2;
                build.SetValue(firstone, 4);
                build.SetValue(secondone, 5);
            }
            else
            {
                build = Global.play;
                byte firstone = (byte)(value);
                firstone = (firstone == 0) ? (byte)10 : firstone;
                build.SetValue(firstone, 4);
            }
            return build;
        }

        //for sequence generation
        public byte[] buildPlaySeqCommand(int source, int key)
        {
            // key marks the position in a sequence (0 first, 1 middle, 2 last, as
            // SeqPlayButton_Click passes it) and is written after the digits, again with 0 sent as
            // 10. It lands at byte 6, 7 or 8 for one, two or three digits. For example, message 12
            // in the middle uses playSequence2 with bytes 4, 5, 7 set to 1, 2, 1.
            int value = source;
            byte endByte = (byte)key;
            endByte = (endByte == 0) ? (byte)10 : endByte;
            byte[] build;
            if (value > 99)
            {
                String hundred = "" + value;
                byte firstone = (byte)(Convert.ToInt32(hundred.Substring(0, 1)));
                byte secondone = (byte)(Convert.ToInt32(hundred.Substring(1, 1)));
                byte thirdone = (byte)(Convert.ToInt32(hundred.Substring(2, 1)));
                firstone = (firstone == 0) ? (byte)10 : firstone;
                secondone = (secondone == 0) ? (byte)10 : secondone;
                thirdone = (thirdone == 0) ? (byte)10 : thirdone;
                build = Global.playSequence3;
                build.SetValue(firstone, 4);
                build.SetValue(secondone, 5);
                build.SetValue(thirdone, 6);
                build.SetValue(endByte, 8);
            }
            else if (value > 9)
            {
                String ten = "" + value;
                byte firstone = (byte)(Convert.ToInt32(ten.Substring(0, 1)));
                byte secondone = (byte)(Convert.ToInt32(ten.Substring(1, 1)));
                firstone = (firstone == 0) ? (byte)10 : firstone;
                secondone = (secondone == 0) ? (byte)10 : secondone;
                build = Global.playSequence2;
                build.SetValue(firstone, 4);
                build.SetValue(secondone, 5);
                build.SetValue(endByte, 7);
            }
            else
            {
                build = Global.playSequence;
                byte firstone = (byte)(value);
                firstone = (firstone == 0) ? (byte)10 : firstone;
                build.SetValue(firstone, 4);
                build.SetValue(endByte, 6);
            }
            return build;
        }


        //TTS sequence record 
        public byte[] buildRecCommand(int source, Boolean shift)
        {
            // Same digit encoding as buildPlayCommand, but with only one- and two-digit templates,
            // Global.rec and Global.rec2. Shifted auto zone index 7 becomes 9 and is sent as 9;
            // custom message 10 is sent as 1, 10.
            int value = 0;
            if (shift)
            {
                value = shiftZoneAuto(source); //shifting the zone twice 
            }
            else
            {
                value = source;
            }
            byte[] build;
            if (value > 9)
            {
                String ten = "" + value;
                byte firstone = (byte)(Convert.ToInt32(ten.Substring(0, 1)));
                byte secondone = (byte)(Convert.ToInt32(ten.Substring(1, 1)));
                firstone = (firstone == 0) ? (byte)10 : firstone;
                secondone = (secondone == 0) ? (byte)10 : secondone;
                build = Global.rec2;
                build.SetValue(firstone, 4);
                build.SetValue(secondone, 5);
            }
            else
            {
                build = Global.rec;
                byte firstone = (byte)(value);
                firstone = (firstone == 0) ? (byte)10 : firstone;
                build.SetValue(firstone, 4);
            }
            return build;
        }

        //TTS remove sequence build
        public byte[] buildDelCommand(int source, Boolean shift)
        {
            // Mirrors buildRecCommand with Global.del and Global.del2, so a delete names the
            // message exactly as its recording did.
            int value = 0;
            if (shift)
            {
                value = shiftZoneAuto(source); //shifting the zone twice 
            }
            else
            {
                value = source;
            }
            byte[] build;
            if (value > 9)
            {
                String ten = "" + value;
                byte firstone = (byte)(Convert.ToInt32(ten.Substring(0, 1)));
                byte secondone = (byte)(Convert.ToInt32(ten.Substring(1, 1)));
                firstone = (firstone == 0) ? (byte)10 : firstone;
                secondone = (secondone == 0) ? (byte)10 : secondone;
                build = Global.del2;
                build.SetValue(firstone, 4);
                build.SetValue(secondone, 5);
            }
            else
            {
                build = Global.del;
                byte firstone = (byte)(value);
                firstone = (firstone == 0) ? (byte)10 : firstone;
                build.SetValue(firstone, 4);
            }
            return build;
        }

        //change between external/internal message uploading
        private void mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox b = sender as ComboBox;
            // The index is stored as sysval[3]. 0 shows groupBox1, 1 shows groupBox2, and any
            // other index leaves both as they were.
            Values.sysval[3] = (byte)(b.SelectedIndex);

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
            
            //mess with buttons 
            autoButtons();
            // Buttons are recomputed because their enabled state depends on the current selection
            // and connection, not on the mode.
            customButtons();
            preButtons(); 
        }

        //change power on off message values

        private void power_on_off_messages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox b = sender as ComboBox;
            Values.sysval[36] = (b.SelectedIndex == 0) ? (byte)1 : (byte)0;
        }


        //auto record zone changed
        private void autoRecordZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            autoButtons();
        }

        //custom message combo box changed
        private void CustomMessage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            customButtons();
        }

        //manual record
        private void ManualRecordZone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws the tie sequence for the newly chosen zone; drawZone applies shiftZone
            // itself.
            drawZone(ManualRecordZone.SelectedIndex);
            //draw text back into that box, based on zone selected, if there's anything there; 

            if (Global.connected)
            {
                SeqPlayButton.IsEnabled = true; 
            }
            else
            {
                SeqPlayButton.IsEnabled = false; 
            }
        }

        //premade messages
        private void PreSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            preButtons(); 
        }

        //auto record
        private void autoRecord_Click(object sender, RoutedEventArgs e)
        {
            // A first press, with no message operation running, starts a recording: display state
            // 7, Global.messaging set, and the record command for the shifted zone sent.
            // Global.messaging stays set during the recording, which keeps tabChange on the
            // message tab and makes closeWindow refuse to close.
            if (!Global.messaging)
            {
                agent.setDisplay(7);
                Global.messaging = true;
                byte[] recording = buildRecCommand(autoRecordZone.SelectedIndex, true);
                agent.autoRec(recording);
                
            }
            else
            {
                // A second press stops the recording. Without a connection, the flags, caption and
                // buttons are simply reset. With one, the message is marked recorded before
                // stopAutoRec is called.
                if (!Global.connected) //no way to stop recording without usb connection
                {
                    Global.recording = false;
                    autoRecord.Content = "Record New Message";
                    Global.messaging = false;
                    autoButtons();
                    agent.setDisplay(8);
                }
                else
                {
                    //do custom things in usb connection
                    int source = autoRecordZone.SelectedIndex;
                    int shifted = shiftZoneAuto(source);
                    // recordings is indexed by the shifted number, the same index autoButtons
                    // checks, so zone index 0 marks recordings[1].
                    Values.recordings[shifted] = 1; //show that we've recorded a message
                    agent.setDisplay(8);
                    agent.stopAutoRec(); //set flag to stop the recording and write to file.
                }
            }
        }

        //auto playback
        private void autoPlay_Click(object sender, RoutedEventArgs e)
        {
            autoPlay.Content = "Please wait...";
            // Invoking a no-op at Render priority lets the new caption be drawn before agent.play
            // is called synchronously. Global.messaging is set only for the length of that call.
            autoPlay.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate); //forces render now
            Global.messaging = true;
            byte[] build = buildPlayCommand(autoRecordZone.SelectedIndex, true, 0);
            agent.play(build);
            Global.messaging = false;
            autoPlay.Content = "Playback Recording";
        }

        //auto deletion
        private void autoDelete_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete this message?", "Confirm Delete Action", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                int source = autoRecordZone.SelectedIndex;
                int shifted = shiftZoneAuto(source);
                // The recording flag is cleared and the buttons refreshed before the delete
                // command is sent.
                Values.recordings[shifted] = 0; //show that we've deleted the message
                autoButtons();
                Global.messaging = true;
                autoDelete.Content = "Please wait...";
                autoDelete.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate); //forces render now
                byte[] build = buildDelCommand(autoRecordZone.SelectedIndex, true);
                agent.del(build);
                autoDelete.Content = "Delete Recording";
                Global.messaging = false;
            }
        }

        //custom record
        private void CustomRecord_Click(object sender, RoutedEventArgs e)
        {
            if (!Global.messaging)
            {
                agent.setDisplay(7);
                Global.messaging = true;
                // Custom messages are sent unshifted, so User Message 12 records as digits 1, 2.
                byte[] recording = buildRecCommand(CustomMessage.SelectedIndex, false);
                agent.customRec(recording);
            }
            else
            {
                if (!Global.connected) //no way to stop recording without usb connection
                {
                    Global.recording = false;
                    CustomRecord.Content = "Record New Message";
                    Global.messaging = false;
                    customButtons(); //visuals
                    preButtons();
                    agent.setDisplay(8);
                }
                else
                {
                    int source = CustomMessage.SelectedIndex;
                    // Custom messages mark recordings at the plain combo index, the value
                    // customButtons passes to Messages.isRecordedMessage.
                    Values.recordings[source] = 1; //show that we've recorded a message
                    agent.setDisplay(8);
                    agent.stopCustomRec(); //stop the recording and write to file.
                }
            }
        }

        //custom delete tooo
        private void CustomDelete_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete this message?", "Confirm Delete Action", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                int source = CustomMessage.SelectedIndex;
                // Clears the recorded flag at the plain combo index and refreshes the buttons
                // before sending the delete command.
                Values.recordings[source] = 0; //show that we've deleted the message
                customButtons(); //visuals
                Global.messaging = true;
                CustomDelete.Content = "Please wait...";
                CustomDelete.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate); //forces render now
                byte[] build = buildDelCommand(CustomMessage.SelectedIndex, false);
                agent.del(build);
                CustomDelete.Content = "Delete Recording";
                Global.messaging = false;
            }
        }

        //custom playback
        private void CustomPlayback_Click(object sender, RoutedEventArgs e)
        {
            Global.messaging = true;
            CustomPlayback.Content = "Please wait...";
            CustomPlayback.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate); //forces render now
            // Offset 0 and no shift send the combo index itself as the message number.
            byte[] build = buildPlayCommand(CustomMessage.SelectedIndex, false, 0);
            agent.play(build);
            CustomPlayback.Content = "Playback Recording";
            Global.messaging = false;
        }

        //pre playback
        private void prePlay_Click(object sender, RoutedEventArgs e)
        {
            Global.messaging = true;
            prePlay.Content = "Please wait...";
            prePlay.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate); //forces render now
            // Offset 100 turns PreSelection index 3 into 103, which uses the three-digit play
            // command.
            byte[] build = buildPlayCommand(PreSelection.SelectedIndex, false, 100);
            agent.play(build);
            prePlay.Content = "Playback Recording";
            Global.messaging = false;
        }

        //sequence playback
        private void SeqPlayButton_Click(object sender, RoutedEventArgs e)
        {
            // trueZone is the Values.messages row for the chosen zone, and count is the number of
            // ties before the first 255.
            int trueZone = shiftZone(ManualRecordZone.SelectedIndex);
            int count = getZonesTiedCount(trueZone, false);
            Global.messaging = true;
            SeqPlayButton.Content = "Please wait...";
            SeqPlayButton.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate); //forces render now
            for (int k = 0; k < count; k++)
            {
                // A single tie is sent as a plain play command. Longer sequences send key 0 for
                // the first, 1 for each middle and 2 for the last, so three ties give keys 0, 1,
                // 2. With no ties the loop does nothing beyond the caption change.
                if (count == 1) //same as one message play, will still act on recordings though
                {
                    int zoneZeroMess = Values.messages[trueZone, k];
                    // Stored ties are passed with offset 0 because premade ties already carry
                    // their 100.
                    byte[] build = buildPlayCommand(zoneZeroMess, false, 0);
                    agent.play(build);
                }
                else if (k == 0)
                {
                    int firstMess = Values.messages[trueZone, k];
                    byte[] build = buildPlaySeqCommand(firstMess, 0);
                    agent.play(build); //play just the first one, triggers the start byte in the play code
                }
                else if (k == count - 1)
                {
                    int finalMess = Values.messages[trueZone, k];
                    byte[] build = buildPlaySeqCommand(finalMess, 2);
                    agent.play(build);
                }
                else
                {
                    int middleMess = Values.messages[trueZone, k];
                    byte[] build = buildPlaySeqCommand(middleMess, 1);
                    agent.play(build);
                }
            }
            SeqPlayButton.Content = "Play Sequence";
            Global.messaging = false;
        }

        //tie custom messages together
        private void CustomTie_Click(object sender, RoutedEventArgs e)
        {
            addCustomMessage(ManualRecordZone.SelectedIndex);
        }

        //tie premade messages together
        private void preTie_Click(object sender, RoutedEventArgs e)
        {
            addPreMessage(ManualRecordZone.SelectedIndex);
        }

        //untie the last message in the string
        private void UntieButton_Click(object sender, RoutedEventArgs e)
        {
            removeMessage(ManualRecordZone.SelectedIndex);
        }

        //untie this string completely
        private void UntieButtonAll_Click(object sender, RoutedEventArgs e)
        {
            removeAllMessages(ManualRecordZone.SelectedIndex);
        }

        //MISC
        //save a new password, for client interface or radio
        private void updatePassword_Click(object sender, RoutedEventArgs e)
        {
            // The old password must equal the decimal text of Values.password, and the two new
            // entries must be non-empty and match.
            if (passold.Password == Values.password.ToString())
            {
                if (passnew0.Password == "")
                {
                    MessageBox.Show("You must enter a new password, to change your old one.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    if (passnew0.Password == passnew1.Password)
                    {
                        // Convert.ToInt32 throws on text that is not a valid Int32, for example a
                        // number above Int32.MaxValue.
                        int newPass = Convert.ToInt32(passnew0.Password);
                        Values.password = newPass;
                        // The password is split high byte first into sysval[24] and sysval[25]:
                        // 1234 gives 4 and 210, since 4 * 256 + 210 = 1234.
                        byte newPassFirst = (byte)(newPass / 0x100);
                        byte newPassSecond = (byte)(newPass - (newPassFirst * 0x100));

                        Values.sysval[24] = newPassFirst;
                        Values.sysval[25] = newPassSecond;
                        MessageBox.Show("Your password has been succesfully changed to: " + passnew0.Password, "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        passold.Password = "";
                        passnew0.Password = "";
                        passnew1.Password = "";
                    }
                    else
                    {
                        MessageBox.Show("You must enter the same password in both of the new password fields.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
            else
            {
                MessageBox.Show("You have entered the old password incorrenctly. If you don't have a password set by default, see the help file for more information.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        //chance when the security mode is changed
        private void security_mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is stored directly; updateSecurity reads it back as bit 0 for 1 and bit 1
            // for 2.
            Values.sysval[6] = (byte)security_mode.SelectedIndex;
        }

        //prevent letters from beng typed in areas that don't allow them
        private void spaceCheck(object sender, KeyEventArgs e)
        {
            // Swallows the Space key in controls wired to this handler. passChange does the digit
            // filtering of composed text.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        //check on the password changes to make sure everything's a number
        private void passChange(object sender, TextCompositionEventArgs e)
        {
            String str = e.Text;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                // A non-digit anywhere in the composed text rejects the whole input, so none of it
                // is inserted.
                if (!Char.IsDigit(c))
                {
                    e.Handled = true;
                    break;
                }
            }
        }

        //separate into two bytes
        private void IDlostFocus(object sender, RoutedEventArgs e)
        {
            // The text is split into the two ID bytes by its length. Empty gives 0 and 1. One or
            // two digits go into sysval[8] with sysval[7] at 0. Three digits split 1 + 2, and four
            // split 2 + 2, so 123 gives 1 and 23. Longer text leaves both bytes as they were.
            if (id_num.Text.Length == 0)
            {
                Values.sysval[7] = 0x00;
                Values.sysval[8] = 0x01;
            }
            else if (id_num.Text.Length == 1 || id_num.Text.Length == 2)
            {
                Values.sysval[7] = 0x00;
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
            // An ID of 0000 is replaced by 0001, the same value as empty input.
            if (Values.sysval[7] == 0 && Values.sysval[8] == 0)
            {
                Values.sysval[7] = 0x00;
                Values.sysval[8] = 0x01;
            }
            // The text is rewritten from the bytes, padded to two digits each, so 123 shows as
            // 0123 and 5 as 0005.
            String firstPart = "" + Values.sysval[7];
            String secondPart = "" + Values.sysval[8];
            if (firstPart.Length == 1)
                firstPart = "0" + firstPart;
            if (secondPart.Length == 1)
                secondPart = "0" + secondPart;

            //incase they only typed in a 3 or 2 digit number
            id_num.Text = firstPart + secondPart; 

        }

        private void alarm_holdoff_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first added item's content is parsed as the holdoff number and stored as that
            // byte, so choosing 30 writes 30.
            ComboBoxItem item = (ComboBoxItem)e.AddedItems[0];
            string value = item.Content.ToString();
            
            Values.sysval[0] =  (byte)Convert.ToInt32(value);
        }

        private void busy_time_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = (ComboBoxItem)e.AddedItems[0];
            string value = item.Content.ToString();

            // Same scheme as alarm_holdoff: the busy time shown is the byte stored.
            Values.sysval[1] = (byte)Convert.ToInt32(value);
        }

        private void remote_access_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is stored directly. updateMisc decodes 1 as bit 0 and 2 as bit 1.
            Values.sysval[4] = (byte)remote_access.SelectedIndex;
        }

        private void extra_broadcasts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = (ComboBoxItem)e.AddedItems[0];
            string value = item.Content.ToString();

            // The shown count, 0 to 3, is stored as the byte itself.
            Values.sysval[5] = (byte)Convert.ToInt32(value);
        }

        private void radio_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is stored directly; updateMisc shows stored values of 11 or more as index
            // 0.
            Values.sysval[14] = (byte)radio_type.SelectedIndex;
        }

        private void daylight_savings_Checked(object sender, RoutedEventArgs e)
        {
            // Reading IsChecked, rather than assuming checked, lets the same handler serve both
            // states.
            if (daylight_savings.IsChecked == true)
                Values.sysval[45] = 1;
            else
                Values.sysval[45] = 0; 
        }

        private void house_message_on_off_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item2 = (ComboBoxItem)house_interval.Items[house_interval.SelectedIndex];
            // Index 1 (off) stores 0. Otherwise the selected interval is doubled, so 24 stores 48.
            // This reads house_interval's current item, so that combo needs a selection.
            Values.sysval[15] = (house_message_on_off.SelectedIndex == 1) ? (byte)0 : (byte)(Convert.ToInt32(item2.Content)*2);
        }

        private void house_interval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The interval is stored only while the message is on (non-zero), so changing it while
            // off leaves it off. The doubled value is written, as in house_message_on_off.
            if (Values.sysval[15] > 0)
            {
                ComboBoxItem item = (ComboBoxItem)house_interval.Items[house_interval.SelectedIndex];

                Values.sysval[15] = (byte)(Convert.ToInt32(item.Content) * 2);
            }
        }

        private void house_start_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Turns the 12-hour input back into 24-hour form. 12 am gives 0, 12 pm stays 12, and
            // other pm hours add 12, so 3 pm stores 15. The combo item's content is parsed, not
            // its index.
            int start_hour = Convert.ToInt32(((ComboBoxItem)house_start_hour.SelectedItem).Content.ToString());
            int start_meri = house_start_meridian.SelectedIndex;
            if (start_hour == 12 && start_meri == 0) start_hour = 0;
            else if (start_hour != 12 && start_meri == 1) start_hour += 12;
            Values.sysval[16] = (byte)start_hour;
        }

        private void house_end_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int end_hour = Convert.ToInt32(((ComboBoxItem)house_end_time.SelectedItem).Content.ToString());
            int end_meri = house_end_meridian.SelectedIndex;
            if (end_hour == 12 && end_meri == 0) end_hour = 0;
            else if (end_hour != 12 && end_meri == 1) end_hour += 12;
            // When the end and start combos select the same indexes, the end is stored as 255;
            // updateMisc turns that marker back into an end equal to the start. Otherwise the
            // converted hour is stored, for example 11 pm as 23.
            if (house_end_time.SelectedIndex == house_start_hour.SelectedIndex && house_end_meridian.SelectedIndex == house_start_meridian.SelectedIndex)
                Values.sysval[17] = 255;
            else
                Values.sysval[17] = (byte)end_hour;
        }

        private void alarmHistoryFlag_Checked(object sender, RoutedEventArgs e)
        {
            // Unchecked stores 0 in sysval[26]; checked or indeterminate stores 1.
            if (alarmHistoryFlag.IsChecked == false)
                Values.sysval[26] = 0;
            else
                Values.sysval[26] = 1; 
        }

        //file operation actions
        private void FileContinue_Click(object sender, RoutedEventArgs e)
        {
            // The first checked option wins, in this order. Import and load refresh the whole
            // window through update only if no exception is thrown, and each file option shows its
            // own message on any exception.
            if (importSettings.IsChecked == true)
            {
                try
                {
                    file.importSettings();
                    update();
                }
                catch
                {
                    MessageBox.Show("Possible file size error.", "File Load Error", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            else if (FileSaveComp.IsChecked == true)
            {
                try
                {
                    file.saveSettings();
                }
                catch
                {
                    MessageBox.Show("The file has failed to load for an unknown reason.", "File Save Error", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            else if (loadSettings.IsChecked == true)
            {
                try
                {
                    file.loadSettings();
                    update();
                }
                catch
                {
                    MessageBox.Show("The file has failed to load for an unknown reason.", "File Load Error", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            else if (saveAlarms.IsChecked == true)
            {
                try
                {
                    file.saveAlarms();
                }
                catch
                {
                    MessageBox.Show("The file has failed to save for an unknown reason.", "File Save Error", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            else if (saveVoltage.IsChecked == true)
            {
                try
                {
                    GeneralFile.saveVoltage();
                }
                catch
                {
                    MessageBox.Show("Possible invalid location selected.", "File Save Error", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            else if (saveErrors.IsChecked == true)
            {
                try
                {
                    GeneralFile.saveErrors();
                }
                catch
                {
                    MessageBox.Show("Possible invalid location selected.", "File Save Error", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            else if (printAlarms.IsChecked == true)
            {
                // Application.Current.MainWindow points at this window for the length of the print
                // call and is put back afterwards, so printing code that reads MainWindow sees
                // this window.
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
                file.printAgentRConfig();
                Application.Current.MainWindow = prevWin;
            }

            
        }

        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Global.connected)
            {
                //check for a valid connection, if it fails, say so now
                bool state = agent.connect((String)portsOpen.Items.GetItemAt(portsOpen.SelectedIndex));
                if (!state)
                {
                    MessageBox.Show("The port you attempted to connect to is already in use.", "Connection Failed");
                    agent.setDisplay(0); 
                }
                
            }
            else if (Global.connected)
            {
                //disconnect the serial port
                bool state = agent.disconnect();
                // Reports a false result from disconnect; Global.connected is not changed here.
                if (!state)
                {
                    MessageBox.Show("Failed to close your currently open port.", "Connection Failed");
                }
            }
        }

        private void loadSettingsConnect_Click(object sender, RoutedEventArgs e)
        {
            // Only the display state and Global.receiving are set here. While receiving is set,
            // tabChange keeps the connect tab shown and closeWindow refuses to close.
            agent.setDisplay(2);
            Global.receiving = true;
        }

        private void sendSettingsConnect_Click(object sender, RoutedEventArgs e)
        {
            // Only checkTime is called on the device object; this handler sets no Global flags
            // itself.
            agent.checkTime(); //update the time, then send yourself out to the device
        }

        private void DeviceRestore_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("This will restore your device to factory settings, would you like to continue?", "Caution: Device restore", MessageBoxButton.YesNo, MessageBoxImage.Question);
           
            if (result == MessageBoxResult.Yes)
            {
                // After confirmation, only display state 5 and Global.restoring are set; tabChange
                // and closeWindow treat restoring as busy.
                agent.setDisplay(5);
                //restore defaults
                Global.restoring = true;
            }
        }

        private void changeTime_Click(object sender, RoutedEventArgs e)
        {
            // Saves the date and time, hides the time area, then clears Global.waiting and sets
            // Global.sending with display state 4. The window goes from the waiting state straight
            // into the sending state.
            agent.saveDateTime();
            timeChangeArea.Visibility = Visibility.Collapsed;
            Global.waiting = false; //end the timeout flag 
            agent.setDisplay(4);
            Global.sending = true;
        }

        private void unlockPass_Click(object sender, RoutedEventArgs e)
        {
            // The entered text must equal the decimal form of Values.password. On a match every
            // tab is refreshed through update, the password area is hidden, and Global.connected
            // is set while Global.waiting is cleared.
            if (passConnect.Password == Values.password.ToString())
            {
                agent.setDisplay(3);
                update();
                passwordArea.Visibility = Visibility.Collapsed;
                Global.waiting = false;
                Global.connected = true;
                MessageBox.Show("The password you entered was correct, all setting have been read from your device.", "Connection Successful", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            }
            else
            {
                //account for incorrect passwords
                MessageBox.Show("You have entered the password incorrectly.", "Incorrect Password", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void cancelPass_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling clears the wait, disconnects and hides the password area; it shows no
            // message.
            Global.waiting = false;
            agent.disconnect();
            passwordArea.Visibility = Visibility.Collapsed;
        }

        private void hour_changed(object sender, TextChangedEventArgs e)
        {
            TextBox h = sender as TextBox;
            int val;
            // Empty text counts as 0. Anything above 23 is replaced by "23", which raises this
            // handler again with a value that passes.
            if (h.Text == "")
            {
                val = 0;
            }
            else
            {
                val = Convert.ToInt32(h.Text);
            }
            if (val > 23)
            {
                h.Text = "23";
            }
        }

        private void min_changed(object sender, TextChangedEventArgs e)
        {
            TextBox m = sender as TextBox;
            int val;
            // Same clamping as hour_changed, with 59 as the upper limit.
            if (m.Text == "")
            {
                val = 0;
            }
            else
            {
                val = Convert.ToInt32(m.Text);
            }
            if (val > 59)
            {
                m.Text = "59";
            }
        }

        private void copySchedule_Click(object sender, RoutedEventArgs e)
        {
            // zone_copy items are zone numbers 1 to 7, so subtracting 1 gives the target zone
            // index: choosing 4 copies into zone index 3.
            int target = Convert.ToInt32(zone_copy.SelectedItem) - 1; //zones being count from 0 is annoying for users
            Schedule.copySchedule(zone_draw.SelectedIndex, target);
        }

        private void zone_draw_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws the chosen zone and rebuilds the copy list so it leaves out that zone.
            Schedule.drawZone(zone_draw.SelectedIndex, scheduleHolder);
            updateZonesToCopy();
        }

        private void drawupdate_Click(object sender, RoutedEventArgs e)
        {
            // check and limit are the start and end times assembled from the two sets of time
            // combos. They go unchanged to every updateOnOff call below.
            int[] check = Schedule.assembleTime(0, drawmeri0, drawhour0, drawmin0);
            int[] limit = Schedule.assembleTime(1, drawmeri1, drawhour1, drawmin1);
            byte stored = 0;
            // draw_dow indexes 0 to 2 are groups: 0 covers schedule rows 0 to 7, 1 covers rows 0
            // to 4, and 2 covers rows 5 and 6. Index 3 and above selects the single row index - 3,
            // so index 4 edits row 1.
            if (draw_dow.SelectedIndex == 0 || draw_dow.SelectedIndex == 1 || draw_dow.SelectedIndex == 2) //the first three choices are groups of days, not a single day
            {
                if (draw_dow.SelectedIndex == 0)
                {
                    int zone = zone_draw.SelectedIndex;
                    int change = drawonoff.SelectedIndex;
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            // Each schedule byte holds one bit per zone. The zone's bit is set for
                            // drawonoff index 0 and cleared otherwise, and the byte is handed to
                            // updateOnOff with the slot, zone and time range. Values.schedule is
                            // not written here.
                            BitArray q = General.readByte(Values.schedule[i, j]);
                            q[zone] = change == 0;
                            byte[] d = new byte[1];
                            // BitArray.CopyTo packs index 0 into the lowest bit of d[0]. Setting
                            // zone 2 on a stored 0 gives 4.
                            q.CopyTo(d, 0);
                            stored = d[0];
                            Schedule.updateOnOff(check, limit, i, j, zone, change, stored);
                        }
                    }
                }
                else if (draw_dow.SelectedIndex == 1)
                {
                    int zone = zone_draw.SelectedIndex;
                    int change = drawonoff.SelectedIndex;
                    for (int i = 0; i < 5; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray q = General.readByte(Values.schedule[i, j]);
                            q[zone] = change == 0;
                            byte[] d = new byte[1];
                            q.CopyTo(d, 0);
                            stored = d[0];
                            Schedule.updateOnOff(check, limit, i, j, zone, change, stored);
                        }
                    }
                }
                else if (draw_dow.SelectedIndex == 2)
                {
                    int zone = zone_draw.SelectedIndex;
                    int change = drawonoff.SelectedIndex;
                    for (int i = 5; i < 7; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray q = General.readByte(Values.schedule[i, j]);
                            q[zone] = change == 0;
                            byte[] d = new byte[1];
                            q.CopyTo(d, 0);
                            stored = d[0];
                            Schedule.updateOnOff(check, limit, i, j, zone, change, stored);
                        }
                    }
                }
                // The zone is redrawn once after all days in the group have been passed to
                // updateOnOff.
                Schedule.drawZone(zone_draw.SelectedIndex, scheduleHolder);
            }
            else
            {
                int zone = zone_draw.SelectedIndex;
                int change = drawonoff.SelectedIndex;
                for (int j = 0; j < 48; j++)
                {
                    // draw_dow index 3 maps to schedule row 0, so single days start right after
                    // the three group choices.
                    BitArray q = General.readByte(Values.schedule[draw_dow.SelectedIndex - 3, j]);
                    q[zone] = change == 0;
                    byte[] d = new byte[1];
                    q.CopyTo(d, 0);
                    stored = d[0];
                    Schedule.updateOnOff(check, limit, draw_dow.SelectedIndex - 3, j, zone, change, stored);
                }
                Schedule.drawZone(zone_draw.SelectedIndex, scheduleHolder);
            }
        }

        /// <summary>
        /// A no-op for Dispatcher.Invoke at Render priority. The call returns only after queued
        /// work at that priority and above has run, so a "Please wait..." caption is drawn before
        /// the blocking device call.
        /// </summary>
        private static Action EmptyDelegate = delegate() { };

    }

}
