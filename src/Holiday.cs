/*
 * Keeps a holiday's month and day combo boxes in step and stores the choice in Values.holidays at
 * two bytes per holiday: holiday n uses index 2n for the month and 2n+1 for the day. Month index 0
 * means no holiday and stores zeros.
 */
#region Using Directives

using System;
using System.Windows.Controls;

#endregion

namespace ZalvaVio_2
{
    class Holiday
    {
        private static void getDays(ComboBox monthcb, ComboBox daycb)
        {
            // The month combo index is used as the month number, 1 to 12, and the current year
            // decides how many days February gets.
            int daysInMonth = DateTime.DaysInMonth(DateTime.Now.Year, monthcb.SelectedIndex);
            daycb.Items.Clear();

            for (int i = 0; i < daysInMonth; i++)
            {
                daycb.Items.Add(i + 1);
            }
        }

        public static void monthChange(ComboBox monthcb, ComboBox daycb)
        {
            if (monthcb.SelectedIndex == 0)
            {
                daycb.Items.Clear();
                daycb.Items.Add(0);
                daycb.SelectedIndex = 0;
            }

            else
            {
                getDays(monthcb, daycb);
                daycb.SelectedIndex = 0;
            }
        }

        public static void dayChange(ComboBox monthcb, ComboBox daycb, int holiday)
        {
            // A one-item day list can only be the 0 placeholder from monthChange, since every real
            // month fills at least 28 days, so the holiday is cleared.
            if (daycb.Items.Count == 1)
            {
                resetHoliday(holiday);
            }

            else
            { 
                setHoliday(monthcb.SelectedIndex, daycb.SelectedIndex + 1, holiday);
            }
        }

        private static void resetHoliday(int num)
        {
            Values.holidays[num * 2] = 0;
            Values.holidays[num * 2 + 1] = 0;
        }

        private static void setHoliday(int month, int day, int num)
        {
            Values.holidays[num * 2] = (byte)month;
            Values.holidays[num * 2 + 1] = (byte)day;
        }

    }
}
