/*
 * Keeps the 8×48 byte tables Values.schedule and Values.gain in step with a WPF grid view, where
 * row i is one of eight grids taken from holder children 2 to 9 and column j is a half-hour block,
 * so 48 blocks make a day. Each cell byte packs per-zone flags: schedule holds one on/off bit per
 * zone, while gain is read both as single bits (zones above 7) and as two-bit level pairs.
 * assembleTime turns am/pm combo boxes into a 24-hour {hour, minute} pair, and analyzeTime turns
 * two such pairs into a block count and a start block. updateOnOff and updateGain then set one
 * cell if it falls in that range. The draw methods rebuild each row's rectangles from the bits,
 * and the copy methods move one zone's bits through General.readByte and the store helpers.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;



namespace ZalvaVio_2
{
    class Schedule
    {
        /// <summary>
        /// Writes value into Values.schedule[i, j] only when block j lies in the span from
        /// starttime to end, so one call touches at most one cell and covering a span needs a call
        /// per block.
        /// </summary>
        public static void updateOnOff(int[] starttime, int[] end, int i, int j, int onoffzone, int onoff, byte value)
        {
            int[] time = analyzeTime(starttime, end);
            int timediff = time[0];
            int startpos = time[1];

            // Plain span inside one day, e.g. 8:30 to 10:00 gives startpos 17 and timediff 3, so
            // blocks 17, 18 and 19 are written.
            if (timediff > 0)
            {
                if (j < (timediff + startpos) && j >= startpos)
                {
                    Values.schedule[i, j] = value;
                }
            }
            else if (timediff == 0)
            {
                // Equal start and end times count as a whole day, so the cell is written whatever
                // j is.
                Values.schedule[i, j] = value;
            }
            else if (timediff < 0)
            {
                // The span crosses midnight, e.g. 22:00 to 2:00 gives timediff -40, then 8 blocks
                // in total, 4 before midnight (temppos) and 4 after (timediff2), so blocks 0–3 and
                // 44–47 are written.
                timediff = 48 + timediff;
                int temppos = 48 - startpos;
                int timediff2 = timediff - temppos;
                if (j >= 0 && j < timediff2)
                {
                    Values.schedule[i, j] = value;
                }
                else if (j < 48 && j >= startpos)
                {
                    Values.schedule[i, j] = value;
                }
            }
        }

        /// <summary>
        /// Same range rule as updateOnOff but the byte lands in Values.gain, so a change to the
        /// span logic has to be made in both methods.
        /// </summary>
        public static void updateGain(int[] starttime, int[] end, int i, int j, int onoffzone, int onoff, byte value)
        {
            int[] time = analyzeTime(starttime, end);
            int timediff = time[0];
            int startpos = time[1];

            if (timediff > 0)
            {
                if (j < (timediff + startpos) && j >= startpos)
                {
                    Values.gain[i, j] = value;
                }
            }
            else if (timediff == 0)
            {
                Values.gain[i, j] = value;
            }
            else if (timediff < 0)
            {
                timediff = 48 + timediff;
                int temppos = 48 - startpos;
                int timediff2 = timediff - temppos;
                if (j >= 0 && j < timediff2)
                {
                    Values.gain[i, j] = value;
                }
                else if (j < 48 && j >= startpos)
                {
                    Values.gain[i, j] = value;
                }
            }
        }

        /// <summary>
        /// Returns {hour 0–23, minute} from the three combo boxes; text that Convert.ToInt32 cannot
        /// parse throws a FormatException, and any meridian text other than "am" is handled as pm.
        /// </summary>
        public static int[] assembleTime(int pos, ComboBox meri_name_cb, ComboBox hour_name_cb, ComboBox min_name_cb)
        {
            int tHours, tMinutes;
            if (meri_name_cb.Text == "am")
            {
                tHours = Convert.ToInt32(hour_name_cb.Text);
                tMinutes = Convert.ToInt32(min_name_cb.Text);
                // 12 am is midnight, so it maps to hour 0, while 1–11 am keep their value.
                tHours = tHours == 12 ? 0 : tHours;
                
            }
            else
            {
                tHours = Convert.ToInt32(hour_name_cb.Text);
                tMinutes = Convert.ToInt32(min_name_cb.Text);
                // 12 pm first drops to 0 and then gains 12, giving noon as 12, while 3 pm becomes
                // 15.
                tHours = tHours == 12 ? 0 : tHours;
                tHours = tHours + 12;
            }

            int[] value = new int[] { tHours, tMinutes };
            return value;
        }

        // zones are 0 thru 7 where 8 is an entry allowed zone
        public static void drawZone(int zone, StackPanel holder)
        {
            // Zones above 7 are read from the gain table at bit zone - 8, so zone 8 uses bit 0;
            // lower zones use the matching bit of the schedule table.
            if (zone > 7)
            {
                for (int i = 0; i < 8; i++)
                {
                    Grid g = (Grid)holder.Children[i + 2];

                    // first delete all the current lights
                    int count = g.Children.Count - 1;
                    // Walks backwards so removing a child does not shift the indices still to be
                    // visited; child 0 is never checked and so always stays, and the hour lines
                    // from the last draw are removed too because they are Rectangles.
                    for (int j = count; j > 0; j--)
                    {
                        if (g.Children[j].GetType() == typeof(Rectangle))
                        {
                            Rectangle r = (Rectangle)g.Children[j];
                            g.Children.Remove(r);
                        }
                    }

                    // now draw the lines for the onoff
                    for (int j = 0; j < 48; j++)
                    {
                        // One rectangle per block is added in column j + 1, yellow when the bit is
                        // set and white otherwise.
                        BitArray bits = General.readByte(Values.gain[i, j]);
                        bool value = bits[zone - 8];

                        if (value)
                            drawCellOn(g, j);
                        else
                            drawCellOff(g, j);
                    }

                }

                // return to gray the key area
                for (int i = 0; i < 8; i++)
                {
                    Grid g = (Grid)holder.Children[i + 2];
                    // Lines are added after the cells so that, as later Grid children, they render
                    // on top of the cell rectangles in the same columns.
                    drawLines(g);
                }
            }

            else
            {
                for (int i = 0; i < 8; i++)
                {
                    Grid g = (Grid)holder.Children[i + 2];

                    // first delete all the current lights
                    int count = g.Children.Count - 1;
                    for (int j = count; j > 0; j--)
                    {
                        if (g.Children[j].GetType() == typeof(Rectangle))
                        {
                            Rectangle r = (Rectangle)g.Children[j];
                            g.Children.Remove(r);
                        }
                    }

                    // now draw the lines for the onoff
                    for (int j = 0; j < 48; j++)
                    {
                        BitArray bits = General.readByte(Values.schedule[i, j]);
                        // Schedule zones 0–7 map directly to bits 0–7 of each cell byte.
                        bool value = bits[zone];

                        if (value)
                            drawCellOn(g, j);
                        else
                            drawCellOff(g, j);
                    }

                }

                // return to gray the key area
                for (int i = 0; i < 8; i++)
                {
                    Grid g = (Grid)holder.Children[i + 2];
                    drawLines(g);
                }
            }
        }




        /// <summary>
        /// Redraws every row from the two gain bits of a zone, clearing old rectangles in the same
        /// way as drawZone and adding the hour lines last.
        /// </summary>
        public static void drawGainZone(int zone, StackPanel holder)
        {
            for (int i = 0; i < 8; i++)
            {
                Grid g = (Grid)holder.Children[i + 2];

                // first delete all the current lights
                int count = g.Children.Count - 1;
                for (int j = count; j > 0; j--)
                {
                    if (g.Children[j].GetType() == typeof(Rectangle))
                    {
                        Rectangle r = (Rectangle)g.Children[j];
                        g.Children.Remove(r);
                    }
                }

                // now draw the lines for the onoff
                for (int j = 0; j < 48; j++)
                {
                    BitArray bits = General.readByte(Values.gain[i, j]);
                    // The pair sits at bits 2·zone and 2·zone+1, e.g. zone 2 uses bits 4 and 5; 00
                    // draws high (red), low bit only draws medium (blue), high bit only draws low
                    // (green), and both bits set draws off (white).
                    bool value1 = bits[zone * 2];
                    bool value2 = bits[(zone * 2) + 1];

                    if (value1 == false & value2 == false)
                        drawHigh(g, j);
                    else if (value1 == true & value2 == false)
                        drawMed(g, j);
                    else if (value1 == false & value2 == true)
                        drawLow(g, j);
                    else if (value1 == true & value2 == true)
                        drawCellOff(g, j);

                }

            }

            // return to gray the key area
            for (int i = 0; i < 8; i++)
            {
                Grid g = (Grid)holder.Children[i + 2];
                drawLines(g);
            }
        }






        // draws a small key under the calender for schedule
        public static void drawKey(Grid g)
        {
            // Legend whose colours match drawCellOn (yellow in column 0) and drawCellOff (white in
            // column 2).
            Rectangle oncolor = new Rectangle();
            oncolor.Name = "oncolorgrid";
            oncolor.VerticalAlignment = VerticalAlignment.Stretch;
            oncolor.HorizontalAlignment = HorizontalAlignment.Stretch;
            oncolor.Fill = Brushes.Yellow;
            oncolor.SetValue(Grid.ColumnProperty, 0);
            g.Children.Add(oncolor);

            Rectangle offcolor = new Rectangle();
            offcolor.Name = "offcolorgrid";
            offcolor.VerticalAlignment = VerticalAlignment.Stretch;
            offcolor.HorizontalAlignment = HorizontalAlignment.Stretch;
            offcolor.Fill = Brushes.White;
            offcolor.SetValue(Grid.ColumnProperty, 2);
            g.Children.Add(offcolor);
        }



        public static void drawGainKey(Grid g)
        {
            // Legend in columns 0, 2, 4 and 6 using the same red, blue, green and white as
            // drawHigh, drawMed, drawLow and drawCellOff.
            Rectangle oncolor = new Rectangle();
            oncolor.Name = "highcolorgrid";
            oncolor.VerticalAlignment = VerticalAlignment.Stretch;
            oncolor.HorizontalAlignment = HorizontalAlignment.Stretch;
            oncolor.Fill = Brushes.Red;
            oncolor.SetValue(Grid.ColumnProperty, 0);
            g.Children.Add(oncolor);

            Rectangle s = new Rectangle();
            s.Name = "medcolorgrid";
            s.VerticalAlignment = VerticalAlignment.Stretch;
            s.HorizontalAlignment = HorizontalAlignment.Stretch;
            s.Fill = Brushes.Blue;
            s.SetValue(Grid.ColumnProperty, 2);
            g.Children.Add(s);

            Rectangle f = new Rectangle();
            f.Name = "lowcolorgrid";
            f.VerticalAlignment = VerticalAlignment.Stretch;
            f.HorizontalAlignment = HorizontalAlignment.Stretch;
            f.Fill = Brushes.Green;
            f.SetValue(Grid.ColumnProperty, 4);
            g.Children.Add(f);

            Rectangle offcolor = new Rectangle();
            offcolor.Name = "offcolorgrid";
            offcolor.VerticalAlignment = VerticalAlignment.Stretch;
            offcolor.HorizontalAlignment = HorizontalAlignment.Stretch;
            offcolor.Fill = Brushes.White;
            offcolor.SetValue(Grid.ColumnProperty, 6);
            g.Children.Add(offcolor);
        }



        /// <summary>
        /// Copies one zone's bit into another zone for all 8×48 cells. A source above 7 is read
        /// from gain bit copyFrom - 8, and a target above 7 is written to gain bit copyTo - 10;
        /// lower numbers use schedule bits directly. The whole target byte is read, one bit is
        /// changed, and the byte is stored back, so the other zones in that cell keep their values.
        /// </summary>
        public static void copySchedule(int copyFrom, int copyTo)
        {
            if (copyTo > 7)
            {
                if (copyFrom > 7)
                {
                    for (int i2 = 0; i2 < 8; i2++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitsFrom = General.readByte(Values.gain[i2, j]);
                            bool valueFrom = bitsFrom[copyFrom - 8];

                            BitArray bitsTo = General.readByte(Values.gain[i2, j]);

                            // The target byte is read separately from the source, so when both
                            // live in the same table only the one target bit differs from what was
                            // read.
                            bitsTo[copyTo - 10] = valueFrom;
                            General.storeByteGain(bitsTo, i2, j);
                        }
                    }
                }
                else
                {
                    for (int i2 = 0; i2 < 8; i2++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitsFrom = General.readByte(Values.schedule[i2, j]);
                            bool valueFrom = bitsFrom[copyFrom];

                            BitArray bitsTo = General.readByte(Values.gain[i2, j]);

                            bitsTo[copyTo - 10] = valueFrom;
                            General.storeByteGain(bitsTo, i2, j);
                        }
                    }
                }
            }
            else
            {
                if (copyFrom > 7)
                {
                    for (int i2 = 0; i2 < 8; i2++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitsFrom = General.readByte(Values.gain[i2, j]);
                            bool valueFrom = bitsFrom[copyFrom - 8];

                            BitArray bitsTo = General.readByte(Values.schedule[i2, j]);

                            bitsTo[copyTo] = valueFrom;
                            General.storeByteSchedule(bitsTo, i2, j);
                        }
                    }
                }
                else
                {
                    for (int i2 = 0; i2 < 8; i2++)
                    {
                        for (int j = 0; j < 48; j++)
                        {
                            BitArray bitsFrom = General.readByte(Values.schedule[i2, j]);
                            bool valueFrom = bitsFrom[copyFrom];

                            BitArray bitsTo = General.readByte(Values.schedule[i2, j]);

                            bitsTo[copyTo] = valueFrom;
                            General.storeByteSchedule(bitsTo, i2, j);
                        }

                    }
                }

            }
        }



        /// <summary>
        /// Copies both bits of the level pair of zone copyFrom onto zone copyTo in every cell, e.g.
        /// zone 1 to zone 3 moves bits 2 and 3 onto bits 6 and 7, leaving the rest of the byte as
        /// read.
        /// </summary>
        public static void copyGain(int copyFrom, int copyTo)
        {
            for (int i2 = 0; i2 < 8; i2++)
            {
                for (int j = 0; j < 48; j++)
                {
                    BitArray bitsFrom = General.readByte(Values.gain[i2, j]);
                    bool valueFromLowBit = bitsFrom[copyFrom * 2];
                    bool valueFromHighBit = bitsFrom[copyFrom * 2 + 1];

                    BitArray bitsTo = General.readByte(Values.gain[i2, j]);

                    bitsTo[copyTo * 2] = valueFromLowBit;
                    bitsTo[copyTo * 2 + 1] = valueFromHighBit;

                    General.storeByteGain(bitsTo, i2, j);
                }
            }
        }

        /// <summary>
        /// Returns {block count, start block} in half-hour units; a negative count means the end is
        /// earlier in the day than the start, and callers treat that as wrapping past midnight.
        /// </summary>
        static int[] analyzeTime(int[] t0, int[] t1)
        {
            // t0 is the starting time, t1 is the ending time

            int[] j = new int[2];

            // quickly find the difference for begining and ending
            // unit is halfs of an hour, so minus the the it hours to double it and minus the minutes
            int diff_hr = t1[0] - t0[0];
            int diff_min = t1[1] - t0[1];
            int diff_corr = 0;
            // Only minute differences of 0 and ±30 are mapped to a block; any other difference
            // adds nothing.
            if (diff_min == 0) diff_corr = 0;
            else if (diff_min == 30) diff_corr = 1;
            else if (diff_min == -30) diff_corr = -1;

            // Example: 9:30 to 11:00 gives 2·2 − 1 = 3 blocks.
            int timediff = diff_hr * 2 + diff_corr; //unit is half of an hour ie time block

            // now we need to know the base for the t1 value which is already halted
            int base_min = 0;
            // A start minute of 30 moves the start one block later, so 9:30 starts at block 19.
            if (t0[1] == 0) base_min = 0;
            else if (t0[1] == 30) base_min = 1;

            int startpos = t0[0] * 2 + base_min;

            j[0] = timediff;
            j[1] = startpos;

            return j;
        }

        private static void drawLines(Grid g)
        {
            // Draws 23 thick bars on the right edge of columns 2 to 46; since block j sits in
            // column j + 1, each bar falls on a whole-hour boundary from 1:00 to 23:00.
            for (int i = 2; i < 48; i += 2)
            {
                Rectangle dayline = new Rectangle();
                dayline.Name = "hour" + i.ToString();
                dayline.VerticalAlignment = VerticalAlignment.Stretch;
                dayline.HorizontalAlignment = HorizontalAlignment.Right;
                dayline.Width = 2;
                dayline.Fill = Brushes.Black;
                dayline.SetValue(Grid.RowProperty, 1);
                dayline.SetValue(Grid.ColumnProperty, i);
                g.Children.Add(dayline);
                dayline.BringIntoView();
            }

            // Draws 24 short 7-pixel ticks on the left edge of columns 2 to 48, which is the start
            // of each odd block, marking the half hours 0:30 to 23:30.
            for (int i = 2; i < 50; i += 2)
            {
                Rectangle dayvert = new Rectangle();
                dayvert.Name = "half" + i.ToString();
                dayvert.Height = 7;
                dayvert.VerticalAlignment = VerticalAlignment.Bottom;
                dayvert.HorizontalAlignment = HorizontalAlignment.Left;
                dayvert.Width = 1;
                dayvert.Fill = Brushes.Black;
                dayvert.SetValue(Grid.RowProperty, 1);
                dayvert.SetValue(Grid.ColumnProperty, i);
                g.Children.Add(dayvert);
                dayvert.BringIntoView();
            }
        }

        /// <summary>
        /// Blocks go in row 1 at column cell + 1, so blocks 0–47 fill columns 1–48 and line up with
        /// the lines drawn by drawLines.
        /// </summary>
        private static void drawCellOff(Grid g, int cell)
        {
            Rectangle r = new Rectangle();
            r.Name = "off" + cell;
            r.VerticalAlignment = VerticalAlignment.Stretch;
            r.HorizontalAlignment = HorizontalAlignment.Stretch;
            r.Fill = Brushes.White;
            r.SetValue(Grid.RowProperty, 1);
            r.SetValue(Grid.ColumnProperty, cell + 1);
            g.Children.Add(r);
        }

        private static void drawCellOn(Grid g, int cell)
        {
            Rectangle r = new Rectangle();
            r.Name = "on" + cell;
            r.VerticalAlignment = VerticalAlignment.Stretch;
            r.HorizontalAlignment = HorizontalAlignment.Stretch;
            r.Fill = Brushes.Yellow;
            r.SetValue(Grid.RowProperty, 1);
            r.SetValue(Grid.ColumnProperty, cell + 1);
            g.Children.Add(r);
        }

        /// <summary>
        /// Each level has its own helper that differs only in name prefix and fill, and the fills
        /// must stay matched with drawGainKey so the legend still reads right.
        /// </summary>
        private static void drawHigh(Grid g, int cell)
        {
            Rectangle r = new Rectangle();
            r.Name = "high" + cell;
            r.VerticalAlignment = VerticalAlignment.Stretch;
            r.HorizontalAlignment = HorizontalAlignment.Stretch;
            r.Fill = Brushes.Red;
            r.SetValue(Grid.RowProperty, 1);
            r.SetValue(Grid.ColumnProperty, cell + 1);
            g.Children.Add(r);
        }

        private static void drawMed(Grid g, int cell)
        {
            Rectangle r = new Rectangle();
            r.Name = "medium" + cell;
            r.VerticalAlignment = VerticalAlignment.Stretch;
            r.HorizontalAlignment = HorizontalAlignment.Stretch;
            r.Fill = Brushes.Blue;
            r.SetValue(Grid.RowProperty, 1);
            r.SetValue(Grid.ColumnProperty, cell + 1);
            g.Children.Add(r);
        }

        private static void drawLow(Grid g, int cell)
        {
            Rectangle r = new Rectangle();
            r.Name = "low" + cell;
            r.VerticalAlignment = VerticalAlignment.Stretch;
            r.HorizontalAlignment = HorizontalAlignment.Stretch;
            r.Fill = Brushes.Green;
            r.SetValue(Grid.RowProperty, 1);
            r.SetValue(Grid.ColumnProperty, cell + 1);
            g.Children.Add(r);
        }


    }
}
