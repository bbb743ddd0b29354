/*
 * Checks NibpDevice through FakeNibpDevice, which records every written command and answers it
 * only while Answers is set. The tests cover the start and stop calls with their state flags, the
 * decoding of data frames into samples scaled per channel, and calibration that is written, read
 * back and applied.
 */
using System;
using System.Linq;
using RenveLix;
using Xunit;

namespace NibpSystole.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void DataAndMeasureFollowWhatTheDeviceAnswers()
        {
            // Without an answer the fake still logs the command, but no reply frame arrives, so
            // each call returns false and no flag is set.
            var device = new FakeNibpDevice { Answers = false };
            Assert.False(device.DataStart());
            Assert.False(device.MeasureStart(200, 50));
            Assert.False(device.Started);
            Assert.False(device.Measured);

            device.Answers = true;
            Assert.True(device.DataStart());
            Assert.True(device.MeasureStart(200, 50));
            Assert.True(device.Started);
            Assert.True(device.Measured);
            // Entries 0 and 1 are the two unanswered commands above, so the answered pair sits at
            // 2 and 3.
            Assert.Equal(new byte[] { NibpDevice.CmdDataStart, NibpDevice.CmdMeasureStart }, device.Commands.GetRange(2, 2));
            // The measure command carries two 16-bit values, 200 and then 50, read back in the
            // byte order of the machine.
            byte[] limits = device.Payloads[3];
            Assert.Equal(200, BitConverter.ToUInt16(limits, 0));
            Assert.Equal(50, BitConverter.ToUInt16(limits, 2));

            device.Answers = false;
            // An unanswered stop leaves Measured as it was.
            Assert.False(device.MeasureStop());
            Assert.True(device.Measured);
            device.Answers = true;
            Assert.True(device.MeasureStop());
            Assert.True(device.DataStop());
            Assert.False(device.Measured);
            Assert.False(device.Started);
        }

        [Fact]
        public void DataFrameRaisesScaledSamples()
        {
            var device = new FakeNibpDevice();
            double[,] received = null;
            device.AdcDataEvent += adc => received = adc;

            // Eight values make two samples of four interleaved channels: sample i of channel ch
            // is raw[i * 4 + ch], scaled by that channel's resolution into received[ch, i].
            short[] raw = { 480, 16384, -8192, 1000, -4, 32767, 100, -1 };
            byte[] payload = new byte[raw.Length * 2];
            Buffer.BlockCopy(raw, 0, payload, 0, payload.Length);
            device.Receive(TrPackets.CmdData, payload);

            Assert.Equal(4, device.ChannelsCount);
            Assert.Equal(new[] { 4, 2 }, new[] { received.GetLength(0), received.GetLength(1) });
            for (int i = 0; i < 2; i++)
            {
                for (int ch = 0; ch < 4; ch++)
                {
                    Assert.Equal(raw[i * 4 + ch] * device.Resolutions[ch], received[ch, i], 9);
                }
            }
            // 480 raw gives 120, so channel 0 scales by 0.25 on this device.
            Assert.Equal(120, received[0, 0], 9);

            // The same frame split over two reads.
            received = null;
            byte[] frame;
            new TrPackets().PktFormat(out frame, TrPackets.CmdData, payload);
            // The first 10 bytes are not a whole frame and raise nothing. The receiver keeps them
            // until the rest arrives.
            device.ReceiveBytes(frame.Take(10).ToArray());
            Assert.Null(received);
            device.ReceiveBytes(frame.Skip(10).ToArray());
            Assert.Equal(120, received[0, 0], 9);
        }

        [Fact]
        public void CalibrationIsWrittenReadBackAndApplied()
        {
            var device = new FakeNibpDevice();
            // With no calibration read, a value comes back unchanged.
            Assert.Equal(123.4, device.CalibValue(123.4));

            var data = new NibpDeviceCalibData
            {
                FileTimeUtc = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc).ToFileTimeUtc(),
                Points = new[]
                {
                    new NibpDeviceCalibPoint { Sensor = 200, Manometer = 28 },
                    new NibpDeviceCalibPoint { Sensor = 0, Manometer = 1 },
                    new NibpDeviceCalibPoint { Sensor = 100, Manometer = 14 }
                }
            };
            Assert.True(device.WriteCalibration(data));

            // A second device sees the bytes the first one stored, so reading back returns exactly
            // what was written.
            var again = new FakeNibpDevice { Calibration = device.Calibration };
            Assert.True(again.ReadCalibration());
            Assert.Equal(data.FileTimeUtc, again.CalibData.FileTimeUtc);
            Assert.Equal(data.Points, again.CalibData.Points);

            // Between points, and the end segments carried on beyond them; kPa turned into mmHg.
            Assert.Equal(7.5 * NibpDevice.kPa_mmHg, again.CalibValue(50), 6);
            Assert.Equal(21 * NibpDevice.kPa_mmHg, again.CalibValue(150), 6);
            Assert.Equal(35 * NibpDevice.kPa_mmHg, again.CalibValue(250), 6);
            Assert.Equal(-5.5 * NibpDevice.kPa_mmHg, again.CalibValue(-50), 6);

            device.Answers = false;
            // An unanswered write reports failure.
            Assert.False(device.WriteCalibration(data));
        }
    }
}
