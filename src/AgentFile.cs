/*
 * Turns the shared Values arrays into text files and back, and builds readable reports from them.
 * The settings image is one decimal byte per line: 50 sysval, then 28 holiday, then 8×48 schedule
 * values, then a byte-wrapped sum of them all. saveExit writes this image to a temp recovery
 * folder and saveSettings writes it to a user-chosen .agtr file. loadSettings and importSettings
 * check the sum before copying the values back into Values. saveAlarms renders the alarm table as
 * a numbered list, and buildConfig renders sysval as a setup report that printAgentRConfig stores
 * in the temp folder and then prints through PrinterDocument.
 */
#region Using Directives

using System;
using System.Windows;
using System.Linq;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Controls;

#endregion

namespace ZalvaVio_2
{
    class AgentFile
    {
        /// <summary>
        /// Writes the settings image without asking the user, naming the file by the current time
        /// in the temp recovery folder; layout and checksum match saveSettings, so loadSettings can
        /// read the file back.
        /// </summary>
        public void saveExit()
        {
            string b = "";
            // Running sum of every value written; byte addition wraps modulo 256, so values 200
            // then 100 leave 44.
            byte chksum = 0x00;

            // Save sysvals
            for (int i = 0; i < 50; i++)
            {
                // Each value is stored as its decimal text on its own CRLF-terminated line, so a
                // value of 7 becomes the line "7".
                b = b + Values.sysval[i].ToString();
                b = b + "\r\n";
                chksum += Values.sysval[i];
            }

            // Save holidays
            for (int i = 0; i < 28; i++)
            {
                b = b + Values.holidays[i].ToString();
                b = b + "\r\n";
                chksum += Values.holidays[i];
            }

            // Save schedule
            for (int i = 0; i < 8; i++)
            {
                // The schedule is written row by row, all 48 bytes of row 0 before row 1, which is
                // the order loadSettings reads it back in.
                for (int j = 0; j < 48; j++)
                {
                    b = b + Values.schedule[i, j].ToString();
                    b = b + "\r\n";
                    chksum += Values.schedule[i, j];
                }
            }

            // The checksum goes on the last line, after the 462 value lines (50 + 28 + 8×48).
            string chksumString = chksum.ToString();
            b = b + chksumString;
            
            // Get temporary path on system
            String path = System.IO.Path.GetTempPath();

            // The folder is created under the user's temp path on first use; CreateDirectory also
            // builds the intermediate Lookout folder.
            if (!System.IO.Directory.Exists(path + "Lookout\\RecoveryFiles"))
            {
                System.IO.Directory.CreateDirectory(path + "Lookout\\RecoveryFiles");
            }

            // The name is the current time as a Windows file time, a count of 100-nanosecond
            // ticks, so saves made at different moments get different names.
            string path2 = path + "Lookout\\RecoveryFiles\\" + DateTime.Now.ToFileTime().ToString() + ".agtr";

            StreamWriter sw = new StreamWriter(path2);
            // WriteLine ends the checksum line with a newline; File.ReadLines does not count the
            // empty remainder as a line, so a reader sees 462 value lines plus one checksum line.
            sw.WriteLine(b);
            sw.Close();
        }

        /// <summary>
        /// Renders up to 100 alarm records from Values.alarms into a numbered text list and writes
        /// it to a file the user picks; if the dialog is cancelled, nothing is written.
        /// </summary>
        public void saveAlarms()
        {
            string b = "";
            string date = DateTime.Now.ToString();
            string sysName = General.getSysName(Values.system);
            b = b + "Alarm History Display - " + sysName + " - " + date + "\r\n\r\n";
            b = b + "Alarm (Date, Time, Zone)\r\n\r\n";
            
            // Each record is nine bytes, used below as month, day, hour, minute, zone bitmask,
            // voltage whole part, flag, entry type, and a last byte that is either a cause code or
            // the voltage hundredths.
            for (int i = 0; i < 100; i++)
            {
                byte month = Values.alarms[i, 0];
                byte day = Values.alarms[i, 1];
                byte hour = Values.alarms[i, 2];
                byte min = Values.alarms[i, 3];
                byte zoneSkip = Values.alarms[i, 4];
                byte whole = Values.alarms[i, 5];
                byte flag = Values.alarms[i, 6];
                byte num = Values.alarms[i, 7];
                byte zone = Values.alarms[i, 8];

                // Minutes are padded to two digits, so 5 prints as "05"; hours, months and days
                // are printed unpadded.
                string minString = min.ToString().Length == 1 ? "0" + min.ToString() : min.ToString();
                string s = "";
                
                // A zero month marks the first unused slot and ends the list, so no record after
                // it is printed.
                if (month == 0)
                {
                    break;
                }
                
                // Types 1 to 4 are power and battery events and ignore the zone bitmask; every
                // other type is rendered as a zone alarm.
                if(num == 3 || num == 1 || num == 2 || num == 4)
                {
                    string type = "";
                    int voltage = 0;

                    if (num == 2 || num == 4)
                    {
                       // For battery entries the zone byte holds the hundredths of the voltage,
                       // printed after whole with two digits, so whole 12 and zone 4 give "12.04".
                       voltage = zone;
                    }

                    else if (num == 1)
                    {
                        // For type 1 the last byte picks the cause text; any value other than 1 or
                        // 2 leaves it empty, as does any value other than 1 to 3 for type 3.
                        if (zone == 1) type = "Key switch";
                        else if (zone == 2) type = "Key switch - battery ok";
                    }

                    else if (num == 3)
                    {
                        if (zone == 1) type = "Key switch";
                        else if (zone == 2) type = "Bad battery recovery";
                        else if (zone == 3) type = "System cold start";
                    }


                    // Types 1 and 3 end the message with the cause text, and types 2 and 4 end it
                    // with the voltage in volts.
                    string batteryMessage = "";
                    if (num == 1) batteryMessage = "Device Powered Off (" + month + "/" + day + " - " + hour + ":" + minString + " - " + type + ")";
                    else if (num == 2) batteryMessage = "Device Battery Dead (" + month + "/" + day + " - " + hour + ":" + minString + " - " + whole + "." + voltage.ToString("00") + " Volts)";
                    else if (num == 3) batteryMessage = "Device Powered On (" + month + "/" + day + " - " + hour + ":" + minString + " - " + type + ")";
                    else if (num == 4) batteryMessage = "Device Battery Low (" + month + "/" + day + " - " + hour + ":" + minString + " - " + whole + "." + voltage.ToString("00") + " Volts)";

                    // Entries are numbered by slot plus one, so slot 0 prints as "1.".
                    s = (i + 1).ToString() + ". " + batteryMessage;

                }

                else
                {
                    // BitArray index 0 is the least significant bit. Bits 0 to 3 map to zones 4,
                    // 3, 2, 1, bit 4 to zone 6, bit 5 to zone 7 and bit 6 to zone 5; bit 7 is
                    // never shown.
                    BitArray ba = General.readByte(zoneSkip);
                    string zones = "";
                    bool changed = false;

                    // Scanning from bit 7 down fixes the print order 5, 7, 6, 1, 2, 3, 4; for a
                    // bitmask of 0x41 (bits 6 and 0) the zone text is "5, 4".
                    for (int j = 7; j >= 0; j--)
                    {
                        if (ba[j])
                        {
                            if (j < 4)
                            {
                                // changed records that a zone has already been written, so each
                                // later zone gets a leading comma and the first one does not.
                                if (!changed)
                                {
                                    changed = true;
                                    zones = zones + (4 - j).ToString();
                                }

                                else
                                {
                                    zones = zones + ", " + (4 - j).ToString();
                                }
                            }

                            if (j == 4)
                            {
                                if (!changed)
                                {
                                    changed = true;
                                    zones = zones + "6";
                                }

                                else
                                {
                                    zones = zones + ", 6";
                                }
                            }

                            if (j == 5)
                            {
                                if (!changed)
                                {
                                    changed = true;
                                    zones = zones + "7";
                                }

                                else
                                {
                                    zones = zones + ", 7";
                                }
                            }

                            if (j == 6)
                            {
                                if (!changed)
                                {
                                    changed = true;
                                    zones = zones + "5";
                                }

                                else
                                {
                                    zones = zones + ", 5";
                                }
                            }

                        }
                    }

                    // A flag of 0x01 prefixes the entry with an asterisk; any other flag value
                    // prints the same text without it.
                    if (flag == 0x01)
                    {
                        s = "*" + (i + 1) + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + minString + " - Zone(s) " + zones + ")";
                    }

                    else
                    {
                        s = (i + 1).ToString() + ". Zone Alarm Alerted (" + month + "/" + day + " - " + hour + ":" + minString + " - Zone(s) " + zones + ")";

                    }

                }

                // Each record takes one CRLF-terminated line; the loop stops after 100 entries
                // even if no slot has month 0.
                b = b + s + "\r\n";
            }

            b = b + "End of List";

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Title = "Please select a location to save the file";
            saveFileDialog1.FileName = "Untitled";
            // DefaultExt adds .alm when the user types a name without an extension, which matches
            // the *.alm filter that printAlarms offers.
            saveFileDialog1.DefaultExt = ".alm";
            saveFileDialog1.Filter = "Alarm History File (.alm)|*.alm";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter sw = new StreamWriter(saveFileDialog1.FileName);
                sw.WriteLine(b);
                sw.Close();
                System.Windows.MessageBox.Show("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Lets the user pick an .agtr file, checks it in one pass and copies it into Values only
        /// in a second pass, so a file that fails the check leaves Values untouched.
        /// </summary>
        public void loadSettings() 
        {
            OpenFileDialog openFileDialog4 = new OpenFileDialog();
            openFileDialog4.Title = "Please select a valid settings file to load";
            openFileDialog4.Filter = "Agent Radio Settings|*.agtr";

            if (openFileDialog4.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamReader restore_file = new StreamReader(openFileDialog4.FileName);
                // Every line except the last is treated as a data value and the last as the
                // checksum. The count comes from a separate read of the same file, so
                // restore_file's position is not affected.
                int lines = File.ReadLines(openFileDialog4.FileName).Count() - 1;
                // When TryParse fails, value receives 0, so the sum stays defined while numeric
                // records the failure.
                byte chksum = 0x00, value;
                bool numeric = true;

                for (int i = 0; i < lines; i++)
                {
                    // A blank, non-numeric or out-of-range line fails the check here, before the
                    // second pass could throw on it.
                    numeric &= byte.TryParse(restore_file.ReadLine(), out value);
                    // Byte addition wraps modulo 256 exactly as on the save side, so an unchanged
                    // file reproduces the stored sum.
                    chksum += value;
                }

                // The checksum line is compared as text with the decimal form of the sum, so a sum
                // of 44 matches only a line that reads exactly "44".
                if (numeric && restore_file.ReadLine() == chksum.ToString())
                {
                    // Moving the base stream is not enough on its own, because the reader has
                    // already buffered ahead; DiscardBufferedData drops that buffer so the next
                    // ReadLine starts at the first line.
                    restore_file.BaseStream.Position = 0;
                    restore_file.DiscardBufferedData();

                    // The second pass reads exactly 462 lines in save order (50 sysval, 28
                    // holidays, then the schedule row by row), whatever the file's line count was.
                    for (int i = 0; i < 50; i++)
                        Values.sysval[i] = Convert.ToByte(restore_file.ReadLine());
                    for (int i = 0; i < 28; i++)
                        Values.holidays[i] = Convert.ToByte(restore_file.ReadLine());
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            Values.schedule[i, j] = Convert.ToByte(restore_file.ReadLine());
                        }
                    }

                    System.Windows.MessageBox.Show("The file has been loaded successfully.", "File Load Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

                else
                {
                    // The same message is shown whether a line was not a byte or the sum
                    // disagreed.
                    System.Windows.Forms.MessageBox.Show("File checksum error has been detected.", "Settings File Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }

                // The reader is closed on both the success path and the checksum-failure path.
                restore_file.Close();
            }
        }

        /// <summary>
        /// Works the same way as loadSettings except that the dialog offers *.lps files; the
        /// content must follow the same line layout and checksum to load.
        /// </summary>
        public void importSettings()
        {
            OpenFileDialog openFileDialog4 = new OpenFileDialog();
            openFileDialog4.Title = "Please select a valid settings file to load";
            openFileDialog4.Filter = "Lookout DOS Settings|*.lps";

            if (openFileDialog4.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamReader restore_file = new StreamReader(openFileDialog4.FileName);
                int lines = File.ReadLines(openFileDialog4.FileName).Count() - 1;
                byte chksum = 0x00, value;
                bool numeric = true;

                for (int i = 0; i < lines; i++)
                {
                    numeric &= byte.TryParse(restore_file.ReadLine(), out value);
                    chksum += value;
                }

                // Same text comparison of the checksum line as in loadSettings.
                if (numeric && restore_file.ReadLine() == chksum.ToString())
                {
                    restore_file.BaseStream.Position = 0;
                    restore_file.DiscardBufferedData();

                    for (int i = 0; i < 50; i++)
                        Values.sysval[i] = Convert.ToByte(restore_file.ReadLine());
                    for (int i = 0; i < 28; i++)
                        Values.holidays[i] = Convert.ToByte(restore_file.ReadLine());
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            Values.schedule[i, j] = Convert.ToByte(restore_file.ReadLine());
                        }
                    }

                    System.Windows.MessageBox.Show("The file has been loaded successfully.", "File Load Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

                else
                {
                    System.Windows.Forms.MessageBox.Show("File checksum error has been detected.", "Settings File Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }

                restore_file.Close();
            }
        }

        /// <summary>
        /// Builds the same text image as saveExit but writes it to a user-chosen .agtr file, the
        /// type loadSettings opens; cancelling the dialog discards it.
        /// </summary>
        public void saveSettings()
        {
            string b = "";
            byte chksum = 0x00;

            // Save sysvals
            for (int i = 0; i < 50; i++)
            {
                b = b + Values.sysval[i].ToString();
                b = b + "\r\n";
                chksum += Values.sysval[i];
            }

            // Save holidays
            for (int i = 0; i < 28; i++)
            {
                b = b + Values.holidays[i].ToString();
                b = b + "\r\n";
                chksum += Values.holidays[i];
            }

            // Save schedule
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    b = b + Values.schedule[i, j].ToString();
                    b = b + "\r\n";
                    chksum += Values.schedule[i, j];
                }
            }

            // The checksum is appended as decimal text on the final line, for example "44".
            string chksumString = chksum.ToString();
            b = b + chksumString;
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Title = "Please select a location to save the file";
            saveFileDialog1.FileName = "Untitled";
            saveFileDialog1.DefaultExt = ".agtr";
            saveFileDialog1.Filter = "Agent Radio Settings|*.agtr";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter sw = new StreamWriter(saveFileDialog1.FileName);
                sw.WriteLine(b);
                sw.Close();
                System.Windows.MessageBox.Show("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Renders sysval as a readable setup report and returns it without writing anything. Each
        /// setting is read from a fixed sysval index, and unknown codes generally print as empty
        /// text.
        /// </summary>
        public string buildConfig()
        {
            string b = "";
            string date = DateTime.Now.ToString();
            string sysName = General.getSysName(Values.system);
            b = b + sysName + " Setup - " + date + "\r\n\r\n";
            // Indices 0 and 1 are printed as raw counts of seconds.
            b = b + "Command-time / Alarm holdoff interval is " + Values.sysval[0] + " seconds\r\n";
            b = b + "Busy time interval is " + Values.sysval[1] + " seconds\r\n";
            // Bytes 2 and 3 are two-way: zero selects one wording and any nonzero value selects
            // the other.
            string mode = Values.sysval[2] == 0x00 ? "Manual" : "Timer";
            b = b + "System is in " + mode + " mode\r\n";
            string messageProcessing = Values.sysval[3] == 0x00 ? "Automatic" : "Manual";
            b = b + "System is in " + messageProcessing + " message mode\r\n";
            string remoteControl = "";
            // Byte 4 recognizes 0, 1 and 2; any other value leaves the mode text empty.
            if (Values.sysval[4] == 0x00) remoteControl = "Off";
            else if (Values.sysval[4] == 0x01) remoteControl = "On";
            else if (Values.sysval[4] == 0x02) remoteControl = "Mixed";
            b = b + "Remote access mode is " + remoteControl + "\r\n";

            // The broadcast count in byte 5 is printed only when remote access is not off;
            // otherwise the off state is stated a second time.
            if (Values.sysval[4] == 0x00) b = b + "Remote access mode is turned Off\r\n";
            else b = b + "Extra alarm broadcasts: " + Values.sysval[5] + "\r\n";

            string security = "";
            // Byte 6 follows the same pattern, and an unrecognized value prints an empty security
            // text.
            if (Values.sysval[6] == 0x00) security = "Off";
            else if (Values.sysval[6] == 0x01) security = "Password Protection";
            else if (Values.sysval[6] == 0x02) security = "Full Protection";
            b = b + "Password security: " + security + "\r\n";

            // Each half of the ID is padded to two digits and the halves are joined, so bytes 3
            // and 45 print as "0345".
            string id1 = Values.sysval[7].ToString();
            string id2 = Values.sysval[8].ToString();
            if (id1.Length == 1) id1 = "0" + id1;
            if (id2.Length == 1) id2 = "0" + id2;
            b = b + "Identification number is " + id1 + id2 + "\r\n";

            // Only the minute is padded, so 9 and 5 print as 9:05; date bytes 11, 12 and 13 print
            // unpadded and slash-separated.
            string time_min = Values.sysval[10].ToString();
            if (time_min.Length == 1) time_min = "0" + time_min;
            b = b + "The time is currently " + Values.sysval[9] + ":" + time_min + "\r\n";
            b = b + "The date is currently " + Values.sysval[11] + "/" + Values.sysval[12] + "/" + Values.sysval[13] + "\r\n";
            b = b + "The radio type is " + Values.sysval[14] + "\r\n";

            // Byte 15 is halved with integer division, so 8 gives 4 hours and 7 gives 3. When byte
            // 17 is 255, the window end repeats the start hour from byte 16 instead of printing
            // 255.
            if (Values.sysval[17] == 255)
                b = b + "The housekeeping interval is every " + Values.sysval[15] / 2 + " hours, between " + Values.sysval[16] + ":00 and " + Values.sysval[16] + ":00\r\n";
            else
                b = b + "The housekeeping interval is every " + Values.sysval[15] / 2 + " hours, between " + Values.sysval[16] + ":00 and " + Values.sysval[17] + ":00\r\n";

            // The minor version and the battery fraction are padded to two digits, so 2 and 5
            // print as "2.05".
            string versionMajor = Values.sysval[18].ToString();
            string versionMinor = Values.sysval[19].ToString();
            if (versionMinor.Length == 1) versionMinor = "0" + versionMinor;
            string version = versionMajor + "." + versionMinor;
            b = b + "Software version is " + version + "\r\n";

            string voltageWhole = Values.sysval[20].ToString();
            string voltageFrac = Values.sysval[21].ToString();
            if (voltageFrac.Length == 1) voltageFrac = "0" + voltageFrac;
            string voltage = voltageWhole + "." + voltageFrac;
            b = b + "Battery voltage is " + voltage + "\r\n";

            // Byte 27 is printed directly as seconds; bytes 24 to 26 do not appear in the report.
            b = b + "Record time left is " + Values.sysval[27] + " seconds\r\n";

            b = b + "Manual mode setup is:\r\n";

            // Bits 0 to 6 of byte 22 map straight to zones 1 to 7, unlike the bitmask ordering in
            // saveAlarms; bit 7 is not shown.
            BitArray ba = General.readByte(Values.sysval[22]);
            for (int i = 0; i < 7; i++)
            {
                if (ba[i])
                    b = b + "     Zone " + (i + 1) + " - On\r\n";
                else
                    b = b + "     Zone " + (i + 1) + " - Off\r\n";
            }

            b = b + "External relay setup is:\r\n";

            // Byte 23 uses the same straight bit-to-zone mapping as byte 22.
            BitArray ba1 = General.readByte(Values.sysval[23]);
            for (int i = 0; i < 7; i++)
            {
                if (ba1[i])
                    b = b + "     Zone " + (i + 1) + " - On\r\n";
                else
                    b = b + "     Zone " + (i + 1) + " - Off\r\n";
            }

            return b;
        }

        /// <summary>
        /// Builds the setup report, writes it to a .cfg file in the temp Lookout folder, optionally
        /// saves the settings as well, and prints the .cfg file if the user confirms a printer.
        /// </summary>
        public void printAgentRConfig()
        {
            string b = buildConfig();

            string path = "";
            String path1 = System.IO.Path.GetTempPath();

            // The answer only decides whether saveSettings runs; both answers write the report
            // file.
            MessageBoxResult result = System.Windows.MessageBox.Show("Would you like to save this configuration for future use? If you do not save the configuration file and you close the program, then any changes you have made will be lost.", "Save Configuration Comfirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

            // The folder is created before either branch writes into it.
            if (!System.IO.Directory.Exists(path1 + "Lookout"))
            {
                System.IO.Directory.CreateDirectory(path1 + "Lookout");
            }

            if (result == MessageBoxResult.Yes)
            {
                // saveSettings shows its own save dialog; cancelling it there still lets the .cfg
                // file below be written.
                saveSettings();
                // Naming the file by the current file time gives each call a new report file
                // instead of replacing the previous one.
                path = path1 + "Lookout\\" + DateTime.Now.ToFileTime().ToString() + ".cfg";

                StreamWriter sw = new StreamWriter(path);
                sw.WriteLine(b);
                sw.Close();
            }

            else if (result == MessageBoxResult.No)
            {
                path = path1 + "Lookout\\" + DateTime.Now.ToFileTime().ToString() + ".cfg";

                StreamWriter sw = new StreamWriter(path);
                sw.WriteLine(b);
                sw.Close();
            }

            System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();

            if (pd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The .cfg file written above is the one printed; PrinterDocument takes the reader
                // and closes it after printing.
                StreamReader sr = new StreamReader(path);

                PrinterDocument pr = new PrinterDocument(sr, pd.PrinterSettings);
                pr.print();
                
            }

        }

    }
}
