/*
 * Frames commands and payloads for a byte stream and parses them back out of a NetworkStream.
 * Put_ComFast builds one frame in BuffTra and writes it in a single call. Get_ComFast reads one
 * byte at a time through the TFrameProtocol states. On a complete frame it leaves the command byte
 * in Command and the payload in BuffRic, and both must be read before the next call. The checksum
 * is the low byte of the sum of every frame byte after STX up to the end of the payload.
 * _commandInProgress refuses a second Get_ComFast on the same instance while one runs, and
 * StopListening ends a running read.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Com
{
    internal class FastCom
    {
        public enum BT_Status
        {
            E_BT_SUCCESS = 0,
            E_BT_ALREADY_INIT = 1,
            E_BT_NOT_INIT = 2,
            E_BT_INVALID_POINTER = 3,
            E_BT_INVALID_ARGUMENT = 4,
            E_BT_NOT_CONNECTED = 5,
            E_BT_ALREADY_CONNECTED = 6,
            E_BT_INQUIRY_NOT_IN_PROGRESS = 7,
            E_BT_DECONNECTED = 8,
            E_BT_ERROR = 9
        };

        public enum TSeriale
        {
            V_OK,
            V_VOID,
            V_NAK,
            V_BUSY,
            V_FRAME
        };

        /// <summary>
        /// Reused by every send and cleared at the start of each Put call, so it holds the last
        /// frame sent.
        /// </summary>
        public List<Byte> BuffTra;

        /// <summary>
        /// Payload of the frame being read. It is cleared on entry to Get_ComFast and again at each
        /// STX, so after a false return it can hold a partial payload.
        /// </summary>
        public List<Byte> BuffRic;

        /// <summary>
        /// Set to 0 on entry to Get_ComFast and written in the CMD state. A read that fails after
        /// that state still leaves the command of the partial frame here.
        /// </summary>
        public Byte Command;

        /// <summary>
        /// Set only by StopListening and never cleared in this class. Once it is set, every later
        /// Get_ComFast returns false without reading.
        /// </summary>
        bool _forceClose;

        private bool _commandInProgress;

        /// <summary>
        /// Get_ComFast only ever uses the first byte of the buffer it allocates with this size.
        /// </summary>
        const int FAST_BUFLEN = 2048;

        public FastCom()
        {
            BuffTra = new List<Byte>();
            BuffRic = new List<Byte>();
            _forceClose = false;
            _commandInProgress = false;

        }

        const int LENGHT_PACCHETTO_BBZ = 242;
        const int LENGHT_DATI_BBZ = 240;
        #region COMMANDS DEFINITIONS

        // record per la gestione del protocollo (PACCHETTO)
        public enum TFrameProtocol
        {
            START,
            HEAD,
            LEN_H,
            LEN_L,
            CMD,
            DATA,
            CHSUM,
            ETX,
            END
        };



        // command execution status
        const byte CMDSTATUS_DONE = 0;
        const byte CMDSTATUS_INPROGRESS = 1;
        public const byte CMDSTATUS_ERROR = 0x71;
        public const byte CMDSTATUS_ECUINITERROR = 250;
        public const byte CMDSTATUS_ABORTCOMMAND = 251;
        public const byte CMDSTATUS_PARAMETERERROR = 252;
        public const byte CMDSTATUS_SYSTEMBUSY = 253;
        public const byte CMDSTATUS_NOTAVIABLE = 254;
        public const byte CMDSTATUS_EXECUTIONERROR = 255;
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte HDR = 0xFF;
        public const byte NAK = 0x7F;
        public const byte ACK = 0x00;
        public const byte CMDSERV_DUMMYREQUEST = 0x10;      // 16
        public const byte CMDSERV_RESET = 0x11;             // 17
        public const byte CMDSERV_GETCOMMANDSTATUS = 0x12;  // 18
        public const byte CMDSERV_SENDBLOCK = 0x13;         // 19
        public const byte CMDSERV_SAVEDATA = 0x14;          // 20
        public const byte CMDSERV_PRINTALL = 0x15;          // 21
        public const byte CMDSERV_CLOSEAPP = 0x16;          // 22
        #endregion

        #region METODI

        ~FastCom()
        {
            BuffTra = null;
            BuffRic = null;
        }

        public bool Get_ComFast(NetworkStream ns)
        {
            int rd = 0;
            int len = 0;
            int chsum = 0;
            Command = 0;
            int timeout = 3000;
            long timetostop;
            byte[] uBuffer = new byte[FAST_BUFLEN];
            FastCom.TFrameProtocol step = FastCom.TFrameProtocol.START;


            // Returns false at once, without touching BuffRic, while a read on this instance is
            // still running.
            if (_commandInProgress)
                return false;
            _commandInProgress = true;
            // Deadline in milliseconds. Ticks are 100 ns, so dividing by 10000 gives ms, and the
            // deadline is 3000 ms from now.
            timetostop = ((DateTime.Now.Ticks / 10000L) + timeout);
            BuffRic.Clear();

            // DataAvailable is polled without blocking, so the loop keeps spinning until a byte
            // arrives, the deadline passes or StopListening is called.
            while (timetostop > (DateTime.Now.Ticks / 10000L) && !_forceClose)
            {
                rd = 0;
                try
                {
                    // Exceptions from the stream are swallowed, and the loop keeps polling until
                    // the deadline.
                    if (ns.DataAvailable)
                    {
                        rd = ns.ReadByte();

                        if ((rd >= 0) && (rd <= 255))
                        {
                            // BT reads data.Lenght
                            uBuffer[0] = (Byte)rd;
                            // rd is set to 1 because a received zero byte is valid data and would
                            // otherwise fail the rd > 0 test below. A -1 from ReadByte stays
                            // negative and is ignored.
                            rd = 1;
                        }
                    }
                }
                catch (Exception)
                {
                }

                if (_forceClose)
                {
                    
                    break;
                }
                if (rd > 0)
                {
                    // Reset Timeout a ogni ciclo
                    byte Dato = uBuffer[0];
                    // Each received byte pushes the deadline 3 s forward. The timeout therefore
                    // limits the gap between bytes, not the length of the whole frame.
                    timetostop = ((DateTime.Now.Ticks / 10000L) + timeout);
                    switch (step)
                    {
                        // Bytes before STX are skipped. Every STX restarts the checksum, the
                        // length and the payload.
                        case FastCom.TFrameProtocol.START:
                            if (Dato == STX)
                            {
                                // Ricevuto Flag di Inizio
                                chsum = 0;
                                len = 0;
                                BuffRic.Clear() ;
                                step = FastCom.TFrameProtocol.HEAD;
                                
                            }
                            break;
                        case FastCom.TFrameProtocol.HEAD:
                            if (Dato == HDR)
                            {
                                // Ricevuto Flag Header
                                chsum = chsum + Dato;
                                step = FastCom.TFrameProtocol.LEN_H;
                                
                            }
                            else
                            {
                                // Any byte other than HDR after STX drops back to waiting for STX.
                                step = FastCom.TFrameProtocol.START;
                            }
                            break;
                        case FastCom.TFrameProtocol.LEN_H:
                            // Ricevuto Lunghezza  High  + Low
                            chsum = chsum + Dato;
                            // The length is big-endian. For example, 0x01 then 0x02 give a payload
                            // of 258 bytes.
                            len = Dato << 8;
                            step = FastCom.TFrameProtocol.LEN_L;
                            
                            break;
                        case FastCom.TFrameProtocol.LEN_L:
                            chsum = chsum + Dato;
                            len = len + Dato;
                            step = FastCom.TFrameProtocol.CMD;
                            
                            break;
                        case FastCom.TFrameProtocol.CMD:
                            chsum = chsum + Dato;
                            Command = Dato;
                            // A zero length skips DATA and goes straight to the checksum.
                            if (len > 0)
                                step = FastCom.TFrameProtocol.DATA;       // Se ci sono dati li riceve ..
                            else
                                step = FastCom.TFrameProtocol.CHSUM;

                            break;
                        case FastCom.TFrameProtocol.DATA:
                            // Ricevuto Dato ASCII
                            chsum = chsum + Dato;
                            BuffRic.Add(Dato);
                            // The state stays DATA until BuffRic holds exactly len bytes.
                            if (BuffRic.Count == len)
                                step = FastCom.TFrameProtocol.CHSUM;
                            else
                                step = FastCom.TFrameProtocol.DATA;
                            break;
                        case FastCom.TFrameProtocol.CHSUM:
                            // Ricevuto Chsum
                            byte _cs = (byte)(chsum & 0xFF);
                            // A checksum mismatch, like a wrong end byte below, discards the frame
                            // and waits for the next STX within the same deadline.
                            if (Dato == _cs)
                                step = FastCom.TFrameProtocol.ETX;
                            else
                                step = FastCom.TFrameProtocol.START;

                            break;
                        case FastCom.TFrameProtocol.ETX:
                            if (Dato == ETX)
                                step = FastCom.TFrameProtocol.END;  // Flag di fine pacchetto raggiunto ...
                            else
                                step = FastCom.TFrameProtocol.START;
                            break;
                    }
                }
                // Reached only through an ETX that follows a matching checksum.
                if (step == FastCom.TFrameProtocol.END)
                {
                    _commandInProgress = false;
                    return true;
                }


            }

            // Reached when the deadline passes or StopListening is called.
            _commandInProgress = false;
            return false;

        }

        /// <summary>
        /// The frame written is STX, HDR, a zero byte, length high, length low, command, payload,
        /// checksum and ETX. buffer is only read here.
        /// </summary>
        public bool Put_ComFast(NetworkStream ns, byte command, ref List<byte> buffer)
        {
            BuffTra.Clear();
            BuffTra.Add(STX);
            BuffTra.Add(HDR);
            BuffTra.Add(0x00);
            // A payload of 65536 bytes or more makes Convert.ToByte throw OverflowException here.
            // This is outside the try, so the exception reaches the caller.
            BuffTra.Add(Convert.ToByte((buffer.Count >> 8)));
            BuffTra.Add(Convert.ToByte(buffer.Count & 0xFF));
            BuffTra.Add(command);

            foreach (byte value in buffer)
                BuffTra.Add(value);

            // Example: command 0x11 with an empty payload sums to 0xFF + 0x00 + 0x00 + 0x00 + 0x11
            // = 0x110, so the checksum is 0x10.
            Byte chs = Calcolo_Chsum(BuffTra);
            BuffTra.Add(chs);
            BuffTra.Add(ETX);

            try
            {
                // Any exception from the write is reported as false.
                ns.Write(BuffTra.ToArray(), 0, BuffTra.Count);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Sends a single unframed zero byte, reusing BuffTra.
        /// </summary>
        public bool Put_ComZero(NetworkStream ns)
        {
            BuffTra.Clear();
            BuffTra.Add(0x00);

            try
            {
                ns.Write(BuffTra.ToArray(), 0, BuffTra.Count);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Adds every byte from index 1, which skips STX, wrapping modulo 256. A list of zero or
        /// one bytes gives 0.
        /// </summary>
        static Byte Calcolo_Chsum(List<Byte> buff)
        {
            Byte chs = 0;
            if (buff.Count > 1)
            {
                for (int i = 1; i < buff.Count; i++)
                    chs = (Byte)(chs + buff[i]);
            }

            return chs;
        }
        #endregion

        /// <summary>
        /// Only sets the flag. A running read sees it on its next pass.
        /// </summary>
        public void StopListening()
        {
            _forceClose = true;
        }

    }
}
