/*
 * Runs a Bluetooth serial link to one device on a background thread and turns what the device
 * sends into print data. connect stores the address, closes the previous client and starts
 * listenConnection. That thread pairs with the device, connects on channel 1 and then polls in a
 * loop: it sends RESET after 10 s without traffic, reads frames through FastCom, collects
 * SENDBLOCK payloads and, on SAVEDATA, hands them to OnPrint. Every status change goes through
 * ReportStatus, which raises OnConnection on whichever thread made the change, mostly the listener
 * thread. stop and connect end a running listener by aborting it.
 */
using System;
using System.Collections.Generic;
using InTheHand.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using System.Threading;
using Com;
using DeviceLibrary;

namespace WinBTP
{
    /// <summary>
    /// Event data carrying the collected print bytes as one array.
    /// </summary>
    class clsBtConnectionPrintReceived : EventArgs
    {
        internal byte[] buffer { get; set; }

        internal clsBtConnectionPrintReceived(byte[] buffer)
        {
            this.buffer = buffer;
        }
    }

    class clsBtConnectionStatus : EventArgs
    {
        internal btConnectionStatus cnnStatus;

        internal clsBtConnectionStatus(btConnectionStatus cnnStatus)
        {
            this.cnnStatus = cnnStatus;
        }
    }

    class clsConnectionHandler
    {
        public string address = string.Empty;
        /// <summary>
        /// Time of the last received frame or the last RESET sent. The listener sends RESET once
        /// this is more than 10 s old.
        /// </summary>
        private DateTime lastCommand = DateTime.Now;

        internal event onPrintReceivedHandler OnPrint;
        internal event onConnectionHandler OnConnection;

        /// <summary>
        /// Stamped just before the blocking Connect call, so isIdle can measure how long a connect
        /// has been pending.
        /// </summary>
        private DateTime beginConnect = DateTime.Now;

        /// <summary>
        /// Replaced with a new client by each listenConnection run. It is closed by connect, by
        /// stop and by the listener's finally block.
        /// </summary>
        BluetoothClient bc = new BluetoothClient();

        /// <summary>
        /// True once more than sec seconds have passed since din. For example, with sec 10 it turns
        /// true just after din plus 10 s.
        /// </summary>
        private bool isTimedOut(int sec, DateTime din)
        {
            return din.AddSeconds(sec).CompareTo(DateTime.Now) < 0;
        }
        /// <summary>
        /// Reading this has a side effect: when Connecting has lasted over 30 s, the listener is
        /// aborted. The ThreadAbortException is caught around Connect, which reports
        /// ConnectionError, so a later read returns true.
        /// </summary>
        public bool isIdle
        {
            get
            {
                if (status == btConnectionStatus.Connecting)
                {
                    if (isTimedOut(30, beginConnect))
                    {
                        try
                        {
                            listener.Abort();
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                }
                return status == btConnectionStatus.Disconnected || status == btConnectionStatus.idle || status == btConnectionStatus.ConnectionError;
            }
        }
        public clsConnectionHandler()
        {
        }


        InTheHand.Net.BluetoothAddress ba;
        InTheHand.Net.BluetoothEndPoint ep;
        private Thread listener;
        private bool isBusy = false;
        
        /// <summary>
        /// Confirms a pairing request only when the requesting device's address equals ba. A
        /// missing ba or a missing device refuses it.
        /// </summary>
        private void HandleRequests(Object that, BluetoothWin32AuthenticationEventArgs e)
        {
            e.Confirm = ba != null && e.Device != null && ba.Equals(e.Device.DeviceAddress);
        }
        /// <summary>
        /// Last status passed to ReportStatus. It is written both by the listener thread and by
        /// callers of stop and connect.
        /// </summary>
        public btConnectionStatus status;
        /// <summary>
        /// Read by the listener once per loop pass, after the frame handling. stop sets it and
        /// connect clears it.
        /// </summary>
        private bool exit;

        /// <summary>
        /// Stores the status first and then raises OnConnection synchronously, so handlers run on
        /// the thread that reported and see the new status.
        /// </summary>
        private void ReportStatus(btConnectionStatus status)
        {
            this.status = status;
            if (this.OnConnection != null)
            {
                this.OnConnection(new clsBtConnectionStatus(status));
            }

        }
        /// <summary>
        /// exit is always set. Closing the client, aborting and reporting idle happen only while
        /// the listener thread is alive.
        /// </summary>
        public void stop()
        {
            exit = true;
            if (listener != null)
            {

                if (listener.IsAlive)
                {
                    bc.Close();
                    bc.Dispose();
                    listener.Abort();
                    ReportStatus(btConnectionStatus.idle);
                }

            }
        }
        /// <summary>
        /// Ignored while a connect is in progress. The old client is closed and disposed and the
        /// old listener ended here, and listenConnection creates the new client.
        /// </summary>
        public void connect(string Address)
        {
            if (status == btConnectionStatus.Connecting)
                return;
            else
                address = Address;

            // Cleared before the new listener starts, so its loop does not stop on its first pass.
            exit = false;

            try
            {
                // Errors are ignored because the client may already be closed or disposed by an
                // earlier stop or listener.
                bc.Close();
            }
            catch (Exception)
            { }

            try
            {
                bc.Dispose();
            }
            catch
            { }

            // A listener left running by the last connect is ended first, so that its closing of
            // bc cannot reach the client made for this one.
            if (listener != null && listener.IsAlive)
            {
                listener.Abort();
                // Join waits until the aborted thread has run its finally block, which closes its
                // client, before a new one is created.
                listener.Join();
            }

            try
            {


                ThreadStart job = new ThreadStart(listenConnection);
                listener = new Thread(job);
                // A background thread does not keep the process alive on exit.
                listener.IsBackground = true;
                listener.Start();
                

                
            }
            catch (Exception ex)
            {
                // Only the thread setup is covered here. Connect errors are reported by the
                // listener itself.
                clsLogger.Log(LogArea.DEVICE, LogType.CRITICAL, ex, "Unable to init bluetooth");
                ReportStatus(btConnectionStatus.ConnectionError);
            }

        }
        public bool isConnected
        {
            get
            {
                return bc != null && bc.Connected;
            }
        }



        /// <summary>
        /// Body of the listener thread. It sets up and connects the client, then serves frames
        /// until exit is set, a keep-alive write fails or an exception ends the loop.
        /// </summary>
        void listenConnection()
        {
            try
            {
                ep = null;
                bc = new BluetoothClient();
                ba = BluetoothAddress.Parse(address);
                bc.Authenticate = false;
                ep = new BluetoothEndPoint(ba, BluetoothService.SerialPort);
                // The endpoint names the serial port service and also sets Port to 1.
                ep.Port = 1;

                // Fixed PIN, with HandleRequests confirming requests from the target address.
                // Failures in this setup block are ignored, and the connect below still runs; an
                // address that does not parse leaves no endpoint, so that connect fails.
                bc.SetPin("0000");
                new BluetoothWin32Authentication(HandleRequests);
                BluetoothSecurity.PairRequest(ba, null);
            }
            catch (Exception)
            {
            }
            try
            {
                // Connecting is reported and beginConnect stamped before the blocking Connect,
                // which lets isIdle time it out after 30 s.
                ReportStatus(btConnectionStatus.Connecting);
                beginConnect = DateTime.Now;
                bc.Connect(ep);
            }
            catch (Exception e)
            {
                // Returns before the finally block below, so this client is left for the next
                // connect or stop to close.
                ReportStatus(btConnectionStatus.ConnectionError);
                clsLogger.Log(LogArea.DEVICE, LogType.CRITICAL, e, "Unable to connect");
                return;
            }
            try
            {

                System.Net.Sockets.NetworkStream stream = bc.GetStream();
                FastCom fastCom = new FastCom();
                List<byte> printData = new List<byte>();
                // printData starts with 2000 zero bytes. They stay at the front of the first print
                // unless a DUMMYREQUEST or RESET clears printData first.
                printData.AddRange(new byte[2000]);
                // Both payload lists are passed by ref but never changed by Put_ComFast, so one
                // instance each serves the whole session.
                List<byte> ackPayload = new List<byte>();
                List<byte> emptyPayload = new List<byte>();
                // The ACK for SAVEDATA carries one zero byte; every other reply has no payload.
                ackPayload.Add(0);
                bool cnt = true;
                while (cnt)
                {

                    isBusy = true;

                    Thread.Sleep(0);
                    System.Console.WriteLine("listening {0} ");
                    // Listening is reported on every pass, so OnConnection fires repeatedly even
                    // when nothing changes.
                    ReportStatus(btConnectionStatus.Listening);
                    bool reply = false;
                    bc.GetRemoteMachineName(ba); 
                    // Keep-alive: with no frame for 10 s, RESET is sent with an empty payload and
                    // lastCommand is restamped, so the next one comes about 10 s later. A failed
                    // write ends the loop as Disconnected.
                    if (isTimedOut(10, lastCommand))
                    {
                        lastCommand = DateTime.Now;
                        if (!fastCom.Put_ComFast(stream, FastCom.CMDSERV_RESET, ref emptyPayload))
                        {
                            cnt = false;
                            ReportStatus(btConnectionStatus.Disconnected);
                            break;
                        }
                        
                    }

                    // A frame is read only once bytes are waiting. Get_ComFast can then wait up to
                    // 3 s between bytes.
                    if (bc.Available > 0)
                    {

                        if (fastCom.Get_ComFast(stream))
                        {
                            lastCommand = DateTime.Now;

                            switch (fastCom.Command)
                            {

                                // Answered by echoing DUMMYREQUEST itself, so reply stays false
                                // and no extra ACK follows.
                                case FastCom.CMDSERV_DUMMYREQUEST:
                                    printData.Clear();
                                    fastCom.Put_ComFast(stream, FastCom.CMDSERV_DUMMYREQUEST, ref emptyPayload);
                                    Console.WriteLine("Received");
                                    
                                    break;
                                // Discards any collected blocks and is answered with a plain ACK.
                                case FastCom.CMDSERV_RESET:
                                    printData.Clear();
                                    
                                    reply = true;
                                    break;
                                // Each block's payload is appended to the data collected since the
                                // last reset or save.
                                case FastCom.CMDSERV_SENDBLOCK:
                                    printData.AddRange(fastCom.BuffRic.ToArray());
                                    Console.WriteLine(printData.Count);
                                    
                                    reply = true;
                                    break;
                                // Acknowledged with the one-byte payload before OnPrint runs.
                                // printData is cleared only when a handler exists and it is
                                // non-empty, so with no subscriber the data keeps growing.
                                case FastCom.CMDSERV_SAVEDATA:
                                    reply = false;


                                    // ACK (0x00) is sent in the command position of the frame.
                                    fastCom.Put_ComFast(stream, FastCom.ACK, ref ackPayload);

                                    if (OnPrint != null)
                                    {
                                        if (printData.Count > 0)
                                        {
                                            OnPrint(new clsBtConnectionPrintReceived(printData.ToArray()));
                                            printData.Clear();
                                        }
                                    }

                                    break;

                                // Any other command, including ones not listed here, gets a plain
                                // ACK.
                                default:
                                    reply = true;
                                    break;
                            }
                            if (reply)
                            {
                                // The ACK frame follows after a 10 ms pause.
                                System.Threading.Thread.Sleep(10);
                                fastCom.Put_ComFast(stream, FastCom.ACK, ref emptyPayload);
                            }

                        }

                    }

                    if (exit)
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception from the stream ends the session. The client is then closed, and
                // idle is reported even after Disconnected was reported.
                clsLogger.Log(LogArea.DEVICE, LogType.CRITICAL, e, "Unable to listen");
            }
            finally
            {
                bc.Close();
            }
            isBusy = false;
            ReportStatus(btConnectionStatus.idle);
        }


    }
}
