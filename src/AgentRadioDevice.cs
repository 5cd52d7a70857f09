/*
 * Talks to a serial-port device on behalf of a WPF window. connect opens the port and starts a
 * background handshake plus a 10 ms DispatcherTimer whose tick, windowLoop, serves whichever mode
 * the shared Global flags select. Once the worker reads a matching seven-byte reply, it switches
 * the flags to receiving, and windowLoop reads 2246 bytes ten per tick, unpacking them into the
 * Values tables through storeData. Sending goes one byte per tick through sendData and starts once
 * checkTime gets the device time confirmed. The recording, playback and delete methods are
 * blocking request-reply exchanges that update the window and the free-space slot
 * Values.sysval[27].
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace ZalvaVio_2
{
    /// <summary>
    /// Every exchange shares the one port field. A ReadTimeout set by one method stays in force for
    /// all later reads until another method changes it. clearBuffers at the start of spaceLeft,
    /// play, autoRec, customRec and del discards any reply bytes that earlier exchanges left
    /// unread.
    /// </summary>
    class AgentRadioDevice
    {
        /// <summary>
        /// Runs worker_DoWork, the blocking handshake, off the UI thread so its 5 s read timeouts
        /// do not freeze the window; it ends only by returning at a cancellation check.
        /// </summary>
        private BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Ticks every 10 ms (set in the constructor) on the dispatcher thread; each tick runs
        /// windowLoop once, so sending moves one byte and receiving ten bytes per tick.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        private SerialPort port = new SerialPort();
        /// <summary>
        /// Raw receive buffer: 224 full chunks of ten plus a last chunk of six give 2246 bytes, and
        /// the last of them must be Global.finished.
        /// </summary>
        private int[] values = new int[2246];
        /// <summary>
        /// Next slot of message during the handshake; only the worker advances it, and
        /// finishConnectionAttempt puts it back to 0.
        /// </summary>
        private int i = 0;
        /// <summary>
        /// Receive chunk counter from 0 to 224; chunk j fills values[10*j] up to values[10*j+9].
        /// </summary>
        private int j = 0;
        /// <summary>
        /// Send step from 1 to 658, passed to sendData and kept between ticks; sending and a failed
        /// send both put it back to 1.
        /// </summary>
        private int k = 1;
        /// <summary>
        /// Counts failed handshake reads starting at 1: with a limit of 3, the first two failures
        /// raise it to 2 and 3, and the third cancels the worker. A complete seven-byte reply
        /// resets it to 1.
        /// </summary>
        private int connectAttempts = 1;
        private int connectAttemptsLimit = 3;
        /// <summary>
        /// Seven-byte handshake reply, compared as ASCII text once all seven slots are filled.
        /// </summary>
        private byte[] message = new byte[7];
        /// <summary>
        /// The window whose controls these methods update; the worker never touches it, only
        /// windowLoop and the public methods do.
        /// </summary>
        private AgentRadio radio;
        /// <summary>
        /// Set true by autoRec and false by customRec, so windowLoop knows which zone selector to
        /// read when it stops a recording itself.
        /// </summary>
        private bool auto;
        /// <summary>
        /// Time the device was told to start recording; windowLoop stops the recording once more
        /// than 15 seconds have passed since it.
        /// </summary>
        private DateTime start;

        /// <summary>
        /// Only wires handlers and settings; the port has no name and stays closed until connect.
        /// WorkerSupportsCancellation must be true, or the CancelAsync calls in the worker and
        /// finishConnectionAttempt would throw InvalidOperationException.
        /// </summary>
        public AgentRadioDevice(AgentRadio window)
        {
            radio = window;
            timer.Tick += new EventHandler(windowLoop);
            timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            port.ReadTimeout = 5000;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.WorkerSupportsCancellation = true;
        }
        /// <summary>
        /// Polled by the worker between almost every step, so a CancelAsync, including one the
        /// worker issues on itself, ends the loop before its next port access.
        /// </summary>
        public bool cancelWorkerCheck()
        {
            return worker.CancellationPending;
        }
        /// <summary>
        /// Ends a failed handshake from windowLoop. It stops the worker and resets the attempt
        /// count and message index so the next connect starts from the first slot. It also clears
        /// Global.connecting so windowLoop stops watching the worker, then closes the port through
        /// disconnect before telling the user.
        /// </summary>
        public void finishConnectionAttempt(string message)
        {
            worker.CancelAsync();
            connectAttempts = 1;
            i = 0;
            Global.connecting = false;
            disconnect();
            System.Windows.MessageBox.Show(radio, message, "Connection Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
        }
        /// <summary>
        /// Handshake loop: sends request byte 63 at the start of a reply, reads one byte per pass,
        /// and after the seventh byte compares the reply with "ASUTTON". A match hands control to
        /// windowLoop's receiving branch by flipping the Global flags. A mismatch or three failed
        /// reads cancel the worker with Global.connecting still true, which windowLoop then reports
        /// as a failed connection.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (cancelWorkerCheck()) return;
                try
                {
                    if (cancelWorkerCheck()) return;
                    // The request is sent only when filling slot 0, so a timeout at slot 0 sends
                    // it again on the next pass, while a timeout later in the reply does not.
                    if (i == 0)
                    {
                        port.BaseStream.Flush();
                        port.BaseStream.WriteByte(63);
                    }
                    if (cancelWorkerCheck()) return;
                    // A read that finds no byte within ReadTimeout (5000 ms) throws. That throw
                    // counts as one failed attempt in the catch below. i is left unchanged there,
                    // so the next loop keeps filling the same slot; finishConnectionAttempt resets
                    // it, so the next connect sends the request byte again.
                    message[i] = (byte)port.BaseStream.ReadByte();
                    if (cancelWorkerCheck()) return;
                    // Seventh byte stored: the reply is complete, so both counters go back to
                    // their start values before the comparison.
                    if (i == 6)
                    {
                        if (cancelWorkerCheck()) return;
                        connectAttempts = 1;
                        if (cancelWorkerCheck()) return;
                        i = 0;
                        if (cancelWorkerCheck()) return;
                        string confirmation = Encoding.ASCII.GetString(message);
                        if (cancelWorkerCheck()) return;
                        if (confirmation == "ASUTTON")
                        {
                            if (cancelWorkerCheck()) return;
                            // Clearing connecting before setting receiving means the next
                            // windowLoop tick skips the connecting check and starts reading
                            // settings; the worker then cancels itself and returns at the next
                            // check.
                            Global.connecting = false;
                            Global.receiving = true;
                            worker.CancelAsync();
                            if (cancelWorkerCheck()) return;
                        }
                        else
                        {
                            if (cancelWorkerCheck()) return;
                            // Wrong reply: cancelling without clearing Global.connecting lets
                            // windowLoop see the worker stop and call finishConnectionAttempt.
                            worker.CancelAsync();
                        }
                    }
                    else
                    {
                        if (cancelWorkerCheck()) return;
                        i++;
                    }
                }
                catch
                {
                    if (cancelWorkerCheck()) return;
                    // The third failed read ends the handshake the same way as a wrong reply.
                    if (connectAttempts >= connectAttemptsLimit)
                    {
                        if (cancelWorkerCheck()) return;
                        worker.CancelAsync();
                    }
                    else
                    {
                        if (cancelWorkerCheck()) return;
                        connectAttempts++;
                    }
                }
                if (cancelWorkerCheck()) return;
                try
                {
                    // Half-second pause after every byte, so a full reply takes at least 3 s: six
                    // pauses follow bytes one to six, and the seventh byte leads to a return at a
                    // cancellation check before this sleep.
                    Thread.Sleep(500);
                }
                catch { }
            }
        }
        /// <summary>
        /// Asks for free recording space and scans every byte that arrived within
        /// Global.delayMillisShort. Each Global.start byte is followed by a value, and the last
        /// such pair wins. The value carries an offset of 100, so a reply of 142 returns 42; if no
        /// start byte arrived, lastSpace stays 100 and the result is 0.
        /// </summary>
        public byte spaceLeft()
        {
            clearBuffers();
            byte lastSpace = 100;
            // ReadTimeout persists on the port. play, autoRec, customRec and del raise it to 20 or
            // 30 s, so this puts the 5 s limit back for this read and for later ones, such as
            // those in windowLoop.
            port.ReadTimeout = 5000;
            write(Global.spaceLeft);
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch { }
            // Reads only what is already buffered after the pause; bytes that arrive later stay in
            // the input buffer.
            while (port.BytesToRead > 0)
            {
                byte temp = (byte)port.BaseStream.ReadByte();

                if (temp == Global.start)
                {
                    // This read blocks up to ReadTimeout if the value byte has not arrived yet,
                    // and a timeout throws to the caller.
                    lastSpace = (byte)port.BaseStream.ReadByte();
                }
            }
            return (byte)(lastSpace - 100);
        }
        /// <summary>
        /// Blocking variant: discards the first reply byte, expects Global.start next, then takes
        /// the value byte and a trailing byte whose absence is tolerated. A missing start marker
        /// gives 0, which is mapped to 100 so the result is 0; a value of 137 returns 37. The reads
        /// before the trailing one are not caught, so a timeout there throws to the caller.
        /// </summary>
        public int spaceLeftRec()
        {
            int lastSpace = 0;
            port.BaseStream.Flush();
            write(Global.spaceLeft);
            port.BaseStream.ReadByte();
            if (port.BaseStream.ReadByte() == Global.start)
            {
                lastSpace = (byte)port.BaseStream.ReadByte();
            }
            else
            {
                lastSpace = 0;
            }
            try
            {
                port.BaseStream.ReadByte();
            }
            catch { }
            port.BaseStream.Flush();
            if (lastSpace == 0) lastSpace = 100;
            return lastSpace - 100;
        }
        /// <summary>
        /// Same exchange as spaceLeftRec without the discarded leading byte, and with an uncaught
        /// trailing read. There is no 0-to-100 mapping here, so a reply without the start marker
        /// returns -100.
        /// </summary>
        public int spaceLeftDel()
        {
            int lastSpace = 0;
            port.BaseStream.Flush();
            write(Global.spaceLeft);
            if (port.BaseStream.ReadByte() == Global.start)
            {
                lastSpace = (byte)port.BaseStream.ReadByte();
            }
            else
            {
                lastSpace = 0;
            }
            port.BaseStream.ReadByte();
            port.BaseStream.Flush();
            return lastSpace - 100;
        }
        /// <summary>
        /// Sends a play command and reads one status byte, waiting up to the 20 s ReadTimeout set
        /// here. Global.recordingMissing re-enables the message controls with setDisplay(8) and
        /// tells the user. Global.finished or Global.start makes the method spin until at least one
        /// more byte is buffered, without reading it, so the calling thread stays busy until the
        /// device sends again. Any other status returns at once.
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
            byte status = (byte)port.BaseStream.ReadByte();
            if (status == Global.recordingMissing)
            {
                setDisplay(8);
                radio.autoButtons();
                System.Windows.MessageBox.Show("You cannot play a message because no message exists for this zone.", "Recording Missing", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            else if (status == Global.finished)
            {
                while (port.BytesToRead == 0)
                {
                }
            }
            else if (status == Global.start)
            {
                while (port.BytesToRead == 0)
                {
                }
            }
        }
        /// <summary>
        /// Stops an auto-zone recording. Clearing Global.recording first ends windowLoop's
        /// time-limit check, and "#" is the same character autoRec sends to start. After
        /// Global.delayMillisLong, the fresh free-space value is stored in Values.sysval[27] and
        /// shown in both space boxes.
        /// </summary>
        public void stopAutoRec()
        {
            Global.recording = false;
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
        /// Same steps as stopAutoRec for the custom-message controls; the byte from spaceLeft is
        /// widened to int for display and narrowed back for sysval.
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
        /// Called by windowLoop when the 15 s limit ends a recording. It resets both panels' record
        /// buttons and button states, so it works whichever of autoRec or customRec started the
        /// recording.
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
        /// Called by windowLoop when the device reports that space ran out. It skips the delay and
        /// the spaceLeft query, stores 0 directly, and resets both panels like stopRecSpaceLess.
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
        /// <summary>
        /// Discards unread input and unsent output in the driver's buffers before a new request, so
        /// leftover status bytes cannot be taken for the reply.
        /// </summary>
        public void clearBuffers()
        {
            port.DiscardInBuffer();
            port.DiscardOutBuffer();
            port.BaseStream.Flush();
        }
        /// <summary>
        /// Sends a record command for an auto zone and scans the buffered reply for Global.start
        /// followed by a status byte. Global.spaceEmpty and Global.messageExists re-enable the
        /// controls, clear Global.messaging and explain why; Global.startRecording arms the
        /// recording. windowLoop checks the time limit only while Global.messaging is also true,
        /// and this method does not set that flag.
        /// </summary>
        public void autoRec(byte[] command)
        {
            clearBuffers();
            bool record = false;
            port.ReadTimeout = 20000;
            write(command);
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch
            { }
            // Each buffered start/status pair is handled in turn; a start byte with no status byte
            // yet blocks for up to the 20 s ReadTimeout.
            while (port.BytesToRead > 0)
            {
                byte temp = (byte)port.BaseStream.ReadByte();

                if (temp == Global.start)
                {
                    byte status = (byte)port.BaseStream.ReadByte();
                    if (status == Global.spaceEmpty)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.autoButtons();
                        System.Windows.MessageBox.Show("You cannot record a message, because you have no space left on your voice recording chip.", "No Recording Space Left", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else if (status == Global.messageExists)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.autoButtons();
                        System.Windows.MessageBox.Show("You cannot record a message, because a message already exists for this zone.", "Message Already Exists", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else if (status == Global.startRecording)
                    {
                        record = true;
                    }
                }
            }
            // The modal prompt comes before "#" is written, so the device is told to begin only
            // after the user dismisses it. start is taken after that write, so the 15 s limit
            // counts from then.
            if (record)
            {
                System.Windows.MessageBox.Show("Hold the talk button on your listening radio, and keep it held down until after you hit the stop button.", "Recording Start", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                port.Write("#");
                start = DateTime.Now;
                auto = true;
                Global.recording = true;
                radio.autoRecord.Content = "Stop Recording";
            }
        }
        /// <summary>
        /// Same exchange as autoRec for the custom-message panel. auto is set false so windowLoop
        /// takes the zone index straight from CustomMessage when it stops the recording.
        /// </summary>
        public void customRec(byte[] command)
        {
            clearBuffers();
            bool record = false;
            port.ReadTimeout = 20000;
            write(command);
            try
            {
                Thread.Sleep(Global.delayMillisShort);
            }
            catch
            { }
            while (port.BytesToRead > 0)
            {
                byte temp = (byte)port.BaseStream.ReadByte();

                if (temp == Global.start)
                {
                    byte status = (byte)port.BaseStream.ReadByte();
                    if (status == Global.spaceEmpty)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.customButtons();
                        System.Windows.MessageBox.Show("You cannot record a message, because you have no space left on your voice recording chip.", "No Recording Space Left", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else if (status == Global.messageExists)
                    {
                        setDisplay(8);
                        Global.messaging = false;
                        radio.customButtons();
                        System.Windows.MessageBox.Show("You cannot record a message, because a message already exists for this zone.", "Message Already Exists", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else if (status == Global.startRecording)
                    {
                        record = true;
                    }
                }
            }
            if (record)
            {
                System.Windows.MessageBox.Show("Hold the talk button on your listening radio, and keep it held down until after you hit the stop button.", "Recording Start", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                port.Write("#");
                start = DateTime.Now;
                auto = false;
                Global.recording = true;
                radio.CustomRecord.Content = "Stop Recording";
            }
        }
        /// <summary>
        /// Sends a delete command and reads one status byte with a 30 s ReadTimeout. A Global.start
        /// status consumes one more byte, but neither that byte nor Global.finished changes the
        /// flow: every path, recordingMissing included, ends by refreshing free space, and
        /// spaceLeft puts the timeout back to 5 s.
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
            byte status = (byte)port.BaseStream.ReadByte();
            if (status == Global.recordingMissing)
            {
                setDisplay(8);
                radio.autoButtons();
                System.Windows.MessageBox.Show("You cannot delete this message because no message exists in this zone.", "No Message Exists", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
            else if (status == Global.start)
            {
                byte end = (byte)port.BaseStream.ReadByte();
                if (end == Global.finished)
                { }
            }
            else if (status == Global.finished)
            {
            }
            int space = spaceLeft();
            Values.sysval[27] = (byte)space;
            radio.space.Text = space.ToString();
            radio.space2.Text = space.ToString();
        }
        /// <summary>
        /// Applies one of nine preset control states. Values 0 to 6 set only the connection tab: 0
        /// disconnected with only the port list and Connect enabled, 1 connecting at 50% progress,
        /// 2 loading, 3 connected with all actions enabled, 4 sending, 5 restoring, 6 everything
        /// locked. Values 7 and 8 only disable or enable the message and zone controls and show or
        /// hide the two message notices, so they combine with any connection state. Other values
        /// change nothing.
        /// </summary>
        public void setDisplay(int state)
        {
            if (state == 0)
            {
                radio.portsOpen.IsEnabled = true;
                radio.connectButton.IsEnabled = true;
                radio.connectButton.Content = "Connect";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.Black;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.Firebrick;
            }
            else if (state == 1)
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Connecting";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.ForestGreen;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectProgress.Value = 50;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.ForestGreen;
            }
            else if (state == 2)
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Loading Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Bold;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.ForestGreen;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.ForestGreen;
            }
            else if (state == 3)
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = true;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.Black;
                radio.loadSettingsConnect.IsEnabled = true;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.Black;
                radio.sendSettingsConnect.IsEnabled = true;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.Black;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = true;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.Black;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.ForestGreen;
            }
            else if (state == 4)
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Sending Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.ForestGreen;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.ForestGreen;
            }
            else if (state == 5)
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restoring";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.ForestGreen;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.ForestGreen;
            }
            else if (state == 6)
            {
                radio.portsOpen.IsEnabled = false;
                radio.connectButton.IsEnabled = false;
                radio.connectButton.Content = "Disconnect";
                radio.connectButton.Foreground = System.Windows.Media.Brushes.Gray;
                radio.loadSettingsConnect.IsEnabled = false;
                radio.loadSettingsConnect.Content = "Load Settings";
                radio.loadSettingsConnect.FontWeight = System.Windows.FontWeights.Normal;
                radio.loadSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.sendSettingsConnect.IsEnabled = false;
                radio.sendSettingsConnect.Content = "Send Settings";
                radio.sendSettingsConnect.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectProgress.Value = 0;
                radio.DeviceRestore.IsEnabled = false;
                radio.DeviceRestore.Content = "Restore";
                radio.DeviceRestore.Foreground = System.Windows.Media.Brushes.Gray;
                radio.connectTab.Foreground = System.Windows.Media.Brushes.ForestGreen;
            }
            else if (state == 7)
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
                radio.autoMessage.Visibility = System.Windows.Visibility.Visible;
                radio.manualMessage.Visibility = System.Windows.Visibility.Visible;
            }
            else if (state == 8)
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
                radio.autoMessage.Visibility = System.Windows.Visibility.Hidden;
                radio.manualMessage.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Shows the connecting state first, even on failure, so a false return leaves
        /// setDisplay(1) in place for the caller to undo. An already open port returns false
        /// without starting anything. On success the worker's handshake and the timer run together,
        /// and windowLoop watches Global.connecting until the worker stops.
        /// </summary>
        public bool connect(string portName)
        {
            setDisplay(1);
            if (!port.IsOpen)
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
            return false;
        }
        /// <summary>
        /// Resets the display, clears Global.connected and stops the timer before touching the
        /// port, so windowLoop does no further work. If writing DISCONNECT fails, closing is still
        /// attempted; a failure in either step returns false.
        /// </summary>
        public bool disconnect()
        {
            setDisplay(0);
            bool closed = true;
            try
            {
                Global.connected = false;
                timer.Stop();
                port.BaseStream.Flush();
                port.BaseStream.Write(Commands.DISCONNECT, 0, Commands.DISCONNECT.Length);
            }
            catch
            {
                closed = false;
            }
            if (port.IsOpen)
            {
                try
                {
                    port.Close();
                }
                catch
                {
                    closed = false;
                }
            }
            return closed;
        }
        /// <summary>
        /// Writes the whole array in one call; a null command throws on command.Length.
        /// </summary>
        public void write(byte[] command)
        {
            port.BaseStream.Write(command, 0, command.Length);
        }
        /// <summary>
        /// Maps a 1-based position in the received stream to its table: 1–384 schedule (8 rows of
        /// 48), 385–1284 alarms (100 rows of 9), 1285–1344 errors (10 rows of 6), 1345–1944 voltage
        /// (100 rows of 6), 1945–1972 holidays (28), 1973–2167 messages (13 rows of 15), 2168–2195
        /// recordings (28) and 2196–2245 system values (50). Position 0 and anything above 2245,
        /// such as the closing byte at 2246, are ignored.
        /// </summary>
        public void storeData(int iteration, byte value)
        {
            if (iteration > 0 && iteration < 385)
            {
                // Schedule
                // For example, iteration 100 gives 99 / 48 = 2, so the row is 2 and the column
                // is 99 - 96 = 3.
                int row = (iteration - 1) / 48;
                int col = (((iteration - 1) - (row * 48)));
                Values.schedule[row, col] = value;
            }
            if (iteration > 384 && iteration < 1285)
            {
                // Alarms
                int row = (iteration - 385) / 9;
                // Position 400 gives 15 / 9 = 1, so the row is 1 and the column is 15 - 9 = 6.
                int col = (((iteration - 385) - (row * 9)));
                Values.alarms[row, col] = value;
            }
            if (iteration > 1284 && iteration < 1345)
            {
                // Errors
                int row = (iteration - 1285) / 6;
                // Position 1300 gives 15 / 6 = 2, so the row is 2 and the column is 15 - 12 = 3.
                int col = (((iteration - 1285) - (row * 6)));
                Values.errors[row, col] = value;
            }
            if (iteration > 1344 && iteration < 1945)
            {
                // Voltage
                int row = (iteration - 1345) / 6;
                int col = (((iteration - 1345) - (row * 6)));
                Values.voltage[row, col] = value;
            }
            if (iteration > 1944 && iteration < 1973)
            {
                // Holidays
                Values.holidays[iteration - 1945] = value;
            }
            if (iteration > 1972 && iteration < 2168)
            {
                // Messages
                int row = (iteration - 1973) / 15;
                int col = (((iteration - 1973) - (row * 15)));
                Values.messages[row, col] = value;
            }
            if (iteration > 2167 && iteration < 2196)
            {
                // Recordings
                Values.recordings[iteration - 2168] = value;
            }
            if (iteration > 2195 && iteration < 2246)
            {
                // System values
                Values.sysval[iteration - 2196] = value;
            }
        }
        /// <summary>
        /// Sends one stored byte for steps 1–657 and returns the device's one-byte reply; step 658
        /// only reads the closing reply, which windowLoop compares with Global.finished. The order
        /// differs from the read layout: 1–50 system values, 51–78 holidays, 79–462 schedule,
        /// 463–657 messages. Outside 1–658, or when the stream cannot write, nothing is sent and 0
        /// is returned.
        /// </summary>
        public int sendData(int iteration)
        {
            int result = 0;
            if (iteration > 0 && iteration < 51)
            {
                byte[] temp = new byte[1];
                temp[0] = Values.sysval[iteration - 1];

                // A failed write or read throws and ends the send at once: windowLoop's catch
                // resets the sequence and reports the failure.
                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    result = (byte)port.BaseStream.ReadByte();
                }
            }
            if (iteration > 50 && iteration < 79)
            {
                byte[] temp = new byte[1];
                temp[0] = Values.holidays[iteration - 51];

                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    result = (byte)port.BaseStream.ReadByte();
                }
            }
            if (iteration > 78 && iteration < 463)
            {
                // Schedule
                int row = (iteration - 79) / 48;
                // Step 100 gives 21 / 48 = 0, so the row is 0 and the column is 21.
                int col = (((iteration - 79) - (row * 48)));
                byte[] temp = new byte[1];
                temp[0] = Values.schedule[row, col];

                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    result = (byte)port.BaseStream.ReadByte();
                }
            }
            if (iteration > 462 && iteration < 658)
            {
                // Messages
                int row = (iteration - 463) / 15;
                // Step 500 gives 37 / 15 = 2, so the row is 2 and the column is 37 - 30 = 7.
                int col = (((iteration - 463) - (row * 15)));
                byte[] temp = new byte[1];
                temp[0] = Values.messages[row, col];

                if (port.BaseStream.CanWrite)
                {
                    port.BaseStream.Write(temp, 0, 1);
                    result = (byte)port.BaseStream.ReadByte();
                }
            }
            if (iteration == 658)
            {
                if (port.BaseStream.CanWrite)
                {
                    result = (byte)port.BaseStream.ReadByte();
                }
            }
            return result;
        }
        /// <summary>
        /// Requests the device clock. After a Global.start byte, it stores the next five bytes in
        /// Values.sysval[9] to [13], the slots saveDateTime fills with hour, minute, month, day and
        /// two-digit year. A failed read of one of the five leaves that slot unchanged, but the
        /// first and last reads are uncaught and throw on timeout. Returns true only if the start
        /// byte and a closing Global.finished both arrived.
        /// </summary>
        public bool updateTime()
        {
            bool result = false;
            port.BaseStream.Flush();
            write(Global.time);

            byte check = (byte)port.BaseStream.ReadByte();
            if (Global.start == check)
            {
                for (int i = 0; i < 5; i++)
                {
                    try
                    {
                        Values.sysval[(9 + i)] = (byte)port.BaseStream.ReadByte();
                    }
                    catch { }
                }
                result = (byte)port.BaseStream.ReadByte() == Global.finished;
            }
            return result;
        }
        /// <summary>
        /// Fills the time panel with the PC's current date, hour and minute, the last two padded to
        /// two digits, as a starting point for the user's correction.
        /// </summary>
        public void setDateTime()
        {
            DateTime time;
            int year = DateTime.Now.Year;
            time = new DateTime(year, DateTime.Now.Month, DateTime.Now.Day);
            radio.dateTime.SelectedDate = time;
            radio.hours.Text = DateTime.Now.Hour.ToString("00");
            radio.mins.Text = DateTime.Now.Minute.ToString("00");
        }
        /// <summary>
        /// Copies the time panel back into the clock slots that updateTime fills. The hour and
        /// minute boxes must hold integers, since Convert.ToInt32 throws otherwise, and a date must
        /// be selected, since SelectedDate.Value throws on null. For a four-digit year only the
        /// last two digits are kept, so a year ending in 07 stores 7; a shorter year string falls
        /// back to the current year's last two digits.
        /// </summary>
        public void saveDateTime()
        {
            Values.sysval[9] = (byte)System.Convert.ToInt32(radio.hours.Text);
            Values.sysval[10] = (byte)System.Convert.ToInt32(radio.mins.Text);
            DateTime Date = radio.dateTime.SelectedDate.Value;
            Values.sysval[11] = (byte)Date.Month;
            Values.sysval[12] = (byte)Date.Day;
            string temp = Date.Year.ToString().Length > 3 ? Date.Year.ToString().Substring(2, 2) : DateTime.Now.Year.ToString().Substring(2, 2);
            Values.sysval[13] = (byte)System.Convert.ToInt32(temp);
        }
        /// <summary>
        /// Shows the device clock for confirmation after updateTime succeeds. Yes writes 255 into
        /// Values.sysval[9] and sets the sending display and Global.sending, so the next windowLoop
        /// tick starts sending. No locks the connection tab, prefills the panel from the PC clock
        /// and shows it. A failed clock read only reports the error and leaves the flags unchanged.
        /// </summary>
        public void checkTime()
        {
            if (updateTime())
            {
                // Pads the minute to two digits: 5 becomes "05".
                string Minute = Values.sysval[10].ToString().Length == 1 ? "0" + Values.sysval[10].ToString() : Values.sysval[10].ToString();
                string Date = Values.sysval[11].ToString() + "/" + Values.sysval[12].ToString() + "/20" + Values.sysval[13].ToString();
                string Time = Values.sysval[9].ToString() + ":" + Minute;
                
                System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(radio, "The current system date and time is: " + Date + " " + Time + "\r\nIs this time correct?", "Date & Time Verification", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                if (result == System.Windows.MessageBoxResult.Yes)
                {
                    Values.sysval[9] = 255;
                    setDisplay(4);
                    Global.sending = true;
                }
                else
                {
                    Global.waiting = true;
                    setDisplay(6);
                    setDateTime();
                    radio.timeChangeArea.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                System.Windows.MessageBox.Show(radio, "An error occured, while the system was sending you the time for verification; your data has not been sent.", "Date & Time Verification Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }
        /// <summary>
        /// Runs once per 10 ms tick and serves one mode, picked by the first set Global flag in the
        /// order connecting, sending, receiving, restoring, messaging, else idle monitoring.
        /// Sending and receiving keep their position in k and j between ticks, so each tick does a
        /// small slice of the transfer and the window stays responsive. Failures in sending,
        /// receiving and restoring clear that mode's flag, reset any counter, close the port
        /// through disconnect and tell the user.
        /// </summary>
        public void windowLoop(object sender, EventArgs e)
        {
            if (Global.connecting)
            {
                // The worker stops with Global.connecting still set only after a wrong reply or
                // too many timeouts; on success it clears the flag first, so this branch is
                // skipped.
                if (!worker.IsBusy)
                {
                    finishConnectionAttempt("Your device failed to connect to the program or you are not connecting to an Agent (Radio Version).");
                }
            }
            else if (Global.sending)
            {
                try
                {
                    // The first step opens the send: the request command is written and its
                    // one-byte reply discarded before the first data byte.
                    if (k == 1)
                    {
                        port.BaseStream.Flush();
                        write(Global.send);
                        port.BaseStream.ReadByte();
                    }

                    int temp = sendData(k);
                    // Progress is k out of 658, so step 329 shows 50%.
                    radio.connectProgress.Value = ((double)k / 658) * 100;
                    if (k == 658)
                    {
                        k = 1;
                        Global.sending = false;
                        // temp holds the closing reply that sendData read at step 658.
                        if (temp == Global.finished)
                        {
                            setDisplay(3);
                            Global.connected = true;
                            Global.sending = false;
                            System.Windows.MessageBox.Show(radio, "All settings have been sent to your device.", "Connection Successful", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                        else
                        {
                            disconnect();
                            System.Windows.MessageBox.Show(radio, "All settings failed to send to your device.", "Connection Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        k++;
                    }
                }
                catch
                {
                    k = 1;
                    Global.sending = false;
                    disconnect();
                    System.Windows.MessageBox.Show(radio, "All settings failed to send to your device.", "Connection Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            else if (Global.receiving)
            {
                // The first chunk also switches the display to loading and, below, sends the read
                // request, whose one-byte reply is discarded.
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

                    int current = 0;
                    // This k is a local loop index and leaves the send counter k untouched. Each
                    // byte read is acknowledged with Global.go before the next read. The loop
                    // stops at index 2246, so the last chunk (j = 224) reads only six bytes.
                    for (int k = 0; k < 10; k++)
                    {
                        if ((((j) * 10) + k) == 2246) break;
                        current = port.BaseStream.ReadByte();
                        values[((j) * 10) + k] = current;
                        port.BaseStream.WriteByte(Global.go);
                    }

                    // Progress is j out of 224, so chunk 112 shows 50%.
                    radio.connectProgress.Value = ((double)j / 224) * 100;
                    if (j == 224)
                    {
                        j = 0;
                        Global.receiving = false;
                        // current is the last byte read, values[2245], which must be the closing
                        // Global.finished before any data is stored.
                        if (current == Global.finished)
                        {
                            // This i is local and counts 1-based positions for storeData; the
                            // handshake's field i is not touched.
                            int i = 1;
                            foreach (int value in values)
                            {
                                storeData(i, (byte)value);
                                i++;
                            }

                            // The password is stored as two bytes, high then low: 4 and 210 give 4
                            // * 256 + 210 = 1234.
                            Values.password = Values.sysval[24] * 256 + Values.sysval[25];

                            // A 1 in sysval[6] holds the connection in the waiting state with the
                            // password panel shown; any other value finishes connecting at once.
                            if (Values.sysval[6] == 1)
                            {
                                Global.waiting = true;
                                setDisplay(6);
                                radio.passwordArea.Visibility = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                setDisplay(3);
                                radio.update();
                                radio.clearSystemNoBatteryTies();
                                Global.connected = true;
                                System.Windows.MessageBox.Show(radio, "All settings have been read from your device.", "Connection Successful", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                            }
                        }
                        else
                        {
                            disconnect();
                            System.Windows.MessageBox.Show(radio, "Your device settings failed to load correctly.", "Connection Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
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
                    System.Windows.MessageBox.Show(radio, "Your device settings failed to load correctly.", "Connection Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            else if (Global.restoring)
            {
                try
                {
                    // Each tick while Global.restoring is set sends the restore command and waits
                    // for Global.start then Global.finished. If either byte differs, the flag
                    // stays set and the command is sent again on the next tick.
                    port.BaseStream.Flush();
                    write(Global.restore);

                    if (port.BaseStream.ReadByte() == Global.start)
                    {
                        if (port.BaseStream.ReadByte() == Global.finished)
                        {
                            // On success the flags switch, so the following ticks read the
                            // device's settings back through the receiving branch.
                            Global.restoring = false;
                            Global.receiving = true;
                            System.Windows.MessageBox.Show(radio, "Your device has been restored, the program will now read in the system default values.", "Restore Success", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                            setDisplay(2);
                        }
                    }
                }
                catch
                {
                    Global.restoring = false;
                    disconnect();
                    System.Windows.MessageBox.Show(radio, "Your device failed to restore correctly.", "Restore Failed", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            else if (Global.messaging)
            {
                // Only a recording in progress is watched; with Global.messaging set and
                // Global.recording clear, the tick does nothing, and unsolicited status bytes stay
                // unread.
                if (Global.recording)
                {
                    DateTime check = DateTime.Now;
                    check = check.Subtract(new TimeSpan(0, 0, 15));

                    // Subtracting 15 s from now and comparing with start stops the recording once
                    // more than 15 s have passed: with start at t = 0, a tick at t = 15.01 s gives
                    // check = 0.01 s, which is later than start.
                    if (check.CompareTo(start) > 0)
                    {
                        int current;
                        // The auto zone selector's index goes through radio.shiftZoneAuto before
                        // it indexes Values.recordings; the custom selector's index is used as it
                        // is.
                        if (auto)
                        {
                            int temp = radio.autoRecordZone.SelectedIndex;
                            current = radio.shiftZoneAuto(temp);
                        }
                        else
                        {
                            current = radio.CustomMessage.SelectedIndex;
                        }
                        // Marks the zone as holding a recording; stopRecSpaceLess then stops the
                        // device and queries the remaining space.
                        Values.recordings[current] = 1;
                        setDisplay(8);
                        stopRecSpaceLess();
                        System.Windows.MessageBox.Show(radio, "Your recording reached 15 seconds and was stopped.", "Time Limit Reached", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        try
                        {
                            if (port.BytesToRead > 0)
                            {
                                // Only a Global.spaceRunOut byte is acted on; any other byte read
                                // here is dropped.
                                byte status = (byte)port.BaseStream.ReadByte();
                                if (status == Global.spaceRunOut)
                                {
                                    int current;
                                    if (auto)
                                    {
                                        int temp = radio.autoRecordZone.SelectedIndex;
                                        current = radio.shiftZoneAuto(temp);
                                    }
                                    else
                                    {
                                        current = radio.CustomMessage.SelectedIndex;
                                    }
                                    // Same zone marking as the time-limit path, but
                                    // stopRecSpaceOut stores 0 free space without asking the
                                    // device.
                                    Values.recordings[current] = 1;
                                    setDisplay(8);
                                    stopRecSpaceOut();
                                    System.Windows.MessageBox.Show(radio, "Your recording was stopped because there is no space left on your device.", "No Space Left", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            else
            {
                // Connected and idle: reads at most one unsolicited byte per tick. Global.off is
                // treated as the device ending the link, so the port is closed and every button
                // set refreshed. Global.warning is answered with Global.poll only if the user
                // clicked recently, and the click record is cleared either way. Other bytes and
                // any exception are dropped.
                try
                {
                    if (port.BytesToRead > 0)
                    {
                        byte status = (byte)port.BaseStream.ReadByte();
                        if (status == Global.off)
                        {
                            Global.connected = false;
                            disconnect();
                            radio.autoButtons();
                            radio.customButtons();
                            radio.preButtons();
                            System.Windows.MessageBox.Show(radio, "Your device disconnected due to inactivity or because you switched the key to the off position.", "Device Disconnected", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                        else if (status == Global.warning)
                        {
                            if (radio.isClickedRecently())
                            {
                                write(Global.poll);
                            }
                            radio.resetRecentClick();
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
