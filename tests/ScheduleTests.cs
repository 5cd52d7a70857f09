/*
 * Tests slot drawing and zone copying in Schedule, and the row labels from General.dayOfWeek,
 * against Values.schedule and Values.gain. Both tables have 8 rows, Monday first with a holiday
 * row last, and 48 slots per row. The tests show that a slot is hour * 2 + minute / 30 and that an
 * end time is exclusive. Every test class writes the static Values arrays, so parallel runs are
 * turned off for the assembly.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalvaVio_2
{
    public class ScheduleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from Disp defaults with
        /// schedule and gain zeroed. Only the bits a test sets can then show up.
        /// </summary>
        public ScheduleTests()
        {
            Values.setupDispValues();
            Values.schedule = new byte[8, 48];
            Values.gain = new byte[8, 48];
        }

        /// <summary>
        /// Calls updateOnOff once for each of the 48 slots of one day with the same start and end.
        /// The last three arguments stay at 0, 0 and 1, and marked slots are expected to read 1.
        /// </summary>
        static void DrawOnDay(int day, int[] start, int[] end)
        {
            for (int j = 0; j < 48; j++)
                Schedule.updateOnOff(start, end, day, j, 0, 0, 1);
        }

        [Fact]
        public void DayRowsAreLabelledMondayFirst()
        {
            Assert.Equal("Mon", General.dayOfWeek(0));
            Assert.Equal("Fri", General.dayOfWeek(4));
            Assert.Equal("Sun", General.dayOfWeek(6));
            Assert.Equal("Hol", General.dayOfWeek(7));
        }

        [Fact]
        public void UpdateOnOffSetsOnlyTheSlotsInsideOneDay()
        {
            // 8:00 gives slot 16 and 17:00 gives slot 34, so slots 16 to 33 are set and 15 and 34
            // stay clear. Row 1 must stay untouched.
            DrawOnDay(0, new[] { 8, 0 }, new[] { 17, 0 });
            Assert.Equal(0, Values.schedule[0, 15]);
            Assert.Equal(1, Values.schedule[0, 16]);
            Assert.Equal(1, Values.schedule[0, 33]);
            Assert.Equal(0, Values.schedule[0, 34]);
            Assert.Equal(0, Values.schedule[1, 20]);
        }

        [Fact]
        public void UpdateOnOffWrapsPastMidnight()
        {
            // 22:30 gives slot 45, which runs to 47 and wraps to 0. 2:00 gives slot 4, which is
            // exclusive, so slots 0 to 3 are set.
            DrawOnDay(2, new[] { 22, 30 }, new[] { 2, 0 });
            Assert.Equal(0, Values.schedule[2, 44]);
            Assert.Equal(1, Values.schedule[2, 45]);
            Assert.Equal(1, Values.schedule[2, 47]);
            Assert.Equal(1, Values.schedule[2, 0]);
            Assert.Equal(1, Values.schedule[2, 3]);
            Assert.Equal(0, Values.schedule[2, 4]);
        }

        [Fact]
        public void UpdateOnOffWithStartEqualToEndSetsTheWholeDay()
        {
            // Equal start and end cover all 48 slots. Row 7 is the holiday row.
            DrawOnDay(7, new[] { 5, 0 }, new[] { 5, 0 });
            for (int j = 0; j < 48; j++)
                Assert.Equal(1, Values.schedule[7, j]);
        }

        [Fact]
        public void UpdateGainWritesTheGainTable()
        {
            // 12:30 gives slot 25 and 13:30 gives slot 27, exclusive, so only slots 25 and 26 get
            // 2. The schedule table must stay unchanged.
            for (int j = 0; j < 48; j++)
                Schedule.updateGain(new[] { 12, 30 }, new[] { 13, 30 }, 4, j, 0, 0, 2);
            Assert.Equal(0, Values.gain[4, 24]);
            Assert.Equal(2, Values.gain[4, 25]);
            Assert.Equal(2, Values.gain[4, 26]);
            Assert.Equal(0, Values.gain[4, 27]);
            Assert.Equal(0, Values.schedule[4, 25]);
        }

        [Fact]
        public void CopyScheduleCopiesOneZoneBitAndKeepsTheOthers()
        {
            Values.schedule[3, 10] = 0x01 | 0x80;
            Values.schedule[3, 11] = 0x08;
            // Bit 0 is copied into bit 3 of each slot. Slot 10 gains 0x08 and keeps 0x81, while
            // slot 11 has bit 0 clear, so its 0x08 is cleared.
            Schedule.copySchedule(0, 3);
            Assert.Equal(0x01 | 0x08 | 0x80, Values.schedule[3, 10]);
            Assert.Equal(0, Values.schedule[3, 11]);
        }

        [Fact]
        public void CopyScheduleReachesTheZonesKeptInTheGainTable()
        {
            // Disp's zones 11 to 15: draw index 8 reads gain bit 0, copy target 10 writes gain bit 0.
            Values.schedule[1, 7] = 0x04;
            Schedule.copySchedule(2, 10);
            Assert.Equal(0x01, Values.gain[1, 7]);

            Values.gain[6, 40] = 0x01;
            Schedule.copySchedule(8, 1);
            Assert.Equal(0x02, Values.schedule[6, 40]);
            Assert.Equal(0, Values.schedule[6, 41]);
        }

        [Fact]
        public void CopyGainMovesBothLevelBits()
        {
            Values.gain[5, 0] = 0x02;
            Values.gain[5, 1] = 0x01 | 0x30;
            // Zone 0's two bits (0 and 1) go to zone 2's bits 4 and 5. So 0x02 adds 0x20, and 0x01
            // replaces 0x30 with 0x10.
            Schedule.copyGain(0, 2);
            Assert.Equal(0x02 | 0x20, Values.gain[5, 0]);
            Assert.Equal(0x01 | 0x10, Values.gain[5, 1]);
        }
    }
}
