/*
 * Holds DISCONNECT, a one-byte command array with the value 19.
 */
#region Using Directives


#endregion

namespace ZalvaVio_2
{
    class Commands
    {

        public static byte[] DISCONNECT = {19};

    }
}
