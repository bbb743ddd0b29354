using System.Collections.Generic;
using RenveLix;

namespace NibpSystole.Tests
{
    /// <summary>
    /// A NibpDevice whose link is the test: what it writes is kept, and, while Answers is set,
    /// each command is answered as the device would, the calibration held between writes.
    /// </summary>
    class FakeNibpDevice : NibpDevice
    {
        public bool Answers = true;
        public List<byte> Commands = new List<byte>();
        public List<byte[]> Payloads = new List<byte[]>();
        public byte[] Calibration = new byte[0];

        protected override bool Write(ref byte[] buffer, int count = -1)
        {
            byte cmd;
            byte[] payload;
            new TrPackets().IsPktRecv(ref buffer, count, out cmd, out payload);
            Commands.Add(cmd);
            Payloads.Add(payload);
            if (!Answers) return true;
            if (cmd == CmdCalibWrite) Calibration = payload;
            Receive(cmd, (cmd == CmdCalibRead) ? Calibration : new byte[0]);
            return true;
        }

        public void Receive(byte cmd, byte[] payload)
        {
            byte[] frame;
            new TrPackets().PktFormat(out frame, cmd, payload);
            ReceiveBytes(frame);
        }

        public void ReceiveBytes(byte[] bytes)
        {
            OnRecvBytes(bytes, bytes.Length);
        }
    }
}
