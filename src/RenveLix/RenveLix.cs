/*
 * Frames commands and data for a device link, parses frames as bytes arrive, and turns data frames
 * into scaled four-channel samples. TrPackets builds and checks frames made of a two-byte prefix,
 * a command byte, a one-byte payload length, the payload and a two-byte check value. TrUsbLink
 * keeps received bytes in RxBuffer and extracts frames in OnRecvBytes. It raises AdcDataEvent for
 * data frames and hands a frame whose command matches WaitCommand to CommandCycle, which sends a
 * request and polls for that reply. TrUsbLinkCom supplies the serial-port transport: its
 * DataReceived handler feeds OnRecvBytes, its Write sends frames, and a timer started by Connect
 * clears the byte and sample counters each second.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Windows.Forms;

namespace RenveLix
{
    #region TrPackets
    public class TrPackets
    {
        /// <summary>
        /// A frame with no payload is 6 bytes: prefix 2, command 1, length 1 and check value 2.
        /// With the largest payload of 255 bytes it is 261.
        /// </summary>
        public const int PktSizeMin = 6;
        public const int PktSizeMax = 261;
        /// <summary>
        /// BinaryWriter writes the prefix low byte first, so it appears on the wire as two
        /// CmdPrefixByte bytes.
        /// </summary>
        public const ushort CmdPrefix = 0x5555; 
        public const byte CmdPrefixByte = 0x55; 
        /// <summary>
        /// Command byte of frames that carry ADC samples; these frames are decoded in OnRecvBytes.
        /// </summary>
        public const byte CmdData      = 0x05;

        /// <summary>
        /// Builds a frame in dst and returns its length; a 3-byte payload gives 9 bytes. A negative
        /// count means the whole buffer, or no payload when buffer is null.
        /// </summary>
        public int PktFormat(out byte[] dst, byte cmd, byte[] buffer=null, int count=-1)
        {
            int result = 0;
            
            if (count < 0)
            {
                count = (buffer != null) ? buffer.Length : 0; 
            }

            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    //prefix
                    writer.Write(CmdPrefix); //prefix 2
                    writer.Write(cmd);   //cmd 1
                    // The payload length travels as a single byte.
                    byte sz = (byte)count;
                    writer.Write(sz);     //sz 1
                    if (count>0 && buffer!=null)
                    {
                        writer.Write(buffer, 0, count);  //data 
                    }
                    // The check slot always carries 0xCCCC, which IsPktRecv expects to find.
                    ushort crc = 0xCCCC;
                    writer.Write(crc); //crc 
                    dst = ms.ToArray();
                    result = (int)ms.Length;
                    
                    writer.Close();
                }
            }
            return result;
        } 
        //пакет функция парсера принятых пакетов
        public int IsPktRecv(ref byte[] buffer, int count, out byte cmd, out byte[] rx_buffer)
        {
            // Returns 1 for a complete frame with the expected check value and -1 when the prefix
            // matches but the frame is still incomplete. It returns 0 otherwise: fewer than 6
            // bytes, a wrong prefix or a wrong check value. Only the start of buffer is examined,
            // and the caller removes the consumed bytes.
            int result = 0;
            cmd = 0;
            rx_buffer = null;

            if (count >= PktSizeMin) //если есть достаточное количество байт для пакета 
            {

                using (var ms = new MemoryStream(buffer, 0, count))
                {

                    using (var reader = new BinaryReader(ms))
                    {
                        //prefix read
                        ushort prefix = reader.ReadUInt16(); //prefix 2
                        if (prefix == CmdPrefix)
                        {
                            cmd = reader.ReadByte(); //cmd 1
                            byte sz = reader.ReadByte(); //sz1

                            // PktSizeMin + sz is the full frame length; for example, sz 16 needs
                            // at least 22 bytes.
                            if (PktSizeMin + sz <= count)
                            {
                                //данные есть
                                if (sz > 0)
                                {
                                    // Reads exactly sz payload bytes; the complete-frame check
                                    // above guarantees they are present.
                                    rx_buffer = reader.ReadBytes(sz);
                                }
                                else
                                {
                                    rx_buffer = new byte[0];
                                }
                                ushort crc = reader.ReadUInt16();
                                // A frame with the wrong check value still fills cmd and rx_buffer
                                // but returns 0, so OnRecvBytes drops only its first byte.
                                if (crc == 0xCCCC)
                                {
                                    //пакет правильный
                                    result = 1;
                                }
                            }
                            else
                            {
                                // The frame has not all arrived yet: -1 keeps it in the buffer.
                                result = -1;
                            }

                        }
                        //несовпадение префикса 
                        //пакет неверный
                    }
                }
            }
            //оставляем в буфере
            return result;
        }
    }
    #endregion
    /// <summary>
    /// Transport-independent side of the link: derived classes override Write and feed incoming
    /// bytes to OnRecvBytes.
    /// </summary>
    public class TrUsbLink
    {
        private object _lockObject = new object();
        /// <summary>
        /// Per-channel scale factors applied to the raw 16-bit values of channels 0 to 3.
        /// </summary>
        public double[] Resolutions = new double[] {
        0.25, 5.4931640625E-05, 5.4931640625E-05, 4.0283203124999995E-05
        }; 
        /// <summary>
        /// Raised from OnRecvBytes with a [channel, sample] array for each data frame, on whatever
        /// thread delivered the bytes.
        /// </summary>
        public event Action<double[,]> AdcDataEvent = null;
        /// <summary>
        /// 64 KiB accumulation buffer; the first RxCount bytes are not yet parsed.
        /// </summary>
        protected byte[] RxBuffer = new byte[1 << 16];
        protected int RxCount = 0;
        /// <summary>
        /// Samples decoded since the last reset; the timer in TrUsbLinkCom clears it every second.
        /// </summary>
        protected int _readSamples = 0;

        protected TrPackets trPackets = new TrPackets();

        //для команд
        protected byte WaitCommand = 0;
        /// <summary>
        /// WaitCommand, WaitBuffer and WaitCount pass a reply from the receive path to
        /// CommandCycle; a WaitCount of -1 means no reply has arrived yet.
        /// </summary>
        protected byte[] WaitBuffer = null;
        protected int WaitCount = -1;

        public TrUsbLink()
        {
          
        }

        public string FrendlyName { get; protected set; }
 
        protected virtual void OnAdcDataEvent(double[,] obj)
        {
            if (AdcDataEvent != null)
                AdcDataEvent(obj);
        }
        //Будет вызываться из транспортного обработчика 
        protected virtual void OnRecvBytes(byte[] buffer, int count)
        {
            //если не влезут accu в буфер
            if (RxCount + count >= RxBuffer.Length)
            { 
                // When the new bytes would not fit, everything buffered so far is discarded before
                // appending.
                RxCount = 0;
            }
            Array.Copy(buffer, 0, RxBuffer, RxCount, count);
            RxCount += count;

            // Parses as long as a minimal frame could be present; each pass consumes a frame,
            // drops one byte, or stops on an incomplete frame.
            while (RxCount >= TrPackets.PktSizeMin) //разбор пакета
            {
                byte cmd;
                byte[] data;
                //внутренная процедура 
                int pktRes = trPackets.IsPktRecv(ref RxBuffer, RxCount, out cmd, out data); 

                if (pktRes > 0)
                {
                    //можем разбирать и дальше
                    if (cmd == WaitCommand)
                    {
                        // WaitCount >= 0 is the condition WaitAnswer polls for, after which
                        // CommandCycle copies WaitBuffer.
                        WaitBuffer = data.Clone() as byte[];
                        WaitCount = data.Length;
                    }
                    if (cmd == TrPackets.CmdData)
                    {
                        int nChannel = 4;
                        // The payload holds interleaved little-endian int16 values, four per
                        // sample. A 16-byte payload gives 2 samples per channel, and trailing
                        // bytes that don't fill a whole sample are ignored.
                        int nSamples = data.Length / (nChannel * 2); //by int16
                        double[,] usbData = new double[nChannel, nSamples];
                        for (int i = 0; i < nSamples; i++)
                        {
                            // The low byte comes first, then the high byte is ORed in; the Int16
                            // cast makes 0xFF 0xFF read as -1. For example, bytes 0x10 0x00 on
                            // channel 0 give 16 × 0.25 = 4.0.
                            Int16 v = data[nChannel * 2 * i + 0 + 0];
                            v = (Int16)(v | (data[nChannel*2 * i + 1] << 8));
                            usbData[0, i] = v * Resolutions[0];
                            v = data[nChannel* 2 * i + 2 + 0];
                            v = (Int16)(v | (data[nChannel*2 * i + 3] << 8));
                            usbData[1, i] = v * Resolutions[1];
                            v = data[nChannel * 2 * i + 4 + 0];
                            v = (Int16)(v | (data[nChannel*2 * i + 5] << 8));
                            usbData[2, i] = v * Resolutions[2];
                            v = data[nChannel * 2 * i + 6 + 0];
                            v = (Int16)(v | (data[nChannel*2 * i + 7] << 8));
                            usbData[3, i] = v * Resolutions[3];
                        }
                        OnAdcDataEvent(usbData);
                        _readSamples += (nSamples);
                    }
                    //сдвигаем оставшиеся в буфере данные
                    int cnt = TrPackets.PktSizeMin + data.Length;
                    // The frame occupies 6 plus the payload length at the buffer start; the bytes
                    // after it move down to offset 0.
                    Array.Copy(RxBuffer, cnt, RxBuffer, 0, RxCount - cnt);
                    RxCount -= cnt;
                }
                else if (pktRes < 0)
                {
                    // The rest of the frame comes with the next read.
                    break;
                }
                else
                {
                    //не распознали сдвигаем буфер на один байт и ждем пока - не приминем байт
                    Array.Copy(RxBuffer, 1, RxBuffer, 0, RxCount - 1);
                    RxCount--;
                }
            }
        }
        
        

        //переопределяемы функции трапортннго уровня
        protected virtual bool Write(ref byte[] buffer, int count = -1)
        {
            // The base class has no transport, so sending fails here until a derived class
            // overrides Write.
            return false;
        }

        //отправка пакетов
        protected virtual bool SendCommand (byte command, byte[] buffer = null, int count=-1)
        {
            bool result = false;

            byte[] tx_buffer;
            int tx_count = trPackets.PktFormat(out tx_buffer, command, buffer, count);

            // PktFormat always returns at least 6, so the result depends on Write.
            if (tx_count > 0)
            {
                result = Write(ref tx_buffer, tx_count); //вызываем виртуальн
            }
            return result;
        }
        //синхронный ответ с ожиданием ответного пакета, что бы не запутаться с таймаутами
        protected virtual int WaitAnswer(int timeout = 1000)
        {
            // Polls every millisecond until the receive path sets WaitCount, then returns the
            // elapsed milliseconds; it returns -1 after timeout milliseconds.
            int result = -1;
            int time = Environment.TickCount;
            
            while (Environment.TickCount - time < timeout)
            {
                Thread.Sleep(1);
                if (WaitCount >= 0)
                {
                    //получили ответ
                    result = Environment.TickCount - time;
                    break;
                }

            }
            return result;
        }
        //передача команды и ожидание ответа     
        public virtual bool CommandCycle(byte command, byte[] tx_buffer, int tx_count, out byte[] rx_buffer, out int rx_count, int timeout = 1000)
        {
            // Sends command with the given payload and waits for a frame with the same command
            // byte. On success rx_buffer is a copy of that payload and rx_count is its length.
            bool result = false;
            // The lock lets only one command cycle run at a time, since cycles share WaitCommand,
            // WaitCount and WaitBuffer.
            lock (_lockObject)
            {
                int rx_time = -1;
                rx_count = 0;
                rx_buffer = new byte[0];

                WaitCommand = command;
                // Clearing WaitCount before sending keeps an earlier reply from being taken as the
                // answer to this command.
                WaitCount = -1;
                if (SendCommand(command, tx_buffer, tx_count))
                {
                    //команда отправлена
                    rx_time = WaitAnswer(timeout);
                    if (rx_time >= 0)
                    {
                        rx_buffer = WaitBuffer.Clone() as byte[];
                        rx_count = WaitCount;
                        //получен ответ
                        result = true;
                    }
                }
            }
            return result;
        }
    }
    /////////////////////////////////////////////////
    public class TrUsbLinkCom :
  TrUsbLink
    {
      

        #region SerialPort
        /// <summary>
        /// The port object is created once, and Connect reopens it with new settings.
        /// </summary>
        SerialPort serialPort = new SerialPort();

       
        /// <summary>
        /// Fires every second while connected to reset the per-second counters.
        /// </summary>
        System.Threading.Timer timer = null;

        /// <summary>
        /// Bytes read since the last timer tick.
        /// </summary>
        int _readBytes = 0;

        public TrUsbLinkCom() :
         base()
        {
            // A due time of -1 creates the timer stopped; Connect starts it and Disconnect stops
            // it.
            timer = new System.Threading.Timer(TimerCallback, this, -1, 1000);
        }

        static void TimerCallback(Object state)
        {
            TrUsbLinkCom ths = (TrUsbLinkCom)state;

            ths._readBytes = 0;
            ths._readSamples = 0;
        }

        #region Connect&Disconnect

        
        void OnException(Exception ex)
        {

        }

        /// <summary>
        /// Closes any open port, then opens portName at 115200 baud, 8N1, with no handshake, and
        /// returns whether it is open. Errors go to OnException and the method returns false.
        /// </summary>
        public bool Connect(string portName)
        {
            bool result = false;
           
            Disconnect();
            try
            {
                serialPort.PortName = portName;
                serialPort.BaudRate = 115200;
                serialPort.DataBits = 8;
                serialPort.StopBits = StopBits.One;
                serialPort.Parity = Parity.None;
                serialPort.Handshake = Handshake.None;

                serialPort.WriteTimeout = 100;
                serialPort.ReadTimeout = 1;

                // A threshold of 1 raises DataReceived as soon as any byte arrives.
                serialPort.ReceivedBytesThreshold = 1;
                // Removing the handler before adding it keeps repeated Connect calls from
                // subscribing it twice.
                serialPort.DataReceived -= new SerialDataReceivedEventHandler(SerialPortOnDataReceived);
                serialPort.DataReceived += new SerialDataReceivedEventHandler(SerialPortOnDataReceived);
                
                serialPort.Open();
                result = serialPort.IsOpen;
                if (result)
                {
                    // Drops bytes already waiting in the port's receive buffer.
                    serialPort.DiscardInBuffer();
                }
                timer.Change(1000, 1000);
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
            return result;
        }
        /// <summary>
        /// Closes the port if it is open and stops the timer; returns true only when a port was
        /// closed.
        /// </summary>
        public bool Disconnect()
        {
            bool result = false;
            try
            {
                if (serialPort.IsOpen)
                {
                    serialPort.Close();
                    result = true;
                    timer.Change(-1, 1000);
                }
            }
            catch (Exception ex)
            {
                OnException(ex);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// A count of zero succeeds without touching the port, and a negative count sends the whole
        /// buffer. A write error disconnects the port and returns false.
        /// </summary>
        protected override bool Write(ref byte[] buffer, int count=-1)
        {
            if (count == 0) return true;


            bool result = false;
            
            try
            {
                if (count < 0)
                {
                    count = buffer.Length;
                }
                serialPort.Write(buffer, 0, count);
                result = true;
            }
            catch (Exception ex)
            {
                OnException(ex);
                Disconnect();
            }
            return result;
        }


        //Serial Device
        void SerialPortOnDataReceived(object sender, SerialDataReceivedEventArgs serialDataReceivedEventArgs)
        {
            // SerialPort raises DataReceived on a worker thread, so OnRecvBytes and AdcDataEvent
            // subscribers run there. The inner catch keeps a parsing error from closing the port,
            // while a read error disconnects it.
            try
            {
                int readed = serialPort.BytesToRead;
                if (readed > 0)
                {
                    byte[] buffer = new byte[readed];
                    readed = serialPort.Read(buffer, 0, readed);
                    if (readed > 0)
                    {
                        _readBytes += readed;
                        try
                        {
                            OnRecvBytes(buffer, readed);
                        }
                        catch (Exception ex)
                        {
                            OnException(ex);
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                OnException(ex);
                Disconnect();
            }
        }
        void SerialPortOnDataReceived_Old(object sender, SerialDataReceivedEventArgs serialDataReceivedEventArgs)
        {
            try
            {
                int readed = serialPort.BytesToRead;
                if (readed > 0)
                {
                    byte[] buffer = new byte[readed];
                    readed = serialPort.Read(buffer, 0, readed);
                    if (readed > 0)
                    {
                        _readBytes += readed;
                        
                    }
                }
            }
            catch (Exception ex)
            {
                OnException(ex);
                Disconnect();
            }
        }
        #endregion //SerialPort
    }
}
