/*
 * Runs a serial link between the DispRadio window and a connected device. connect opens the port
 * and starts a handshake in worker_DoWork on a background thread plus a 10 ms dispatcher timer; a
 * matching handshake reply sets Global.receiving, and windowLoop then reads the 2932-byte dump ten
 * bytes per tick, hands it to storeData for the Values tables, and can later push settings back
 * byte by byte through sendData in a different order. The Global flags connecting, sending,
 * receiving, restoring and messaging choose the one job each tick does, with an idle watchdog
 * branch when none is set. Recording, playback and deletion methods send one command, wait, parse
 * a reply that begins with Global.start, and refresh the free-space value in Values.sysval[27] and
 * the window. setDisplay switches the window's controls between fixed numbered states.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Media;

namespace ZalvaVio_2
{
    class DispRadioDevice
    {
        /// <summary>
        /// Window whose controls every method updates directly and which owns the message boxes.
        /// windowLoop can touch it without marshalling because a DispatcherTimer raises Tick on the
        /// dispatcher of the thread that created it.
        /// </summary>
        DispRadio radio;

        /// <summary>
        /// Runs worker_DoWork on a background thread. That loop has no natural end, so the
        /// handshake stops only when CancelAsync is requested and the loop then sees
        /// CancellationPending.
        /// </summary>
        BackgroundWorker worker = new BackgroundWorker();
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        SerialPort port = new SerialPort();
        /// <summary>
        /// Set by autoRec (true) and customRec (false). windowLoop reads it to decide whether the
        /// recording slot comes from the auto zone list through shiftZoneAuto or straight from
        /// CustomMessage.
        /// </summary>
        bool auto;
        /// <summary>
        /// The moment the device was told to begin recording, taken after the user dismissed the
        /// start dialog. windowLoop stops the recording once the clock passes this by more than 15
        /// seconds.
        /// </summary>
        DateTime start;
 
        /// <summary>
        /// Raw dump filled by the receive branch of windowLoop, indices 0 to 2931. storeData gets
        /// each index plus one, so positions 1 to 2932. The final byte is the closing reply checked
        /// against Global.finished, and it matches no storeData range.
        /// </summary>
        int[] values = new int[2932];    
        /// <summary>
        /// i is the handshake slot 0–6 in message, j is the ten-byte block number of a receive (0
        /// to 293), k is the send position (1 to 1344), and connectAttempts counts failed handshake
        /// reads against connectAttemptsLimit. These values persist across timer ticks and worker
        /// passes, so each is reset to its start value when its job ends or fails.
        /// </summary>
        int i = 0, j = 0, k = 1, connectAttempts = 1, connectAttemptsLimit = 3;
        
        /// <summary>
        /// Holds the seven bytes of the handshake reply. One byte is filled per worker pass, and
        /// the buffer is decoded as ASCII once slot 6 arrives.
        /// </summary>
        byte[] message = new byte[7];

        /// <summary>
        /// Wires the timer and worker once; connect starts them later. WorkerSupportsCancellation
        /// must be true, because BackgroundWorker.CancelAsync throws InvalidOperationException
        /// otherwise, and every way out of worker_DoWork relies on cancellation.
        /// </summary>
        public DispRadioDevice(DispRadio window)
        {
            radio = window;
            timer.Tick += windowLoop;
            // A tick handles at most one send byte or one ten-byte receive block, so this interval
            // sets the pace of both transfers.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            // Default five-second read timeout used by the handshake. play, autoRec, customRec and
            // del raise it to 20 or 30 seconds, and spaceLeft sets it back to 5, so later reads
            // wait for whichever value was set last.
            port.ReadTimeout = 5000;
            worker.DoWork += worker_DoWork;
            worker.WorkerSupportsCancellation = true;
        }

        //Handles worker background thread to attempt to connect and checksum radio.
        public bool cancelWorkerCheck()
        {
            // worker_DoWork polls this between steps, so a CancelAsync takes effect at the next
            // check. A ReadByte already in progress still runs until it returns or times out.
            return worker.CancellationPending;
        }

        /// <summary>
        /// Called by windowLoop when Global.connecting is still set but the worker has stopped. It
        /// cancels the worker and resets the attempt counter and slot index, so the next connect
        /// starts at slot 0 with a fresh probe. It clears connecting so windowLoop stops calling
        /// it, and closes the port through disconnect, which also stops the timer, before the
        /// message box.
        /// </summary>
        public void finishConnectionAttempt(string message)
        {
            worker.CancelAsync(); connectAttempts = 1; i = 0;
            Global.connecting = false;
            disconnect();
            MessageBox.Show(radio, message, "Connection Failed", 
                    MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Handshake loop that takes one byte per pass with a 500 ms pause. At slot 0 it sends the
        /// probe byte, then reads one reply byte into message[i]. After seven bytes it compares
        /// them with "CSUTTON": a match clears Global.connecting and sets Global.receiving, and
        /// anything else cancels with connecting still set, which windowLoop reports as a failure.
        /// Every exit is a return after CancellationPending is seen.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (cancelWorkerCheck())
                {
                    return;
                }
                try 
                {
                    if(cancelWorkerCheck())
                    {
                        return;
                    }

                    // The probe goes out only when a new reply starts. A timeout at slot 0 leaves
                    // i at 0, so the retry sends the probe again; a timeout at a later slot only
                    // waits again for the missing byte.
                    if (i == 0)
                    {
                        port.BaseStream.Flush();
                        port.BaseStream.WriteByte(63);
                    }

                    if (cancelWorkerCheck())
                    {
                        return;
                    }

                    // Throws after the 5 second ReadTimeout if the device is silent. The catch
                    // then counts the failure. i is not advanced, so the retry reads into the same
                    // slot; finishConnectionAttempt resets it for the next connect.
                    message[i] = (byte) port.BaseStream.ReadByte();

                    if (cancelWorkerCheck())
                    {
                        return;
                    }

                    // Slot 6 is the last of the seven. Reaching it means all bytes arrived, so the
                    // failure count and slot index are reset before the reply is judged.
                    if (i == 6)
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }

                        connectAttempts = 1;

                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        
                        i = 0;

                        if (cancelWorkerCheck())
                        {
                            return;
                        }
                        
                        // Encoding.ASCII turns any byte above 127 into '?', so such a byte can
                        // never produce a match.
                        string str = Encoding.ASCII.GetString(message);

                        if (cancelWorkerCheck())
                        {
                            return;
                        }

                        if (str == "CSUTTON")
                        {
                            if (cancelWorkerCheck())
                            {
                                return;
                            }

                            // connecting is cleared before the worker is cancelled. When
                            // windowLoop later sees the worker idle, it is therefore no longer in
                            // its connecting branch and starts the receive instead of reporting a
                            // failure.
                            Global.connecting = false;
                            Global.receiving = true;

                            worker.CancelAsync();

                            if(cancelWorkerCheck())
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (cancelWorkerCheck())
                            {
                                return;
                            }

                            // A full seven-byte reply that does not match ends the handshake with
                            // Global.connecting still true. windowLoop's next tick then finds the
                            // worker idle and calls finishConnectionAttempt.
                            worker.CancelAsync();
                        }
                    }
                    else
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }

                        i++;
                    }
                }
                catch 
                {
                    if (cancelWorkerCheck())
                    {
                        return;
                    }

                    // Read failures count up from 1: the first and second failures raise
                    // connectAttempts to 2 and 3, and the third, with connectAttempts at 3,
                    // cancels the worker. With a device that never answers, that is three
                    // five-second timeouts plus the pauses before the failure message appears.
                    if (connectAttempts < connectAttemptsLimit)
                    {   
                        if (cancelWorkerCheck())
                        {
                            return;
                        }

                        connectAttempts++;
                    }
                    else 
                    {
                        if (cancelWorkerCheck())
                        {
                            return;
                        }

                        worker.CancelAsync();
                    }
                }

                if (cancelWorkerCheck())
                {
                    return;
                }

                try
                {
                    // The pause follows both a read byte and a failed read. After the seventh byte
                    // the cancellation check returns before sleeping, so a full reply takes at
                    // least six pauses, about three seconds.
                    Thread.Sleep(500);
                }
                catch { }
            }
        }

        /// <summary>
        /// Asks the device for its free recording space. It discards pending input, sends
        /// Global.spaceLeft, waits the short delay, then drains whatever has arrived; each
        /// Global.start byte is followed by a space byte, and the last such pair wins. The result
        /// is that byte minus 100, so a reply of 137 returns 37, and with no start byte in the
        /// buffer it returns 0. The subtraction is done in byte, so a reply of 95 wraps to 251.
        /// </summary>
        public byte spaceLeft()
        {
            clearBuffers();
            byte space = 100;
            port.ReadTimeout = 5000;
            write(Global.spaceLeft);

            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch { }
                        
            // Only bytes already buffered after the delay are examined. A reply that arrives later
            // is left for the next clearBuffers to discard.
            while (port.BytesToRead > 0)
            {
                byte rec = (byte)port.BaseStream.ReadByte();
                if (rec == Global.start)
                {
                    // The space byte is read with a blocking ReadByte. If it has not arrived yet,
                    // the call waits up to the five-second ReadTimeout set above and throws when
                    // that expires.
                    space = (byte)port.BaseStream.ReadByte();
                }
            }

            return (byte)(space - 100);
        }

        /// <summary>
        /// Expects one leading byte, which is read and discarded, then Global.start and the space
        /// byte, then one trailing byte. Any other second byte leaves space at 0, which the check
        /// below turns into 100, so the result is 0 rather than -100. The result is an int, so a
        /// reply of 80 gives -20 instead of wrapping. A timeout on any of the first three reads
        /// throws to the caller.
        /// </summary>
        public int spaceLeftRec()
        {
            int space = 0;

            port.BaseStream.Flush();
            write(Global.spaceLeft);
            port.BaseStream.ReadByte();

            if (port.BaseStream.ReadByte() == Global.start)
            {
                space = (byte)port.BaseStream.ReadByte();
            }
            else
            {
                space = 0;
            }

            try
            {
                // If the trailing byte never comes, the timeout exception is swallowed, but the
                // call still waits the full ReadTimeout first.
                port.BaseStream.ReadByte();
            }
            catch { }

            port.BaseStream.Flush();

            //avoid funky program bug because of not including an end to my initial counter.
            if (space == 0) space = 100;
            
            return space - 100;
        }

        /// <summary>
        /// Same exchange as spaceLeftRec, but without the leading byte and without turning 0 into
        /// 100, so a first byte other than Global.start returns -100. The trailing read is
        /// unguarded, so its timeout throws to the caller.
        /// </summary>
        public int spaceLeftDel()
        {
            int space = 0;

            port.BaseStream.Flush();
            write(Global.spaceLeft);

            if (port.BaseStream.ReadByte() == Global.start)
            {
                space = (byte) port.BaseStream.ReadByte();
            }
            else
            {
                space = 0;
            }

            port.BaseStream.ReadByte();
            port.BaseStream.Flush();
                 
            return space - 100;
        }

        /// <summary>
        /// Sends the caller's play command and reads one reply byte with a 20-second timeout.
        /// Global.recordingMissing restores the message controls and tells the user.
        /// Global.finished or Global.start makes the method wait until at least one more byte is
        /// buffered, without reading it, so that byte stays for the next clearBuffers. Any other
        /// reply returns at once, and a timeout throws to the caller.
        /// </summary>
        public void play(byte[] command)
        {
            clearBuffers();
            port.ReadTimeout = 20000;
            write(command);
    
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch { }
            
            byte rec = (byte)port.BaseStream.ReadByte();
            
            if (rec == Global.recordingMissing)
            {
                setDisplay(8);
                radio.autoButtons();
                MessageBox.Show("You cannot play a message because no message exists for this zone.", "Recording Missing",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (rec == Global.finished)
            {
                // Spins the calling thread with no sleep and no time limit until another byte
                // arrives, so that thread does nothing else meanwhile.
                while(port.BytesToRead == 0)
                { }
            }
            else if (rec == Global.start)
            {
                while (port.BytesToRead == 0)
                { }
            }
        }

        /// <summary>
        /// Ends a recording started by autoRec. recording is cleared first so windowLoop's
        /// 15-second check no longer applies. Then "#" goes out, and the long delay passes before
        /// spaceLeft asks for the new free space. The value goes into Values.sysval[27], the same
        /// entry the dump fills, and into both space boxes. Clearing messaging last returns
        /// windowLoop to its idle branch.
        /// </summary>
        public void stopAutoRec()
        {
            Global.recording = false;
            // SerialPort.Write(string) encodes with the port's Encoding, ASCII by default, so this
            // sends one byte. autoRec and customRec send the same string once a recording is
            // accepted.
            port.Write("#");

            try
            {
                Thread.Sleep(Global.delayMillisLong);
            }
            catch { }

            byte space = spaceLeft();
            Values.sysval[27] = space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();

            radio.autoRecord.Content = "Record New Message";
            Global.messaging = false;
            radio.autoButtons();
        }

        /// <summary>
        /// Same steps as stopAutoRec for a recording started by customRec, resetting the custom
        /// tab's button instead. The int local holds the byte returned by spaceLeft, so it stays
        /// within 0 to 255 and the byte cast loses nothing.
        /// </summary>
        public void stopCustomRec()
        {
            Global.recording = false;
            port.Write("#");

            try
            {
                Thread.Sleep(Global.delayMillisLong);
            }
            catch { }

            int space = spaceLeft();
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();

            radio.CustomRecord.Content = "Record New Message";
            Global.messaging = false;
            radio.customButtons();
        }

        /// <summary>
        /// Used by windowLoop when the 15-second limit is reached. It resets both tabs' record
        /// buttons and controls, whichever tab started the recording.
        /// </summary>
        public void stopRecSpaceLess()
        {
            Global.recording = false;
            port.Write("#");

            try
            {
                Thread.Sleep(Global.delayMillisLong);
            }
            catch { }

            int space = spaceLeft();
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
        /// Used when the device reports Global.spaceRunOut. It skips the delay and the spaceLeft
        /// query, records 0 free space directly, then resets both tabs like stopRecSpaceLess.
        /// </summary>
        public void stopRecSpaceOut()
        {
            Global.recording = false;
            port.Write("#");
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

        public void clearBuffers()
        {
            // Discards both driver buffers so that leftover replies, including the byte play
            // leaves unread, cannot be taken as the answer to the next command.
            port.DiscardInBuffer(); port.DiscardOutBuffer(); port.BaseStream.Flush();
        }

        /// <summary>
        /// Asks the device to begin an auto-zone recording and drains the buffered reply after the
        /// short delay. A Global.start byte followed by Global.spaceEmpty or Global.messageExists
        /// restores the controls and explains the refusal; Global.startRecording marks the request
        /// accepted. If no start pair has arrived by then, okay stays false and the method returns
        /// with no message and no state change.
        /// </summary>
        public void autoRec(byte[] command)
        {
            clearBuffers();
            bool okay = false;
            port.ReadTimeout = 20000;
            write(command);
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch { }

            while (port.BytesToRead > 0)
            {
                byte rec = (byte)port.BaseStream.ReadByte();
                if (rec == Global.start)
                {
                    // This local byte hides the DateTime field start inside the loop. The
                    // assignment after the loop sets the field.
                    byte start = (byte)port.BaseStream.ReadByte();
                    if (start == Global.spaceEmpty)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.autoButtons();
                        MessageBox.Show("You cannot record a message, because you have no space left on your voice recording chip.", 
                            "No Recording Space Left", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (start == Global.messageExists)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.autoButtons();
                        MessageBox.Show("You cannot record a message, because a message already exists for this zone.", 
                            "Message Already Exists", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (start == Global.startRecording)
                    {
                        okay = true;
                    }
                }
            }

            if (okay)
            {
                // MessageBox.Show blocks until the user closes it. Only then is "#" sent and the
                // start time taken, so the 15-second limit in windowLoop counts from the user's
                // confirmation.
                MessageBox.Show("Hold the talk button on your listening radio, and keep it held down until after you hit the stop button.", 
                    "Recording Start", MessageBoxButton.OK, MessageBoxImage.Information);
                port.Write("#");
                start = DateTime.Now;
                // When the time limit or the space runs out, windowLoop reads this to derive the
                // recording slot from autoRecordZone through shiftZoneAuto.
                auto = true;
                Global.recording = true;
                radio.autoRecord.Content = "Stop Recording";
            }
        }

        /// <summary>
        /// Same exchange as autoRec for a custom message. Refusals reset the custom tab through
        /// customButtons, and acceptance sets auto to false so windowLoop takes the recording slot
        /// from CustomMessage.SelectedIndex.
        /// </summary>
        public void customRec(byte[] command)
        {
            clearBuffers();
            bool okay = false;
            port.ReadTimeout = 20000;
            write(command);
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch { }

            while (port.BytesToRead > 0)
            {
                byte rec = (byte)port.BaseStream.ReadByte();
                if (rec == Global.start)
                {
                    byte start = (byte)port.BaseStream.ReadByte();
                    if (start == Global.spaceEmpty)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.customButtons();
                        MessageBox.Show("You cannot record a message, because you have no space left on your voice recording chip.", 
                            "No Recording Space Left", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (start == Global.messageExists)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.customButtons();
                        MessageBox.Show("You cannot record a message, because a message already exists for this zone.", 
                            "Message Already Exists", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else if (start == Global.startRecording)
                    {
                        okay = true;
                    }
                }
            }

            if (okay)
            {
                MessageBox.Show("Hold the talk button on your listening radio, and keep it held down until after you hit the stop button.", 
                    "Recording Start", MessageBoxButton.OK, MessageBoxImage.Information);
                port.Write("#");
                start = DateTime.Now;
                auto = false;
                Global.recording = true;
                radio.CustomRecord.Content = "Stop Recording";
            }
        }

        /// <summary>
        /// Sends a delete command with a 30-second read timeout and reads one reply byte.
        /// Global.recordingMissing tells the user there is nothing to delete. After Global.start
        /// one more byte is read and compared with Global.finished, but the result of that
        /// comparison does not change what follows. Unless a read throws, the free space is then
        /// re-read and stored in Values.sysval[27] and both space boxes.
        /// </summary>
        public void del(byte[] command)
        {
            clearBuffers();
            port.ReadTimeout = 30000;
            write(command);
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch { }
           
            byte rec = (byte) port.BaseStream.ReadByte();
            
            if (rec == Global.recordingMissing)
            {
                setDisplay(8);
                radio.autoButtons();
                MessageBox.Show("You cannot delete this message because no message exists in this zone.", "No Message Exists",
                    MessageBoxButton.OK, MessageBoxImage.Information);  
            }
            else if(rec == Global.start)
            {
                // Reading this byte consumes the rest of the reply; spaceLeft also clears the
                // buffers before its own query.
                if(port.BaseStream.ReadByte() == Global.finished)
                {
                }
            }
            else if (rec == Global.finished)
            {
            }

            int space = spaceLeft();
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
        }

        //Display set functions main display, shared between custom & auto message classes.
        public void setDisplay(int state)
        {
            // States 0 to 6 each set the same connection-tab properties, so the result does not
            // depend on the previous state. 0 is disconnected with only port choice and Connect
            // enabled; 1 is connecting with progress at 50; 2 is loading settings; 3 is connected
            // with Disconnect, Load, Send and Restore enabled; 4 is sending; 5 is restoring; 6
            // disables everything with plain labels, which this class uses while the password or
            // time entry area is shown. States 7 and 8 touch only the message controls, and any
            // other number changes nothing.
            if (state == 0)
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
            else if (state == 1)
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
            else if (state == 2)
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
            else if (state == 3)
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
            else if (state == 4)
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
            else if (state == 5)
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
            else if (state == 6)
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
            else if (state == 7)
            {
                // Disables every message and mode control and shows the two message panels. State
                // 8 below sets each of these back.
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
            else if (state == 8)
            {
                // Re-enables the message controls after playback, recording or deletion ends or is
                // refused, and hides the two message panels.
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

        //Functions associated with connecting and disconnecting from device.
        public bool connect(string portName)
        {
            // The connecting display is shown before the open is tried. A false return, for a port
            // that is already open or fails to open, therefore leaves the window in state 1.
            setDisplay(1);
            if (!port.IsOpen)
            {
                // SerialPort allows PortName to change only while the port is closed, which this
                // check guarantees.
                port.PortName = portName;
            
                try
                {
                    port.Open();
                    // The flag is set before the worker starts, so windowLoop's first tick is
                    // already in its connecting branch and watches the worker until it ends.
                    Global.connecting = true; worker.RunWorkerAsync();
                    timer.Start();
                    return true;
                }
                catch {
                    return false;
                }
            }
            return false;
        }

        public bool disconnect()
        {
            // The window is reset to the disconnected state before the port is touched, so the
            // display changes even if every port step below fails.
            setDisplay(0);
            bool result = true;

            //turn timer off, clean buffers and send disconnect byte to disp.
            try
            {
                // Stopping the timer ends every windowLoop job, including a send or receive in
                // progress. The counters j and k are reset by their own end and failure paths, not
                // here.
                Global.connected = false;
                timer.Stop();
                port.BaseStream.Flush();
                // The DISCONNECT bytes go out before the port closes. If the port is already
                // closed, SerialPort.BaseStream throws InvalidOperationException and the result is
                // false, but the flag and timer changes above have already happened.
                port.BaseStream.Write(Commands.DISCONNECT, 0, Commands.DISCONNECT.Length);
            }
            catch
            {
                result = false;
            }

            //Close com port.
            if (port.IsOpen)
            {
                try
                {
                    // Close is tried even after a failed send, and either failure alone makes the
                    // result false.
                    port.Close();
                }
                catch
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the whole command in one call and reads nothing back; each caller reads and
        /// checks the reply itself.
        /// </summary>
        public void write(byte[] command)
        {
            //Writes commands to device.
            port.BaseStream.Write(command, 0, command.Length);
        }

        //Functions associated with storing and sending data via the radio.

        public void storeData(int iteration, byte value)
        {
            // Places one dump byte, numbered from 1, into its Values table, and ignores positions
            // outside 1 to 2931. Positions 1 to 768 interleave two 8 by 48 tables: odd positions
            // fill gain and even ones fill schedule, each pair landing on the same cell. Later
            // ranges fill alarms (100 rows of 9), errors (10 of 6), voltage (100 of 6), holidays
            // (28), messages (28 of 15), recordings (28), sysval (50), analysis (12 of 4), relays
            // (13) and relay_times (8 of 2), row by row.
            if (iteration < 769 && iteration > 0)
            {
                if (iteration % 2 == 0)
                {
                    // it is always even here, because it is an even position minus 2. Halving
                    // therefore gives the pair number, and the it > 1 test only skips 0, which
                    // halving would leave at 0 anyway. Position 100 gives 98, then 49, which is
                    // row 1, column 1.
                    int it = iteration - 2;

                    if (it > 1)
                    {
                        it /= 2;
                    }

                    // The row is it / 48 and the column is the remainder.
                    int row = it / 48;
                    int rem = it - (row * 48);

                    Values.schedule[row, rem] = value;
                }
                else 
                {
                    // Odd positions use the same arithmetic one step earlier. Position 99 gives
                    // 98, then 49, which is gain row 1, column 1, the partner of position 100.
                    int it = iteration - 1;

                    if (it > 1)
                    {
                        it /= 2;
                    }

                    int row = it / 48;
                    int rem = it - (row * 48);

                    Values.gain[row, rem] = value;
                }
            }
            else if (iteration < 1669 && iteration > 768)
            {
                // Nine bytes per alarm row: position 779 is offset 10, so it goes to row 1, column
                // 1.
                int row = (iteration - 769) / 9;
                int rem = (iteration - 769) - (row * 9);

                Values.alarms[row, rem] = value;
            }
            else if (iteration < 1729 && iteration > 1668)
            {
                // Six bytes per errors row, so position 1669 is errors[0,0] and 1728 is
                // errors[9,5].
                int row = (iteration - 1669) / 6;
                int rem = (iteration - 1669) - (row * 6);

                Values.errors[row, rem] = value;
            }
            else if (iteration < 2329 && iteration > 1728)
            {
                // Six bytes per voltage row, so position 2328 is offset 599 and goes to row 99,
                // column 5.
                int row = (iteration - 1729) / 6;
                int rem = (iteration - 1729) - (row * 6);

                Values.voltage[row, rem] = value;
            }
            else if (iteration < 2357 && iteration > 2328)
            {
                Values.holidays[iteration - 2329] = value;
            }
            else if (iteration < 2777 && iteration > 2356)
            {
                // Fifteen bytes per messages row, so position 2776 is offset 419 and goes to row
                // 27, column 14.
                int row = (iteration - 2357) / 15;
                int rem = (iteration - 2357) - (row * 15);

                Values.messages[row, rem] = value;
            }
            else if (iteration < 2805 && iteration > 2776)
            {
                Values.recordings[iteration - 2777] = value;
            }
            else if (iteration < 2855 && iteration > 2804)
            {
                // sysval takes positions 2805 to 2854 in order. The entries sysval[6], [24], [25]
                // and [27] used elsewhere in this class therefore come from positions 2811, 2829,
                // 2830 and 2832.
                Values.sysval[iteration - 2805] = value;
            }
            else if (iteration < 2903 && iteration > 2854)
            {
                // Four bytes per analysis row, so position 2902 is offset 47 and goes to row 11,
                // column 3.
                int row = (iteration - 2855) / 4;
                int rem = (iteration - 2855) - (row * 4);

                Values.analysis[row, rem] = value;
            }
            else if (iteration < 2916 && iteration > 2902)
            {
                Values.relays[iteration - 2903] = value;
            }
            else if (iteration < 2932 && iteration > 2915)
            {
                // relay_times takes pairs, so position 2931 is offset 15 and goes to row 7, column
                // 1. Position 2932, the closing reply, matches no range and is not stored.
                int row = (iteration - 2916) / 2;
                int rem = (iteration - 2916) - (row * 2);

                Values.relay_times[row, rem] = value;
            }
        }

        /// <summary>
        /// Sends the byte at position iteration and returns the device's one-byte reply. An error
        /// throws, so windowLoop ends the send at once. The send order differs from the read
        /// layout: 1–50 sysval, 51–78 holidays, 79–846 gain and schedule interleaved, 847–1266
        /// messages, 1267–1314 analysis, 1315–1327 relays, and 1328–1343 relay_times. At 1344
        /// nothing is written and only the closing reply is read. Alarms, errors, voltage and
        /// recordings are not sent.
        /// </summary>
        public int sendData(int iteration)
        {
            // buff stays 0 when iteration is outside 1 to 1344 or the stream reports it cannot
            // write; nothing is sent or read in those cases.
            byte buff = 0;
             
            // Position 10 carries sysval[9], which checkTime sets to 255 before sending begins.
            if (iteration < 51 && iteration > 0)
            {
                byte[] i = new byte[1]; i[0] = Values.sysval[iteration - 1];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(i, 0, 1);
                    // Each write waits for its one-byte reply before returning, so each byte can
                    // take up to whatever ReadTimeout another method set last.
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            else if (iteration < 79 && iteration > 50)
            {
                byte[] i = new byte[1]; i[0] = Values.holidays[iteration - 51];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(i, 0, 1);
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            else if (iteration < 847 && iteration > 78)
            {
                // Uses the same pairing as storeData shifted by 78. Position 79 sends gain[0,0],
                // 80 sends schedule[0,0], 81 sends gain[0,1], and 846 ends on schedule[7,47].
                if (iteration % 2 == 0)
                {
                    int it = iteration - 80;
                    if (it > 1)
                    {
                        it /= 2;
                    }

                    int row = it / 48;
                    int rem = it - (row * 48);

                    byte[] i = new byte[1]; i[0] = Values.schedule[row, rem];
                    if (port.BaseStream.CanWrite)
                    {
                        port.BaseStream.Write(i, 0, 1);
                        buff = (byte)port.BaseStream.ReadByte();
                    }
                }
                else
                {
                    int it = iteration - 79;
                    if (it > 1)
                    {
                        it /= 2;
                    }

                    int row = it / 48;
                    int rem = it - (row * 48);

                    byte[] i = new byte[1]; i[0] = Values.gain[row, rem];
                    if (port.BaseStream.CanWrite)
                    {
                        port.BaseStream.Write(i, 0, 1);
                        buff = (byte)port.BaseStream.ReadByte();
                    }
                }
            }
            else if (iteration < 1267 && iteration > 846)
            {
                // 420 message bytes at 15 per row, so position 1266 is offset 419, row 27, column
                // 14.
                int row = (iteration - 847) / 15;
                int rem = (iteration - 847) - (row * 15);

                byte[] i = new byte[1]; i[0] = Values.messages[row, rem];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(i, 0, 1);
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            else if (iteration < 1315 && iteration > 1266)
            {
                // Four per analysis row, so position 1314 is offset 47, row 11, column 3.
                int row = (iteration - 1267) / 4;
                int rem = (iteration - 1267) - (row * 4);

                byte[] i = new byte[1]; i[0] = Values.analysis[row, rem];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(i, 0, 1);
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            else if (iteration < 1328 && iteration > 1314)
            {
                byte[] i = new byte[1]; i[0] = Values.relays[iteration - 1315];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(i, 0, 1);
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            else if (iteration < 1344 && iteration > 1327)
            {
                // relay_times pairs, so position 1343 is offset 15, row 7, column 1.
                int row = (iteration - 1328) / 2;
                int rem = (iteration - 1328) - (row * 2);

                byte[] i = new byte[1]; i[0] = Values.relay_times[row, rem];
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(i, 0, 1);
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            else if (iteration == 1344)
            {
                // windowLoop compares this closing reply with Global.finished to decide whether
                // the send succeeded.
                if (port.BaseStream.CanWrite)
                {
                    buff = (byte)port.BaseStream.ReadByte();
                }
            }
            return buff;
        }

        /// <summary>
        /// Asks the device for its clock and stores five bytes in Values.sysval[9] to [13], the
        /// hour, minute, month, day and two-digit year slots that saveDateTime also fills. It
        /// returns whether the closing byte is Global.finished. A failed read of one of the five
        /// leaves that slot unchanged and moves on; a timeout on the first or closing read is not
        /// caught and reaches the caller.
        /// </summary>
        public bool updateTime()
        {
            bool good = false;
            port.BaseStream.Flush();
            write(Global.time);
            byte buff;

            buff = (byte)port.BaseStream.ReadByte();

            if (Global.start == buff)
            {
                int it = 0;
                while (it < 5) 
                {
                    try
                    {
                        Values.sysval[9 + it] = (byte)port.BaseStream.ReadByte(); 
                    }
                    catch { }
                    it++;
                }
                good = (byte)port.BaseStream.ReadByte() == Global.finished;
            }
            return good;
        }

        public void setDateTime()
        {
            //Get year, create datetime and place date into perm place.
            int year = DateTime.Now.Year;
            // Building the date from its parts drops the time of day, which the hours and mins
            // boxes carry instead. Both boxes are zero-padded to two digits, so 7 shows as 07.
            DateTime date = new DateTime(year, DateTime.Now.Month, DateTime.Now.Day);
            radio.dateTime.SelectedDate = date;
            radio.hours.Text = DateTime.Now.Hour.ToString("00");
            radio.mins.Text = DateTime.Now.Minute.ToString("00");
        }

        /// <summary>
        /// Copies the manual time entry into Values.sysval[9] to [13] in the layout updateTime
        /// reads. Convert.ToInt32 throws FormatException for text that is not a number, and the
        /// byte cast keeps only the low eight bits, so 300 becomes 44.
        /// </summary>
        public void saveDateTime()
        {
            //Saving values into permenant spaces for sending later.
            Values.sysval[9] = (byte)Convert.ToInt32(radio.hours.Text);
            Values.sysval[10] = (byte)Convert.ToInt32(radio.mins.Text);
            // SelectedDate is nullable, so .Value throws InvalidOperationException when no date is
            // picked.
            DateTime date = radio.dateTime.SelectedDate.Value;
            Values.sysval[11] = (byte)date.Month;
            Values.sysval[12] = (byte)date.Day;

            //Year creates a string of year, if there is a 3rd char cuts it to 2 last digits, if not snags last 2 from connection time.
            //(original year of data).
            string year = date.Year.ToString().Length > 3 ? date.Year.ToString().Substring(2, 2)
                : DateTime.Now.Year.ToString().Substring(2, 2);

            //Server places into final resting place
            Values.sysval[13] = (byte)Convert.ToInt32(year);
        }

        /// <summary>
        /// Reads the device clock, shows it as month/day/20yy hour:mm and asks the user to confirm.
        /// Only the minute is zero-padded, so hour 9 and minute 5 show as 9:05. Yes starts the
        /// send. No shows the time entry with the PC clock filled in and sets Global.waiting;
        /// windowLoop does not test that flag, so its idle branch keeps running meanwhile.
        /// </summary>
        public void checkTime()
        {
            //View all the values as string to submit to window prompt, and ask for verification of correctness.
            if(updateTime())
            {
                string min = Values.sysval[10].ToString().Length == 1 ? "0" +
                    Values.sysval[10].ToString() : Values.sysval[10].ToString();

                string date = Values.sysval[11].ToString() + "/" +
                    Values.sysval[12].ToString() + "/20" +
                    Values.sysval[13].ToString();

                string time = Values.sysval[9].ToString() + ":" + min;

                MessageBoxResult result = MessageBox.Show(radio, "The current system date and time is: " +
               date + " " + time + "\r\nIs this time correct?", "Date & Time Verification",
               MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    // Replaces the hour slot with 255 before the send starts, so send position 10
                    // carries 255 rather than the hour just shown.
                    Values.sysval[9] = 255;
                    setDisplay(4);
                    // Setting sending makes windowLoop's next tick issue Global.send and begin at
                    // k = 1.
                    Global.sending = true;
                }
                else
                {
                    Global.waiting = true;
                    setDisplay(6);
                    setDateTime();
                    radio.timeChangeArea.Visibility = Visibility.Visible;
                }
            }
            else
            {
                MessageBox.Show(radio, "An error occured, while the system was sending you the time for verification; your data has not been sent."
                , "Date & Time Verification Error", MessageBoxButton.OK, MessageBoxImage.Information);   
            }
        }

        /// <summary>
        /// Timer handler that does one job per tick, chosen by the Global flags in a fixed
        /// priority: connecting, then sending, receiving, restoring, messaging, and otherwise the
        /// idle watchdog. Each transfer keeps its position in a field (k or j) between ticks,
        /// advances one step per tick, and must reset that counter when it ends or fails.
        /// </summary>
        public void windowLoop(object sender, EventArgs e)
        {
            //Communications when connection initial is established.
            if (Global.connecting)
            {
                // In this class the worker stops with connecting still set only after a mismatched
                // reply or three failed reads, so an idle worker here means the handshake failed.
                if (!worker.IsBusy)
                {
                    finishConnectionAttempt("Your device failed to connect to the program or you are not connecting to a Dispatcher (Radio Version).");
                }
            }
            //Communications when process is sending data to radio.
            else if (Global.sending)
            {
                try
                {
                    // The first tick opens the transfer by sending Global.send and discarding its
                    // one-byte reply before sendData(1) writes the first value.
                    if (k == 1)
                    {
                        port.BaseStream.Flush();
                        write(Global.send);
                        port.BaseStream.ReadByte();
                    }

                    int buffer = sendData(k);
                    // Progress is k out of 1344, so k = 672 shows 50.
                    radio.connectProgress.Value = ((double)k / 1344) * 100;

                    // k = 1344 is the final call and returns the closing reply, so 1344 ticks
                    // cover 1343 data bytes. Both outcomes clear sending, and only a
                    // Global.finished reply marks the link connected.
                    if (k == 1344)
                    {
                        k = 1;
                        Global.sending = false;

                        if (buffer == Global.finished)
                        {
                            setDisplay(3);
                            Global.connected = true;
                            Global.sending = false;
                            MessageBox.Show(radio, "All settings have been sent to your device.", "Connection Successful",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else
                        {
                            disconnect();
                            MessageBox.Show(radio, "All settings failed to send to your device.", "Connection Failed",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        k++;
                    }
                }
                catch
                {
                    // Any exception, such as a read timeout in sendData, abandons the transfer. k
                    // returns to 1, so a later send starts with the command again, and the port is
                    // closed.
                    k = 1;
                    Global.sending = false;
                    disconnect();
                    MessageBox.Show(radio, "All settings failed to send to your device.", "Connection Failed",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            //Normal operation communications from radio disp to pc. Reads in received values into memory array.
            else if (Global.receiving)
            {
                // j is 0 only on the first tick of a receive, so the loading display and the
                // Global.read command happen once per dump.
                if (j == 0)
                {
                    setDisplay(2);
                }

                try
                {
                    if (j == 0)
                    {
                        port.BaseStream.Flush();
                        write(Global.read);
                        port.BaseStream.ReadByte();
                    }

                    int buffer = 0;
                    // Reads up to ten bytes per tick, each acknowledged with Global.go before the
                    // next is read; the loop's i hides the field i, which this branch never
                    // touches. Block j covers indices 10j to 10j+9, and the break stops at 2932,
                    // so block 293 reads only indices 2930 and 2931.
                    for (int i = 0; i < 10; i++)
                    {

                        if((j * 10) + i == 2932)
                        {
                            break;
                        }
                        buffer = port.BaseStream.ReadByte();
                        values[(j * 10) + i] = buffer;
                        port.BaseStream.WriteByte(Global.go);
                    }
                    // Progress is j out of 293, so block 146 shows about 50.
                    radio.connectProgress.Value = ((double)j/293) * 100;

                    // After block 293, buffer holds the last byte read, values[2931], which must
                    // be Global.finished for the dump to be accepted. That byte is also passed to
                    // storeData but falls outside its ranges.
                    if (j == 293)
                    {
                        j = 0;
                        Global.receiving = false;

                        if (buffer == Global.finished)
                        {
                            // Counts positions from 1 to match storeData's numbering; it also
                            // hides the field i.
                            int i = 1;

                            //Entances values into proper place.
                            foreach (int xs in values)
                            {
                                storeData(i, (byte)xs);
                                i++;
                            }

                            // The password comes from two sysval bytes, high then low, so 4 and
                            // 210 give 1234.
                            Values.password = Values.sysval[24] * 256 + Values.sysval[25];

                            // A sysval[6] of 1 holds the connection at display state 6, sets
                            // Global.waiting and shows the password area. Any other value
                            // completes the connection, refreshes the window and sets
                            // Global.connected.
                            if (Values.sysval[6] == 1)
                            {
                                Global.waiting = true;
                                setDisplay(6);
                                radio.passwordArea.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                setDisplay(3);
                                radio.update();
                                radio.clearSystemNoBatteryTies();
                                Global.connected = true;
                                MessageBox.Show(radio, "All settings have been read from your device.", "Connection Successful",
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        else
                        {
                            disconnect();
                            MessageBox.Show(radio, "Your device settings failed to load correctly.", "Connection Failed",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    } else 
                    {
                        j++;
                    }
                }
                catch
                {
                    j = 0;
                    Global.receiving = false;
                    disconnect();
                    MessageBox.Show(radio, "Your device settings failed to load correctly.", "Connection Failed",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (Global.restoring)
            {
                try
                {
                        // Each tick sends Global.restore again until the reply is Global.start
                        // followed by Global.finished. Any other pair leaves restoring set, so the
                        // next tick repeats the command. A timeout throws and ends the restore
                        // with a disconnect.
                        port.BaseStream.Flush();
                        write(Global.restore);
                    if (port.BaseStream.ReadByte() == Global.start)
                    {
                        if (port.BaseStream.ReadByte() == Global.finished)
                        {
                            Global.restoring = false;
                            // Switching to receiving makes the next tick start a full read of the
                            // dump, so the window shows the values the device holds after the
                            // restore.
                            Global.receiving = true;
                            MessageBox.Show(radio, "Your device has been restored, the program will now read in the system default values."
                                    , "Restore Success", MessageBoxButton.OK, MessageBoxImage.Information);
                            setDisplay(2);
                        }
                    }
                }
                catch
                {
                    Global.restoring = false;
                    disconnect();
                    MessageBox.Show(radio, "Your device failed to restore correctly.", "Restore Failed",
                                MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            else if (Global.messaging)
            {
                // Only an active recording is watched. While messaging is set without recording,
                // the tick does nothing, and the idle watchdog does not run either.
                if (Global.recording)
                {
                    DateTime date = DateTime.Now;
                    //Set date time to 15 seconds subtracted time for recording 15 second limit.
                    date =  date.Subtract(new TimeSpan(0, 0, 15));
                    
                    // After 15 seconds are subtracted, a result later than start means more than
                    // 15 seconds have passed. A recording started at time t is stopped on the
                    // first tick after t plus 15 seconds.
                    if (date.CompareTo(start) > 0)
                    {
                        int pos;
                        if (auto)
                        {
                            int first = radio.autoRecordZone.SelectedIndex;
                            pos = radio.shiftZoneAuto(first);
                        }
                        else
                        {
                            pos = radio.CustomMessage.SelectedIndex;
                        }
                        // Marks the slot as holding a recording before stopping. stopRecSpaceLess
                        // then clears messaging, which ends this branch on later ticks.
                        Values.recordings[pos] = 1;
                        setDisplay(8);
                        stopRecSpaceLess();
                        MessageBox.Show(radio, "Your recording reached 15 seconds and was stopped.",
                            "Time Limit Reached", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        try
                        {
                            // Reads only when a byte is waiting, so the tick never blocks. Any
                            // byte other than Global.spaceRunOut is consumed and dropped, and
                            // errors are ignored.
                            if (port.BytesToRead > 0)
                            {
                                byte buffer = (byte)port.BaseStream.ReadByte();
                                if (buffer == Global.spaceRunOut)
                                {
                                    int pos;
                                    if (auto)
                                    {
                                        int first = radio.autoRecordZone.SelectedIndex;
                                        pos = radio.shiftZoneAuto(first);
                                    }
                                    else
                                    {
                                        pos = radio.CustomMessage.SelectedIndex;
                                    }
                                    Values.recordings[pos] = 1;
                                    setDisplay(8);
                                    stopRecSpaceOut();
                                    MessageBox.Show(radio, "Your recording was stopped because there is no space left on your device.",
                                        "No Space Left", MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            else
            {
                //Test communicate every 10 ms for watchdog timer.
                try
                {
                    // Reads only a byte that is already buffered, so an idle tick returns at once.
                    // Global.off closes the link and resets every button group. Global.warning is
                    // answered with Global.poll only if the user clicked recently, and the click
                    // flag is cleared either way. Other bytes are dropped and read errors are
                    // ignored.
                    if (port.BytesToRead > 0)
                    {
                        byte test = (byte)port.BaseStream.ReadByte();
                        if (test == Global.off)
                        {
                            Global.connected = false;
                            disconnect();
                            radio.autoButtons();
                            radio.customButtons();
                            radio.preButtons();
                            MessageBox.Show(radio, "Your device disconnected due to inactivity or because you switched the key to the off position.",
                                "Device Disconnected", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        else if(test == Global.warning)
                        {
                            if (radio.isClickedRecently())
                            {
                                write(Global.poll);
                            }
                            radio.resetRecentClick();
                        }
                    }
                }
                catch { }
            }
        }
    }
}
