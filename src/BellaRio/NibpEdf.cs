using System;
using BellaRio.Edf;

namespace BellaRio
{
    /// <summary>
    /// Writes and reads the recordings as EDF+ through NrEdfFile. Samples are physical values,
    /// interleaved by channel, stored as 16-bit digital samples of each channel's resolution.
    /// </summary>
    public class NibpEdf
    {
        public NrEdfFile _edfFile = new NrEdfFile();
        private double[] _resolutions;
        private uint _channels;

        public bool OpenWrite(string file, float rate, uint channels, double[] resolutions)
        {
            _resolutions = resolutions;
            _channels = channels;
            t_EdfSettings[] settings = new t_EdfSettings[channels];
            for (int ch = 0; ch < channels; ch++)
            {
                settings[ch].Enable = 1;
                settings[ch].Rate = rate;
                settings[ch].Resolution = (float)resolutions[ch];
                settings[ch].Range = (float)(resolutions[ch] * short.MaxValue);
            }
            _edfFile.Config(settings);
            return _edfFile.OpenWrite(file, false);
        }

        /// <summary>
        /// Sample i belongs to channel i % channels. Values beyond the 16-bit range are held at
        /// its ends.
        /// </summary>
        public bool WriteDouble(double[] samples, uint count)
        {
            short[] data = new short[count];
            for (uint i = 0; i < count; i++)
            {
                double v = Math.Round(samples[i] / _resolutions[i % _channels]);
                data[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, v));
            }
            return _edfFile.WriteDigital16(data, count);
        }

        public bool WriteAnnotation(double offset, string text)
        {
            return _edfFile.WriteAnnotation(offset, text);
        }

        public bool OpenRead(string file)
        {
            return _edfFile.OpenRead(file);
        }

        public bool Close()
        {
            return _edfFile.Close();
        }
    }
}
