namespace ZalvaVio_2
{
    /// <summary>
    /// Global store for the controller settings. Every setup method replaces all of the arrays with
    /// new ones, so any reference to an older array held elsewhere no longer sees the current
    /// values.
    /// </summary>
    class Values
    {
        // SYSTEM VARIABLES
        public static int system;
        public static int password;     // the password

        // 1 START: The big one, contains all the program changse from the deafults
        public static byte[,] schedule;
        // END STUFF TO UPLOAD

        // START: Gain variable
        public static byte[,] gain;
        // END

        // START: Machine Analysis
        public static byte[,] analysis;
        // END

        // RELAY START
        public static byte[] relays;
        public static byte[,] relay_times;
        // RELAY END

        // START: ALARMS
        public static byte[,] alarms;
        // END

        // START: ERROR/MALFUNCTIONS/ANALYSIS
        public static byte[,] errors;
        // END

        // START: VOLTAGE STORAGE
        public static byte[,] voltage;
        // END


        
        // START: HOLIDAYS
        public static byte[] holidays;
        // END

        // START: OTHER
        public static byte[,] messages;
        public static byte[] recordings;

        public static byte[] sysval; // used to hold all the different types of random stuff that gets moved arounhd

        #region AGENT SYSTEM VALUES
        /// <summary>
        /// Loads the defaults for one model. The layout matches the other two setup methods, except
        /// for the schedule, gain and sysval defaults.
        /// </summary>
        public static void setupAgentValues()
        {
            // schedule and gain are indexed [day 0 to 7, half-hour slot 0 to 47], the same as the
            // drawing and copy methods expect.
            schedule = new byte[8, 48];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    schedule[i, j] = 63;
                }
            }

            gain = new byte[8, 48];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    gain[i, j] = 85;
                }
            }

            // Only columns 0 to 1 are zeroed in the loop. Columns 2 and 3 get their own default
            // values.
            analysis = new byte[12, 4];
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    analysis[i, j] = 0;
                }
                analysis[i, 2] = 2;
                analysis[i, 3] = 30;
            }

            relays = new byte[13];
            for (int i = 0; i < 13; i++)
            {
                relays[i] = 0;
            }

            relay_times = new byte[8, 2];
            for (int i = 0; i < 8; i++)
            {
                relay_times[i, 0] = 2;
                relay_times[i, 1] = 0;
            }

            alarms = new byte[100, 9];
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    alarms[i, j] = 0;
                }
            }

            errors = new byte[10, 6];
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    errors[i, j] = 0;
                }
            }

            voltage = new byte[100, 6];
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    voltage[i, j] = 0;
                }
            }

            holidays = new byte[28];
            for (int i = 0; i < 28; i++)
            {
                holidays[i] = 0;
            }

            // 14 message rows here and in setupDTValues, but setupDispValues makes 28.
            messages = new byte[14, 15];
            for (int i = 0; i < 14; i++)
            {
                for (int j = 0; j < 15; j++)
                {
                    messages[i, j] = 255;
                }
            }

            recordings = new byte[28];
            for (int i = 0; i < 28; i++)
            {
                recordings[i] = 0;
            }
            // The array has 50 bytes, but only indexes 0 to 45 are set. The rest stay 0.
            sysval = new byte[50];

            sysval[0] = 15;     // ON/OFF STATUS
            sysval[1] = 0;      // RESERVED
            sysval[2] = 0;      // RESERVED
            sysval[3] = 0;      // RESERVED
            sysval[4] = 0;      // RESERVED
            sysval[5] = 0;      // RESERVED
            sysval[6] = 0;      // RESERVED
            sysval[7] = 0;      // RESERVED
            sysval[8] = 1;      // 1=GPS,2=CPU
            sysval[9] = 0;      // RESERVED
            sysval[10] = 0;     // SECURITY MODE
            sysval[11] = 0;     // KEY SETUP
            sysval[12] = 0;     // OPERATE MODE
            sysval[13] = 0;     // MODE SETUP
            sysval[14] = 0;     // UNIT ID
            sysval[15] = 16;    // EXPIRATION DAY
            sysval[16] = 8;     // EXPIRATION YEAR
            sysval[17] = 255;    // STROBE STATUS BYTE
            sysval[18] = 0;     // STROBE ON/OFF TOGGLE
            sysval[19] = 0;     // STROBE VALUE
            sysval[20] = 0;     // STROBE RELAY IDENTIFIER (RELAY TIME ID)
            sysval[21] = 0;     // STROBE BACKUP
            sysval[22] = 63;    // UNRECOGNIZED
            sysval[23] = 0;     // ANALOG BIAS
            sysval[24] = 9;     // FREQUENCY
            sysval[25] = 41;    // LOCK OUT TIME
            sysval[26] = 0;     // SENSITIVITY
            sysval[27] = 61;    // INTERNAL TIMER
            sysval[28] = 2;     // WARM UP TIME
            sysval[29] = 30;    // WARM UP AMOUNT
            sysval[30] = 15;    // GAIN BYTE
            sysval[31] = 0;     // UNUSED
            sysval[32] = 0;     // UNUSED
            sysval[33] = 0;     // UNUSED
            sysval[34] = 0;     // UNUSED
            sysval[35] = 85;    // MESSAGE SCROLL STATUS
            sysval[36] = 1;     // IO STATE
            sysval[37] = 5;     // THEROM THRESHOLD
            sysval[38] = 0;     // RESERVED
            sysval[39] = 1;     // THEROM OUTOUTS
            sysval[40] = 25;     // THEROM SENSOR TEMP
            sysval[41] = 0;     // RESERVED
            sysval[42] = 0;     // RESERVED
            sysval[43] = 0;     // RESERVED
            sysval[44] = 0;     // RESERVED
            sysval[45] = 1;     // CREDIT CODES

            password = 2345;    // PASSWORD
        }
        #endregion 

        #region DISP SYSTEM VALUES
        /// <summary>
        /// Default values for the Dispatcher model. Compared with the agent defaults, they differ in
        /// schedule, gain, messages and several sysval bytes.
        /// </summary>
        public static void setupDispValues()
        {
            schedule = new byte[8, 48];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    schedule[i, j] = 255;
                }
            }

            gain = new byte[8, 48];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    gain[i, j] = 31;
                }
            }

            analysis = new byte[12, 4];
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    analysis[i, j] = 0;
                }
                analysis[i, 2] = 2;
                analysis[i, 3] = 30;
            }

            relays = new byte[13];
            for (int i = 0; i < 13; i++)
            {
                relays[i] = 0;
            }

            relay_times = new byte[8, 2];
            for (int i = 0; i < 8; i++)
            {
                relay_times[i, 0] = 2;
                relay_times[i, 1] = 0;
            }

            alarms = new byte[100, 9];
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    alarms[i, j] = 0;
                }
            }

            errors = new byte[10, 6];
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    errors[i, j] = 0;
                }
            }

            voltage = new byte[100, 6];
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    voltage[i, j] = 0;
                }
            }

            holidays = new byte[28];
            for (int i = 0; i < 28; i++)
            {
                holidays[i] = 0;
            }

            // This model has 28 message rows instead of 14, so code that reads messages must use
            // its length.
            messages = new byte[28, 15];
            for (int i = 0; i < 28; i++)
            {
                for (int j = 0; j < 15; j++)
                {
                    messages[i, j] = 255;
                }
            }

            recordings = new byte[28];
            for (int i = 0; i < 28; i++)
            {
                recordings[i] = 0;
            }
            sysval = new byte[50];

            sysval[0] = 15;     // ON/OFF STATUS
            sysval[1] = 0;      // RESERVED
            sysval[2] = 0;      // RESERVED
            sysval[3] = 0;      // RESERVED
            sysval[4] = 1;      // RESERVED
            sysval[5] = 0;      // RESERVED
            sysval[6] = 0;      // RESERVED
            sysval[7] = 0;      // RESERVED
            sysval[8] = 1;      // 1=GPS,2=CPU
            sysval[9] = 0;      // RESERVED
            sysval[10] = 0;     // SECURITY MODE
            sysval[11] = 0;     // KEY SETUP
            sysval[12] = 0;     // OPERATE MODE
            sysval[13] = 0;     // MODE SETUP
            sysval[14] = 0;     // UNIT ID
            sysval[15] = 48;    // EXPIRATION DAY
            sysval[16] = 22;    // EXPIRATION YEAR
            sysval[17] = 255;    // STROBE STATUS BYTE
            sysval[18] = 0;     // STROBE ON/OFF TOGGLE
            sysval[19] = 0;     // STROBE VALUE
            sysval[20] = 0;     // STROBE RELAY IDENTIFIER (RELAY TIME ID)
            sysval[21] = 0;     // STROBE BACKUP 
            sysval[22] = 255;    // UNRECOGNIZED
            sysval[23] = 0;     // ANALOG BIAS
            sysval[24] = 9;     // FREQUENCY
            sysval[25] = 41;    // LOCK OUT TIME
            sysval[26] = 0;     // SENSITIVITY
            sysval[27] = 61;    // INTERNAL TIMER
            sysval[28] = 2;     // WARM UP TIME
            sysval[29] = 30;    // WARM UP AMOUNT
            sysval[30] = 15;    // GAIN BYTE
            sysval[31] = 31;    // UNUSED
            sysval[32] = 0;     // UNUSED
            sysval[33] = 0;     // UNUSED
            sysval[34] = 0;     // UNUSED
            sysval[35] = 85;    // MESSAGE SCROLL STATUS
            sysval[36] = 1;     // IO STATE
            sysval[37] = 5;     // THEROM THRESHOLD
            sysval[38] = 0;     // RESERVED
            sysval[39] = 1;     // THEROM OUTOUTS
            sysval[40] = 25;     // THEROM SENSOR TEMP
            sysval[41] = 0;     // RESERVED
            sysval[42] = 0;     // RESERVED
            sysval[43] = 0;     // RESERVED
            sysval[44] = 0;     // RESERVED
            sysval[45] = 1;     // CREDIT CODES

            password = 2345;    // PASSWORD
        }
        #endregion

        #region DT SYSTEM VALUES
        /// <summary>
        /// Default values for the DT model. Everything except schedule and sysval[22] matches the
        /// agent defaults.
        /// </summary>
        public static void setupDTValues()
        {
            schedule = new byte[8, 48];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    schedule[i, j] = 3;
                }
            }

            gain = new byte[8, 48];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    gain[i, j] = 85;
                }
            }

            analysis = new byte[12, 4];
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    analysis[i, j] = 0;
                }
                analysis[i, 2] = 2;
                analysis[i, 3] = 30;
            }

            relays = new byte[13];
            for (int i = 0; i < 13; i++)
            {
                relays[i] = 0;
            }

            relay_times = new byte[8, 2];
            for (int i = 0; i < 8; i++)
            {
                relay_times[i, 0] = 2;
                relay_times[i, 1] = 0;
            }

            alarms = new byte[100, 9];
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    alarms[i, j] = 0;
                }
            }

            errors = new byte[10, 6];
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    errors[i, j] = 0;
                }
            }

            voltage = new byte[100, 6];
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    voltage[i, j] = 0;
                }
            }

            holidays = new byte[28];
            for (int i = 0; i < 28; i++)
            {
                holidays[i] = 0;
            }

            messages = new byte[14, 15];
            for (int i = 0; i < 14; i++)
            {
                for (int j = 0; j < 15; j++)
                {
                    messages[i, j] = 255;
                }
            }

            recordings = new byte[28];
            for (int i = 0; i < 28; i++)
            {
                recordings[i] = 0;
            }
            sysval = new byte[50];

            sysval[0] = 15;     // ON/OFF STATUS
            sysval[1] = 0;      // RESERVED
            sysval[2] = 0;      // RESERVED
            sysval[3] = 0;      // RESERVED
            sysval[4] = 0;      // RESERVED
            sysval[5] = 0;      // RESERVED
            sysval[6] = 0;      // RESERVED
            sysval[7] = 0;      // RESERVED
            sysval[8] = 1;      // 1=GPS,2=CPU
            sysval[9] = 0;      // RESERVED
            sysval[10] = 0;     // SECURITY MODE
            sysval[11] = 0;     // KEY SETUP
            sysval[12] = 0;     // OPERATE MODE
            sysval[13] = 0;     // MODE SETUP
            sysval[14] = 0;     // UNIT ID
            sysval[15] = 16;    // EXPIRATION DAY
            sysval[16] = 8;     // EXPIRATION YEAR
            sysval[17] = 255;    // STROBE STATUS BYTE
            sysval[18] = 0;     // STROBE ON/OFF TOGGLE
            sysval[19] = 0;     // STROBE VALUE
            sysval[20] = 0;     // STROBE RELAY IDENTIFIER (RELAY TIME ID)
            sysval[21] = 0;     // STROBE BACKUP
            sysval[22] = 31;    // UNRECOGNIZED
            sysval[23] = 0;     // ANALOG BIAS
            sysval[24] = 9;     // FREQUENCY
            sysval[25] = 41;    // LOCK OUT TIME
            sysval[26] = 0;     // SENSITIVITY
            sysval[27] = 61;    // INTERNAL TIMER
            sysval[28] = 2;     // WARM UP TIME
            sysval[29] = 30;    // WARM UP AMOUNT
            sysval[30] = 15;    // GAIN BYTE
            sysval[31] = 0;     // UNUSED
            sysval[32] = 0;     // UNUSED
            sysval[33] = 0;     // UNUSED
            sysval[34] = 0;     // UNUSED
            sysval[35] = 85;    // MESSAGE SCROLL STATUS
            sysval[36] = 1;     // IO STATE
            sysval[37] = 5;     // THEROM THRESHOLD
            sysval[38] = 0;     // RESERVED
            sysval[39] = 1;     // THEROM OUTOUTS
            sysval[40] = 25;    // THEROM SENSOR TEMP
            sysval[41] = 0;     // RESERVED
            sysval[42] = 0;     // RESERVED
            sysval[43] = 0;     // RESERVED
            sysval[44] = 0;     // RESERVED
            sysval[45] = 1;     // CREDIT CODES

            password = 2345;    // PASSWORD
        }
        #endregion
    }
}
