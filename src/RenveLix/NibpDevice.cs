using System;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace RenveLix
{
    /// <summary>
    /// The blood pressure device on a serial port. Each action is one command cycle, answered by
    /// the device with a frame of the same command byte.
    /// </summary>
    public class NibpDevice : TrUsbLinkCom
    {
        public const byte CmdDataStart = 0x01;
        public const byte CmdDataStop = 0x02;
        public const byte CmdMeasureStart = 0x03;
        public const byte CmdMeasureStop = 0x04;
        public const byte CmdCalibRead = 0x06;
        public const byte CmdCalibWrite = 0x07;

        /// <summary>
        /// mmHg in one kPa, as FormMain has it.
        /// </summary>
        public const double kPa_mmHg = 7.501;

        private NibpDeviceCalibData _calibData = new NibpDeviceCalibData { Points = new NibpDeviceCalibPoint[0] };

        /// <summary>
        /// Cuff pressure, pulse wave, pulse DC level and IR LED, as TrUsbLink parses them.
        /// </summary>
        public int ChannelsCount
        {
            get { return Resolutions.Length; }
        }

        /// <summary>
        /// The last filtered reading before calibration, nominally mmHg.
        /// </summary>
        public double PressureNotCalib { get; set; }

        /// <summary>
        /// The last calibrated reading in mmHg.
        /// </summary>
        public double Pressure { get; set; }

        public bool Started { get; protected set; }

        public bool Measured { get; protected set; }

        /// <summary>
        /// The calibration read from the device by Open or ReadCalibration.
        /// </summary>
        public NibpDeviceCalibData CalibData
        {
            get { return _calibData; }
        }

        /// <summary>
        /// Connects to portName, or with null to the first port whose device answers. The
        /// device's calibration is read on the way.
        /// </summary>
        public bool Open(string portName)
        {
            string[] names = (portName != null) ? new[] { portName } : SerialPort.GetPortNames();
            foreach (string name in names)
            {
                if (Connect(name) && ReadCalibration())
                {
                    return true;
                }
                Disconnect();
            }
            return false;
        }

        public void Close()
        {
            Disconnect();
            Started = false;
            Measured = false;
        }

        public bool DataStart()
        {
            Started = Command(CmdDataStart, null);
            return Started;
        }

        public bool DataStop()
        {
            bool result = Command(CmdDataStop, null);
            if (result) Started = false;
            return result;
        }

        /// <summary>
        /// Inflates to pressureMax and deflates down to pressureOff, both in mmHg.
        /// </summary>
        public bool MeasureStart(uint pressureMax, uint pressureOff)
        {
            byte[] payload = new byte[4];
            BitConverter.GetBytes((ushort)pressureMax).CopyTo(payload, 0);
            BitConverter.GetBytes((ushort)pressureOff).CopyTo(payload, 2);
            Measured = Command(CmdMeasureStart, payload);
            return Measured;
        }

        public bool MeasureStop()
        {
            bool result = Command(CmdMeasureStop, null);
            if (result) Measured = false;
            return result;
        }

        /// <summary>
        /// The calibrated pressure in mmHg: the manometer value (kPa) interpolated between the
        /// points by the sensor value, the end segments carried on beyond them. With fewer than
        /// two points the value is returned unchanged.
        /// </summary>
        public double CalibValue(double value)
        {
            NibpDeviceCalibPoint[] points = _calibData.Points.OrderBy(p => p.Sensor).ToArray();
            if (points.Length < 2) return value;

            int i = 1;
            while ((i < points.Length - 1) && (value > points[i].Sensor)) i++;
            NibpDeviceCalibPoint p0 = points[i - 1];
            NibpDeviceCalibPoint p1 = points[i];
            if (p1.Sensor == p0.Sensor) return p0.Manometer * kPa_mmHg;
            double kPa = p0.Manometer + (value - p0.Sensor) * (p1.Manometer - p0.Manometer) / (p1.Sensor - p0.Sensor);
            return kPa * kPa_mmHg;
        }

        /// <summary>
        /// Payload: FileTimeUtc (8 bytes), the number of points (1 byte), then each point's Sensor
        /// and Manometer as floats.
        /// </summary>
        public bool ReadCalibration()
        {
            byte[] rx;
            int count;
            if (!CommandCycle(CmdCalibRead, null, 0, out rx, out count)) return false;

            NibpDeviceCalibData data = new NibpDeviceCalibData { Points = new NibpDeviceCalibPoint[0] };
            if (count >= 9)
            {
                using (var reader = new BinaryReader(new MemoryStream(rx, 0, count)))
                {
                    data.FileTimeUtc = reader.ReadInt64();
                    int n = Math.Min(reader.ReadByte(), (count - 9) / 8);
                    data.Points = new NibpDeviceCalibPoint[n];
                    for (int i = 0; i < n; i++)
                    {
                        data.Points[i].Sensor = reader.ReadSingle();
                        data.Points[i].Manometer = reader.ReadSingle();
                    }
                }
            }
            _calibData = data;
            return true;
        }

        public bool WriteCalibration(NibpDeviceCalibData data)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                {
                    writer.Write(data.FileTimeUtc);
                    writer.Write((byte)data.Points.Length);
                    foreach (NibpDeviceCalibPoint p in data.Points)
                    {
                        writer.Write(p.Sensor);
                        writer.Write(p.Manometer);
                    }
                }
                if (!Command(CmdCalibWrite, ms.ToArray())) return false;
            }
            return ReadCalibration();
        }

        private bool Command(byte command, byte[] payload)
        {
            byte[] rx;
            int count;
            return CommandCycle(command, payload, (payload != null) ? payload.Length : 0, out rx, out count);
        }
    }
}
