/*
 * Holds process-wide static state for the device link: activity flags, two delay values, and the
 * byte codes and command frames exchanged with the device. Every member is static and mutable, so
 * any class can read or change it.
 */
#region Using Directives


#endregion

namespace ZalvaVio_2
{
    class Global
    {
        public Global()
        {
        }


        /// <summary>
        /// Each flag starts false and is a plain static field shared by every caller.
        /// </summary>
        public static bool connected = false;
        public static bool messaging = false;
        public static bool recording = false;
        public static bool restoring = false;
        public static bool sending = false;
        public static bool receiving = false;
        public static bool connecting = false;
        public static bool waiting = false;

        public static int delayMillisShort = 100;
        public static int delayMillisLong = 5000;

        /// <summary>
        /// Each single-byte code here and below differs from the others, including poll's 0x17, so
        /// one received byte can match at most one name.
        /// </summary>
        public static byte go = 0x11;
        public static byte off = 0x12;
        public static byte start = 0x14;
        public static byte finished = 0x15;
        public static byte startRecording = 0x16;
        public static byte warning = 0x18;

        public static byte recordingMissing = 0x31;
        public static byte messageExists = 0x32;
        public static byte spaceEmpty = 0x33;
        public static byte spaceRunOut = 0x34;

        /// <summary>
        /// poll is a one-byte frame, and every longer frame starts with 0x0f and ends with 0xff.
        /// Each numbered variant, such as play2 after play or del2 after del, adds one more 0x01
        /// byte than the frame before it.
        /// </summary>
        public static byte[] poll = { 0x17, };
        public static byte[] time = { 0x0f, 0x02, 0x03, 0xff };
        public static byte[] spaceLeft = { 0x0f, 0x05, 0x02, 0xff };
        public static byte[] read = { 0x0f, 0x02, 0x04, 0x0a, 0xff };
        public static byte[] send = { 0x0f, 0x02, 0x04, 0x01, 0xff };
        public static byte[] restore = { 0x0f, 0x07, 0x07, 0x0c, 0x07, 0x07, 0xff };
        public static byte[] play = { 0x0f, 0x05, 0x04, 0x0c, 0x01, 0xff };
        public static byte[] play2 = { 0x0f, 0x05, 0x04, 0x0c, 0x01, 0x01, 0xff };
        public static byte[] play3 = { 0x0f, 0x05, 0x04, 0x0c, 0x01, 0x01, 0x01, 0xff };
        public static byte[] playSequence = { 0x0f, 0x06, 0x02, 0x0c, 0x01, 0x0c, 0x01, 0xff };
        public static byte[] playSequence2 = { 0x0f, 0x06, 0x02, 0x0c, 0x01, 0x01, 0x0c, 0x01, 0xff };
        public static byte[] playSequence3 = { 0x0f, 0x06, 0x02, 0x0c, 0x01, 0x01, 0x01, 0x0c, 0x01, 0xff };
        public static byte[] del = { 0x0f, 0x05, 0x06, 0x0c, 0x01, 0xff };
        public static byte[] del2 = { 0x0f, 0x05, 0x06, 0x0c, 0x01, 0x01, 0xff };
        public static byte[] rec = { 0x0f, 0x05, 0x05, 0x0c, 0x01, 0xff };
        public static byte[] rec2 = { 0x0f, 0x05, 0x05, 0x0c, 0x01, 0x01, 0xff };

    }
}
