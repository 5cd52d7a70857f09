/*
 * Runs a serial conversation with a radio device and mirrors its state in the DTRadio window.
 * connect opens the port, starts a background worker that waits for a seven-byte pass phrase, and
 * starts a 10 ms timer whose windowLoop acts on the shared Global flags: connecting, sending,
 * receiving, restoring, messaging, or idle. The worker hands off to the timer by clearing
 * Global.connecting and setting Global.receiving. Reading pulls 2630 bytes over 263 ticks and
 * spreads them into the Values arrays through storeData, while sending pushes one byte per tick
 * through sendData. Play, record and delete run synchronously on the caller's thread and refresh
 * the space left in Values.sysval[27].
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO.Ports;
using System.Windows;
using System.Windows.Media.TextFormatting;
using System.Windows.Media.Effects;
using System.Windows.Documents;
using System.Text;
using System.Diagnostics;

namespace ZalvaVio_2
{
    /// <summary>
    /// Every method here uses the one port field, so a command sent while windowLoop is partway
    /// through a transfer would mix its bytes into that transfer's stream.
    /// </summary>
    class DTRadioDevice
    {
        /// <summary>
        /// Window whose controls are updated here, and the source of the selected zone indexes used
        /// when a recording ends.
        /// </summary>
        DTRadio radio;
        /// <summary>
        /// When true, the zone is mapped through radio.shiftZoneAuto on the auto zone list; when
        /// false, the CustomMessage index is used as it stands.
        /// </summary>
        private bool auto;//used to determine the mode that the device is in when recording, for selecting the zone post-recording
        private DateTime start;//used to keep track of the amount of time a recording has been going on

        /// <summary>
        /// Runs only worker_DoWork. That loop ends only when it sees a pending cancellation, so
        /// every exit path calls CancelAsync first.
        /// </summary>
        private BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Ticks on the UI thread. Each tick performs one step of whichever phase the Global flags
        /// select.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// ReadTimeout is changed per operation: 5000 ms by default, 20000 ms for play and record,
        /// and 30000 ms for delete. spaceLeft sets it back to 5000 ms.
        /// </summary>
        private SerialPort port = new SerialPort();

        /// <summary>
        /// Exactly 263 ticks of 10 bytes, indexed as j * 10 + i in windowLoop.
        /// </summary>
        private int[] values = new int[2630];//used to receive data
        /// <summary>
        /// j1 and j2 keep their values between sendData calls because each call sends only one
        /// byte.
        /// </summary>
        private int j1 = 0;//used to keep track of schedule when storing data
        private int j2 = 0;//used to keep track of gain when storing data

        /// <summary>
        /// Counts the pass-phrase bytes from 0 to 6. The loops in updateTime and windowLoop declare
        /// local i variables that hide this field.
        /// </summary>
        private int i = 0;//used to send/read command bytes
        /// <summary>
        /// Runs from 0 to 262 during a read and returns to 0 when the read ends or fails.
        /// </summary>
        private int j = 0;//used to read all the settings from the device
        /// <summary>
        /// Runs from 1 to 1042 during a send and returns to 1 when the send ends or fails.
        /// </summary>
        private int k = 1;//used to send all the settings from the program to the device
        /// <summary>
        /// Counts failed handshake reads in a row. With the limit of 3, the first failure moves it
        /// from 1 to 2, the second from 2 to 3, and the third sees 3 &gt;= 3 and cancels the
        /// worker.
        /// </summary>
        private int connectAttempts = 1;
        private int connectAttemptsLimit = 3;
        /// <summary>
        /// Holds the seven pass-phrase bytes as they arrive, one per worker pass.
        /// </summary>
        private byte[] message = new byte[7];

        /// <summary>
        /// Wires the timer and the worker only. The port stays closed until connect.
        /// </summary>
        public DTRadioDevice(DTRadio window)
        {
            this.radio = window;                       
            timer.Tick += windowLoop;
            // The arguments are days, hours, minutes, seconds and milliseconds, so this is 10 ms.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            // A handshake read can wait 5 s before failing. Three failures therefore take about 15
            // s plus the 500 ms pauses before the worker gives up.
            port.ReadTimeout = 5000;

            worker.DoWork += worker_DoWork;
            // Without this setting, BackgroundWorker.CancelAsync throws InvalidOperationException.
            worker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Becomes true as soon as CancelAsync is called, including calls the worker makes on
        /// itself. The handshake loop checks it between nearly every step so that it returns
        /// promptly.
        /// </summary>
        public bool cancelWorkerCheck()
        {
            return worker.CancellationPending;
        }

        /// <summary>
        /// Called by windowLoop when the worker has stopped but Global.connecting is still set. It
        /// resets the handshake counters so the next connect starts at byte 0 with a full attempt
        /// budget. It clears connecting so later ticks do not repeat this. It closes the port
        /// through disconnect, which also shows display state 0, before showing the message.
        /// </summary>
        public void finishConnectionAttempt(string message)
        {
            worker.CancelAsync();
            connectAttempts = 1;
            i = 0;
            Global.connecting = false;
            disconnect();
            MessageBox.Show(radio, message, "Connection Failed", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Each pass sends '?' only when i is 0, reads one byte, and then pauses 500 ms. A full
        /// phrase therefore needs seven passes and six pauses, about 3 s at least. The loop ends in
        /// one of three ways: a matching phrase, which hands off to receiving; a mismatch; or three
        /// failed reads in a row. The last two leave Global.connecting set, which windowLoop
        /// reports as a failure.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (cancelWorkerCheck())
                {
                    return;
                }
                try
                {
                    if (cancelWorkerCheck())
                    {
                        return;
                    }
                    if (i == 0)
                    {
                        port.BaseStream.Flush();
                        port.BaseStream.WriteByte((byte)'?');//ask the device to talk to us
                    }
                    if (cancelWorkerCheck())
                    {
                        return;
                    }
                    // Blocks for up to ReadTimeout. A timeout throws and is counted by the catch
                    // below.
                    message[i] = (byte)port.BaseStream.ReadByte();
                    if (cancelWorkerCheck())
                    {
                        return;
                    }
                    // When i is 6, the byte just stored is the seventh.
                    if (i == 6)//if we have read in the pass phrase
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        // The device answered with a full phrase, so the failure count starts
                        // over.
                        connectAttempts = 1;
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        i = 0;//reset counter
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        // ASCII decoding maps each byte to one character. Any byte above 127
                        // becomes '?', so the comparison fails.
                        string phrase = Encoding.ASCII.GetString(message);//convert bytes to characters
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        // Global.connecting is cleared before Global.receiving is set. Without
                        // that order, windowLoop would read the worker's exit as a failed
                        // connection, because the connecting branch comes first in its else-if
                        // chain.
                        if (phrase == "ESUTTON")//if we have connected the program to the device
                        {
                            if (cancelWorkerCheck())
                            {
                                return;
                            }
                            Global.connecting = false;
                            Global.receiving = true;
                            worker.CancelAsync();
                            if (cancelWorkerCheck())
                            {
                                return;
                            }
                        }
                        else//no pass phrase match
                        {
                            // A mismatch leaves Global.connecting set. Once the worker exits,
                            // windowLoop calls finishConnectionAttempt.
                            if (cancelWorkerCheck())
                            {
                                return;
                            }
                            worker.CancelAsync();
                        }
                    }
                    else//increment counter
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        i++;
                    }

                }
                catch//if communication did not connect between program and device
                {
                    // Any exception, including a read timeout, counts as one attempt. i is not
                    // reset here, so the next pass keeps filling message from the same index and
                    // sends '?' again only when i is 0.
                    if (cancelWorkerCheck())
                    {
                        return;
                    }
                    if (connectAttempts >= connectAttemptsLimit)
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        worker.CancelAsync();
                    }
                    else
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        connectAttempts++;
                    }
                }
                if (cancelWorkerCheck())
                {
                    return;
                }
                try
                {
                    System.Threading.Thread.Sleep(500);//pause to allow the device to switch from transmit to receive mode
                }
                catch
                { }//do nothing
            }
        }

        /// <summary>
        /// Sends the space request and waits the short delay. It then scans only the bytes already
        /// buffered and takes the byte after each start marker, so the last marker wins. The device
        /// adds 100 to the amount, so a raw 142 returns 42. If no marker arrives, the default of
        /// 100 returns 0. Because the arithmetic is done on bytes, a raw value below 100 wraps: raw
        /// 30 gives 186.
        /// </summary>
        public byte spaceLeft()
        {
            // Discarding stale input first ensures the marker found below belongs to this request.
            clearBuffers();
            byte space = 100;
            // Also restores the 5 s timeout after play, record or delete has raised it.
            port.ReadTimeout = 5000;
            write(Global.spaceLeft);
            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisShort);
            }
            catch { }// do nothing

            // Bytes that arrive after the delay stay in the input buffer for whatever reads next.
            while (port.BytesToRead > 0)
            {
                byte b = (byte)port.BaseStream.ReadByte();
                if (b == Global.start)
                {
                    space = (byte)port.BaseStream.ReadByte();
                }
            }
            return (byte)(space - 100);//return the amount of space, program to device subtracts 100 to let the device know the value, so we add it back here
        }

        /// <summary>
        /// Expects one leading byte, the start marker, the value plus 100, and one trailing byte. A
        /// missing marker or a raw value of 0 is turned into 100, so the result is 0 rather than
        /// -100. The result is an int, so a raw 30 returns -70 instead of wrapping.
        /// </summary>
        public int spaceLeftRec()
        {
            int space = 0;

            port.BaseStream.Flush();
            write(Global.spaceLeft);
            // The first reply byte is read and dropped, as with the first byte at the start of a
            // send or read.
            port.BaseStream.ReadByte();
            if (port.BaseStream.ReadByte() == Global.start)
            {
                space = (byte)port.BaseStream.ReadByte();
            }
            else
            {
                space = 0;
            }
            // The trailing byte may never arrive. Its timeout is ignored so that the value already
            // read is still returned.
            try{port.BaseStream.ReadByte();}catch{}
            port.BaseStream.Flush();
            if (space == 0)
                space = 100;//prevents a glitch. occasional communication error glitch
            return (space - 100);//return the amount of space, program to device subtracts 100 to let the device know the value, so we add it back here
        }

        /// <summary>
        /// Reads the marker directly. A missing marker sets the raw value to 0, giving -100. An
        /// exception on the first read leaves the default of 100, giving 0.
        /// </summary>
        public int spaceLeftDel()
        {
            int space = 100;
            try
            {
                port.BaseStream.Flush();
                write(Global.spaceLeft);
                if (port.BaseStream.ReadByte() == Global.start)
                {
                    space = (byte)port.BaseStream.ReadByte();
                }
                else
                {
                    space = 0;
                }
                MessageBox.Show(space.ToString());
                MessageBox.Show(port.BaseStream.ReadByte().ToString());
                port.BaseStream.Flush();
            }
            catch { }
            return (space - 100);//return the amount of space, program to device subtracts 100 to let the device know the value, so we add it back here
        }

        /// <summary>
        /// Sends a play command and reads one reply byte, waiting up to 20 s. A timeout propagates
        /// to the caller. For a finished or start reply, the method spins until any further byte is
        /// buffered and leaves that byte unread. The spin has no timeout of its own, so the
        /// caller's thread stays in it until the device sends. Any other reply returns at once.
        /// </summary>
        public void play(byte[] command)
        {
            clearBuffers();
            port.ReadTimeout = 20000;
            write(command);
            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisShort);
            }
            catch { }// do nothing

            byte response = (byte)port.BaseStream.ReadByte();
            if (response == Global.recordingMissing)
            {
                // State 8 re-enables the message controls. The caller is expected to have disabled
                // them with state 7.
                setDisplay(8);
                radio.autoButtons();
                MessageBox.Show("You cannot play a message because no message exists for this zone.", "Recording Missing", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (response == Global.finished)
            {
                while (port.BytesToRead == 0)
                { }//wait for device to finish playing, timing for operations is done on the device

            }
            else if (response == Global.start)//command not recognized, wait for play to exit
            {
                while (port.BytesToRead == 0)
                { }//wait for device to finish playing, timing for operations is done on the device
            }
        }

        /// <summary>
        /// Sends '#', waits the long delay so the device can finish, and then asks for the
        /// remaining space. Global.recording is cleared first so the 15-second check in windowLoop
        /// no longer applies. Global.messaging is cleared last, which returns windowLoop to its
        /// idle branch.
        /// </summary>
        public void stopAutoRec()
        {
            Global.recording = false;
            port.Write("#");//stop recording
            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisLong);
            }
            catch { }// do nothing
            byte space = this.spaceLeft();
            // sysval[27] holds the space value, which is also sent to the device as settings byte
            // 28.
            Values.sysval[27] = space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
            radio.autoRecord.Content = "Record New Message";
            Global.messaging = false;
            radio.autoButtons();
        }

        /// <summary>
        /// Same sequence as stopAutoRec, but it resets the custom-message controls.
        /// </summary>
        public void stopCustomRec()
        {
            Global.recording = false;
            port.Write("#");//stop recording
            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisLong);
            }
            catch { }// do nothing
            int space = this.spaceLeft();
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
            radio.CustomRecord.Content = "Record New Message";
            Global.messaging = false;
            radio.customButtons();
        }
        
        /// <summary>
        /// Used by windowLoop's 15-second limit, where either mode may be active, so it resets both
        /// sets of controls.
        /// </summary>
        public void stopRecSpaceLess()
        {
            Global.recording = false;
            port.Write("#");//stop recording
            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisLong);
            }
            catch { }// do nothing
            int space = this.spaceLeft();
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
            radio.autoRecord.Content = "Record New Message";
            radio.CustomRecord.Content = "Record New Message";
            Global.messaging = false;
            radio.autoButtons();
            radio.customButtons();
        }

        /// <summary>
        /// The device has already reported that space ran out, so the method skips the delay and
        /// the space query and sets the value to 0 directly.
        /// </summary>
        public void stopRecSpaceOut()
        {
            Global.recording = false;
            port.Write("#");//stop recording
            
            int space = 0;
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
            radio.autoRecord.Content = "Record New Message";
            radio.CustomRecord.Content = "Record New Message";
            Global.messaging = false;
            radio.autoButtons();
            radio.customButtons();
        }

        /// <summary>
        /// Drops unread and unsent bytes so that the next reply read belongs to the command about
        /// to be written.
        /// </summary>
        public void clearBuffers()
        {
            port.DiscardInBuffer();
            port.DiscardOutBuffer();
            port.BaseStream.Flush();
        }

        /// <summary>
        /// Sends the record command, waits the short delay, and scans the buffered bytes for a
        /// start marker followed by a status. If no reply has arrived by then, nothing changes and
        /// no message is shown. On the start-recording status, the method shows a modal prompt,
        /// writes '#', and records the start time. Because the time is taken after the prompt
        /// closes, the 15 seconds are counted from then.
        /// </summary>
        public void autoRec(byte[] command)
        {
            clearBuffers();
            bool spaceAvailable = false;
            port.ReadTimeout = 20000;
            write(command);

            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisShort);
            }
            catch { }// do nothing

            while (port.BytesToRead > 0)
            {
                byte b = (byte)port.BaseStream.ReadByte();
                if (b == Global.start)
                {
                    byte response = (byte)port.BaseStream.ReadByte();
                    if (response == Global.spaceEmpty)
                    {
                        // Both refusal paths re-enable the message controls and clear
                        // Global.messaging so that windowLoop returns to idle.
                        setDisplay(8);//idle/connected
                        Global.messaging = false;
                        radio.autoButtons();
                        MessageBox.Show("You cannot record a message, because you have no space left on your voice recording chip.", "No Recording Space Left", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (response == Global.messageExists)
                    {
                        setDisplay(8);//idle/connected
                        Global.messaging = false;
                        radio.autoButtons();
                        MessageBox.Show("You cannot record a message, because a message already exists for this zone.", "Message Already Exists", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (response == Global.startRecording)
                    {
                        spaceAvailable = true;
                    }
                }
            }           
            if (spaceAvailable == true)
            {
                MessageBox.Show("Hold the talk button on your listening radio, and keep it held down until after you hit the stop button.", "Recording Start", MessageBoxButton.OK, MessageBoxImage.Information);
                // The stop methods write this same character.
                port.Write("#");
                start = System.DateTime.Now;
                auto = true;
                // windowLoop checks the time limit only while Global.messaging is also true.
                Global.recording = true;
                radio.autoRecord.Content = "Stop Recording";
            }
        }

        /// <summary>
        /// Same exchange as autoRec, but it sets auto to false and updates the custom-message
        /// record button, so the zone comes from CustomMessage when recording stops.
        /// </summary>
        public void customRec(byte[] command)
        {
            clearBuffers();
            bool spaceAvailable = false;
            port.ReadTimeout = 20000;
            write(command);

            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisShort);
            }
            catch { }// do nothing

            
            while (port.BytesToRead > 0)
            {
                byte b = (byte)port.BaseStream.ReadByte();
                if (b == Global.start)
                {
                    byte response = (byte)port.BaseStream.ReadByte();
                    if (response == Global.spaceEmpty)
                    {
                        setDisplay(8);//idle/connected
                        Global.messaging = false;
                        radio.customButtons();
                        MessageBox.Show("You cannot record a message, because you have no space left on your voice recording chip.", "No Recording Space Left", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (response == Global.messageExists)
                    {
                        setDisplay(8);//idle/connected
                        Global.messaging = false;
                        radio.customButtons();
                        MessageBox.Show("You cannot record a message, because a message already exists for this zone.", "Message Already Exists", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (response == Global.startRecording)
                    {
                        spaceAvailable = true;
                    }
                }
            }
            if (spaceAvailable == true)
            {
                MessageBox.Show("Hold the talk button on your listening radio, and keep it held down until after you hit the stop button.", "Recording Start", MessageBoxButton.OK, MessageBoxImage.Information);
                port.Write("#");
                start = System.DateTime.Now;
                auto = false;
                Global.recording = true;
                radio.CustomRecord.Content = "Stop Recording";
            }
        }

        /// <summary>
        /// Waits up to 30 s for the first reply byte because deleting can take that long. If the
        /// reply is the start marker, one more byte is read and ignored. Whatever the reply, space
        /// is then queried, which resets ReadTimeout to 5 s, and stored. A read timeout propagates
        /// before the space update.
        /// </summary>
        public void del(byte[] command)
        {
            clearBuffers();
            port.ReadTimeout = 30000;
            write(command);
            try
            {
                System.Threading.Thread.Sleep(Global.delayMillisShort);
            }
            catch { }// do nothing
            byte response = (byte)port.BaseStream.ReadByte();
            if (response == Global.recordingMissing)
            {
                setDisplay(8);//idle/connected
                radio.autoButtons();
                MessageBox.Show("You cannot delete this message because no message exists in this zone.", "No Message Exists", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (response == Global.start)//command not recognized, wait for delete to exit
            {
                byte response2 = (byte)port.BaseStream.ReadByte();
                if (response2 == Global.finished)
                {
                    //nothing
                }
            }
            else if (response == Global.finished)
            {
                //nothing
            }
            int space = this.spaceLeft();
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
            // Drops any bytes that arrived after the space reply.
            clearBuffers();
        }

        /// <summary>
        /// Updates the connection settings of the device
        /// </summary>
        /// <param name="state"></param>
        public void setDisplay(int state)
        {
            // States 0 to 6 change only the connection controls, and states 7 and 8 change only
            // the message controls. Any other number changes nothing. States 2, 4, 5 and 6 disable
            // every connection control and differ only in which button shows a busy label.
            // windowLoop overwrites the progress bar during transfers.
            if (state == 0)//not connected, update the display
            {
                radio.portsOpen.IsEnabled = true;
                radio.connectButton.IsEnabled = true;
                radio.connectButton.Content = "Connect";
                radio.connectButton.Foreground = Brushes.Black;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = Brushes.Gray;
                radio.connectTab.Foreground = Brushes.Firebrick;
            }
            else if (state == 1)//connecting
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Connecting";
                radio.connectButton.Foreground = Brushes.ForestGreen;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = Brushes.Gray;
                radio.connectProgress.Value = 50;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = Brushes.Gray;
                radio.connectTab.Foreground = Brushes.ForestGreen;
            }
            else if (state == 2)//reading
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Loading Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Bold;
                radio.loadSettingsConnect.Foreground = Brushes.ForestGreen;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = Brushes.Gray;
                radio.connectTab.Foreground = Brushes.ForestGreen;
            }
            else if (state == 3)//connected
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = true;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = Brushes.Black;
                radio.loadSettingsConnect.IsEnabled = true;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = Brushes.Black;
                radio.sendSettingsConnect.IsEnabled = true;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = Brushes.Black;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = true;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = Brushes.Black;
                radio.connectTab.Foreground = Brushes.ForestGreen;
            }
            else if (state == 4)//sending
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Sending Settings";
                radio.sendSettingsConnect.Foreground = Brushes.ForestGreen;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = Brushes.Gray;
                radio.connectTab.Foreground = Brushes.ForestGreen;
            }
            else if (state == 5)//restoring
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restoring";
                radio.DeviceRestore.Foreground = Brushes.ForestGreen;
                radio.connectTab.Foreground = Brushes.ForestGreen;
            }
            else if (state == 6)//idle/waiting for user input
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = Brushes.Gray;
                radio.connectTab.Foreground = Brushes.ForestGreen;
            }
            else if (state == 7)//message controls disabled
            {
                radio.ManualRecordZone.IsEnabled = false;
                radio.SeqPlayButton.IsEnabled = false;
                radio.UntieButton.IsEnabled = false;
                radio.UntieButtonAll.IsEnabled = false;
                radio.prePlay.IsEnabled = false;
                radio.preTie.IsEnabled = false;
                radio.CustomMessage.IsEnabled = false;
                radio.PreSelection.IsEnabled = false;
                radio.autoRecordZone.IsEnabled = false;
                radio.mode.IsEnabled = false;
                radio.power_on_off_messages.IsEnabled = false;
                radio.autoMessage.Visibility = Visibility.Visible;
                radio.manualMessage.Visibility = Visibility.Visible;
            }
            else if (state == 8)//idle/connected
            {
                radio.ManualRecordZone.IsEnabled = true;
                radio.SeqPlayButton.IsEnabled = true;
                radio.UntieButton.IsEnabled = true;
                radio.UntieButtonAll.IsEnabled = true;
                radio.prePlay.IsEnabled = true;
                radio.preTie.IsEnabled = true;
                radio.CustomMessage.IsEnabled = true;
                radio.PreSelection.IsEnabled = true;
                radio.autoRecordZone.IsEnabled = true;
                radio.mode.IsEnabled = true;
                radio.power_on_off_messages.IsEnabled = true;
                radio.autoMessage.Visibility = Visibility.Hidden;
                radio.manualMessage.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Global.connecting is set before the worker and timer start so that the first tick
        /// already sees it. The method returns false without starting anything when the port is
        /// already open or Open throws. This class never sets baud rate or framing, so the
        /// SerialPort defaults apply.
        /// </summary>
        public bool connect(string portName)
        {
            setDisplay(1);//update display to indicate connecting
            if (port.IsOpen == false)
            {
                port.PortName = portName;
                try
                {
                    port.Open();
                    Global.connecting = true;
                    worker.RunWorkerAsync();
                    timer.Start();

                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// Stops the timer before writing the disconnect command so that no tick touches the port
        /// afterwards. A failed write, for example on a port that is not open, sets the result to
        /// false but still attempts the close. Returns true only when both the write and the close
        /// succeed. Phase flags other than Global.connected are left for callers to clear.
        /// </summary>
        public bool disconnect()
        {
            setDisplay(0);
            bool returnVal = true;
            try
            {
                Global.connected = false;
                timer.Stop();
                port.BaseStream.Flush();
                port.BaseStream.Write(Commands.DISCONNECT, 0, Commands.DISCONNECT.Length);
            }
            catch
            {
                returnVal = false;
            }
            if (port.IsOpen == true)
            {
                try
                {
                    port.Close();
                }
                catch
                {
                    returnVal = false;
                }
            }
            return returnVal;
        }
         
        /// <summary>
        /// Writes the whole array in one call. Exceptions are not caught here; they reach the
        /// caller, and windowLoop's catch blocks rely on that.
        /// </summary>
        public void write(byte[] command)
        {
            port.BaseStream.Write(command, 0, command.Length);
        }

        /// <summary>
        /// Stores data from the device into the settings window
        /// </summary>
        /// <param name="iteration"></param>
        /// <param name="value"></param>
        public void storeData(int iteration, byte value)
        {
            // Each block is laid out in rows of fixed width, so the row is (iteration - base) /
            // width and the column is the remainder. For example, schedule iteration 50 gives row
            // 49 / 48 = 1 and column 49 - 48 = 1.
            if (iteration > 0 && iteration < 385)
            {
                // This local j hides the field j, so the receive counter is not changed while the
                // data is stored.
                int row = (iteration - 1) / 48;
                int j = (iteration - 1) - (row * 48);

                // Copies element 4 into element 0 and element 6 into element 2 of the BitArray
                // from General.readByte, then rebuilds the byte with General.makeByte before
                // storing it.
                BitArray temp = General.readByte(value);
                temp[0] = temp[4];
                temp[2] = temp[6];
                value = General.makeByte(temp);
                Values.schedule[row, j] = value;
            }
            // Iterations 385 to 768 fill 8 rows of 48 gain bytes. For example, 500 gives row 115 /
            // 48 = 2 and column 115 - 96 = 19.
            if (iteration > 384 && iteration < 769)
            {
                int row = (iteration - 385) / 48;
                int j = (iteration - 385) - (row * 48);
                Values.gain[row, j] = value;
            }
            // Iterations 769 to 1668 fill 100 rows of 9 alarm bytes. For example, 1000 gives row
            // 231 / 9 = 25 and column 6.
            if (iteration > 768 && iteration < 1669)
            {
                int row = (iteration - 769) / 9;
                int j = (iteration - 769) - (row * 9);
                Values.alarms[row, j] = value;
            }
            // Iterations 1669 to 1728 fill 10 rows of 6 error bytes.
            if (iteration > 1668 && iteration < 1729)
            {
                int row = (iteration - 1669) / 6;
                int j = (iteration - 1669) - (row * 6);
                Values.errors[row, j] = value;
            }
            // Iterations 1729 to 2328 fill 100 rows of 6 voltage bytes.
            if (iteration > 1728 && iteration < 2329)
            {
                int row = (iteration - 1729) / 6;
                int j = (iteration - 1729) - (row * 6);
                Values.voltage[row, j] = value;
            }
            // Iterations 2329 to 2356 map directly to 28 holiday entries.
            if (iteration > 2328 && iteration < 2357)
            {
                Values.holidays[iteration - 2329] = value;
            }
            // Iterations 2357 to 2551 fill 13 rows of 15 message bytes.
            if (iteration > 2356 && iteration < 2552)
            {
                int row = (iteration - 2357) / 15;
                int j = (iteration - 2357) - (row * 15);
                Values.messages[row, j] = value;
            }
            // Iterations 2552 to 2579 map directly to 28 recording flags.
            if (iteration > 2551 && iteration < 2580)
            {
                Values.recordings[iteration - 2552] = value;
            }
            // Iterations 2580 to 2629 fill sysval 0 to 49. Iteration 2630, the last byte read and
            // the one compared with Global.finished, falls in no range and is not stored.
            if (iteration > 2579 && iteration < 2630)
            {
                Values.sysval[iteration - 2580] = value;
            }
        }

        /// <summary>
        /// Sends data to the device, returns the value the device responded with. A failed write or
        /// read throws, so windowLoop ends the send at once.
        /// </summary>
        /// <param name="iteration"></param>
        public int sendData(int iteration)
        {
            // Stays 0 when CanWrite is false, because that case skips both the write and the read.
            int responseVal = 0;

            //Settings
            if (iteration > 0 && iteration < 51)//already lined up, should be 50 values
            {
                byte[] temp = new byte[1];
                temp[0] = Values.sysval[iteration - 1];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    responseVal = (byte)port.BaseStream.ReadByte();
                }
            }

            //Holidays
            if (iteration > 50 && iteration < 79)
            {
                byte[] temp = new byte[1];
                temp[0] = Values.holidays[iteration - 51];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    responseVal = (byte)port.BaseStream.ReadByte();
                }
            }

            //Schedules
            if (iteration > 78 && iteration < 847)
            {
                int iteration2 = iteration - 79;
                int iRow = iteration2 / 96;
                int j = iteration2 - iRow * 96;
                if (j == 0)
                {
                    j1 = 0;
                    j2 = 0;
                }
                byte[] temp = new byte[1];
                if (j % 2 == 0)
                {
                    temp[0] = Values.schedule[iRow, j1];
                    j1++;
                }
                else
                {
                    temp[0] = Values.gain[iRow, j2];
                    j2++;
                }

                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    responseVal = (byte)port.BaseStream.ReadByte();
                }
                Debug.WriteLine(temp[0].ToString());
            }

            //Messages
            if (iteration > 846 && iteration < 1042)
            {
                int row = (iteration - 847) / 15;
                int j = (iteration - 847) - (row * 15);

                byte[] temp = new byte[1];
                temp[0] = Values.messages[row, j];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    responseVal = (byte)port.BaseStream.ReadByte();
                }
            }

            //Close-Out Byte
            if (iteration == 1042)
            {
                if (port.BaseStream.CanWrite)
                {
                    responseVal = (byte)port.BaseStream.ReadByte();
                }
            }

            return responseVal;
        }

        /// <summary>
        /// Requests the time and date from the device
        /// </summary>
        /// <returns></returns>
        public bool updateTime()
        {
            // The returned flag is true only when the reply starts with the start marker and ends
            // with Global.finished.
            bool error = false;

            port.BaseStream.Flush();
            write(Global.time);

            byte resp = (byte)port.BaseStream.ReadByte();

            if(Global.start == resp)
            {
                // Fills sysval 9 to 13, which saveDateTime shows to be hour, minute, month, day
                // and two-digit year. A failed read leaves that entry unchanged, but a timeout on
                // the first or last read propagates.
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        Values.sysval[9 + i] = (byte)port.BaseStream.ReadByte();
                    }
                    catch { }// do nothing
                }

                error = (byte)port.BaseStream.ReadByte() == Global.finished;
            }
           
            return error;
        }

        /// <summary>
        /// Today's date is shown with the time of day dropped, and hours and minutes are padded to
        /// two digits, so 9:05 shows as "09" and "05".
        /// </summary>
        public void setDateTime()
        {
            DateTime preDateTime;
            int year = DateTime.Now.Year;
            preDateTime = new DateTime(year, DateTime.Now.Month, DateTime.Now.Day);
            radio.dateTime.SelectedDate = preDateTime;
            radio.hours.Text = DateTime.Now.Hour.ToString("00");
            radio.mins.Text = DateTime.Now.Minute.ToString("00");
        }

        public void saveDateTime()
        {
            // Convert.ToInt32 throws on non-numeric text, and the byte cast keeps only the low 8
            // bits, so 300 becomes 44.
            Values.sysval[9] = (byte)Convert.ToInt32(radio.hours.Text);
            Values.sysval[10] = (byte)Convert.ToInt32(radio.mins.Text);          
            // Throws InvalidOperationException if no date is selected.
            DateTime workingDateTime = radio.dateTime.SelectedDate.Value;
            Values.sysval[11] = (byte)workingDateTime.Month;
            Values.sysval[12] = (byte)workingDateTime.Day;
            // A year with four or more digits keeps characters 3 and 4. A shorter year falls back
            // to the computer's current year.
            string currentYear = (workingDateTime.Year.ToString().Length > 3) ? workingDateTime.Year.ToString().Substring(2, 2) : DateTime.Now.Year.ToString().Substring(2, 2);//if the year has more than 2 numbers make it 2, otherwise just default to the computers year
            Values.sysval[13] = (byte)Convert.ToInt32(currentYear);
        }

        /// <summary>
        /// Asks the device for its clock and shows it as month/day/20yy hour:mm, padding only the
        /// minutes, so hour 7 and minute 5 appear as 7:05. Yes marks the time as not to be sent and
        /// starts the send on the next tick. No opens the time-entry area, filled with the
        /// computer's current time. A failed read changes no flags.
        /// </summary>
        public void checkTime()
        {
            if (updateTime())
            {
                string minutes = (Values.sysval[10].ToString().Length == 1) ? "0" + Values.sysval[10].ToString() : Values.sysval[10].ToString();

                string date = Values.sysval[11].ToString() + "/" + Values.sysval[12].ToString() + "/20" + Values.sysval[13].ToString();
                string time = Values.sysval[9].ToString() + ":" + minutes;
                MessageBoxResult result = MessageBox.Show(radio, "The current system date and time is: " + date + " " + time + "\r\nIs this time correct?", "Date & Time Verification", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Values.sysval[9] = 0xFF;//set the time/date to not send new time, the loaded time and date are already correct
                    this.setDisplay(4);//sending state
                    Global.sending = true;
                }
                else
                {
                    Global.waiting = true;
                    setDisplay(6);
                    this.setDateTime();//set the current timings on the time/date wait window
                    radio.timeChangeArea.Visibility = Visibility.Visible;
                }
            }
            else
            {
                MessageBox.Show(radio, "An error occured, while the system was sending you the time for verification; your data has not been sent.", "Date & Time Verification Error", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// The primary control mechanism for the advanced window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void windowLoop(Object sender, EventArgs e)
        {
            // The else-if chain runs at most one phase per tick, in this priority: connecting,
            // sending, receiving, restoring, messaging, then idle. This branch fires when the
            // worker has ended without clearing Global.connecting.
            if (Global.connecting)
            {
                if(!worker.IsBusy)
                {
                    finishConnectionAttempt("Your device failed to connect to the program or you are not connecting to a Lookout DT (Radio Version).");
                }
            }
            else if (Global.sending)//are we sending data to the device
            {
                try
                {
                    // The send command is written only on the first call, and the device's first
                    // reply byte is dropped before data byte 1 goes out.
                    if (k == 1)//start the sequence - 1st byte != 0
                    {
                        port.BaseStream.Flush();
                        write(Global.send);
                        port.BaseStream.ReadByte();//first byte from device is trash
                    }
                    int response = sendData(k);
                    // Progress is scaled over 1042 steps, so k = 521 shows about 50%.
                    radio.connectProgress.Value = (((double)k / 1042) * 100);//range() -> (oldvalue-oldmin)/(oldmax-oldmin)*(newmax-newmin)+newmin ; 0 to 100
                    // At 1042, response holds the close-out byte that sendData read without
                    // writing.
                    if (k == 1042)//data done being sent, sequence - 1042 bytes sent
                    {
                        k = 1;
                        Global.sending = false;
                        if (response == Global.finished)
                        {
                            setDisplay(3);//connected
                            Global.connected = true;
                            Global.sending = false;
                            MessageBox.Show(radio, "All settings have been sent to your device.", "Connection Successful", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            disconnect();
                            MessageBox.Show(radio, "All settings failed to send to your device.", "Connection Failed", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        k++;
                    }
                }
                catch
                {
                    // Any read or write failure ends the whole send. Resetting k makes the next
                    // send start again from byte 1.
                    k = 1;
                    Global.sending = false;
                    disconnect();
                    MessageBox.Show(radio, "All settings failed to send to your device.", "Connection Failed", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (Global.receiving)
            {
                if (j == 0)
                {
                    setDisplay(2);//reading
                }
                try
                {
                    if (j == 0)
                    {
                        port.BaseStream.Flush();
                        write(Global.read);
                        port.BaseStream.ReadByte();//first byte from device is trash
                    }
                    int response = 0;
                    // Each byte read is acknowledged with Global.go so that the device sends the
                    // next one. Ten bytes are handled per tick to keep each tick short.
                    for (int i = 0; i < 10; i++)
                    {
                        if (j * 10 + i == 2630)
                            break;//break out of the for loop
                        response = port.BaseStream.ReadByte();
                        values[j * 10 + i] = response;
                        port.BaseStream.WriteByte(Global.go);
                    }
                    // Progress is scaled over j from 0 to 262, so j = 131 shows 50%.
                    radio.connectProgress.Value = (((double)j / 262) * 100);//range() -> (oldvalue-oldmin)/(oldmax-oldmin)*(newmax-newmin)+newmin ; 0 to 100
                    // After the tick with j = 262, 263 × 10 = 2630 bytes have been read, and
                    // response holds the last of them.
                    if (j == 262)
                    {
                        j = 0;
                        Global.receiving = false;
                        if (response == Global.finished)//finish reading, close device - 2630 bytes read
                        {
                            // This local i hides the field i. It starts at 1 because storeData
                            // uses 1-based iterations, so values[0] is stored as iteration 1.
                            int i = 1;
                            foreach (int iVal in values)
                            {
                                storeData(i, (Byte)iVal);
                                i++;
                            }
                            // The two bytes are combined high byte first, so 0x12 and 0x34 give 18
                            // × 256 + 52 = 4660.
                            Values.password = Values.sysval[24] * 256 + Values.sysval[25];

                            // When sysval[6] is 1, the window waits for the password to be entered
                            // before the connection is finished.
                            if (Values.sysval[6] == 1)
                            {
                                Global.waiting = true;
                                setDisplay(6);
                                radio.passwordArea.Visibility = Visibility.Visible;//allow the wait window, waiting for a password
                            }
                            else
                            {
                                setDisplay(3);//connected
                                radio.update();
                                radio.clearSystemNoBatteryTies();
                                Global.connected = true;
                                MessageBox.Show(radio, "All settings have been read from your device.", "Connection Successful", MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        else
                        {
                            // The bytes stay in values but are not stored when the final byte is
                            // not Global.finished.
                            disconnect();
                            MessageBox.Show(radio, "Your device settings failed to load correctly.", "Connection Failed", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        j++;
                    }
                }
                catch
                {
                    j = 0;
                    Global.receiving = false;
                    disconnect();
                    MessageBox.Show(radio, "Your device settings failed to load correctly.", "Connection Failed", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (Global.restoring)
            {
                // Each tick while restoring resends the restore command and waits for the reply. A
                // reply other than the start marker followed by Global.finished leaves
                // Global.restoring set, so the next tick sends the command again.
                try
                {
                    port.BaseStream.Flush();
                    write(Global.restore);
                    if (port.BaseStream.ReadByte() == Global.start)
                    {
                        if (port.BaseStream.ReadByte() == Global.finished)
                        {
                            Global.restoring = false;
                            // Setting Global.receiving makes the next tick read the restored
                            // defaults, starting from j = 0.
                            Global.receiving = true;
                            MessageBox.Show(radio, "Your device has been restored, the program will now read in the system default values.", "Restore Success", MessageBoxButton.OK, MessageBoxImage.Information);
                            setDisplay(2);//reading
                        }
                    }
                }
                catch
                {
                    Global.restoring = false;
                    disconnect();
                    MessageBox.Show(radio, "Your device failed to restore correctly.", "Restore Failed", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (Global.messaging)//user is recording new messages
            {
                if (Global.recording)
                {
                    // Recording is checked on every tick against the time it started. Once more
                    // than 15 seconds have passed, the zone is marked as recorded and recording is
                    // stopped.
                    DateTime temp = DateTime.Now;
                    temp = temp.Subtract(new TimeSpan(0, 0, 15));
                    if (temp.CompareTo(start) > 0)
                    {
                        // The zone marked as recorded depends on the mode saved when recording
                        // began.
                        int iteration;
                        if (auto)
                            iteration = radio.shiftZoneAuto(radio.autoRecordZone.SelectedIndex);
                        else
                            iteration = radio.CustomMessage.SelectedIndex;
                        Values.recordings[iteration] = 1;
                        setDisplay(8);
                        // Display state 8 re-enables the message controls, and stopRecSpaceLess
                        // resets both record buttons.
                        stopRecSpaceLess();
                        MessageBox.Show(radio, "Your recording reached 15 seconds and was stopped.", "Time Limit Reached", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        try
                        {
                            // The read happens only when bytes are waiting, so the UI tick never
                            // blocks here. A byte other than spaceRunOut is read and discarded.
                            if (port.BytesToRead > 0)
                            {
                                byte response = (byte)port.BaseStream.ReadByte();
                                if (response == Global.spaceRunOut)
                                {
                                    int iteration;
                                    if (auto)
                                        iteration = radio.shiftZoneAuto(radio.autoRecordZone.SelectedIndex);
                                    else
                                        iteration = radio.CustomMessage.SelectedIndex;
                                    Values.recordings[iteration] = 1;
                                    setDisplay(8);
                                    stopRecSpaceOut();
                                    MessageBox.Show(radio, "Your recording was stopped because there is no space left on your device.", "No Space Left", MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
            }
            else
            {
                try
                {
                    // Reads only when bytes are waiting, and ignores any exception, so an idle
                    // tick never blocks or fails. Bytes other than the two handled here are read
                    // and discarded.
                    if (port.BytesToRead > 0)
                    {
                        byte response = (byte)port.BaseStream.ReadByte();
                        if (response == Global.off)//terminated the connection because of inactivity or switching to Off mode
                        {
                            Global.connected = false;
                            disconnect();
                            radio.autoButtons();
                            radio.customButtons();
                            radio.preButtons();
                            MessageBox.Show(radio, "Your device disconnected due to inactivity or because you switched the key to the off position.", "Device Disconnected", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if (response == Global.warning)
                        {
                            // The device is polled only if the user clicked recently. Clearing the
                            // click flag afterwards means the next warning needs a new click.
                            if (radio.isClickedRecently())
                            {
                                write(Global.poll);
                            }
                            radio.resetRecentClick();
                        }
                    }
                }
                catch
                { }
            }
        }
    }
}
