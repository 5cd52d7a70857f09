/*
 * Shared helpers that convert between a byte and an eight-bit BitArray, store such bit sets into
 * the Values arrays, select a ComboBox item matching a value, and map numeric codes to device and
 * day names. The store methods are the write-back half of readByte, so a caller can read a byte,
 * change bits and store it again.
 */
#region Using Directives

using System;
using System.Windows;
using System.Collections;
using System.Windows.Controls;

#endregion

namespace ZalvaVio_2
{
    class General
    {
        /// <summary>
        /// A BitArray built from one byte has eight bits with index 0 as the least significant, so
        /// 0x05 sets indexes 0 and 2.
        /// </summary>
        public static BitArray readByte(byte b)
        {

            byte[] bytes = { b };
            return new BitArray(bytes);
        }

        /// <summary>
        /// Packs the bits back in the same order, so makeByte(readByte(b)) returns b.
        /// </summary>
        public static byte makeByte(BitArray ba)
        {
            byte[] bytes = new byte[1];
            ba.CopyTo(bytes, 0);

            return bytes[0];
        }

        /// <summary>
        /// Uses the same packing as makeByte but writes the result into sysval at pos;
        /// storeByteSchedule and storeByteGain do the same for their two-index arrays.
        /// </summary>
        public static void storeByteSysval(BitArray ba, int pos)
        {
            byte[] bytes = new byte[1];
            ba.CopyTo(bytes, 0);

            Values.sysval[pos] = bytes[0];
        }

        public static void storeByteSchedule(BitArray ba, int i, int j)
        {
            byte[] bytes = new byte[1];
            ba.CopyTo(bytes, 0);

            Values.schedule[i,j] = bytes[0];
        }

        public static void storeByteGain(BitArray ba, int i, int j)
        {
            byte[] bytes = new byte[1];
            ba.CopyTo(bytes, 0);

            Values.gain[i, j] = bytes[0];
        }

        /// <summary>
        /// Selects the item at val's position in accepted, so the combo items must be in the same
        /// order as accepted. With accepted {5, 10, 15}, a val of 10 selects index 1; a val of 7 is
        /// not found, so "7" is appended and selected, and each such call appends again.
        /// </summary>
        public static void variableComboCheck(int val, int [] accepted, ComboBox cb)
        {
            int pos = 0;
            bool found = false;
            foreach (int i in accepted)
            {
                if (val == i)
                {
                    found = true;
                    break;
                }
                pos++;
            }

            if (!found)
            {
                cb.Items.Add(val.ToString());
                cb.SelectedIndex = cb.Items.Count - 1;

            }

            else
            {
                cb.SelectedIndex = pos;
            }
        }

        /// <summary>
        /// Same search, but an unlisted value selects the first item and leaves the list unchanged.
        /// </summary>
        public static void variableComboCheckStrict(int val, int[] accepted, ComboBox cb)
        {
            int pos = 0;
            bool found = false;
            foreach (int i in accepted)
            {
                if (val == i)
                {
                    found = true;
                    break;
                }
                pos++;
            }

            if (!found)
            {
                cb.SelectedIndex = 0;
            }

            else
            {
                cb.SelectedIndex = pos;
            }
        }

        /// <summary>
        /// Codes 0 to 5 alternate between radio and phone variants; any other code gives "Unknown
        /// Device".
        /// </summary>
        public static string getSysName(int system)
        {
            if (system == 0) return "Agent (Radio Version)";
            else if (system == 1) return "Agent (Phone Version)";
            else if (system == 2) return "Lookout DT (Radio Version)";
            else if (system == 3) return "Lookout DT (Phone Version)";
            else if (system == 4) return "Dispatcher (Radio Version)";
            else if (system == 5) return "Dispatcher (Phone Version)";
            else return "Unknown Device";
        }

        /// <summary>
        /// Any exception while listing serial ports yields an empty array, so callers always get an
        /// array back.
        /// </summary>
        public static string [] availablePorts()
        {
            try
            {
                return System.IO.Ports.SerialPort.GetPortNames();
            }

            catch
            {
                return new String[0];
            }
        }

        /// <summary>
        /// Codes 0 to 6 run from Monday to Sunday and 7 is Hol; any other code gives "?".
        /// </summary>
        public static string dayOfWeek(int pos)
        {
            if (pos == 0) return "Mon";
            else if (pos == 1) return "Tue";
            else if (pos == 2) return "Wed";
            else if (pos == 3) return "Thu";
            else if (pos == 4) return "Fri";
            else if (pos == 5) return "Sat";
            else if (pos == 6) return "Sun";
            else if (pos == 7) return "Hol";

            return "?";
        }

    }
}
