/*
 * Backs the radio device's settings window. The constructor loads defaults into the shared static
 * Values arrays, builds the holiday, zone, schedule and gain controls in code, creates the
 * DTRadioDevice link and only then calls update, because the update methods find those generated
 * controls by their position among their parent's children. The update methods copy Values (sysval
 * bytes, holidays, alarm, error and voltage logs, tied message sequences, schedule and gain
 * tables) into the controls. The event handlers write each edit straight back into the same
 * arrays, which the file and device code read. The message tab turns zone and message numbers into
 * digit-coded byte commands that the device object uses to record, play and delete. Static Global
 * flags (connected, messaging, receiving, sending, connecting, restoring, waiting) are set here
 * and by the device object, and they decide which tab may be shown, which buttons are enabled and
 * whether the window may close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.IO.Ports;
using System.Collections;
using System.Windows.Threading;

namespace ZalvaVio_2 {
    public partial class DTRadio : Window {

        /// <summary>
        /// Bit positions inside each Values.schedule byte for the two zones offered by zone_draw:
        /// list index 0 uses bit 0 and index 1 uses bit 2. Drawing, updating and copying the
        /// schedule all choose between these two values.
        /// </summary>
        private static int zoneOnOffBit1 = 0;
        private static int zoneOnOffBit2 = 2;

        /// <summary>
        /// Device link, built in the constructor after all setup calls and given this window; every
        /// connect, record, play and delete action goes through it.
        /// </summary>
        private DTRadioDevice dt;
        /// <summary>
        /// Saves, loads, imports and prints settings for the File tab and for the save prompt shown
        /// on close.
        /// </summary>
        private DTFile file = new DTFile();
        /// <summary>
        /// The call order matters. Values must hold data before anything reads it, and every setup
        /// method must have created its generated rows before update looks them up by child index.
        /// </summary>
        public DTRadio() {
            InitializeComponent();
            Values.setupDTValues();
            setup();
            setupSensorTab();
            setupMessages();
            setupMisc();
            setupFileOp();
            setupConnect();
            setupSchedule();
            setupGain();
            dt = new DTRadioDevice(this);
            update();
        }

        /// <summary>
        /// Set to true by any mouse click routed to windowClick and cleared only by
        /// resetRecentClick, so it means "clicked since the last reset"; others read it through
        /// isClickedRecently.
        /// </summary>
        private bool recentClick = false;

        public void setup(){
            connectTab.Foreground = Brushes.Firebrick;
        }

        /// <summary>
        /// Rebuilds the port list from General.availablePorts each time it runs; tabChange calls it
        /// again on entering tab 8 while disconnected, so ports attached later show up.
        /// </summary>
        public void setupConnect() {
            portsOpen.Items.Clear();
            foreach (string port in General.availablePorts()) {
                portsOpen.Items.Add(port);
            }
            if (portsOpen.Items.Count > 0) {
                // The last listed port is preselected. With no ports, both the list and the
                // connect button are disabled, and NoComVisible reacts to that by showing the
                // no-port notice.
                portsOpen.SelectedIndex = portsOpen.Items.Count - 1;
                portsOpen.IsEnabled = true;
                connectButton.IsEnabled = true;
            } else {
                portsOpen.IsEnabled = false;
                connectButton.IsEnabled = false;
            }
        }


        /// <summary>
        /// Generates the holiday rows and the zone sensitivity and on/off controls. updateSensorTab
        /// and the selection handlers later reach these controls only by child index, so the order
        /// in which children are added here is part of the contract.
        /// </summary>
        public void setupSensorTab() {
            // Each of the 14 holiday rows is a horizontal StackPanel holding, in order, the number
            // label, the month box, the slash and the day box. The month box is child 1 and the
            // day box child 3, which the holiday handlers and updateSensorTab depend on. Rows are
            // read back as holidayPanel.Children[i + 1], so one child is expected ahead of them.
            for (int i = 0; i < 14; i++) {
                TextBlock txt = new TextBlock();
                TextBlock slash = new TextBlock();
                StackPanel mPanel = new StackPanel();
                ComboBox bxMonth = new ComboBox();
                ComboBox bxDay = new ComboBox();

                mPanel.HorizontalAlignment = HorizontalAlignment.Center;
                mPanel.Orientation = Orientation.Horizontal;
                mPanel.SetCurrentValue(Grid.RowProperty, i);

                // Rows 10 to 14 (i of 9 and up) have two-digit labels, so they get no left margin
                // while single-digit labels get 6, which keeps the boxes lined up.
                if (i > 8) txt.Margin = new Thickness(0, 5, 15, 5);
                else txt.Margin = new Thickness(6, 5, 15, 5);
                txt.Text = (i + 1).ToString() + ". ";
                slash.Margin = new Thickness(5, 5, 5, 5);
                slash.Text = "/";

                bxDay.Name = "";
                bxDay.Width = 40;
                bxDay.SelectionChanged += new SelectionChangedEventHandler(boxday_SelectionChanged);
                // The day box starts with a single placeholder 0. boxmonth_SelectionChanged hands
                // it to Holiday.monthChange together with its month box whenever the month
                // changes.
                bxDay.Items.Add(0);

                bxMonth.Name = "";
                bxMonth.Width = 40;
                bxMonth.SelectionChanged += new SelectionChangedEventHandler(boxmonth_SelectionChanged);
                // Month items hold 0 to 12, so the selected index equals the month number and
                // index 0 means no holiday; updateSensorTab relies on this when it sets
                // SelectedIndex straight from the stored month.
                for (int j = 0; j < 13; j++) {
                    ComboBoxItem cbTimeZoneItem = new ComboBoxItem();
                    cbTimeZoneItem.Content = j;
                    bxMonth.Items.Add(cbTimeZoneItem);
                }

                mPanel.Children.Add(txt);
                mPanel.Children.Add(bxMonth);
                mPanel.Children.Add(slash);
                mPanel.Children.Add(bxDay);
                
                holidayPanel.Children.Add(mPanel);
            }

            // Gives 23 entries, 20 to 240 in steps of 10, so value = (index + 2) * 10. For
            // example, index 10 is 120; updateSensorTab and analysis_seconds_SelectionChanged use
            // this mapping.
            for (int i = 20; i < 250; i += 10) {
                analysis_seconds.Items.Add(i);
            }

            //Add input/output radio buttons and taglines for each of the inputs/outputs
            for (int i = 0; i < 4; i++) {
                // Each of zones 1 to 4 adds three children to sensorGrid in the order label,
                // sensitivity box, on/off panel. Zone i's box therefore lands at Children[i * 3 +
                // 1] and its panel at Children[i * 3 + 2], the indices updateSensorTab uses.
                TextBlock txt = new TextBlock();
                txt.Margin = new Thickness(0, 3, 5, 5);
                txt.Text = "Zone " + (i + 1);
                txt.SetCurrentValue(Grid.RowProperty, i * 2);
                ComboBox cmbBox = new ComboBox();
                cmbBox.Items.Add("High");
                cmbBox.Items.Add("Med");
                cmbBox.Items.Add("Low");
                cmbBox.HorizontalAlignment = HorizontalAlignment.Right;
                cmbBox.Width = 100;
                cmbBox.Margin = new Thickness(70, 0, 0, 0);
                cmbBox.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                // The box's grid row (0, 2, 4, 6) doubles as the first bit of its zone's pair in
                // sysval[35]. sensitivityComboChange reads it back, so zone 3 (row 4) owns bits 4
                // and 5.
                cmbBox.SetCurrentValue(Grid.RowProperty, i * 2);
                cmbBox.SelectionChanged += new SelectionChangedEventHandler(sensitivityComboChange);
                StackPanel panel = new StackPanel();
                panel.HorizontalAlignment = HorizontalAlignment.Right;
                panel.Margin = new Thickness(0, 4, 0, 10);
                panel.Orientation = Orientation.Horizontal;
                panel.SetCurrentValue(Grid.ColumnProperty, 1);
                // The panel's grid row (1, 3, 5, 7) is what mainzoneChange reads to find the
                // zone's bit in sysval[22]; those rows map to bits 0 to 3.
                panel.SetCurrentValue(Grid.RowProperty, (i * 2) + 1);
                RadioButton on = new RadioButton();
                on.Margin = new Thickness(0);
                on.Content = "On";
                // Both buttons share mainzoneChange, which tells them apart by their "On"/"Off"
                // content, so these Content strings must stay exactly as written.
                on.Checked += new RoutedEventHandler(mainzoneChange);
                RadioButton off = new RadioButton();
                off.Margin = new Thickness(5, 0, 0, 0);
                off.Content = "Off";
                off.Checked += new RoutedEventHandler(mainzoneChange);
                panel.Children.Add(on);
                panel.Children.Add(off);
                sensorGrid.Children.Add(txt);
                sensorGrid.Children.Add(cmbBox);
                sensorGrid.Children.Add(panel);
            }
            for (int i = 0; i < 2; i++) {
                // Zones 5 and 7 get only a label and an on/off panel. Their children land after
                // the twelve added above, at indices 12 to 15, with the panels at 13 and 15.
                TextBlock txt = new TextBlock();
                txt.Margin = new Thickness(0, 3, 5, 5);
                if (i == 0)
                    txt.Text = "Zone 5";
                else
                    txt.Text = "Zone 7 (optional)";
                txt.SetCurrentValue(Grid.RowProperty, i + 8);
                StackPanel panel = new StackPanel();
                panel.HorizontalAlignment = HorizontalAlignment.Right;
                panel.Margin = new Thickness(0, 4, 0, 10);
                panel.Orientation = Orientation.Horizontal;
                panel.SetCurrentValue(Grid.ColumnProperty, 1);
                // mainzoneChange maps rows 8 and 9 to bits 4 and 5 of sysval[22] (row minus 4).
                panel.SetCurrentValue(Grid.RowProperty, i + 8);
                RadioButton on = new RadioButton();
                on.Margin = new Thickness(0);
                on.Content = "On";
                on.Checked += new RoutedEventHandler(mainzoneChange);
                RadioButton off = new RadioButton();
                off.Margin = new Thickness(5, 0, 0, 0);
                off.Content = "Off";
                off.Checked += new RoutedEventHandler(mainzoneChange);
                panel.Children.Add(on);
                panel.Children.Add(off);
                sensorGrid.Children.Add(txt);
                sensorGrid.Children.Add(panel);
            }
        }

        /// <summary>
        /// Fills 28 custom message names numbered 0 to 27. The selected index is used directly as
        /// the recording number and as the value stored in Values.messages, where anything below
        /// 100 is read back as a user message.
        /// </summary>
        public void setupMessages() {
            for (int i = 0; i < 28; i++) {
                String temp = "User Message " + i;
                CustomMessage.Items.Add(temp);
            }

            ManualRecordZone.SelectedIndex = 0;
            autoRecordZone.SelectedIndex = 0;
            CustomMessage.SelectedIndex = 0;
        }



        public void setupMisc() {
            house_interval.SelectedIndex = 0;
        }

        public void setupFileOp() {
            // Load settings is the preselected choice for FileContinue_Click.
            loadSettings.IsChecked = true;
        }
        /// <summary>
        /// Builds one grid per schedule row (eight, labelled by General.dayOfWeek). Each grid has a
        /// fixed first column for the day name and 50 equal columns carrying an hour scale;
        /// Schedule.drawZone later draws into these grids through scheduleHolder.
        /// </summary>
        public void setupSchedule() {
            for (int i = 0; i < 8; i++)
            {
                Grid grid = new Grid();
                grid.Name = "dow" + i;
                grid.Margin = new Thickness(0, 10, 0, 0);

                for (int j = 0; j < 51; j++)
                {
                    ColumnDefinition col = new ColumnDefinition();
                    if (j == 0)
                    {
                        GridLengthConverter converter = new GridLengthConverter();
                        // "30" converts to a fixed 30-pixel width for the day-name column; the
                        // other 50 columns keep the default star width and share the remaining
                        // space.
                        GridLength first = (GridLength)converter.ConvertFromString("30");
                        col.Width = first;
                    }
                    grid.ColumnDefinitions.Add(col);
                }
                for (int j = 0; j < 3; j++)
                {
                    RowDefinition row = new RowDefinition();
                    grid.RowDefinitions.Add(row);
                }

                TextBlock txt = new TextBlock();
                txt.Text = General.dayOfWeek(i);
                txt.SetCurrentValue(Grid.RowProperty, 1);
                TextBlock am = new TextBlock();
                am.Text = "am";
                am.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                // Column 13 is where the morning "6" label sits (j = 6 gives marginCol 13), and
                // column 37 holds the evening "6" (j = 18), so "am" and "pm" sit over the middle
                // of each half.
                am.SetCurrentValue(Grid.ColumnProperty, 13);
                am.Margin = new Thickness(-6, 0, 0, 3);
                TextBlock pm = new TextBlock();
                pm.Text = "pm";
                pm.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                pm.SetCurrentValue(Grid.ColumnProperty, 37);
                pm.Margin = new Thickness(-6, 0, 0, 3);

                grid.Children.Add(am);
                grid.Children.Add(pm);
                grid.Children.Add(txt);

                // Produces 25 hour labels, 12, 1 to 11, 12, 1 to 11, 12, at columns 1, 3, ..., 49,
                // each spanning two columns.
                int timeCount = 12;
                int marginCol = 1;

                for (int j = 0; j < 25; j++)
                {
                    TextBlock txt2 = new TextBlock();
                    txt2.Text = "" + timeCount;
                    txt2.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                    txt2.SetCurrentValue(Grid.RowProperty, 3);
                    txt2.SetCurrentValue(Grid.ColumnProperty, marginCol);
                    int margin = 0;
                    // Single-digit labels (j from 1 to 9 and from 13 to 21) shift left by 3, and
                    // the two-digit ones (10, 11, 12) shift by 6. For example, j = 10 is "10" and
                    // gets -6, while j = 5 is "5" and gets -3.
                    if (j >= 1 && (j <= 9 || j >= 13) && j <= 21) margin = -3; else margin = -6;
                    txt2.Margin = new Thickness(margin, 0, 0, 0);
                    if (timeCount == 12) timeCount = 1; else timeCount++;
                    marginCol = marginCol + 2;
                    grid.Children.Add(txt2);
                }

                scheduleHolder.Children.Add(grid);
            }

            // Draws the schedule legend into keygrid.
            Schedule.drawKey(keygrid);
        }
        /// <summary>
        /// Builds the same eight-grid layout as setupSchedule, but into gainHolder with its own
        /// key. drawupdateGain_Click and Schedule.drawGainZone work on these grids.
        /// </summary>
        public void setupGain()
        {
            for (int i = 0; i < 8; i++)
            {
                Grid grid = new Grid();
                grid.Name = "dow" + i;
                grid.Margin = new Thickness(0, 10, 0, 0);

                for (int j = 0; j < 51; j++)
                {
                    ColumnDefinition col = new ColumnDefinition();
                    if (j == 0)
                    {
                        GridLengthConverter converter = new GridLengthConverter();
                        GridLength first = (GridLength)converter.ConvertFromString("30");
                        col.Width = first;
                    }
                    grid.ColumnDefinitions.Add(col);
                }
                for (int j = 0; j < 3; j++)
                {
                    RowDefinition row = new RowDefinition();
                    grid.RowDefinitions.Add(row);
                }

                TextBlock txt = new TextBlock();
                txt.Text = General.dayOfWeek(i);
                txt.SetCurrentValue(Grid.RowProperty, 1);
                TextBlock am = new TextBlock();
                am.Text = "am";
                am.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                am.SetCurrentValue(Grid.ColumnProperty, 13);
                am.Margin = new Thickness(-6, 0, 0, 3);
                TextBlock pm = new TextBlock();
                pm.Text = "pm";
                pm.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                pm.SetCurrentValue(Grid.ColumnProperty, 37);
                pm.Margin = new Thickness(-6, 0, 0, 3);

                grid.Children.Add(am);
                grid.Children.Add(pm);
                grid.Children.Add(txt);

                int timeCount = 12;
                int marginCol = 1;

                for (int j = 0; j < 25; j++)
                {
                    TextBlock txt2 = new TextBlock();
                    txt2.Text = "" + timeCount;
                    txt2.SetCurrentValue(Grid.ColumnSpanProperty, 2);
                    txt2.SetCurrentValue(Grid.RowProperty, 3);
                    txt2.SetCurrentValue(Grid.ColumnProperty, marginCol);
                    int margin = 0;
                    if (j >= 1 && (j <= 9 || j >= 13) && j <= 21) margin = -3; else margin = -6;
                    txt2.Margin = new Thickness(margin, 0, 0, 0);
                    if (timeCount == 12) timeCount = 1; else timeCount++;
                    marginCol = marginCol + 2;
                    grid.Children.Add(txt2);
                }

                gainHolder.Children.Add(grid);
            }

            Schedule.drawGainKey(keygridGain);
        }

        public void clearSystemNoBatteryTies() {
            //Clears the 'power up/down' messages
            for (int i = 0; i < 15; i++) {
                // Writing 255 into all 15 slots empties sequence row 13, since 255 ends a tied
                // sequence for getZonesTiedCount and drawZone.
                Values.messages[13, i] = 255;
            }
        }

        /// <summary>
        /// Refreshes every tab from Values. It runs from the constructor, after a settings file is
        /// loaded or imported, and after the device password is accepted. Each part resets the
        /// selections it owns, so anything half-entered on screen is replaced.
        /// </summary>
        public void update() {
            updateSensorTab();
            updateMessages();
            updateSecurity();
            updateMisc();
            updateAlarmHistory();
            updateTroubleshoot();
            updateSchedule();
            updateGain();
        }
        public void updateSensorTab() {
            // sysval[2] is the index itself; activeSensor_SelectionChanged writes the index
            // straight back.
            activeSensor.SelectedIndex = Values.sysval[2];

            //Update holidays
            for (int i = 0; i < 14; i++) {
                // Holidays are packed as month/day pairs, with entry i at holidays[2i] and
                // holidays[2i + 1].
                int month = Values.holidays[i * 2];
                int day = Values.holidays[i * 2 + 1];
                StackPanel holidayPanel2 = (StackPanel)(holidayPanel.Children[i + 1]);
                ComboBox day2 = (ComboBox)(holidayPanel2.Children[3]);
                ComboBox month2 = (ComboBox)(holidayPanel2.Children[1]);
                // A month of 0 means no holiday, so only the month box is set and the day box
                // keeps whatever it holds.
                if (month == 0) {
                    month2.SelectedIndex = 0;
                } else {
                    month2.SelectedIndex = month;
                    // Days are stored from 1 and the day box index counts from 0, so day 25
                    // selects index 24.
                    day2.SelectedIndex = day - 1;
                }
            }

            //Relay
            if (Values.sysval[23] == 1) external_relay_onoff.SelectedIndex = 0;
            else external_relay_onoff.SelectedIndex = 1;

            //Alarm Analysis
            if (Values.sysval[32] == 1) alarm_analysis_onoff.SelectedIndex = 0;
            else alarm_analysis_onoff.SelectedIndex = 1;

            // Stored violation counts start at 2, so a value of 5 selects index 3;
            // analysis_violations_SelectionChanged adds the 2 back.
            int analysisViolationsInt = Values.sysval[28];
            int analysisViolationsIndex = analysisViolationsInt - 2;
            analysis_violations.SelectedIndex = analysisViolationsIndex;

            int analysisSecondsInt = Values.sysval[29];
            // A value of 120 gives 120 / 10 - 2 = 10, the index of 120 in the list built by
            // setupSensorTab.
            int analysisSecondsIndex = analysisSecondsInt / 10 - 2;
            analysis_seconds.SelectedIndex = analysisSecondsIndex;

            //Local Device Non Alarm Sensor Input
            BitArray localSensor = General.readByte(Values.sysval[35]);
            // Each zone owns two bits of sysval[35], zone i at bits 2i and 2i + 1. Both clear
            // selects index 0, only the first selects 1, and only the second selects 2. If both
            // bits are set, no branch applies and the box keeps its previous selection.
            for (int i = 0; i < 4; i++) {
                ComboBox cmb = (ComboBox)sensorGrid.Children[(i * 3) + 1];
                int thisbit = i * 2;
                int nextbit = (i * 2) + 1;
                if (localSensor[thisbit] == false && localSensor[nextbit] == false)
                {
                    cmb.SelectedIndex = 0;
                }
                else if (localSensor[thisbit] == true && localSensor[nextbit] == false)
                {
                    cmb.SelectedIndex = 1;
                }
                else if (localSensor[thisbit] == false && localSensor[nextbit] == true)
                {
                    cmb.SelectedIndex = 2;
                }

            }

            //Input/Output
            BitArray io = General.readByte(Values.sysval[22]);
            // Bits 0 to 3 of sysval[22] drive zones 1 to 4. A button that becomes checked raises
            // Checked, so mainzoneChange runs and stores the same bit back.
            for (int i = 0; i < 4; i++) {
                StackPanel sp = (StackPanel)sensorGrid.Children[(i * 3) + 2];
                RadioButton on = (RadioButton)sp.Children[0];
                RadioButton off = (RadioButton)sp.Children[1];
                if (io[i])
                    on.IsChecked = true;
                else
                    off.IsChecked = true;
            }
            // Bits 4 and 5 belong to zones 5 and 7, whose panels sit at sensorGrid.Children[13]
            // and [15]; (i * 2) + 5 gives 13 for i = 4 and 15 for i = 5.
            for (int i = 4; i < 6; i++) {
                StackPanel sp = (StackPanel)sensorGrid.Children[(i * 2) + 5];
                RadioButton on = (RadioButton)sp.Children[0];
                RadioButton off = (RadioButton)sp.Children[1];
                if (io[i])
                    on.IsChecked = true;
                else
                    off.IsChecked = true;
            }
        }

        public void updateMessages() {
            mode.SelectedIndex = Values.sysval[3];
            // A stored 1 shows index 0 and anything else shows index 1, the inverse of
            // power_on_off_messages_SelectionChanged.
            power_on_off_messages.SelectedIndex = Values.sysval[36] == 1 ? 0 : 1;
            // space and space2 both show the same sysval[27] value.
            space.Text = "" + Values.sysval[27];
            space2.Text = "" + Values.sysval[27];

            // Resets every message choice to its first entry and redraws that zone's sequence;
            // drawZone(0) reads sequence row 1, because shiftZone maps index 0 to 1.
            ManualRecordZone.SelectedIndex = 0;
            autoRecordZone.SelectedIndex = 0;
            CustomMessage.SelectedIndex = 0;
            PreSelection.SelectedIndex = 0;
            drawZone(ManualRecordZone.SelectedIndex);
            if (Global.connected) {
                SeqPlayButton.IsEnabled = true;
            }
            else {
                SeqPlayButton.IsEnabled = false;
            }
            // Button states depend on Global.connected and Values.recordings, so they are
            // recomputed whenever this tab is refreshed.
            autoButtons();
            preButtons();
            customButtons();

        }

        public void updateSecurity() {
            // Bits 0 and 1 of sysval[6] encode the mode: 00 is index 0, bit 0 alone is 1, and bit
            // 1 alone is 2. security_mode_SelectionChanged stores the index as the byte, which
            // produces the same bits (1 sets bit 0, 2 sets bit 1).
            BitArray s = General.readByte(Values.sysval[6]);
            if (s[0] == false && s[1] == false) security_mode.SelectedIndex = 0;
            else if (s[0] == true && s[1] == false) security_mode.SelectedIndex = 1;
            else if (s[0] == false && s[1] == true) security_mode.SelectedIndex = 2;
        }

        public void updateMisc() {
            int holdoff = Values.sysval[0];
            int[] holdoffOptions = { 5, 10, 15, 30, 45, 60, 90, 120 };
            // General.variableComboCheck matches the stored value against the allowed list for
            // this box; the matching handler parses the selected item's text back into sysval[0].
            General.variableComboCheck(holdoff, holdoffOptions, alarm_holdoff);

            int busy = Values.sysval[1];
            int[] busyOptions = { 0, 5, 10, 15, 30, 45, 60, 90 };
            General.variableComboCheck(busy, busyOptions, busy_time);

            BitArray access = General.readByte(Values.sysval[4]);
            // Uses the same two-bit encoding as security mode; remote_access_SelectionChanged
            // stores the index 0, 1 or 2 directly.
            if (access[0] == false && access[1] == false) remote_access.SelectedIndex = 0;
            else if (access[0] == true && access[1] == false) remote_access.SelectedIndex = 1;
            else if (access[0] == false && access[1] == true) remote_access.SelectedIndex = 2;

            int extra = Values.sysval[5];
            int[] extraOptions = { 0, 1, 2, 3 };
            General.variableComboCheck(extra, extraOptions, extra_broadcasts);

            // The ID is two bytes, each shown as two digits, so 1 and 5 display as "0105".
            // IDlostFocus splits the text back into the two bytes.
            String idnumFirst = Values.sysval[7].ToString();
            String idnumSecond = Values.sysval[8].ToString();
            if (idnumFirst.Length == 1) idnumFirst = "0" + idnumFirst;
            if (idnumSecond.Length == 1) idnumSecond = "0" + idnumSecond;
            id_num.Text = idnumFirst + idnumSecond;

            // The whole part is followed by the fractional part padded to two digits, so 12 and 5
            // show as "12.05"; the software version below uses the same form.
            String batt1 = Values.sysval[20].ToString();
            String batt2 = Values.sysval[21].ToString();
            if (batt2.Length == 1) batt2 = "0" + batt2;
            voltage.Text = batt1 + "." + batt2;

            String sw1 = Values.sysval[18].ToString();
            String sw2 = Values.sysval[19].ToString();
            if (sw2.Length == 1) sw2 = "0" + sw2;
            software_version.Text = sw1 + "." + sw2;

            int radioVal = Values.sysval[14];
            // Values of 11 and above have no entry and show as index 0.
            radio_type.SelectedIndex = (radioVal < 11) ? radioVal : 0;

            int dayValue = Values.sysval[45];
            daylight_savings.IsChecked = dayValue==1;
            
            // sysval[15] holds twice the chosen interval, with 0 meaning off. A stored 48 turns
            // the message on and selects 24.
            int house_message_interval = Values.sysval[15];
            int house_message_on_off_val; if (house_message_interval != 0) house_message_on_off_val = 0; else house_message_on_off_val = 1;
            house_message_on_off.SelectedIndex = house_message_on_off_val;

            int[] house_message_intervals = { 8, 12, 24, 48, 96 };
            General.variableComboCheckStrict(house_message_interval / 2, house_message_intervals, house_interval);

            // Start and end are hours 0 to 23, and out-of-range values show as 0. The exception is
            // an end of 255, which means the end equals the start.
            int start = Values.sysval[16];
            int end = Values.sysval[17];
            start = start < 24 ? start : 0;
            if (end != 255) end = end < 24 ? end : 0;
            int startMeridian;
            // Converted to a 12-hour index plus a meridian: 14 becomes index 2 with meridian 1,
            // and 0 becomes index 0 with meridian 0.
            if (start > 11) {
                start -= 12;
                startMeridian = 1;
            }
            else {
                startMeridian = 0;
            }

            int endMeridian;
            // An end of 255 copies the start's index and meridian, so both pairs of boxes match;
            // house_end_SelectionChanged then stores 255 again.
            if (end == 255) {
                end = start;
                endMeridian = startMeridian;
            }
            else if (end > 11) {
                end -= 12;
                endMeridian = 1;
            }
            else {
                endMeridian = 0;
            }

            house_start_hour.SelectedIndex = start;
            house_start_meridian.SelectedIndex = startMeridian;
            house_end_time.SelectedIndex = end;
            house_end_meridian.SelectedIndex = endMeridian;
        }

        /// <summary>
        /// Renders all 100 alarm log entries, each nine bytes: month, day, hour, minute, zone bits,
        /// battery high, battery low, event type and event data. A month of 0 marks an empty slot.
        /// </summary>
        public void updateAlarmHistory() {
            Events.Children.Clear();
            for (int i = 0; i < 100; i++) {
                byte month = Values.alarms[i, 0];
                byte day = Values.alarms[i, 1];
                byte hour = Values.alarms[i, 2];
                byte minute = Values.alarms[i, 3];
                byte zones = Values.alarms[i, 4];
                byte batthigh = Values.alarms[i, 5];
                byte battlow = Values.alarms[i, 6];
                byte eventType = Values.alarms[i, 7];
                byte eventTypeData = Values.alarms[i, 8];

                // Minutes are padded to two digits, so 7 prints as "07"; hours are not padded.
                String minStr = (minute.ToString().Length == 1) ? "0" + minute.ToString() : minute.ToString();
                String finalAlarmString = "";
                if (month == 0) {
                    finalAlarmString = (i + 1) + ". No Alarm";
                }
                else if (eventType == 1 || eventType == 2 || eventType == 3 || eventType == 4) {
                    String powerText = "";
                    int powerNum = 0;
                    // For types 2 and 4, the data byte is the part of the voltage printed after
                    // batthigh and the dot, unpadded, so 11 and 8 print as "11.8". For types 1 and
                    // 3, the data byte picks a cause text, and unknown codes leave it empty.
                    if (eventType == 2 || eventType == 4) {
                        powerNum = eventTypeData;
                    }
                    else if (eventType == 1) {
                        if (eventTypeData == 1)
                            powerText = "Key switch";
                        else if (eventTypeData == 2)
                            powerText = "Key switch - battery ok";
                    }
                    else if (eventType == 3) {
                        if (eventTypeData == 1)
                            powerText = "Key switch";
                        else if (eventTypeData == 2)
                            powerText = "Bad battery recovery";
                        else if (eventTypeData == 3)
                            powerText = "System cold start";
                    }

                    String powerString = "";
                    if (eventType == 1)
                        powerString = "Device Powered Off (" + month + "/" + day + " - " + hour + ":" + minStr + " - " + powerText + ")";
                    else if (eventType == 2)
                        powerString = "Device Battery Dead (" + month + "/" + day + " - " + hour + ":" + minStr + " - " + batthigh + "." + powerNum + " Volts)";
                    else if (eventType == 3)
                        powerString = "Device Powered On (" + month + "/" + day + " - " + hour + ":" + minStr + " - " + powerText + ")";
                    else if (eventType == 4)
                        powerString = "Device Battery Low (" + month + "/" + day + " - " + hour + ":" + minStr + " - " + batthigh + "." + powerNum + " Volts)";

                    finalAlarmString = (i + 1) + ". " + powerString;

                }
                else {
                    // Zone bits map as follows: BitArray index 0 to 3 become zones 4, 3, 2, 1 (4 -
                    // j), index 4 becomes zone 6, index 5 zone 7, index 6 zone 5, and index 7 is
                    // ignored. Scanning from 7 down fixes the printed order, so indices 0, 3 and 6
                    // set give "5, 1, 4". With no bits set, the zone list stays empty.
                    BitArray bitZones = General.readByte(zones);
                    String zoneString = "";
                    // started records whether a zone has been written yet, so that later zones get
                    // a ", " separator.
                    Boolean started = false;
                    for (int j = 7; j >= 0; j--) {
                        if (bitZones[j] == true) {
                            if (j < 4) {
                                if (!started) {
                                    started = true;
                                    zoneString += (4 - j).ToString();
                                }
                                else {
                                    zoneString = zoneString + ", " + (4 - j).ToString();
                                }
                            }
                            if (j == 4) {
                                if (!started) {
                                    started = true;
                                    zoneString += "6";
                                }
                                else {
                                    zoneString += ", 6";
                                }
                            }
                            if (j == 5) {
                                if (!started) {
                                    started = true;
                                    zoneString += "7";
                                }
                                else {
                                    zoneString += ", 7";
                                }
                            }
                            if (j == 6) {
                                if (!started) {
                                    started = true;
                                    zoneString += "5";
                                }
                                else {
                                    zoneString += ", 5";
                                }
                            }
                        }
                    }

                    // A battlow value of 1 marks the line with a leading "*".
                    if (battlow == 1) {
                        finalAlarmString = "*" + (i + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + minStr + " - Zone(s) " + zoneString + ")";
                    }
                    else {
                        finalAlarmString = (i + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + minStr + " - Zone(s) " + zoneString + ")";
                    }
                }

                TextBlock tb = new TextBlock();
                tb.Padding = new Thickness(5, 2, 0, 2);
                tb.Text = finalAlarmString;
                Events.Children.Add(tb);
            }
        }
        /// <summary>
        /// Renders the 10-entry error log (month, day, hour, minute, event code, error type), then
        /// the 100-entry voltage log. A month of 0 marks an empty slot in both.
        /// </summary>
        public void updateTroubleshoot() {
            ErrorStack.Children.Clear();
            for (int i = 0; i < 10; i++) {
                int month = Values.errors[i, 0];
                int day = Values.errors[i, 1];
                int hour = Values.errors[i, 2];
                int minute = Values.errors[i, 3];
                int eventType = Values.errors[i, 4];
                int type = Values.errors[i, 5];

                String finalString = "";
                String minStr = (minute.ToString().Length == 1) ? "0" + minute.ToString() : minute.ToString();

                if (month == 0) {
                    finalString = "No Error Data";
                }
                else {
                    // Type 0 prints a plain error line with the event code; any other type prints
                    // as "System Error" followed by its number.
                    if (type == 0) {
                        finalString = "Error (" + month + "/" + day + ", " + hour + ":" + minStr + ", " + eventType + ")";
                    }
                    else {
                        // type represents a fatal error
                        finalString = "System Error " + type + " (" + month + "/" + day + ", " + hour + ":" + minStr + ", " + eventType + ")";
                    }
                }
                TextBlock tb = new TextBlock();
                tb.Text = (i + 1) + ". " + finalString;
                tb.Padding = new Thickness(5, 2, 0, 2);
                ErrorStack.Children.Add(tb);
            }

            VoltageStack.Children.Clear();
            for (int i = 0; i < 100; i++) {
                int month = Values.voltage[i, 0];
                int day = Values.voltage[i, 1];
                int hour = Values.voltage[i, 2];
                int minute = Values.voltage[i, 3];
                int volt1 = Values.voltage[i, 4];
                int volt2 = Values.voltage[i, 5];

                String finalString = "";
                String minStr = (minute.ToString().Length == 1) ? "0" + minute.ToString() : minute.ToString();

                if (month == 0) {
                    finalString = "No Voltage Data";
                }
                else {
                    // Unlike the battery voltage in updateMisc, the fractional part is not padded
                    // here, so 12 and 5 print as "12.5".
                    finalString = "Voltage Data (" + month + "/" + day + ", " + hour + ":" + minStr + ", " + volt1 + "." + volt2 + ")";
                }
                TextBlock tb = new TextBlock();
                tb.Text = (i + 1) + ". " + finalString;
                tb.Padding = new Thickness(5, 2, 0, 2);
                VoltageStack.Children.Add(tb);
            }
        }

        /// <summary>
        /// Resets every schedule input to its first entry and redraws zone index 0, which is bit
        /// zoneOnOffBit1 of each schedule byte.
        /// </summary>
        public void updateSchedule() {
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
            int drawZone = zone_draw.SelectedIndex == 0 ? zoneOnOffBit1 : zoneOnOffBit2;
            Schedule.drawZone(drawZone, scheduleHolder);

            // The copy target list depends on the drawn zone, so it is rebuilt after the draw
            // selection is reset.
            updateZonesToCopy();
        }

        /// <summary>
        /// Gain zones are used directly by index 0 to 3. Each owns two bits of a gain byte, as
        /// drawupdateGain_Click shows.
        /// </summary>
        public void updateGain()
        {
            zone_drawGain.SelectedIndex = 0;
            zone_copyGain.SelectedIndex = 0;
            draw_dowGain.SelectedIndex = 0;
            drawhour0Gain.SelectedIndex = 0;
            drawhour1Gain.SelectedIndex = 0;
            drawmin0Gain.SelectedIndex = 0;
            drawmin1Gain.SelectedIndex = 0;
            drawmeri0Gain.SelectedIndex = 0;
            drawmeri1Gain.SelectedIndex = 0;
            drawHMLO.SelectedIndex = 0;
            int drawZone = zone_drawGain.SelectedIndex;
            Schedule.drawGainZone(drawZone, gainHolder);

            updateGainZonesToCopy();
        }

        /// <summary>
        /// Leaves only the zone that is not being drawn: drawing index 0 (zone 5) removes the 5 and
        /// leaves 7. copySchedule_Click copies between the two zone bits without reading this list.
        /// </summary>
        public void updateZonesToCopy() {
            zone_copy.Items.Clear();
            zone_copy.Items.Add(5);
            zone_copy.Items.Add(7);

            int z = zone_draw.SelectedIndex;
            // The drawn index must be 0 or 1 to match the two items just added.
            zone_copy.Items.RemoveAt(z);

            zone_copy.SelectedIndex = 0;
        }

        public void updateGainZonesToCopy()
        {
            // Lists zones 1 to 4 and removes the one being drawn, so drawing index 2 leaves 1, 2
            // and 4. copyGain_Click turns the chosen number back into an index by subtracting 1.
            zone_copyGain.Items.Clear();
            for (int z = 1; z < 5; z++)
            {
                zone_copyGain.Items.Add(z);
            }

            int z2 = zone_drawGain.SelectedIndex;
            zone_copyGain.Items.RemoveAt(z2);

            zone_copyGain.SelectedIndex = 0;
        }

        /// <summary>
        /// An empty action invoked synchronously on the dispatcher at Render priority. This lets
        /// pending layout and rendering run first, so a "Please wait..." caption is drawn before a
        /// blocking device call starts on the same thread.
        /// </summary>
        private static Action EmptyDelegate = delegate() { };
        
        //Events and such
        private void tabChange(object sender, SelectionChangedEventArgs e) {
            // SelectionChanged also bubbles up from combo boxes inside the tabs, so only events
            // raised by the TabControl itself are handled.
            if (e.Source is TabControl) {
                TabControl tb = sender as TabControl;
                int tabIndex = tb.SelectedIndex;
                
                // While a message operation runs, the view is held on tab 3; while any connection
                // or transfer runs, it is held on tab 8. Setting SelectedIndex here raises this
                // handler again, and that second pass lands in the same branch.
                if(Global.messaging){
                    tb.SelectedIndex = 3;
                    e.Handled = true;
                }else if (Global.connecting || Global.receiving || Global.sending || Global.restoring || Global.waiting) {
                    tb.SelectedIndex = 8;
                    e.Handled = true;
                }else{
                    // Tabs 1, 2 and 3 are rebuilt from Values on every visit, so changes made by a
                    // file load or device read appear. Tab 8 refreshes the port list only while
                    // disconnected.
                    if (tabIndex == 1) {
                        updateGain();
                        e.Handled = true;
                    }
                    if (tabIndex == 2) {
                        updateSchedule();
                        e.Handled = true;
                    }
                    if (tabIndex == 3) {
                        updateMessages();
                        e.Handled = true;
                    }else if(tabIndex == 8){
                        if(!Global.connected) setupConnect();
                        e.Handled = true;
                    }
                }
            }
            
        }

        private void closeWindow(object sender, System.ComponentModel.CancelEventArgs e) {
            // Closing is refused while any device operation flag is set. Otherwise a connected
            // device is disconnected first, the user is offered a settings save, and file.saveExit
            // runs whenever the close was not cancelled.
            if (Global.receiving || Global.sending || Global.connecting || Global.restoring || Global.messaging || Global.waiting) {
                System.Windows.MessageBox.Show("You must wait for your ongoing device operation to end before exiting the program; please wait.", "Please Wait", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                e.Cancel = true;
            }
            else if (Global.connected) {
                bool success = dt.disconnect();
                MessageBoxResult result = System.Windows.MessageBox.Show("Would you like to save the settings you have made to file?", "Save File", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes) {
                    file.saveSettings();
                }
            }
            else {
                MessageBoxResult result = System.Windows.MessageBox.Show("Would you like to save the settings you have made to file?", "Save File", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes) {
                    file.saveSettings();
                }
            }
            if (!e.Cancel) file.saveExit();
        }

        public bool isClickedRecently() {
            return recentClick;
        }

        public void resetRecentClick() {
            recentClick = false;
        }

        private void windowClick(object sender, MouseButtonEventArgs e) {
            // Any mouse click routed here marks the window as recently clicked.
            recentClick = true;
        }


        /// <summary>
        /// Maps a sensitivity box back to its zone through its grid row, since row 2i is the first
        /// of the zone's two bits in sysval[35]. For zone 2 (row 2), choosing index 2 clears bit 2
        /// and sets bit 3. An unset row reads as 0, which is zone 1's row anyway.
        /// </summary>
        private void sensitivityComboChange(object sender, SelectionChangedEventArgs e) {
            ComboBox comboBox = sender as ComboBox;
            object row = comboBox.ReadLocalValue(Grid.RowProperty);
            int currentbit; 
            if (row == DependencyProperty.UnsetValue) currentbit = 0;
            else currentbit = (int)row;
            int nextbit = currentbit + 1;
            BitArray localSensor = General.readByte(Values.sysval[35]);
            if (comboBox.SelectedIndex == 0) {
                localSensor[currentbit] = false;
                localSensor[nextbit] = false;
            }
            else if (comboBox.SelectedIndex == 1) {
                localSensor[currentbit] = true;
                localSensor[nextbit] = false;
            }
            else if (comboBox.SelectedIndex == 2) {
                localSensor[currentbit] = false;
                localSensor[nextbit] = true;
            }

            // The bit array was read from the current byte, so the other zones' bits are kept when
            // it is packed back into sysval[35].
            General.storeByteSysval(localSensor, 35);
        }
        private void boxmonth_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            /* 
             * This is top for selecting holiday month.
             */
            ComboBox box = sender as ComboBox;
            // The sender sits in a holiday row whose child 3 is the day box, so the month box and
            // its own day box are always passed as a pair.
            StackPanel panel = (StackPanel)box.Parent;
            ComboBox lastbox = (ComboBox)(panel.Children[3]);


            Holiday.monthChange(box, lastbox);
            
        }

        private void boxday_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            /* 
             * This is for the holidays day.
             */
            ComboBox box = sender as ComboBox;
            StackPanel panel = (StackPanel)box.Parent;
            StackPanel holidayPanel = (StackPanel)panel.Parent;
            
            // holidayPanel has one child before the holiday rows, so subtracting 1 gives the
            // holiday number 0 to 13 passed to Holiday.dayChange.
            int indexIs = holidayPanel.Children.IndexOf(panel) - 1;
            ComboBox topbox = (ComboBox)(panel.Children[1]);

            Holiday.dayChange(topbox, box, indexIs);
        }

        /// <summary>
        /// Turns the button's panel row into a bit of sysval[22]. Rows 1, 3, 5 and 7 become bits 0
        /// to 3 for zones 1 to 4, and rows 8 and 9 become bits 4 and 5 for zones 5 and 7. The
        /// button's Content decides whether the bit is set ("On") or cleared.
        /// </summary>
        private void mainzoneChange(object sender, RoutedEventArgs e) {
            RadioButton rb = sender as RadioButton;
            object temp = rb.Parent.ReadLocalValue(Grid.RowProperty);
            int bitLookup;
            if (temp == DependencyProperty.UnsetValue) bitLookup = 0;
            else bitLookup = (int)temp;
            // The chain gives correct bits only for the rows setupSensorTab assigns; for example,
            // row 9 is 7 or above and becomes 9 - 4 = 5.
            if (bitLookup == 1) bitLookup = 0; else if (bitLookup == 3) bitLookup = 1; else if (bitLookup == 5) bitLookup = 2; else if (bitLookup >= 7) bitLookup -= 4;

            BitArray bitzones = General.readByte(Values.sysval[22]);
            int index = bitLookup;
            if ((string)rb.Content == "On") bitzones[index] = true; else bitzones[index] = false;
            General.storeByteSysval(bitzones, 22);
        }
        private void activeSensor_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            // The index is stored as the byte, the same value updateSensorTab selects from.
            Values.sysval[2] = (byte)cb.SelectedIndex;
        }
        private void alarm_analysis_onoff_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            // The first entry means on and is stored as 1, while any other entry stores 0;
            // external_relay_onoff below uses the same rule.
            Values.sysval[32] = cb.SelectedIndex == 0 ? (byte)1 : (byte)0;
        }
        private void analysis_violations_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            // Adds back the offset of 2 that updateSensorTab subtracts, so index 3 stores 5.
            Values.sysval[28] = (byte)(cb.SelectedIndex + 2);
        }
        private void analysis_seconds_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            // Index 3 stores (3 + 2) * 10 = 50.
            Values.sysval[29] = (byte)((cb.SelectedIndex + 2) * 10);
        }
        private void external_relay_onoff_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            Values.sysval[23] = cb.SelectedIndex == 0 ? (byte)1 : (byte)0;
        }

        /// <summary>
        /// Recording, playback and deletion need a connection, so all three are disabled while
        /// disconnected. Tying only edits Values.messages, so Tie follows whether the message is
        /// recorded, regardless of the connection.
        /// </summary>
        public void customButtons() {
            // Custom messages use their list index as the recording number, with no shift.
            bool isRecorded = Messages.isRecordedMessage(CustomMessage.SelectedIndex);
            if (Global.connected) {
                SeqPlayButton.IsEnabled = true;
                if (isRecorded) {
                    CustomRecord.IsEnabled = false;
                    CustomPlayback.IsEnabled = true;
                    CustomDelete.IsEnabled = true;
                    CustomTie.IsEnabled = true;
                }
                else {
                    CustomRecord.IsEnabled = true;
                    CustomPlayback.IsEnabled = false;
                    CustomDelete.IsEnabled = false;
                    CustomTie.IsEnabled = false;
                }
            }
            else {
                SeqPlayButton.IsEnabled = false;
                CustomRecord.IsEnabled = false;
                CustomPlayback.IsEnabled = false;
                CustomDelete.IsEnabled = false;
                if (isRecorded)
                    CustomTie.IsEnabled = true;
                else
                    CustomTie.IsEnabled = false;
            }
        }

        /// <summary>
        /// Zone recordings are looked up by the shifted number, so index 5 checks recording 7.
        /// While disconnected, all three buttons are off.
        /// </summary>
        public void autoButtons() {
            if (Global.connected) {
                int actual = shiftZoneAuto(autoRecordZone.SelectedIndex);
                bool isRecorded = Messages.isRecordedMessage(actual);
                if (isRecorded) {
                    autoPlay.IsEnabled = true;
                    autoRecord.IsEnabled = false;
                    autoDelete.IsEnabled = true;
                }
                else {
                    autoPlay.IsEnabled = false;
                    autoRecord.IsEnabled = true;
                    autoDelete.IsEnabled = false;
                }
            }
            else {
                autoPlay.IsEnabled = false;
                autoRecord.IsEnabled = false;
                autoDelete.IsEnabled = false;
            }
        }

        /// <summary>
        /// Preset playback needs only a connection.
        /// </summary>
        public void preButtons() {
            if (Global.connected)
                prePlay.IsEnabled = true;
            else
                prePlay.IsEnabled = false;
        }

        public int shiftZone(int source) {
            // Message-tab zone indexes use the same mapping as automatic recordings.
            return shiftZoneAuto(source);
        }

        /// <summary>
        /// Maps a zone list index to a device zone number: 0 to 4 become 1 to 5, 5 becomes 7, and 6
        /// and above add 3 (6 becomes 9). The result serves both as a row of Values.messages and as
        /// a recording number.
        /// </summary>
        public int shiftZoneAuto(int source) {
            int shifted = 0;
            if (source < 5) {
                shifted = source + 1;
            }
            else if (source == 5) {
                shifted = 7;
            }
            else if (source > 5) {
                shifted = source + 3;
            }
            return shifted;
        }

        /// <summary>
        /// Counts the filled slots of a sequence row up to the first 255 marker, at most 15. With
        /// shift true, the count is capped at 14 so that addCustomMessage and addPreMessage, which
        /// write at index count, stay within slots 0 to 14.
        /// </summary>
        public int getZonesTiedCount(int zone, bool shift) {
            int count = 0;
            for (int i = 0; i < 15; i++) {
                if (Values.messages[zone, i] == 255) {
                    break;
                }
                count++;
            }
            if (shift) {
                if (count > 14) count = 14;
            }
            return count;
        }

        /// <summary>
        /// Rebuilds the "Message Sequence:" text for a zone from its row in Values.messages,
        /// stopping at the first 255. Values below 100 are user messages; values of 100 and up
        /// index PreSelection's items after subtracting 100. For example, a row of 3, 102, 255
        /// gives "User Message 3", then " + " and the content of preset item 2.
        /// </summary>
        public void drawZone(int zone) {
            zone = shiftZone(zone);
            MessageSeq.Text = "Message Sequence: ";
            for (int i = 0; i < 15; i++) {
                if (Values.messages[zone, i] == 255) {
                    return;
                }

                // Text still equal to the bare prefix means nothing has been written yet, so no "
                // + " goes before this entry.
                if (MessageSeq.Text == "Message Sequence: ") {
                    if(Values.messages[zone,i] < 100){
                        MessageSeq.Text += "User Message " + Values.messages[zone, i];
                    }else{
                        ComboBoxItem item = (ComboBoxItem)PreSelection.Items.GetItemAt(Values.messages[zone,i] - 100);
                        MessageSeq.Text += item.Content;
                    }
                }
                else {
                    if (Values.messages[zone, i] < 100) {
                        MessageSeq.Text += " + User Message " + Values.messages[zone, i];
                    }
                    else {
                        ComboBoxItem item = (ComboBoxItem)PreSelection.Items.GetItemAt(Values.messages[zone, i] - 100);
                        MessageSeq.Text += " + " + item.Content;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the selected custom message to the zone's sequence, both on screen and in
        /// Values.messages at the first free slot. The limit is read from the text: 14 "+" signs
        /// mean 15 entries, after which nothing is added.
        /// </summary>
        public void addCustomMessage(int zone) {
            zone = shiftZone(zone);
            int count = getZonesTiedCount(zone, true);
            // Counts "+" signs by the length lost when they are removed; "A + B + C" loses 2
            // characters, so 2 separators mean 3 entries.
            if (!(MessageSeq.Text.Length - MessageSeq.Text.Replace("+", "").Length == 14)) {
                if (MessageSeq.Text == "Message Sequence: ")
                    MessageSeq.Text += CustomMessage.Text;
                else MessageSeq.Text += " + " + CustomMessage.Text;
                // The custom message index 0 to 27 is stored as is, below the 100 threshold that
                // drawZone uses for presets.
                Values.messages[zone, count] = (byte)CustomMessage.SelectedIndex;
                count++;
                
            }
            
            //If there is a set of 15 messages already no further entries can be made.
        }

        /// <summary>
        /// Works like addCustomMessage, but for the selected preset message.
        /// </summary>
        public void addPreMessage(int zone) {
            zone = shiftZone(zone);
            int count = getZonesTiedCount(zone, true);
            if (!(MessageSeq.Text.Length - MessageSeq.Text.Replace("+", "").Length == 14)) {
                if (MessageSeq.Text == "Message Sequence: ")
                    MessageSeq.Text += PreSelection.Text;
                else MessageSeq.Text += " + " + PreSelection.Text;
                // Presets are stored as 100 plus their index, so preset 4 is stored as 104 and
                // drawZone subtracts 100 to find its name again.
                Values.messages[zone, count] = (byte)(100 + PreSelection.SelectedIndex);
                count++;
                
            }
        }

        /// <summary>
        /// Removes the last tied message: its slot becomes 255 and the text is cut before its last
        /// " + ". With "Message Sequence: User Message 1 + User Message 2", cutting at lastPlus - 1
        /// also drops the space before the "+", leaving "Message Sequence: User Message 1". With
        /// one entry or none, the text returns to the bare prefix.
        /// </summary>
        public void removeMessage(int zone) {
            zone = shiftZone(zone);
            int count = getZonesTiedCount(zone, false);
            if (count > 0) {
                Values.messages[zone, count - 1] = 255;
            }
            int lastPlus = MessageSeq.Text.LastIndexOf("+");
            if (lastPlus == -1 || lastPlus == 0)
                MessageSeq.Text = "Message Sequence: ";
            else
                MessageSeq.Text = MessageSeq.Text.Substring(0, lastPlus-1);
        }

        /// <summary>
        /// Clears all 15 slots of the zone's row along with the displayed sequence.
        /// </summary>
        public void removeAllMessages(int zone) {
            zone = shiftZone(zone);
            for (int i = 0; i < 15; i++) {
                Values.messages[zone, i] = 255;
            }
            MessageSeq.Text = "Message Sequence: ";
        }

        /// <summary>
        /// Builds a play command for recording number dest, which comes from shiftZoneAuto when
        /// shift is true and from source + offset otherwise. Each decimal digit goes into its own
        /// byte from index 4 on, with a 0 digit sent as 10. For example, preset 3 with offset 100
        /// gives 103, sent as 1, 10, 3.
        /// </summary>
        public byte[] buildPlayCommand(int source, bool shift, int offset) {
            int dest = 0;
            if (shift) {
                dest = shiftZoneAuto(source);
            }
            else {
                dest = source + offset;
            }

            byte[] cmd;

            // The digit count picks the template: one digit uses Global.play, two use play2, three
            // use play3.
            if (dest > 99) {
                String num = dest.ToString();
                byte newByte1 = (byte)Convert.ToInt32(num.Substring(0, 1));
                byte newByte2 = (byte)Convert.ToInt32(num.Substring(1, 1));
                byte newByte3 = (byte)Convert.ToInt32(num.Substring(2, 1));
                newByte1 = (newByte1 == 0) ? (byte)10 : newByte1;
                newByte2 = (newByte2 == 0) ? (byte)10 : newByte2;
                newByte3 = (newByte3 == 0) ? (byte)10 : newByte3;
                // cmd refers to the array held by Global rather than a copy, so these writes
                // change Global.play3 itself and each call overwrites the digits of the previous
                // one.
                cmd = Global.play3;
                cmd.SetValue(newByte1, 4);
                cmd.SetValue(newByte2, 5);
                cmd.SetValue(newByte3, 6);
            }
            else if (dest > 9) {
                String num = dest.ToString();
                byte newByte1 = (byte)Convert.ToInt32(num.Substring(0, 1));
                byte newByte2 = (byte)Convert.ToInt32(num.Substring(1, 1));
                newByte1 = (newByte1 == 0) ? (byte)10 : newByte1;
                newByte2 = (newByte2 == 0) ? (byte)10 : newByte2;
                cmd = Global.play2;
                cmd.SetValue(newByte1, 4);
                cmd.SetValue(newByte2, 5);
            }
            else {
                cmd = Global.play;
                byte newByte = (byte)dest;
                newByte = (newByte == 0) ? (byte)10 : newByte;
                cmd.SetValue(newByte, 4);
            }

            
            return cmd;
        }

        /// <summary>
        /// Works like buildPlayCommand, but with no shift or offset and with a key byte placed two
        /// positions after the last digit (index 6, 7 or 8 for one, two or three digits).
        /// SeqPlayButton_Click passes key 0 for the first message, 1 for middle ones and 2 for the
        /// last. A key of 0 is sent as 10, like a zero digit.
        /// </summary>
        public byte[] buildPlaySeqCommand(int source, int key) {
            int dest = source;

            byte eom = (byte)key;
            eom = (eom == 0) ? (byte)10 : eom;

            byte[] cmd;

            if (dest > 99) {
                String num = dest.ToString();
                byte newByte1 = (byte)Convert.ToInt32(num.Substring(0, 1));
                byte newByte2 = (byte)Convert.ToInt32(num.Substring(1, 1));
                byte newByte3 = (byte)Convert.ToInt32(num.Substring(2, 1));
                newByte1 = (newByte1 == 0) ? (byte)10 : newByte1;
                newByte2 = (newByte2 == 0) ? (byte)10 : newByte2;
                newByte3 = (newByte3 == 0) ? (byte)10 : newByte3;
                cmd = Global.playSequence3;
                cmd.SetValue(newByte1, 4);
                cmd.SetValue(newByte2, 5);
                cmd.SetValue(newByte3, 6);
                cmd.SetValue(eom, 8);
            }
            else if (dest > 9) {
                String num = dest.ToString();
                byte newByte1 = (byte)Convert.ToInt32(num.Substring(0, 1));
                byte newByte2 = (byte)Convert.ToInt32(num.Substring(1, 1));
                newByte1 = (newByte1 == 0) ? (byte)10 : newByte1;
                newByte2 = (newByte2 == 0) ? (byte)10 : newByte2;
                cmd = Global.playSequence2;
                cmd.SetValue(newByte1, 4);
                cmd.SetValue(newByte2, 5);
                cmd.SetValue(eom, 7);
            }
            else {
                cmd = Global.playSequence;
                byte newByte = (byte)dest;
                newByte = (newByte == 0) ? (byte)10 : newByte;
                cmd.SetValue(newByte, 4);
                cmd.SetValue(eom, 6);
            }
            return cmd;
        }

        /// <summary>
        /// Record command for one- or two-digit recording numbers, using Global.rec or rec2 and the
        /// same digit coding as buildPlayCommand. For example, custom message 12 with shift false
        /// puts 1 and 2 at indices 4 and 5.
        /// </summary>
        public byte[] buildRecCommand(int source, bool shift) {
            int dest = 0;
            if (shift) {
                dest = shiftZoneAuto(source);
            }
            else {
                dest = source;
            }

            byte[] cmd;

            if (dest > 9) {
                String num = dest.ToString();
                byte newByte1 = (byte)Convert.ToInt32(num.Substring(0, 1));
                byte newByte2 = (byte)Convert.ToInt32(num.Substring(1, 1));
                newByte1 = (newByte1 == 0) ? (byte)10 : newByte1;
                newByte2 = (newByte2 == 0) ? (byte)10 : newByte2;
                cmd = Global.rec2;
                cmd.SetValue(newByte1, 4);
                cmd.SetValue(newByte2, 5);
            }
            else {
                cmd = Global.rec;
                byte newByte = (byte)dest;
                newByte = (newByte == 0) ? (byte)10 : newByte;
                cmd.SetValue(newByte, 4);
            }

            return cmd;
        }

        /// <summary>
        /// Delete command with the same digit coding as buildRecCommand, using Global.del or del2.
        /// </summary>
        public byte[] buildDelCommand(int source, bool shift) {
            int dest = 0;
            if (shift) {
                dest = shiftZoneAuto(source);
            }
            else {
                dest = source;
            }

            byte[] cmd;

            if (dest > 9) {
                String num = dest.ToString();
                byte newByte1 = (byte)Convert.ToInt32(num.Substring(0, 1));
                byte newByte2 = (byte)Convert.ToInt32(num.Substring(1, 1));
                newByte1 = (newByte1 == 0) ? (byte)10 : newByte1;
                newByte2 = (newByte2 == 0) ? (byte)10 : newByte2;
                cmd = Global.del2;
                cmd.SetValue(newByte1, 4);
                cmd.SetValue(newByte2, 5);
            }
            else {
                cmd = Global.del;
                byte newByte = (byte)dest;
                newByte = (newByte == 0) ? (byte)10 : newByte;
                cmd.SetValue(newByte, 4);
            }
            return cmd;
        }

        /// <summary>
        /// Stores the mode index in sysval[3], shows groupBox1 for index 0 and groupBox2 for index
        /// 1, then refreshes the three button groups.
        /// </summary>
        private void mode_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            Values.sysval[3] = (byte)cb.SelectedIndex;
            if (mode.SelectedIndex == 0) {
                groupBox1.Visibility = Visibility.Visible;
                groupBox2.Visibility = Visibility.Hidden;
            }
            else if (mode.SelectedIndex == 1) {
                groupBox1.Visibility = Visibility.Hidden;
                groupBox2.Visibility = Visibility.Visible;
            }
            autoButtons();
            customButtons();
            preButtons();
        }

        private void power_on_off_messages_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            // Stores 1 for the first entry and 0 for any other, matching updateMessages.
            Values.sysval[36] = (cb.SelectedIndex == 0) ? (byte)1 : (byte)0;
        }

        private void autoRecordZone_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            autoButtons();
            
        }

        private void CustomMessage_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            customButtons();
        }

        private void ManualRecordZone_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Redraws the sequence of the newly selected zone; the play-sequence button follows
            // the connection state.
            drawZone(ManualRecordZone.SelectedIndex);
            if (Global.connected) {
                SeqPlayButton.IsEnabled = true;
            }
            else {
                SeqPlayButton.IsEnabled = false;
            }
        }

        private void PreSelection_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            preButtons();
        }

        /// <summary>
        /// Works as a two-click toggle. While Global.messaging is false, the first click starts a
        /// zone recording through dt.autoRec and sets the flag, which also holds tabChange on the
        /// messages tab. The next click either marks the recording as present and stops it, or, if
        /// the connection dropped meanwhile, resets the button and flags without contacting the
        /// device.
        /// </summary>
        private void autoRecord_Click(object sender, RoutedEventArgs e) {
            if (!Global.messaging) {
                dt.setDisplay(7);
                Global.messaging = true;
                byte[] cmd = buildRecCommand(autoRecordZone.SelectedIndex, true);
                dt.autoRec(cmd);

            }
            else {
                if (!Global.connected) {
                    Global.recording = false;
                    autoRecord.Content = "Record New Message";
                    Global.messaging = false;
                    autoButtons();
                    dt.setDisplay(8);
                }
                else {
                    int zone = autoRecordZone.SelectedIndex;
                    int actual = shiftZoneAuto(zone);
                    // Recordings are indexed by device zone number, so zone index 5 marks
                    // recordings[7].
                    Values.recordings[actual] = 1;
                    dt.setDisplay(8);
                    dt.stopAutoRec();
                }
            }
        }

        private void autoPlay_Click(object sender, RoutedEventArgs e) {
            // The Render-priority Invoke draws the new caption before dt.play runs on this thread,
            // and Global.messaging stays true for the duration of the call.
            autoPlay.Content = "Please wait...";
            autoPlay.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            Global.messaging = true;
            byte[] cmd = buildPlayCommand(autoRecordZone.SelectedIndex, true, 0);
            dt.play(cmd);
            Global.messaging = false;
            autoPlay.Content = "Playback Recording";
        }

        private void autoDelete_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to delete this message?", "Confirm Delete Action", MessageBoxButton.YesNo, MessageBoxImage.Question);
            // After confirmation, the recording is marked absent before the command is sent, so
            // autoButtons immediately shows the record button again.
            if (result == MessageBoxResult.Yes) {
                int zone = autoRecordZone.SelectedIndex;
                int actual = shiftZoneAuto(zone);
                Values.recordings[actual] = 0;
                autoButtons();
                Global.messaging = true;
                autoDelete.Content = "Please wait...";
                autoDelete.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
                byte[] cmd = buildDelCommand(autoRecordZone.SelectedIndex, true);
                dt.del(cmd);
                autoDelete.Content = "Delete Recording";
                Global.messaging = false;
            }
        }

        /// <summary>
        /// Uses the same toggle as autoRecord_Click, but the recording number is the unshifted
        /// custom message index and stopping goes through dt.stopCustomRec.
        /// </summary>
        private void CustomRecord_Click(object sender, RoutedEventArgs e) {
            if (!Global.messaging) {
                dt.setDisplay(7);
                Global.messaging = true;
                byte[] cmd = buildRecCommand(CustomMessage.SelectedIndex, false);
                dt.customRec(cmd);

            }
            else {
                if (!Global.connected) {
                    Global.recording = false;
                    CustomRecord.Content = "Record New Message";
                    Global.messaging = false;
                    customButtons();
                    preButtons();
                    dt.setDisplay(8);
                }
                else {
                    int zone = CustomMessage.SelectedIndex;
                    Values.recordings[zone] = 1;
                    dt.setDisplay(8);
                    dt.stopCustomRec();

                }
            }
            
        }

        private void CustomDelete_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to delete this message?", "Confirm Delete Action", MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Same as autoDelete_Click, using the unshifted custom message index.
            if (result == MessageBoxResult.Yes) {
                int zone = CustomMessage.SelectedIndex;
                Values.recordings[zone] = 0;
                customButtons();
                Global.messaging = true;
                CustomDelete.Content = "Please wait...";
                CustomDelete.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
                byte[] cmd = buildDelCommand(CustomMessage.SelectedIndex, false);
                dt.del(cmd);
                CustomDelete.Content = "Delete Recording";
                Global.messaging = false;
            }
        }

        private void CustomPlayback_Click(object sender, RoutedEventArgs e) {
            // Plays the custom recording whose number equals the selected list index.
            Global.messaging = true;
            CustomPlayback.Content = "Please wait...";
            CustomPlayback.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            byte[] cmd = buildPlayCommand(CustomMessage.SelectedIndex, false, 0);
            dt.play(cmd);
            CustomPlayback.Content = "Playback Recording";
            Global.messaging = false;
        }

        private void prePlay_Click(object sender, RoutedEventArgs e) {
            // The offset of 100 makes preset n play recording 100 + n, the numbering also used for
            // presets stored in Values.messages.
            Global.messaging = true;
            prePlay.Content = "Please wait...";
            prePlay.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            byte[] cmd = buildPlayCommand(PreSelection.SelectedIndex, false, 100);
            dt.play(cmd);
            prePlay.Content = "Playback Recording";
            Global.messaging = false;
        }

        /// <summary>
        /// Plays the selected zone's tied sequence one command at a time. A single message uses a
        /// plain play command; longer sequences use sequence commands keyed 0 for the first, 2 for
        /// the last and 1 in between, so three messages send keys 0, 1, 2 and two send 0, 2. Stored
        /// values are passed unshifted, so presets play their 100-based number, and an empty
        /// sequence sends nothing.
        /// </summary>
        private void SeqPlayButton_Click(object sender, RoutedEventArgs e) {
            int zone = shiftZone(ManualRecordZone.SelectedIndex);
            int count = getZonesTiedCount(zone, false);
            Global.messaging = true;
            SeqPlayButton.Content = "Please wait...";
            SeqPlayButton.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
            for (int i = 0; i < count; i++) {
                if (count == 1) {
                    int t = Values.messages[zone, i];
                    byte[] cmd = buildPlayCommand(t, false, 0);
                    dt.play(cmd);
                }
                else if (i == 0) {
                    int t = Values.messages[zone, i];
                    byte[] cmd = buildPlaySeqCommand(t, 0);
                    dt.play(cmd);
                }
                else if (i == (count - 1)) {
                    int t = Values.messages[zone, i];
                    byte[] cmd = buildPlaySeqCommand(t, 2);
                    dt.play(cmd);
                }
                else {
                    int t = Values.messages[zone, i];
                    byte[] cmd = buildPlaySeqCommand(t, 1);
                    dt.play(cmd);
                }
            }

            SeqPlayButton.Content = "Play Sequence";
            Global.messaging = false;
        }

        private void CustomTie_Click(object sender, RoutedEventArgs e) {
            // Tie, preset tie, untie and untie-all all act on the zone selected in
            // ManualRecordZone.
            addCustomMessage(ManualRecordZone.SelectedIndex);
        }

        private void preTie_Click(object sender, RoutedEventArgs e) {
            addPreMessage(ManualRecordZone.SelectedIndex);
        }

        private void UntieButton_Click(object sender, RoutedEventArgs e) {
            removeMessage(ManualRecordZone.SelectedIndex);
        }

        private void UntieButtonAll_Click(object sender, RoutedEventArgs e) {
            removeAllMessages(ManualRecordZone.SelectedIndex);
        }



        private void updatePassword_Click(object sender, RoutedEventArgs e) {
            // The old password must match Values.password as text, and the new entry must be
            // non-empty and typed the same twice. The new number is split into a high and a low
            // byte for sysval[24] and sysval[25]: 1234 gives 4 and 1234 - 4 * 256 = 210.
            if (passold.Password == Values.password.ToString()) {
                if (passnew0.Password == "") {
                    System.Windows.MessageBox.Show("You must enter a new password, to change your old one.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }else if (passnew0.Password == passnew1.Password) {
                    int newPass = Convert.ToInt32(passnew0.Password);
                    Values.password = newPass;
                    byte newPassFirst = (byte)(newPass / 256);
                    byte newPassSecond = (byte)(newPass - (newPassFirst * 256));
                    Values.sysval[24] = newPassFirst;
                    Values.sysval[25] = newPassSecond;
                    System.Windows.MessageBox.Show("Your password has been succesfully changed to: "+passnew0.Password, "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    passold.Password = "";
                    passnew0.Password = "";
                    passnew1.Password = "";
                }else {
                    System.Windows.MessageBox.Show("You must enter the same password in both of the new password fields.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else {
                System.Windows.MessageBox.Show("You have entered the old password incorrenctly. If you don't have a password set by default, see the help file for more information.", "Password Change", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void security_mode_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            Values.sysval[6] = (byte)security_mode.SelectedIndex;
        }

        private void spaceCheck(object sender, KeyEventArgs e) {
            // Marks the Space key as handled, so it produces no input in the control this is
            // attached to.
            if (e.Key == Key.Space) {
                e.Handled = true;
            }
        }

        private void passChange(object sender, TextCompositionEventArgs e) {
            string textBoxText = e.Text;
            // Rejects the whole typed text if any character in it is not a digit.
            for (int i = 0; i < textBoxText.Length; ++i) {
                char c = textBoxText[i];
                if (!(Char.IsDigit(c))) {
                    e.Handled = true;
                    break;
                }
            }
        }
        
        /// <summary>
        /// Splits the typed ID into sysval[7] and sysval[8]. An empty box gives 0 and 1, and one or
        /// two digits go to the low byte. Three digits split as 1 + 2 ("123" gives 1 and 23), and
        /// four split 2 + 2. An ID of 0 and 0 is replaced by 0 and 1. The box is then rewritten as
        /// two padded halves, so "123" shows as "0123", and text longer than four digits leaves the
        /// bytes unchanged while the stored ID is shown again.
        /// </summary>
        private void IDlostFocus(object sender, RoutedEventArgs e) {
            if (id_num.Text.Length == 0) {
                Values.sysval[7] = 0;
                Values.sysval[8] = 1;
            }
            else if (id_num.Text.Length == 1 || id_num.Text.Length == 2) {
                Values.sysval[7] = 0;
                Values.sysval[8] = (byte)Convert.ToInt32(id_num.Text);
            }
            else if (id_num.Text.Length == 3) {
                Values.sysval[7] = (byte)Convert.ToInt32(id_num.Text.Substring(0, 1));
                Values.sysval[8] = (byte)Convert.ToInt32(id_num.Text.Substring(1, 2));
            }
            else if (id_num.Text.Length == 4) {
                Values.sysval[7] = (byte)Convert.ToInt32(id_num.Text.Substring(0, 2));
                Values.sysval[8] = (byte)Convert.ToInt32(id_num.Text.Substring(2, 2));
            }

            if (Values.sysval[7] == 0 && Values.sysval[8] == 0) {
                Values.sysval[7] = 0;
                Values.sysval[8] = 1;
            }

            String first = Values.sysval[7].ToString();
            String second = Values.sysval[8].ToString();
            if (first.Length == 1) first = "0" + first;
            if (second.Length == 1) second = "0" + second;
            id_num.Text = first + second;
        }

        private void alarm_holdoff_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Parses the text of the newly selected item into the byte, so the item contents must
            // be plain numbers; busy_time and extra_broadcasts below work the same way.
            ComboBoxItem cbi = (ComboBoxItem)(e.AddedItems[0]);
            string s = cbi.Content.ToString();
            Values.sysval[0] = (byte)Convert.ToInt32(s);
        }

        private void busy_time_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBoxItem cbi = (ComboBoxItem)(e.AddedItems[0]);
            string s = cbi.Content.ToString();
            Values.sysval[1] = (byte)Convert.ToInt32(s);
        }

        private void remote_access_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Stores the index, matching the two-bit decoding in updateMisc.
            Values.sysval[4] = (byte)remote_access.SelectedIndex;
        }

        private void extra_broadcasts_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBoxItem cbi = (ComboBoxItem)(e.AddedItems[0]);
            string s = cbi.Content.ToString();
            Values.sysval[5] = (byte)Convert.ToInt32(s);
        }

        private void radio_type_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Stores the index directly; updateMisc shows values of 11 and above as index 0.
            Values.sysval[14] = (byte)radio_type.SelectedIndex;
        }

        private void daylight_savings_Checked(object sender, RoutedEventArgs e) {
            if (daylight_savings.IsChecked == true) Values.sysval[45] = 1; else Values.sysval[45] = 0;
        }

        private void house_message_on_off_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBoxItem cbi = (ComboBoxItem)(house_interval.Items[house_interval.SelectedIndex]);
            // Index 1 means off and stores 0; otherwise the selected interval is doubled, so 24 is
            // stored as 48.
            Values.sysval[15] = (house_message_on_off.SelectedIndex == 1) ? (byte)0 : (byte)(Convert.ToInt32(cbi.Content) * 2);
        }

        private void house_interval_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Updates only while the message is on, so choosing an interval while it is off does
            // not switch it on.
            if (Values.sysval[15] > 0) {
                ComboBoxItem cbi = (ComboBoxItem)(house_interval.Items[house_interval.SelectedIndex]);
                Values.sysval[15] = (byte)(Convert.ToInt32(cbi.Content) * 2);
            }
        }

        private void house_start_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            int hour = Convert.ToInt32(((ComboBoxItem)house_start_hour.SelectedItem).Content.ToString());
            int meridian = house_start_meridian.SelectedIndex;
            // Converts the 12-hour choice to 0 to 23: 12 am becomes 0, 3 pm becomes 15, and 12 pm
            // stays 12.
            if (hour == 12 && meridian == 0) hour = 0; else if (hour != 12 && meridian == 1) hour += 12;
            Values.sysval[16] = (byte)hour;
        }

        private void house_end_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            int hour = Convert.ToInt32(((ComboBoxItem)house_end_time.SelectedItem).Content.ToString());
            int meridian = house_end_meridian.SelectedIndex;
            if (hour == 12 && meridian == 0) hour = 0; else if (hour != 12 && meridian == 1) hour += 12;
            // An end equal to the start (same index and meridian) is stored as 255, which
            // updateMisc reads back as the same hour as the start.
            if (house_end_time.SelectedIndex == house_start_hour.SelectedIndex && house_end_meridian.SelectedIndex == house_start_meridian.SelectedIndex) Values.sysval[17] = 255; else Values.sysval[17] = (byte)hour;
        }

        private void alarmHistoryFlag_Checked(object sender, RoutedEventArgs e) {
            // Stores 1 while checked and 0 otherwise.
            if (alarmHistoryFlag.IsChecked == false) Values.sysval[26] = 0; else Values.sysval[26] = 1;
        }

        private void FileContinue_Click(object sender, RoutedEventArgs e) {
            // Runs the File tab action chosen by the radio buttons, and the first checked option
            // in this order wins. Only the import path catches a failure in update, which it
            // reports as a file for another device type.
            if (importSettings.IsChecked == true) {
                file.importSettings();
                try {
                    update();
                }
                catch {
                    System.Windows.MessageBox.Show("The settings file you have selected is not for a Lookout DT (Radio Version).", "Invalid File", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

            }
            else if (FileSaveComp.IsChecked == true) {
                file.saveSettings();
            }
            else if (loadSettings.IsChecked == true) {
                file.loadSettings();
                update();
            }
            else if (saveAlarms.IsChecked == true) {
                file.saveAlarms();
            }
            else if (saveVoltage.IsChecked == true) {
                GeneralFile.saveVoltage();
            }
            else if (saveErrors.IsChecked == true) {
                GeneralFile.saveErrors();
            }
            else if (printAlarms.IsChecked == true) {
                // Application.Current.MainWindow points at this window only for the duration of
                // the print call and is set back afterwards; the other print options below do the
                // same.
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;
                GeneralFile.printAlarms();
                Application.Current.MainWindow = prevWin;
            }
            else if (printVoltage.IsChecked == true) {
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;
                GeneralFile.printVoltage();
                Application.Current.MainWindow = prevWin;
            }
            else if (printErrors.IsChecked == true) {
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;
                GeneralFile.printErrors();
                Application.Current.MainWindow = prevWin;
            }
            else if (printSettings.IsChecked == true) {
                Window prevWin = Application.Current.MainWindow;
                Application.Current.MainWindow = this;
                file.printDTRConfig();
                Application.Current.MainWindow = prevWin;
            }
        }

        private void connectButton_Click(object sender, RoutedEventArgs e) {
            // Toggles the connection. While disconnected, it connects to the selected port name
            // and resets the display to 0 on failure; while connected, it disconnects and reports
            // a failure to close.
            if (!Global.connected) {
                bool didSucceed = dt.connect((String)portsOpen.Items.GetItemAt(portsOpen.SelectedIndex));
                if (!didSucceed) {
                    System.Windows.MessageBox.Show("The port you attempted to connect to is already in use.", "Connection Failed");
                    dt.setDisplay(0);
                }
            }
            else if (Global.connected) {
                bool didSucceed = dt.disconnect();
                if (!didSucceed) {
                    System.Windows.MessageBox.Show("Failed to close your currently open port.", "Connection Failed");
                }
            }
        }

        private void loadSettingsConnect_Click(object sender, RoutedEventArgs e) {
            // Only sets display 2 and the receiving flag; the flag also locks tabChange onto tab 8
            // and blocks closing.
            dt.setDisplay(2);
            Global.receiving = true;
        }

        private void sendSettingsConnect_Click(object sender, RoutedEventArgs e) {
            // Sending settings begins with dt.checkTime.
            dt.checkTime();
        }

        private void DeviceRestore_Click(object sender, RoutedEventArgs e) {
            MessageBoxResult result = System.Windows.MessageBox.Show("This will restore your device to factory settings, would you like to continue?", "Caution: Device restore", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes) {
                // After confirmation, sets display 5 and the restoring flag, which keeps the
                // window on tab 8 and blocks closing.
                dt.setDisplay(5);
                Global.restoring = true;
            }
        }

        private void changeTime_Click(object sender, RoutedEventArgs e) {
            // Saves the entered date and time through dt, hides the time panel, clears waiting and
            // moves into the sending state on display 4.
            dt.saveDateTime();
            timeChangeArea.Visibility = Visibility.Collapsed;
            Global.waiting = false;
            dt.setDisplay(4);
            Global.sending = true;

        }

        private void unlockPass_Click(object sender, RoutedEventArgs e) {
            // A correct password completes the connection: display 3, all tabs refreshed from the
            // values read, the password panel hidden, waiting cleared and Global.connected set.
            if (passConnect.Password == Values.password.ToString()) {
                dt.setDisplay(3);
                update();
                passwordArea.Visibility = Visibility.Collapsed;
                Global.waiting = false;
                Global.connected = true;
                System.Windows.MessageBox.Show("The password you entered was correct, all setting have been read from your device.", "Connection Successful", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else {
                System.Windows.MessageBox.Show("You have entered the password incorrectly.","Incorrect Password",MessageBoxButton.OK,MessageBoxImage.Asterisk);
            }
        }

        private void cancelPass_Click(object sender, RoutedEventArgs e) {
            // Clears waiting and disconnects, so leaving the password prompt never completes a
            // connection.
            Global.waiting = false;
            dt.disconnect();
            passwordArea.Visibility = Visibility.Collapsed;
        }

        private void hour_changed(object sender, TextChangedEventArgs e) {
            TextBox box = sender as TextBox;
            int num = 0;
            // An empty box counts as 0 and is left empty; larger numbers are clamped to 23.
            if (box.Text == "")
            {
                num = 0;
            }
            else{
                num = Convert.ToInt32(box.Text);
            }

            if (num > 23) {
                box.Text = "23";
            }
        }

        private void min_changed(object sender, TextChangedEventArgs e) {
            TextBox box = sender as TextBox;
            // Same clamp as hour_changed, with 59 as the limit.
            int num = 0;
            if (box.Text == "")
            {
                num = 0;
            }
            else
            {
                num = Convert.ToInt32(box.Text);
            }

            if (num > 59) {
                box.Text = "59";
            }
        }

        private void copySchedule_Click(object sender, RoutedEventArgs e) {
            // Copies the drawn zone's bit into the other zone's bit: drawing index 0 copies bit 0
            // into bit 2, and index 1 copies bit 2 into bit 0.
            if (zone_draw.SelectedIndex == 0)
                Schedule.copySchedule(zoneOnOffBit1, zoneOnOffBit2);
            else
                Schedule.copySchedule(zoneOnOffBit2, zoneOnOffBit1);
        }

        private void zone_draw_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Redraws the chosen zone's bit and rebuilds the copy target list.
            int drawZone = zone_draw.SelectedIndex == 0 ? zoneOnOffBit1 : zoneOnOffBit2;
            Schedule.drawZone(drawZone, scheduleHolder);
            updateZonesToCopy();
        }

        /// <summary>
        /// Applies the chosen on/off state over the chosen time span. draw_dow index 0 covers
        /// schedule rows 0 to 7, 1 covers rows 0 to 4, 2 covers rows 5 and 6, and 3 and above
        /// select row index - 3. For each of the 48 slots of an affected row, the byte with the
        /// zone's bit set (onoff 0) or cleared is passed with the start and end times to
        /// Schedule.updateOnOff.
        /// </summary>
        private void drawupdate_Click(object sender, RoutedEventArgs e) {
            int drawZone = zone_draw.SelectedIndex == 0 ? zoneOnOffBit1 : zoneOnOffBit2;
            int[] startTime = Schedule.assembleTime(0, drawmeri0, drawhour0, drawmin0);
            int[] endTime = Schedule.assembleTime(1, drawmeri1, drawhour1, drawmin1);

            byte newval = 0;

            if(draw_dow.SelectedIndex == 0 || draw_dow.SelectedIndex == 1 || draw_dow.SelectedIndex ==2 ){
                if (draw_dow.SelectedIndex == 0) {
                    int onoff = drawonoff.SelectedIndex;
                    for (int i = 0; i < 8; i++) {
                        for (int j = 0; j < 48; j++) {
                            // Only the drawn zone's bit changes in the new value: with drawZone 2
                            // and onoff 0, bit 2 is set while bit 0, the other zone's, keeps its
                            // state.
                            BitArray currentByte = General.readByte(Values.schedule[i, j]);
                            currentByte[drawZone] = onoff == 0;
                            byte[] bytes = new byte[1];
                            currentByte.CopyTo(bytes, 0);
                            newval = bytes[0];
                            Schedule.updateOnOff(startTime, endTime, i, j, drawZone, onoff, newval);
                        }
                    }
                }
                else if (draw_dow.SelectedIndex == 1) {
                    int onoff = drawonoff.SelectedIndex;
                    for (int i = 0; i < 5; i++) {
                        for (int j = 0; j < 48; j++) {
                            BitArray currentByte = General.readByte(Values.schedule[i, j]);
                            currentByte[drawZone] = onoff == 0;
                            byte[] bytes = new byte[1];
                            currentByte.CopyTo(bytes, 0);
                            newval = bytes[0];
                            Schedule.updateOnOff(startTime, endTime, i, j, drawZone, onoff, newval);
                        }
                    }
                }
                else if (draw_dow.SelectedIndex == 2) {
                    int onoff = drawonoff.SelectedIndex;
                    for (int i = 5; i < 7; i++) {
                        for (int j = 0; j < 48; j++) {
                            BitArray currentByte = General.readByte(Values.schedule[i, j]);
                            currentByte[drawZone] = onoff == 0;
                            byte[] bytes = new byte[1];
                            currentByte.CopyTo(bytes, 0);
                            newval = bytes[0];
                            Schedule.updateOnOff(startTime, endTime, i, j, drawZone, onoff, newval);
                        }
                    }
                }
                // The grids are redrawn once, after all affected rows are processed.
                Schedule.drawZone(drawZone, scheduleHolder);
            }
            else{//A specific day has been chosen to update
                int onoff = drawonoff.SelectedIndex;
                for (int i = 0; i < 48; i++) {
                    BitArray currentByte = General.readByte(Values.schedule[draw_dow.SelectedIndex-3, i]);
                    currentByte[drawZone] = onoff == 0;
                    byte[] bytes = new byte[1];
                    currentByte.CopyTo(bytes, 0);
                    newval = bytes[0];
                    Schedule.updateOnOff(startTime, endTime, draw_dow.SelectedIndex-3, i, drawZone, onoff, newval);
                }
                Schedule.drawZone(drawZone, scheduleHolder);
            }
        }




        /// <summary>
        /// Works like drawupdate_Click, but on the gain table, where zone index z owns bits 2z and
        /// 2z + 1. Level 0 clears both bits, 1 sets only the first, 2 only the second, and 3 both.
        /// For zone 1 at level 2, bit 2 is cleared and bit 3 is set, and the other zones' bits are
        /// kept.
        /// </summary>
        private void drawupdateGain_Click(object sender, RoutedEventArgs e) {
            int drawZone = zone_drawGain.SelectedIndex;
            int[] startTime = Schedule.assembleTime(0, drawmeri0Gain, drawhour0Gain, drawmin0Gain);
            int[] endTime = Schedule.assembleTime(1, drawmeri1Gain, drawhour1Gain, drawmin1Gain);
            if (draw_dowGain.SelectedIndex == 0 || draw_dowGain.SelectedIndex == 1 || draw_dowGain.SelectedIndex == 2) {
                if (draw_dowGain.SelectedIndex == 0) {
                    int hmlo = drawHMLO.SelectedIndex;
                    for (int i = 0; i < 8; i++) {
                        for (int j = 0; j < 48; j++) {
                            BitArray currentByte = General.readByte(Values.gain[i, j]);
                            if(hmlo == 0){
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = false;
                                currentByte[bit2] = false;
                            }
                            else if (hmlo == 1) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = true;
                                currentByte[bit2] = false;
                            }
                            else if (hmlo == 2) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = false;
                                currentByte[bit2] = true;
                            }
                            else if (hmlo == 3) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = true;
                                currentByte[bit2] = true;
                            }
                            byte[] bytes = new byte[1];
                            currentByte.CopyTo(bytes, 0);
                            byte newval = bytes[0];
                            Schedule.updateGain(startTime, endTime, i, j, drawZone, hmlo, newval);
                        }
                    }
                }
                else if (draw_dowGain.SelectedIndex == 1) {
                    int hmlo = drawHMLO.SelectedIndex;
                    for (int i = 0; i < 5; i++) {
                        for (int j = 0; j < 48; j++) {
                            BitArray currentByte = General.readByte(Values.gain[i, j]);
                            if (hmlo == 0) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = false;
                                currentByte[bit2] = false;
                            }
                            else if (hmlo == 1) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = true;
                                currentByte[bit2] = false;
                            }
                            else if (hmlo == 2) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = false;
                                currentByte[bit2] = true;
                            }
                            else if (hmlo == 3) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = true;
                                currentByte[bit2] = true;
                            }
                            byte[] bytes = new byte[1];
                            currentByte.CopyTo(bytes, 0);
                            byte newval = bytes[0];
                            Schedule.updateGain(startTime, endTime, i, j, drawZone, hmlo, newval);
                        }
                    }
                }
                else if (draw_dowGain.SelectedIndex == 2) {
                    int hmlo = drawHMLO.SelectedIndex;
                    for (int i = 5; i < 7; i++) {
                        for (int j = 0; j < 48; j++) {
                            BitArray currentByte = General.readByte(Values.gain[i, j]);
                            if (hmlo == 0) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = false;
                                currentByte[bit2] = false;
                            }
                            else if (hmlo == 1) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = true;
                                currentByte[bit2] = false;
                            }
                            else if (hmlo == 2) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = false;
                                currentByte[bit2] = true;
                            }
                            else if (hmlo == 3) {
                                int bit1 = drawZone * 2;
                                int bit2 = drawZone * 2 + 1;
                                currentByte[bit1] = true;
                                currentByte[bit2] = true;
                            }
                            byte[] bytes = new byte[1];
                            currentByte.CopyTo(bytes, 0);
                            byte newval = bytes[0];
                            Schedule.updateGain(startTime, endTime, i, j, drawZone, hmlo, newval);
                        }
                    }
                }
                // The gain grids are redrawn once, after all affected rows are processed.
                Schedule.drawGainZone(drawZone, gainHolder);
            }
            else {
                int hmlo = drawHMLO.SelectedIndex;
                for (int i = 0; i < 48; i++) {
                    // A specific day uses gain row index - 3, as in the schedule version.
                    BitArray currentByte = General.readByte(Values.gain[draw_dowGain.SelectedIndex - 3, i]);
                    if (hmlo == 0) {
                        int bit1 = drawZone * 2;
                        int bit2 = drawZone * 2 + 1;
                        currentByte[bit1] = false;
                        currentByte[bit2] = false;
                    }
                    else if (hmlo == 1) {
                        int bit1 = drawZone * 2;
                        int bit2 = drawZone * 2 + 1;
                        currentByte[bit1] = true;
                        currentByte[bit2] = false;
                    }
                    else if (hmlo == 2) {
                        int bit1 = drawZone * 2;
                        int bit2 = drawZone * 2 + 1;
                        currentByte[bit1] = false;
                        currentByte[bit2] = true;
                    }
                    else if (hmlo == 3) {
                        int bit1 = drawZone * 2;
                        int bit2 = drawZone * 2 + 1;
                        currentByte[bit1] = true;
                        currentByte[bit2] = true;
                    }
                    byte[] bytes = new byte[1];
                    currentByte.CopyTo(bytes, 0);
                    byte newval = bytes[0];
                    Schedule.updateGain(startTime, endTime, draw_dowGain.SelectedIndex - 3, i, drawZone, hmlo, newval);
                }
                Schedule.drawGainZone(drawZone, gainHolder);
            }
        }







        private void zone_drawGain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int drawZone = zone_drawGain.SelectedIndex;
            // Redraws the chosen gain zone and rebuilds its copy target list.
            Schedule.drawGainZone(drawZone, gainHolder);
            updateGainZonesToCopy();
        }

        private void copyGain_Click(object sender, RoutedEventArgs e)
        {
            // The item holds a zone number 1 to 4, so subtracting 1 gives the target index for
            // Schedule.copyGain.
            int index = Convert.ToInt32(zone_copyGain.SelectedItem) - 1;
            Schedule.copyGain(zone_drawGain.SelectedIndex, index);
        }

        private void NoComVisible(object sender, DependencyPropertyChangedEventArgs e) {
            // Runs when the enabled state of portsOpen changes; the notice is shown exactly while
            // setupConnect has disabled the list for lack of ports.
            if (!portsOpen.IsEnabled) {
                NoComText.Visibility = Visibility.Visible;
            }
            else {
                NoComText.Visibility = Visibility.Hidden;
            }
        }



    }
}
