/*
 * Reads and writes device settings and alarm history as plain text files, one number per line. The
 * system values (50), holidays (28), schedule (8 x 48) and gain (8 x 48), all held in the shared
 * arrays of Values, are written in a fixed order followed by a wrapping byte checksum. saveExit
 * writes that layout to a timestamped file under the temp folder, and saveSettings writes it to a
 * file the user picks. loadSettings and importSettings recompute the checksum before reading
 * anything back in the same order. The alarm and configuration reports are built as text, and
 * printDTRConfig writes the configuration to a temp .cfg file and prints it from there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace ZalvaVio_2
{
    /// <summary>
    /// Holds no state of its own, so each method reads or writes the static arrays in Values
    /// directly and callers can use any instance.
    /// </summary>
    class DTFile
    {
        // Save config of current settings via export
        public void saveExit()
        {
            // The text is built up in memory and written in one go, so nothing reaches disk until
            // every array has been visited.
            string content = "";
            // A byte sum wraps modulo 256, so values 200 and 100 give a checksum of 44;
            // loadSettings repeats the same wrapping sum to compare.
            byte checksum = 0;
            string strChk;
            string tempFolder;
            string path;

            // Save system values
            for (int i = 0; i < 50; i++)
            {
                // Each value goes on its own line with CRLF so the loaders can read it back with
                // one ReadLine per value.
                content += Values.sysval[i].ToString();
                content += "\r\n";
                checksum += Values.sysval[i];
            }

            // Save holiday values
            for (int i = 0; i < 28; i++)
            {
                content += Values.holidays[i].ToString();
                content += "\r\n";
                checksum += Values.holidays[i];
            }

            // Save schedule
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    content += Values.schedule[i, j].ToString();
                    content += "\r\n";
                    checksum += Values.schedule[i, j];
                }
            }

            // Save gain
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    content += Values.gain[i, j].ToString();
                    content += "\r\n";
                    checksum += Values.gain[i, j];
                }
            }

            // Save the check-sum
            strChk = checksum.ToString();
            // The checksum has no trailing CRLF, but WriteLine adds one, so the file has 846 value
            // lines followed by the checksum as its last line.
            content += strChk;

            // Check to see if the folder exists

            tempFolder = System.IO.Path.GetTempPath();

            // CreateDirectory also builds the missing Lookout parent, so one check covers both
            // levels.
            if (!System.IO.Directory.Exists(tempFolder + "Lookout\\RecoveryFiles"))
            {
                System.IO.Directory.CreateDirectory(tempFolder + "Lookout\\RecoveryFiles");
            }

            // Create the file
            path = tempFolder + "Lookout\\RecoveryFiles\\" + DateTime.Now.ToFileTime().ToString() + ".dtr";
            // The name comes from DateTime.ToFileTime, a count of 100-nanosecond ticks, so saves
            // made at different times get different names and all of them stay in the recovery
            // folder.
            StreamWriter sw = new StreamWriter(path);
            sw.WriteLine(content);
            sw.Close();

        }

        /// <summary>
        /// Turns up to 100 rows of Values.alarms into a numbered text report and saves it as .alm
        /// only if the user confirms the save dialog.
        /// </summary>
        public void saveAlarms()
        {
            string content = "";
            string date = DateTime.Now.ToString();
            string sysName = General.getSysName(Values.system);

            // Start the content
            content += "Alarm History Display - " + sysName + " - " + date + "\r\n\r\n"; // Add padding
            content += "Alarm (Date, Time, Zone)\r\n\r\n";

            // Each row holds nine bytes, read by column index 0 to 8; the loop ends early at the
            // first row whose column 0 is zero.
            for (int i = 0; i < 100; i++)
            {
                byte chan = Values.alarms[i, 0];
                byte year = Values.alarms[i, 1];
                byte hour = Values.alarms[i, 2];
                byte min = Values.alarms[i, 3];
                byte volt = Values.alarms[i, 4];
                byte high = Values.alarms[i, 5];
                byte zoneValue = Values.alarms[i, 6];
                byte type = Values.alarms[i, 7];
                byte typeValue = Values.alarms[i, 8];

                // Pads one-digit minutes so that, for example, 9 with minutes 5 prints as "9:05".
                string strMinutes = (min.ToString().Length == 1) ? "0" + min.ToString() : min.ToString();
                string line = "";

                // The padding on the line above runs before this check, but it is harmless because
                // a row with column 0 equal to zero adds nothing to the report.
                if (chan == 0) // No more alarms
                {
                    break;
                }

                // Types 1 to 4 are device events; any other type value, including 0, goes to the
                // zone branch below.
                if (type == 1 || type == 2 || type == 3 || type == 4)
                {

                    string source = "";
                    int lowVolt = 0;

                    // Get vandalism source
                    if (type == 2 || type == 4)
                    {
                        // For the battery types, typeValue is the part after the decimal point. It
                        // is padded to two digits, so high 12 and typeValue 5 print as "12.05".
                        lowVolt = typeValue;
                    }
                    else if (type == 1)
                    {
                        // A typeValue other than the listed codes leaves source empty, so the line
                        // ends with " - )".
                        if (typeValue == 1) source = "Key switch";
                        else if (typeValue == 2) source = "Key switch - battery ok";
                    }
                    else if (type == 3)
                    {
                        // Type 3 has its own code table: typeValue 1 means key switch, 2 bad
                        // battery recovery and 3 cold start.
                        if (typeValue == 1) source = "Key switch";
                        else if (typeValue == 2) source = "Bad battery recovery";
                        else if (typeValue == 3) source = "System cold start";
                    }

                    string description = "";
                    // Every description shares the "chan/year - hour:mm" part. Types 1 and 3 add
                    // the source text, and types 2 and 4 add the voltage built from high and
                    // lowVolt.
                    if(type == 1) description = "Device Powered Off (" + chan + "/" + year + " - " + hour + ":" + strMinutes + " - " + source + ")";
                    else if(type == 2) description = "Device Battery Dead (" + chan + "/" + year + " - " + hour + ":" + strMinutes + " - " + high + "." + lowVolt.ToString("00") + " Volts)";
                    else if(type == 3) description = "Device Powered On (" + chan + "/" + year + " - " + hour + ":" + strMinutes + " - " + source + ")";
                    else if(type == 4) description = "Device Battery Low (" + chan + "/" + year + " - " + hour + ":" + strMinutes + " - " + high + "." + lowVolt.ToString("00") + " Volts)";
                    
                    // Numbering is one-based and follows the row index, so the third row prints as
                    // "3. ".
                    line = (i + 1) + ". " + description;

                }

                else
                {
                    // For zone alarms the volt byte is used as a bit mask. General.readByte turns
                    // it into a BitArray, and each set index adds one zone number.
                    System.Collections.BitArray holder = General.readByte(volt);
                    string zones = "";
                    bool first = false;

                    // Indices are visited from 7 down to 0, and index 7 has no mapping. So the
                    // printed order is zone 5, 7, 6, then 1, 2, 3, 4. With indices 6 and 0 set the
                    // text is "5, 4".
                    for (int j = 7; j >= 0; j--)
                    {
                        if (holder[j])
                        {
                            // Indices 0 to 3 map to zones 4 down to 1 through 4 - j, so index 3 is
                            // zone 1 and index 0 is zone 4.
                            if (j < 4)
                            {
                                if (first == false)
                                {
                                    first = true;
                                    zones += (4 - j).ToString();
                                }
                                else
                                {
                                    zones += ", " + (4 - j).ToString();
                                }
                            }
                            // Indices 4, 5 and 6 map to zones 6, 7 and 5. The first zone written
                            // has no comma, and first then switches each later one to ", n".
                            if (j == 4)
                            {
                                if (first == false)
                                {
                                    first = true;
                                    zones += "6";
                                }
                                else
                                {
                                    zones += ", 6";
                                }
                            }
                            // Index 5 is reported as zone 7.
                            if (j == 5)
                            {
                                if (first == false)
                                {
                                    first = true;
                                    zones += "7";
                                }
                                else
                                {
                                    zones += ", 7";
                                }
                            }
                            // Index 6 is reported as zone 5, and it comes out first in the list
                            // because the loop counts down.
                            if (j == 6)
                            {
                                if (first == false)
                                {
                                    first = true;
                                    zones += "5";
                                }
                                else
                                {
                                    zones += ", 5";
                                }
                            }
                        }
                    }

                    // When zoneValue is 1 the line is marked with a leading "*"; otherwise the
                    // text is the same without the mark.
                    if (zoneValue == 1)
                    {
                        line = "*" + (i + 1) + ". Zone Alarm Alerted (" + chan + "/" + year + " - " + hour + ":" + strMinutes + " - Zone(s) " + zones + ")";
                    }
                    else
                    {
                        line = (i + 1) + ". Zone Alarm Alerted (" + chan + "/" + year + " - " + hour + ":" + strMinutes + " - Zone(s) " + zones + ")";
                    }
                }

                // Even device-event rows whose type matched none of 1 to 4 in the inner if chain
                // still add a line here, though none reach it because the outer test limits them
                // to 1 to 4.
                content += line + "\r\n";
            }

            // The footer is added even when the first row ends the loop, so an empty history gives
            // the headers followed by "End of List".
            content += "End of List";

            // The report is built before the dialog opens; if the user cancels, the text is
            // dropped and nothing is written.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Please select a location to save the file";
            saveFileDialog.FileName = "Untitled";
            saveFileDialog.DefaultExt = ".alm";
            saveFileDialog.Filter = "Alarm History File (.alm)|*.alm";

            // The file is overwritten if it already exists, and the success message is shown only
            // after the writer has been closed.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter sw = new StreamWriter(saveFileDialog.FileName);
                sw.WriteLine(content);
                sw.Close();

                System.Windows.MessageBox.Show("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        // Loads a new DT config file with extension .dtr
        public void loadSettings()
        {
            // Reads a .dtr file in the layout saveSettings writes. Values are replaced only after
            // the checksum test passes, so a bad file leaves all four arrays unchanged.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Please select a valid settings file to load";
            openFileDialog.Filter = "Lookout DT Radio Settings|*.dtr";

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The reader is opened here, while File.ReadLines below opens the file a second
                // time only to count its lines.
                System.IO.StreamReader sr = new StreamReader(openFileDialog.FileName);

                // Get the number of lines
                int length = File.ReadLines(openFileDialog.FileName).Count() - 1;

                // Compute checksum
                byte computedChk = 0, value;
                // TryParse sets value to 0 when it fails, so a bad line adds nothing to the sum.
                // The &= keeps numeric false from then on.
                bool numeric = true;
                // The byte sum wraps, matching how the writer built the checksum. A line that is
                // not a number from 0 to 255 marks the file as bad.
                for (int i = 0; i < length; i++)
                {
                    numeric &= byte.TryParse(sr.ReadLine(), out value);
                    computedChk += value;
                }

                // When EOF is returned, null is returned, so check that
                string str = sr.ReadLine();
                // An empty file gives a length of -1, the loop is skipped and str is null, so the
                // test fails and the error box appears. The compare is on strings, so a checksum
                // line with extra spaces also fails.
                if (numeric && str == computedChk.ToString())
                {

                    // Reset filestream to beginning
                    sr.BaseStream.Position = 0;
                    // StreamReader keeps its own buffer. Without discarding it after moving the
                    // stream position, the next ReadLine would return leftover text from the first
                    // pass instead of line one.
                    sr.DiscardBufferedData();

                    // Read system values
                    for (int i = 0; i < 50; i++)
                        Values.sysval[i] = Convert.ToByte(sr.ReadLine());

                    // Read holiday values
                    for (int i = 0; i < 28; i++)
                        Values.holidays[i] = Convert.ToByte(sr.ReadLine());

                    // Read schedule
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            // Reads row by row with 48 values per row, which matches the order the
                            // writers use, so each value lands back in the same cell.
                            Values.schedule[i, j] = Convert.ToByte(sr.ReadLine());
                        }
                    }

                    // Read gain
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            // The 384 gain values follow the schedule, for 846 reads in all. The
                            // checksum line is left unread.
                            Values.gain[i, j] = Convert.ToByte(sr.ReadLine());
                        }
                    }

                    System.Windows.MessageBox.Show("The file has been loaded successfully.", "File Load Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                    System.Windows.MessageBox.Show("The file you have selected has been tampered with.", "Error: Bad File", MessageBoxButton.OK, MessageBoxImage.Hand);

                // The reader is closed on both the success and the tampered paths, but only if the
                // dialog was confirmed, since it is opened inside that block.
                sr.Close();
            }

        }

        // Load a file, and store them inside the class array fields of Values, but don't commit
        public void importSettings()
        {

            // Reads the .lps layout: system values, holidays, then the 8 x 48 schedule. Values.gain
            // is left as it was.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Uses the same two-pass process as loadSettings: first a checksum over every line but
            // the last, then a rewind and a fixed-order read.
            openFileDialog.Title = "Please select a valid settings file to load";
            openFileDialog.Filter = "Lookout DOS Settings|*.lps";

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The checksum pass covers every line but the last, however many lines the file
                // has, while the read pass below takes 462 values.
                System.IO.StreamReader sr = new StreamReader(openFileDialog.FileName);

                // Get the number of lines to read
                int length = File.ReadLines(openFileDialog.FileName).Count() - 1;

                // Compute checksum
                byte computedChk = 0, value;
                bool numeric = true;
                for (int i = 0; i < length; i++)
                {
                    numeric &= byte.TryParse(sr.ReadLine(), out value);
                    computedChk += value;
                }

                // String at end of file is the checksum, so read that
                string str = sr.ReadLine();
                // A non-numeric line or a mismatched last line sends control to the error box and
                // leaves Values as it was.
                if (numeric && str == computedChk.ToString())
                {

                    // Reset filestream to beginning
                    sr.BaseStream.Position = 0;
                    // The rewind needs both steps: setting the position moves the stream, and
                    // DiscardBufferedData drops text the reader already buffered.
                    sr.DiscardBufferedData();

                    // Read system values
                    for (int i = 0; i < 50; i++)
                        Values.sysval[i] = Convert.ToByte(sr.ReadLine());

                    // Read holiday values
                    for (int i = 0; i < 28; i++)
                        Values.holidays[i] = Convert.ToByte(sr.ReadLine());

                    // Read schedule
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            // After the 384 schedule values the reader stops, and any gain lines
                            // left in the file are not read.
                            Values.schedule[i, j] = Convert.ToByte(sr.ReadLine());
                        }
                    }

                    // This success message uses the WPF MessageBox, while the failure branch below
                    // uses the Windows Forms one.
                    System.Windows.MessageBox.Show("The file has been loaded successfully.", "File Load Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                    System.Windows.Forms.MessageBox.Show("The file you have selected has been tampered with.", "Bad Settings File", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                sr.Close();
            }
        }

        // Save config in Values inside a file with extension .dtr
        public void saveSettings()
        {
            // Builds the same 847-line text as saveExit, but the user picks the destination.
            string content = "";
            byte checksum = 0;
            string strChk;

            // Save system values
            for (int i = 0; i < 50; i++)
            {
                // The order here, system values, holidays, schedule and then gain, is the order
                // loadSettings reads back. Changing it on one side breaks the other.
                content += Values.sysval[i].ToString();
                content += "\r\n";
                checksum += Values.sysval[i];
            }

            // Save holiday values
            for (int i = 0; i < 28; i++)
            {
                content += Values.holidays[i].ToString();
                content += "\r\n";
                checksum += Values.holidays[i];
            }

            // Save schedule
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    content += Values.schedule[i, j].ToString();
                    content += "\r\n";
                    checksum += Values.schedule[i, j];
                }
            }

            // Save gain
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    content += Values.gain[i, j].ToString();
                    content += "\r\n";
                    checksum += Values.gain[i, j];
                }
            }

            // Save the check-sum
            strChk = checksum.ToString();
            // The wrapping sum of all 846 values is written as the last line, which is what the
            // loaders compare against.
            content += strChk;


            // The text and checksum are built before the dialog opens, so cancelling discards them
            // without touching any file.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Please select a location to save the file";
            saveFileDialog.FileName = "Untitled";
            saveFileDialog.DefaultExt = ".dtr";
            saveFileDialog.Filter = "Lookout DT Radio Settings|*.dtr";

            // Only an OK result writes the file. printDTRConfig calls this method, so its Yes path
            // can still end with no .dtr file saved.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter sw = new StreamWriter(saveFileDialog.FileName);
                sw.WriteLine(content);
                sw.Close();

                System.Windows.MessageBox.Show("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        /// <summary>
        /// Formats selected entries of Values.sysval as a readable setup report. printDTRConfig
        /// writes this text to a .cfg file for printing.
        /// </summary>
        public String buildConfig()
        {
            string content = "";
            string date = DateTime.Now.ToString();
            string sysName = General.getSysName(Values.system);

            // Header
            content += sysName + " Setup - " + date + "\r\n\r\n"; // Add padding

            // Intervals
            content += "Command-time / Alarm holdoff interval is " + Values.sysval[0] +" seconds\r\n";
            content += "Busy time interval is " + Values.sysval[1] +" seconds\r\n" ;

            // Each of these flags is read as zero versus non-zero, so any non-zero value selects
            // the second wording.
            string system = (Values.sysval[2] == 0) ? "Manual" : "Timer";
            content += "System is in " + system + " mode\r\n";
            string msgMode = (Values.sysval[3] == 0) ? "Automatic" : "Manual";
            content += "System is in " + msgMode + " message mode\r\n";

            string remote = "";
            if (Values.sysval[4] == 0) remote = "Off";
            else if (Values.sysval[4] == 1) remote = "On";
            else if (Values.sysval[4] == 2) remote = "Mixed";
            content += "Remote access mode is " + remote + "\r\n";

            // A sysval[4] value outside 0 to 2 leaves remote empty on the line above, but still
            // prints the extra broadcast count here.
            if (Values.sysval[4] == 0) content += "Remote access mode is turned Off\r\n";
            else content += "Extra alarm broadcasts: " + Values.sysval[5] + "\r\n";

            string security = "";
            if (Values.sysval[6] == 0) security = "Off";
            else if (Values.sysval[6] == 1) security = "Password Protection";
            else if (Values.sysval[6] == 2) security = "Full Protection";
            content += "Password security: " + security + "\r\n";

            // Identification number
            string firstNum = Values.sysval[7].ToString();
            string secondNum = Values.sysval[8].ToString();
            // Both halves are padded to two digits, so values 7 and 3 print as "0703" and 12 and
            // 34 as "1234".
            if (firstNum.Length == 1) firstNum = "0" + firstNum;
            if (secondNum.Length == 1) secondNum = "0" + secondNum;
            content += "Identification number is " + firstNum + secondNum + "\r\n";

            // Time
            string minutes = Values.sysval[10].ToString();
            // Pads one-digit minutes so that hour 8 with minute 5 prints as "8:05".
            if (minutes.Length == 1) minutes = "0" + minutes;
            content += "The time is currently " + Values.sysval[9] + ":" + minutes + "\r\n";

            // Date
            content += "The date is currently " + Values.sysval[11] + "/" + Values.sysval[12] + "/" + Values.sysval[13] + "\r\n";

            // Type
            content += "The radio type is " + Values.sysval[14] + "\r\n";

            // Housekeeping
            if (Values.sysval[17] == 255) content += "The housekeeping interval is every " + Values.sysval[15] / 2 + " hours, between " + Values.sysval[16] + ":00 and " + Values.sysval[16] + ":00\r\n";
            else content += "The housekeeping interval is every " + Values.sysval[15] / 2 + " hours, between " + Values.sysval[16] + ":00 and " + Values.sysval[17] + ":00\r\n";

            // Software
            string softwareMajor = Values.sysval[18].ToString();
            string softwareMinor = Values.sysval[19].ToString();
            if (softwareMinor.Length == 1) softwareMinor = "0" + softwareMinor;
            // The minor part is padded to two digits, so 1 and 5 print as "1.05" rather than
            // "1.5".
            string software = softwareMajor + "." + softwareMinor;
            content += "Software version is " + software + "\r\n";

            string batteryMajor = Values.sysval[20].ToString();
            string batteryMinor = Values.sysval[21].ToString();
            if (batteryMinor.Length == 1) batteryMinor = "0" + batteryMinor;
            string battery = batteryMajor + "." + batteryMinor;
            // Battery voltage uses the same two-digit padding, so 12 and 7 print as "12.07".
            content += "Battery voltage is " + battery + "\r\n";
            
            // Record Time left
            content += "Record time left is " + Values.sysval[27] + " seconds\r\n";

            // Indices 22 to 26 are never read, and the report ends with the value at sysval[27].
            return content;
        }

        /// <summary>
        /// Builds the report, asks whether to save, writes the report to a timestamped .cfg file in
        /// the temp Lookout folder, then prints that file through the chosen printer.
        /// </summary>
        public void printDTRConfig()
        {
            // Build config
            string content = buildConfig();
            // fileName is set inside the Yes and No branches below and read again after the print
            // dialog.
            string fileName = "";

            // Get temp folder path
            string tempFolder = System.IO.Path.GetTempPath();

            // Prompt user if he/she wish to save
            MessageBoxResult result = System.Windows.MessageBox.Show("Would you like to save this configuration for future use? If you do not save the configuration file and you close the program, then any changes you have made will be lost.", "Save Configuration Comfirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Check if we have directory
            if (!System.IO.Directory.Exists(tempFolder + "Lookout"))
            {
                // CreateDirectory runs whatever the user answered, because both branches write
                // into this folder.
                System.IO.Directory.CreateDirectory(tempFolder + "Lookout");
            }

            // Write the temp config file
            if (result == MessageBoxResult.Yes)
            { // User clicked Yes
                // saveSettings opens its own save dialog for the .dtr settings. The .cfg report is
                // written whether or not that save happens.
                saveSettings();
                fileName = tempFolder + "Lookout\\" + DateTime.Now.ToFileTime() + ".cfg";
                StreamWriter sw = new StreamWriter(fileName);
                sw.WriteLine(content);
                sw.Close();
            }
            else if (result == MessageBoxResult.No)
            { // User clicked No

                // Each run makes a new .cfg file named by its file time, so earlier reports stay
                // in the temp folder.
                fileName = tempFolder + "Lookout\\" + DateTime.Now.ToFileTime() + ".cfg";
                StreamWriter sw = new StreamWriter(fileName);
                sw.WriteLine(content);
                sw.Close();
            }

            // Show print dialog
            PrintDialog dialog = new PrintDialog();
            // Cancelling the print dialog returns here, after the .cfg file has already been
            // written.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) { return; }

            // Read the saved temp file
            StreamReader sr = new StreamReader(fileName);
            // PrinterDocument gets the open reader on the .cfg file and the settings the user
            // chose in the print dialog, and the print call on the next line sends it.
            PrinterDocument document = new PrinterDocument(sr, dialog.PrinterSettings);

            // Send file to printer
            document.print();
        }

    }
}
