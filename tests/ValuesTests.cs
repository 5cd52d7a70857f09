/*
 * Checks that each model's setup method swaps in its own schedule, gain, message row count and
 * selected sysval defaults. The methods run one after another on the same static arrays, so a
 * value left over from the model before would fail an assertion. The last block also checks the
 * array shapes and the password shared by the Disp defaults.
 */
using Xunit;

namespace ZalvaVio_2
{
    public class ValuesTests
    {
        [Fact]
        public void EachModelLoadsItsOwnDefaults()
        {
            Values.setupAgentValues();
            Assert.Equal(63, Values.schedule[7, 47]);
            Assert.Equal(85, Values.gain[0, 0]);
            Assert.Equal(14, Values.messages.GetLength(0));
            Assert.Equal(63, Values.sysval[22]);

            Values.setupDTValues();
            Assert.Equal(3, Values.schedule[0, 0]);
            Assert.Equal(14, Values.messages.GetLength(0));
            Assert.Equal(31, Values.sysval[22]);

            // The final Disp block also checks the sizes and password, since later tests rely on
            // these shapes.
            Values.setupDispValues();
            Assert.Equal(255, Values.schedule[0, 0]);
            Assert.Equal(31, Values.gain[7, 47]);
            Assert.Equal(28, Values.messages.GetLength(0));
            Assert.Equal(1, Values.sysval[4]);
            Assert.Equal(48, Values.sysval[15]);
            Assert.Equal(new[] { 8, 48 }, new[] { Values.schedule.GetLength(0), Values.schedule.GetLength(1) });
            Assert.Equal(50, Values.sysval.Length);
            Assert.Equal(28, Values.holidays.Length);
            Assert.Equal(2345, Values.password);
        }
    }
}
