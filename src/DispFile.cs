/*
 * Moves the settings held in the static Values arrays to and from text files, and turns alarm
 * history and system settings into readable reports. A settings file holds one decimal byte per
 * line in a fixed order: sysval, analysis, relays, relay_times, holidays, schedule, gain. A last
 * line holds the byte sum of all those values. saveSettings and saveExit write this layout, and
 * loadSettings checks the sum before reading it back in the same order, while importSettings
 * applies the same check to files laid out in another order. saveAlarms and printDispRConfig build
 * text from Values and then save or print it through Windows Forms dialogs.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace ZalvaVio_2
{
    /// <summary>
    /// Holds no state of its own; every method reads or writes the shared static Values fields, so
    /// a load changes what a later save or report sees.
    /// </summary>
    class DispFile
    {
        /// <summary>
        /// Writes the current settings in the settings-file layout to a new file under the user's
        /// temp folder in Lookout\RecoveryFiles, without showing any dialog. It repeats the
        /// serialisation in saveSettings line for line, so a change to the layout has to be made in
        /// both and in loadSettings.
        /// </summary>
        public void saveExit ()
        {
            string temp = "";
            // Running byte sum of every written value; byte addition wraps modulo 256 in the
            // default unchecked context, so values 200 and 100 leave 44.
            byte chksum = 0;
            string chksum_string;
            string tmp_dir;
            string file_path;
            StreamWriter config_file;

            // The blocks must keep this order and size, 50 + 48 + 13 + 16 + 28 + 384 + 384 = 923
            // value lines, because loadSettings reads them back by position.
            for (int i = 0; i < 50; i++)
            {
                temp += Values.sysval[i].ToString ();
                temp += "\r\n";
                chksum += Values.sysval[i];
            }

            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    temp += Values.analysis[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.analysis[i, j];
                }
            }

            for (int i = 0; i < 13; i++)
            {
                temp += Values.relays[i].ToString ();
                temp += "\r\n";
                chksum += Values.relays[i];
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    temp += Values.relay_times[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.relay_times[i, j];
                }
            }

            for (int i = 0; i < 28; i++)
            {
                temp += Values.holidays[i].ToString ();
                temp += "\r\n";
                chksum += Values.holidays[i];
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    temp += Values.schedule[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.schedule[i, j];
                }
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    temp += Values.gain[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.gain[i, j];
                }
            }

            // The sum goes on the last line so a reader can treat every earlier line as data and
            // the final one as the check.
            chksum_string = chksum.ToString ();

            temp += chksum_string;

            tmp_dir = Path.GetTempPath ();

            // CreateDirectory also creates the Lookout folder if it is missing, so one call builds
            // the whole path.
            if (!Directory.Exists (tmp_dir + "Lookout\\RecoveryFiles"))
            {
                Directory.CreateDirectory (tmp_dir + "Lookout\\RecoveryFiles");
            }

            // The name is the current time as a Windows file time, counted in 100-nanosecond
            // steps, so two calls only share a name if they read the same clock value.
            file_path = tmp_dir + "Lookout\\RecoveryFiles\\" + DateTime.Now.ToFileTime ().ToString () + ".disr";

            config_file = new StreamWriter (file_path);
            // WriteLine adds a line break after the checksum; File.ReadLines does not count that
            // trailing break as an extra line, so loading sees 924 lines.
            config_file.WriteLine (temp);
            config_file.Close ();
        }

        /// <summary>
        /// Builds a text report from up to 100 rows of Values.alarms and writes it to a file the
        /// user picks. Each row holds month, day, hour, minute, three data bytes, a status and a
        /// type. If the user cancels the dialog, the report is discarded.
        /// </summary>
        public void saveAlarms ()
        {
            string all_text = "";
            // DateTime.ToString uses the current culture's date and time format, so the header
            // differs between machines.
            string time = DateTime.Now.ToString ();
            string sysname = General.getSysName (Values.system);

            all_text += "Alarm History Display - " + sysname + " - " + time + "\r\n\r\n";
            all_text += "Alarm (Date, Time, Zone)\r\n\r\n";

            for (int i = 0; i < 100; i++)
            {
                byte month = Values.alarms[i, 0];
                byte day = Values.alarms[i, 1];
                byte hour = Values.alarms[i, 2];
                byte minute = Values.alarms[i, 3];
                byte byte1 = Values.alarms[i, 4];
                byte byte2 = Values.alarms[i, 5];
                byte byte3 = Values.alarms[i, 6];
                byte status = Values.alarms[i, 7];
                byte alarm_type = Values.alarms[i, 8];
                string min_string;
                string alarm_string;

                // Pads a single-digit minute, so 5 becomes "05" and 30 stays "30".
                min_string = minute.ToString ().Length == 1 ? "0" + minute.ToString () : minute.ToString ();

                // A month of 0 marks the first unused row, so the report stops there and later
                // rows are not read.
                if (month == 0)
                {
                    break;
                }
                else
                {
                    // Types 1 to 4 are device power and battery events; any other type is reported
                    // as a zone alarm built from the bits of byte1 and byte2.
                    if (alarm_type == 1 || 
                        alarm_type == 2 ||
                        alarm_type == 3 ||
                        alarm_type == 4)
                    {
                        string cold_start_string = "";
                        int read_bat_byte = 0;
                        string message_string;

                        if (alarm_type == 2 ||
                            alarm_type == 4)
                        {
                            // The voltage is printed as byte2, a dot, then byte3 padded to two
                            // digits. For example, 12 and 4 give "12.04", and 12 and 45 give
                            // "12.45".
                            read_bat_byte = byte3;
                        }
                        else if (alarm_type == 1)
                        {
                            // For type 1, a byte3 of 1 or 2 selects the text; other values leave
                            // it empty.
                            if (byte3 == 1)
                                cold_start_string = "Key switch";
                            else if (byte3 == 2)
                                cold_start_string = "Key switch - battery ok";
                        }
                        else if (alarm_type == 3)
                        {
                            // Type 3 maps every byte3 value to some text, with anything outside 1
                            // to 3 shown as Other.
                            if (byte3 == 1)
                                cold_start_string = "Key switch";
                            else if (byte3 == 2)
                                cold_start_string = "Bad battery recovery";
                            else if (byte3 == 3)
                                cold_start_string = "System cold start";
                            else
                                cold_start_string = "Other";
                        }

                        message_string = "";
                        if (alarm_type == 1)
                            message_string = "Device Powered Off (" + month + "/" + day + " - " + hour + ":" + min_string + " - " + cold_start_string + ")";
                        else if (alarm_type == 2)
                            message_string = "Device Battery Dead (" + month + "/" + day + " - " + hour + ":" + min_string + " - " + byte2 + "." + read_bat_byte.ToString ("00") + " Volts)";
                        else if (alarm_type == 3)
                            message_string = "Device Powered On (" + month + "/" + day + " - " + hour + ":" + min_string + " - " + cold_start_string + ")";
                        else if (alarm_type == 4)
                            message_string = "Device Battery Low (" + month + "/" + day + " - " + hour + ":" + min_string + " - " + byte2 + "." + read_bat_byte.ToString ("00") + " Volts)";

                        // Row numbers start at 1, and device events never get the asterisk that
                        // zone alarms can carry.
                        alarm_string = (i + 1) + ". " + message_string;
                    }
                    else
                    {
                        // The bit arrays come from General.readByte; the zone numbers below depend
                        // only on the index each bit has in those arrays.
                        BitArray bitarray0 = General.readByte (byte1);
                        BitArray bitarray1 = General.readByte (byte2);
                        string message = "";
                        // in_message records whether a zone has been written yet, so a comma goes
                        // before every zone but the first.
                        bool in_message = false;

                        // Walks the byte1 indices from 7 down to 0 and maps index 7 to zone 8, 6
                        // to 5, 5 to 7, 4 to 6, and indices 3 to 0 to zones 1 to 4 through 4 - j.
                        // For example, indices 7 and 3 set give "8, 1".
                        for (int j = 7; j >= 0; j--)
                        {
                            if (bitarray0[j] == true)
                            {
                                if (j < 4)
                                {
                                    if (!in_message)
                                    {
                                        in_message = true;
                                        message += (4 - j).ToString ();
                                    }
                                    else
                                    {
                                        message += ", " + (4 - j).ToString ();
                                    }
                                }
                                if (j == 4)
                                {
                                    if (!in_message)
                                    {
                                        in_message = true;
                                        message += "6";
                                    }
                                    else
                                    {
                                        message += ", 6";
                                    }
                                }
                                if (j == 5)
                                {
                                    if (!in_message)
                                    {
                                        in_message = true;
                                        message += "7";
                                    }
                                    else
                                    {
                                        message += ", 7";
                                    }
                                }
                                if (j == 6)
                                {
                                    if (!in_message)
                                    {
                                        in_message = true;
                                        message += "5";
                                    }
                                    else
                                    {
                                        message += ", 5";
                                    }
                                }
                                if (j == 7)
                                {
                                    if (!in_message)
                                    {
                                        in_message = true;
                                        message += "8";
                                    }
                                    else
                                    {
                                        message += ", 8";
                                    }
                                }
                            }
                        }
                        // Indices 0 to 4 of byte2 add zones 11 to 15 in rising order after any
                        // byte1 zones; with index 2 also set, the example above becomes "8, 1,
                        // 13".
                        for (int j = 0; j < 5; j++)
                        {
                            if (bitarray1[j] == true)
                            {
                                if (!in_message)
                                {
                                    in_message = true;
                                    message += (11 + j).ToString ();
                                }
                                else
                                {
                                    message += ", " + (11 + j).ToString ();
                                }

                            }
                        }

                        // A status of 1 puts an asterisk before the row number, marking that row
                        // in the report.
                        if (status == 1)
                        {
                            alarm_string = "*" + (i + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + min_string + " - " + "Zone(s) " + message + ")";
                        }
                        else
                        {
                            alarm_string = (i + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + min_string + " - " + "Zone(s) " + message + ")";
                        }
                    }
                    // Each listed row adds exactly one line to the report.
                    all_text += alarm_string + "\r\n";
                }
            }
            // The closing line is written even when the first row is empty and no alarms were
            // listed.
            all_text += "End of List";

            System.Windows.Forms.SaveFileDialog file_dialog = new System.Windows.Forms.SaveFileDialog ();
            file_dialog.Title = "Please select a location to save the file";
            file_dialog.FileName = "Untitled";
            file_dialog.DefaultExt = ".alm";
            file_dialog.Filter = "Alarm History File (.alm)|*.alm";

            // Nothing is written unless the user confirms with OK.
            if (file_dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter alarm_file = new StreamWriter (file_dialog.FileName);
                alarm_file.WriteLine (all_text);
                alarm_file.Close ();
                MessageBox.Show ("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Lets the user pick a .disr file, checks it and, only if the check passes, overwrites the
        /// Values arrays in the order saveSettings writes them.
        /// </summary>
        public void loadSettings ()
        {
            System.Windows.Forms.OpenFileDialog file_dialog = new System.Windows.Forms.OpenFileDialog ();
            file_dialog.Title = "Please select a valid settings file to load";
            file_dialog.Filter = "Dispatcher Radio Settings|*.disr";

            if (file_dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK)
            {
                StreamReader config_file = new StreamReader (file_dialog.FileName);
                // Counts all lines except the last one, which is taken to be the checksum. A value
                // line that is not a number from 0 to 255 marks the file as bad here, before any
                // setting is overwritten.
                int lines = File.ReadLines (file_dialog.FileName).Count () - 1;
                // A failed TryParse sets value to 0, so a bad line adds nothing to the sum but
                // clears numeric through the &=.
                byte chksum = 0, value;
                bool numeric = true;

                for (int i = 0; i < lines; i++)
                {
                    numeric &= byte.TryParse (config_file.ReadLine (), out value);
                    chksum += value;
                }
                // The line after the counted ones must match the text of the computed sum exactly,
                // so a checksum line with spaces or leading zeros fails.
                if (numeric && config_file.ReadLine () == chksum.ToString ())
                {
                    // Rewinds to the start for the second pass. DiscardBufferedData is needed
                    // because the reader has already buffered text from further on and would
                    // otherwise return that text instead of the first line.
                    config_file.BaseStream.Position = 0;
                    config_file.DiscardBufferedData ();

                    // Reads by position in the saveSettings order; if a block is moved there,
                    // these loops must move with it.
                    for (int i = 0; i < 50; i++)
                        Values.sysval[i] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 12; i++)
                        for (int j = 0; j < 4; j++)
                            Values.analysis[i, j] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 13; i++)
                        Values.relays[i] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 8; i++)
                        for (int j = 0; j < 2; j++)
                            Values.relay_times[i, j] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 28; i++)
                        Values.holidays[i] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 8; i++)
                        for (int j = 0; j < 48; j++)
                            Values.schedule[i, j] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 8; i++)
                        for (int j = 0; j < 48; j++)
                            Values.gain[i, j] = Convert.ToByte (config_file.ReadLine ());
                    MessageBox.Show ("The file has been loaded successfully.", "File Load Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    // The same message covers a non-numeric value line, a wrong sum and a missing
                    // checksum line.
                    System.Windows.Forms.MessageBox.Show ("The file you have selected has been tampered with.", "Bad Settings File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                // The reader is closed only after both passes, since the second pass reuses it.
                config_file.Close ();
            }
        }

        /// <summary>
        /// Uses the same sum check as loadSettings on an .lps file, but reads the values in a
        /// different order: sysval, holidays, schedule, analysis, relays, then relay_times. It
        /// reads 539 values and never touches Values.gain, which keeps whatever it held before.
        /// </summary>
        public void importSettings ()
        {
            System.Windows.Forms.OpenFileDialog file_dialog = new System.Windows.Forms.OpenFileDialog ();
            file_dialog.Title = "Please select a valid settings file to load";
            file_dialog.Filter = "Lookout DOS Settings|*.lps";

            if (file_dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK)
            {
                StreamReader config_file = new StreamReader (file_dialog.FileName);
                int lines = File.ReadLines (file_dialog.FileName).Count () - 1;
                byte chksum = 0, value;
                bool numeric = true;

                for (int i = 0; i < lines; i++)
                {
                    numeric &= byte.TryParse (config_file.ReadLine (), out value);
                    chksum += value;
                }
                // As in loadSettings, the sum covers every line before the last, however many
                // lines the file has.
                if (numeric && config_file.ReadLine () == chksum.ToString ())
                {
                    config_file.BaseStream.Position = 0;
                    config_file.DiscardBufferedData ();

                    for (int i = 0; i < 50; i++)
                        Values.sysval[i] = Convert.ToByte (config_file.ReadLine ());
                    // Holidays come right after sysval in this layout, while the .disr layout puts
                    // analysis, relays and relay_times first.
                    for (int i = 0; i < 28; i++)
                        Values.holidays[i] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 8; i++)
                        for (int j = 0; j < 48; j++)
                            Values.schedule[i, j] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 12; i++)
                        for (int j = 0; j < 4; j++)
                            Values.analysis[i, j] = Convert.ToByte (config_file.ReadLine ());
                    for (int i = 0; i < 13; i++)
                    {
                        Values.relays[i] = Convert.ToByte (config_file.ReadLine ());
                    }
                    for (int i = 0; i < 8; i++)
                        for (int j = 0; j < 2; j++)
                            Values.relay_times[i, j] = Convert.ToByte (config_file.ReadLine ());
                    MessageBox.Show ("The file has been loaded successfully.", "File Load Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show ("The file you have selected has been tampered with.", "Bad Settings File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                config_file.Close ();
            }
        }

        /// <summary>
        /// Builds the same text as saveExit, 923 values and then their byte sum, and writes it to a
        /// .disr path the user picks; cancelling writes nothing and shows no message.
        /// </summary>
        public void saveSettings ()
        {
            string temp = "";
            byte chksum = 0;
            string chksum_string;

            // The block order here defines the .disr layout that loadSettings reads back by
            // position.
            for (int i = 0; i < 50; i++)
            {
                temp += Values.sysval[i].ToString ();
                temp += "\r\n";
                chksum += Values.sysval[i];
            }

            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    temp += Values.analysis[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.analysis[i, j];
                }
            }

            for (int i = 0; i < 13; i++)
            {
                temp += Values.relays[i].ToString ();
                temp += "\r\n";
                chksum += Values.relays[i];
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    temp += Values.relay_times[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.relay_times[i, j];
                }
            }

            for (int i = 0; i < 28; i++)
            {
                temp += Values.holidays[i].ToString ();
                temp += "\r\n";
                chksum += Values.holidays[i];
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    temp += Values.schedule[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.schedule[i, j];
                }
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    temp += Values.gain[i, j].ToString ();
                    temp += "\r\n";
                    chksum += Values.gain[i, j];
                }
            }

            // The sum is stored as decimal text because loadSettings compares it as a string.
            chksum_string = chksum.ToString ();

            temp += chksum_string;

            System.Windows.Forms.SaveFileDialog file_dialog = new System.Windows.Forms.SaveFileDialog ();
            file_dialog.Title = "Please select a location to save the file";
            file_dialog.FileName = "Untitled";
            file_dialog.DefaultExt = ".disr";
            file_dialog.Filter = "Dispatcher Radio Settings|*.disr";

            if (file_dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter config_file = new StreamWriter (file_dialog.FileName);
                config_file.WriteLine (temp);
                config_file.Close ();
                MessageBox.Show ("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Returns a readable report of the system settings taken from fixed Values.sysval indices,
        /// one sentence per line, headed by the system name from General.getSysName and the current
        /// time. It only reads Values, so calling it has no side effects; printDispRConfig prints
        /// its result.
        /// </summary>
        public string buildConfig ()
        {
            string the_file = "";
            string time = DateTime.Now.ToString ();
            string sysname = General.getSysName (Values.system);
            string id1;
            string id2;
            string version;
            string battery;
            string two_digits;

            the_file += sysname + " Setup - " + time + "\r\n\r\n";
            the_file += "Command-time / Alarm holdoff interval is " + Values.sysval[0] + " seconds\r\n";
            the_file += "Busy time interval is " + Values.sysval[1] + " seconds\r\n";

            // A sysval[2] of 0 means Manual and any other value Timer; a sysval[3] of 0 means
            // Automatic and any other value Manual.
            var display = Values.sysval[2] == 0 ? "Manual" : "Timer";
            the_file += "System is in " + display + " mode\r\n";

            display = Values.sysval[3] == 0 ? "Automatic" : "Manual";
            the_file += "System is in " + display + " message mode\r\n";

            string remote_access = "";
            // Values other than 0, 1 and 2 leave the mode text empty.
            if (Values.sysval[4] == 0)
                remote_access = "Off";
            else if (Values.sysval[4] == 1)
                remote_access = "On";
            else if (Values.sysval[4] == 2)
                remote_access = "Mixed";
            the_file += "Remote access mode is " + remote_access + "\r\n";

            // When remote access is off, the extra alarm broadcast count in sysval[5] is left out
            // of the report.
            if (Values.sysval[4] == 0)
                the_file += "Remote access mode is turned Off\r\n";
            else
                the_file += "Extra alarm broadcasts: " + Values.sysval[5] + "\r\n";


            string password = "";
            // As with remote access, values other than 0, 1 and 2 leave the security text empty.
            if (Values.sysval[6] == 0)
                password = "Off";
            else if (Values.sysval[6] == 1)
                password = "Password Protection";
            else if (Values.sysval[6] == 2)
                password = "Full Protection";

            the_file += "Password security: " + password + "\r\n";

            // The identifier is two bytes, each padded to two digits and then joined, so 3 and 42
            // give "0342".
            id1 = Values.sysval[7].ToString ();
            id2 = Values.sysval[8].ToString ();

            if (id1.Length == 1)
                id1 = "0" + id1;
            if (id2.Length == 1)
                id2 = "0" + id2;

            the_file += "Identification number is " + id1 + id2 + "\r\n";

            two_digits = Values.sysval[10].ToString ();

            if (two_digits.Length == 1)
                two_digits = "0" + two_digits;

            // sysval[9] is printed as hours without padding and sysval[10] as padded minutes, so 9
            // and 5 give "9:05".
            the_file += "The time is currently " + Values.sysval[9] + ":" + two_digits + "\r\n";
            // The three date bytes are printed as stored, with no padding.
            the_file += "The date is currently " + Values.sysval[11] + "/" + Values.sysval[12] + "/" + Values.sysval[13] + "\r\n";
            the_file += "The radio type is " + Values.sysval[14] + "\r\n";

            // sysval[15] is halved with integer division, so 5 prints as 2 hours. When sysval[17]
            // is 255, the end hour printed is sysval[16], the same as the start.
            if (Values.sysval[17] == 255)
                the_file += "The housekeeping interval is every " + Values.sysval[15] / 2 + " hours, between " + Values.sysval[16] + ":00 and " + Values.sysval[16] + ":00\r\n";
            else
                the_file += "The housekeeping interval is every " + Values.sysval[15] / 2 + " hours, between " + Values.sysval[16] + ":00 and " + Values.sysval[17] + ":00\r\n";

            version = Values.sysval[18].ToString ();
            two_digits = Values.sysval[19].ToString ();
            if (two_digits.Length == 1)
                two_digits = "0" + two_digits;

            // The version and the battery voltage use the same whole-dot-hundredths form, so 2 and
            // 5 give "2.05".
            var software_ver = version + "." + two_digits;
            the_file += "Software version is " + software_ver + "\r\n";

            battery = Values.sysval[20].ToString ();
            two_digits = Values.sysval[21].ToString ();
            if (two_digits.Length == 1)
                two_digits = "0" + two_digits;

            var battery_volt = battery + "." + two_digits;
            the_file += "Battery voltage is " + battery_volt + "\r\n";

            the_file += "Record time left is " + Values.sysval[27] + " seconds\r\n";

            return the_file;
        }

        /// <summary>
        /// Builds the report, offers to save the settings, and writes the report to a new .cfg file
        /// in the temp Lookout folder. If the user then confirms a printer, it prints that file.
        /// </summary>
        public void printDispRConfig ()
        {
            string the_file = buildConfig ();
            string location = "";
            string tempPath = System.IO.Path.GetTempPath ();
            // Both the Yes and the No branch below write the report file, and the print step reads
            // it back from location.
            MessageBoxResult result = MessageBox.Show ("Would you like to save this configuration for future use? If you do not save the configuration file and you close the program, then any changes you have made will be lost.", "Save Configuration Comfirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

            // The folder is made before either branch because both write into it.
            if (!Directory.Exists (tempPath + "Lookout"))
            {
                Directory.CreateDirectory (tempPath + "Lookout");
            }

            if (result == MessageBoxResult.Yes)
            {
                // saveSettings opens its own save dialog; cancelling it still lets the report be
                // written and printed.
                saveSettings ();
                location = tempPath + "Lookout\\" + DateTime.Now.ToFileTime () + ".cfg";
                StreamWriter temp_file = new StreamWriter (location);
                temp_file.WriteLine (the_file);
                temp_file.Close ();
            }
            else if (result == MessageBoxResult.No)
            {
                location = tempPath + "Lookout\\" + DateTime.Now.ToFileTime () + ".cfg";
                StreamWriter temp_file = new StreamWriter (location);
                temp_file.WriteLine (the_file);
                temp_file.Close ();
            }

            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog ();

            if (dialog.ShowDialog () == System.Windows.Forms.DialogResult.OK)
            {
                StreamReader sr = new StreamReader (location);
                // The report is printed from the file just written, not from the_file, through
                // PrinterDocument with the printer settings chosen in the dialog.
                PrinterDocument document = new PrinterDocument (sr, dialog.PrinterSettings);
                document.print ();
            }
        }
    }
}
