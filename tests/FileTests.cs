/*
 * Tests, for each device model, that the text report and the recovery file written on exit match
 * the shared static arrays in Values. Each test loads that model's defaults through its setup
 * method, then hands the model's method as a delegate to a shared helper. The helper changes
 * Values, runs the delegate and checks its output. All tests share this static state, so they
 * depend on the assembly-wide switch that turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ZalvaVio_2
{
    public class FileTests
    {
        static void ShowsSecurityAndBroadcasts(Func<string> buildConfig)
        {
            // These bytes are overwritten after the defaults load, so the two expected lines must
            // come from these values and not from model defaults.
            Values.sysval[4] = 1;
            Values.sysval[5] = 3;
            Values.sysval[6] = 2;
            // Splitting only on CRLF means the report must separate lines with "\r\n". Contains
            // needs an exact whole-line match, so a bare "\n" would leave lines joined and fail.
            string[] lines = buildConfig().Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.Contains("Extra alarm broadcasts: 3", lines);
            Assert.Contains("Password security: Full Protection", lines);
        }

        [Fact]
        public void AgentReportShowsTheSecurityModeAndBroadcastCount()
        {
            Values.setupAgentValues();
            ShowsSecurityAndBroadcasts(new AgentFile().buildConfig);
        }

        [Fact]
        public void DTReportShowsTheSecurityModeAndBroadcastCount()
        {
            Values.setupDTValues();
            ShowsSecurityAndBroadcasts(new DTFile().buildConfig);
        }

        [Fact]
        public void DispReportShowsTheSecurityModeAndBroadcastCount()
        {
            Values.setupDispValues();
            ShowsSecurityAndBroadcasts(new DispFile().buildConfig);
        }

        // Fills every saved array with values that differ from their neighbours, calls saveExit
        // and checks that the new recovery file holds the blocks in loadSettings' order, then the
        // byte-sum checksum.
        static void SavesRecoveryFile(Action saveExit, string extension, params IEnumerable<byte>[] blocks)
        {
            // Each byte of sysval (50), holidays (28) and relays (13) gets a distinct value 0 to
            // 90, leaving n at 91. The 2D arrays then step by 7 from 98, wrapping modulo 256 in
            // the default unchecked context.
            byte n = 0;
            foreach (byte[] a in new[] { Values.sysval, Values.holidays, Values.relays })
                for (int i = 0; i < a.Length; i++) a[i] = n++;
            foreach (byte[,] a in new[] { Values.schedule, Values.gain, Values.analysis, Values.relay_times })
                for (int i = 0; i < a.GetLength(0); i++)
                    for (int j = 0; j < a.GetLength(1); j++) a[i, j] = n += 7;

            string folder = Path.Combine(Path.GetTempPath(), "Lookout", "RecoveryFiles");
            // Files already present are remembered, so Except leaves only what saveExit creates.
            // Single then requires exactly one new file with this extension.
            var before = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            saveExit();
            string file = Directory.GetFiles(folder, "*" + extension).Except(before).Single();
            string[] lines = File.ReadAllLines(file);
            // The file is deleted before the assertion runs, so a failing check leaves nothing
            // behind for later runs.
            File.Delete(file);

            // Each byte is expected as one decimal line, followed by the byte sum wrapped modulo
            // 256. For example, bytes 250 and 10 give a final line of 4.
            var expected = blocks.SelectMany(b => b).ToList();
            byte sum = 0;
            foreach (byte b in expected) sum += b;
            Assert.Equal(expected.Select(b => b.ToString()).Concat(new[] { sum.ToString() }), lines);
        }

        [Fact]
        public void AgentSaveExitWritesTheRecoveryFile()
        {
            Values.setupAgentValues();
            // Cast<byte>() reads a 2D array row by row, so the order is schedule[0,0] to [0,47],
            // then [1,0], and so on.
            SavesRecoveryFile(new AgentFile().saveExit, ".agtr",
                Values.sysval, Values.holidays, Values.schedule.Cast<byte>());
        }

        [Fact]
        public void DTSaveExitWritesTheRecoveryFile()
        {
            Values.setupDTValues();
            SavesRecoveryFile(new DTFile().saveExit, ".dtr",
                Values.sysval, Values.holidays, Values.schedule.Cast<byte>(), Values.gain.Cast<byte>());
        }

        [Fact]
        public void DispSaveExitWritesTheRecoveryFile()
        {
            Values.setupDispValues();
            SavesRecoveryFile(new DispFile().saveExit, ".disr",
                Values.sysval, Values.analysis.Cast<byte>(), Values.relays, Values.relay_times.Cast<byte>(),
                Values.holidays, Values.schedule.Cast<byte>(), Values.gain.Cast<byte>());
        }
    }
}
