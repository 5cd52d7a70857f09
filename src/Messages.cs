/*
 * Tells whether a recording slot holds a positive value.
 */
#region Using Directives


#endregion

namespace ZalvaVio_2
{
    class Messages
    {
        public static bool isRecordedMessage(int index)
        {
            return Values.recordings[index] > 0;
        }
    }
}
