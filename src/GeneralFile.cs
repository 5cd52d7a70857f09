/*
 * Saves the voltage history and error log held in Values as numbered text lists through a save
 * dialog, and prints alarm, voltage or error files saved earlier. Both save methods stop at the
 * first record whose month is zero and end the text with "End of List". Each print method asks for
 * a file first and then a printer. Only after both are confirmed does it open the file and hand
 * the reader to PrinterDocument, which closes it after printing.
 */
#region Using Directives

using System;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using System.Windows.Controls;

#endregion

namespace ZalvaVio_2
{
    class GeneralFile
    {
        /// <summary>
        /// Reads up to 100 six-byte records: month, day, hour, minute, then the whole and
        /// fractional parts of the voltage. If the dialog is cancelled, nothing is written.
        /// </summary>
        public static void saveVoltage() 
        {
            string s = "";
            string date = DateTime.Now.ToString();
            string sysName = General.getSysName(Values.system);
            s = s + "Voltage History Display - " + sysName + " - " + date + "\r\n\r\n";
            s = s + "Date, Time, Voltage\r\n\r\n";

            for (int i = 0; i < 100; i++)
            {
                int month = Values.voltage[i, 0];
                int day = Values.voltage[i, 1];
                int hour = Values.voltage[i, 2];
                int min = Values.voltage[i, 3];
                int whole = Values.voltage[i, 4];
                int fraction = Values.voltage[i, 5];
                string voltage = "";
                // Minutes are padded to two digits, so 7 prints as "07".
                string minString = min.ToString().Length == 1 ? "0" + min.ToString() : min.ToString();

                if (month == 0) break;

                // The fraction is padded to two digits, so 12 and 5 print as "12.05", as in the
                // setup report.
                voltage = "Voltage Data (" + month + "/" + day + ", " + hour + ":" + minString + ", " + whole + "." + fraction.ToString("00") + ")";
                // Entries are numbered by slot plus one, so the record in slot 0 prints as "1.
                // Voltage Data (...)".
                s = s + (i + 1) + ". " + voltage + "\r\n";
            }

            s = s + "End of List";

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Title = "Please select a location to save the file";
            saveFileDialog1.FileName = "Untitled";
            saveFileDialog1.DefaultExt = ".vlt";
            saveFileDialog1.Filter = "Voltage History File (.vlt)|*.vlt";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The using block closes the writer even if writing throws, before the success
                // message is shown.
                using (StreamWriter sw = new StreamWriter(saveFileDialog1.FileName))
                    sw.WriteLine(s);
                System.Windows.MessageBox.Show("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        /// <summary>
        /// The error log holds only 10 six-byte records: month, day, hour, minute, an error number
        /// and a second value that decides the wording.
        /// </summary>
        public static void saveErrors()
        {
            string s = "";
            string date = DateTime.Now.ToString();
            string sysName = General.getSysName(Values.system);
            s = s + "Error Log Display - " + sysName + " - " + date + "\r\n\r\n";
            s = s + "Date, Time, Error" + "\r\n\r\n";

            for (int i = 0; i < 10; i++)
            {
                int month = Values.errors[i, 0];
                int day = Values.errors[i, 1];
                int hour = Values.errors[i, 2];
                int min = Values.errors[i, 3];
                int num = Values.errors[i, 4];
                int val = Values.errors[i, 5];
                string error = "";
                string minString = min.ToString().Length == 1 ? "0" + min.ToString() : min.ToString();

                if (month == 0) break;

                // A zero second value prints a plain "Error" entry; any other value prints "System
                // Error" followed by that value. The error number comes last in both forms, so
                // value 3 and number 12 give "System Error 3 (..., 12)".
                if (val == 0)
                {
                    error = "Error (" + month + "/" + day + ", " + hour + ":" + minString + ", " + num + ")";
                }

                else
                {
                    error = "System Error " + val + " (" + month + "/" + day + ", " + hour + ":" + minString + ", " + num + ")";
                }

                s = s + (i + 1) + ". " + error + "\r\n";
            }

            s = s + "End of List";

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Title = "Please select a location to save the file";
            saveFileDialog1.FileName = "Untitled";
            saveFileDialog1.DefaultExt = ".err";
            saveFileDialog1.Filter = "Error Log File (.err)|*.err";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (StreamWriter sw = new StreamWriter(saveFileDialog1.FileName))
                    sw.WriteLine(s);
                System.Windows.MessageBox.Show("The file has been saved successfully.", "File Save Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// The file is opened only after both dialogs are confirmed, so cancelling either one
        /// leaves nothing open; printVoltage and printErrors follow the same steps for their own
        /// file types.
        /// </summary>
        public static void printAlarms()
        {
            OpenFileDialog openFileDialog4 = new OpenFileDialog();
            openFileDialog4.Title = "Please select a file to print";
            openFileDialog4.Filter = "Alarm History File (.alm)|*.alm";

            if (openFileDialog4.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();

                if (pd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    StreamReader sr = new StreamReader(openFileDialog4.FileName);

                    PrinterDocument pr = new PrinterDocument(sr, pd.PrinterSettings);
                    pr.print();
                }
            }
        }

        public static void printVoltage()
        {
            OpenFileDialog openFileDialog4 = new OpenFileDialog();
            openFileDialog4.Title = "Please select a file to print";
            openFileDialog4.Filter = "Voltage History File (.vlt)|*.vlt";

            if (openFileDialog4.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();

                if (pd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    StreamReader sr = new StreamReader(openFileDialog4.FileName);

                    PrinterDocument pr = new PrinterDocument(sr, pd.PrinterSettings);
                    pr.print();
                }
            }
        }

        public static void printErrors()
        {
            OpenFileDialog openFileDialog4 = new OpenFileDialog();
            openFileDialog4.Title = "Please select a file to print";
            openFileDialog4.Filter = "Error Log File (.err)|*.err";

            if (openFileDialog4.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();

                if (pd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    StreamReader sr = new StreamReader(openFileDialog4.FileName);

                    PrinterDocument pr = new PrinterDocument(sr, pd.PrinterSettings);
                    pr.print();
                }
            }
        }

    }
}
