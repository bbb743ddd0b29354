/*
 * Keeps a running mean over a circular buffer and outputs it for low-pass, or the input minus it
 * for high-pass. Every overload goes through the two-array Process. That method primes the buffer
 * from the first block after construction or Reset, then updates a running sum by adding each new
 * sample and removing the oldest.
 */
using System;

namespace GardeVex.Mathematics.Filters
{
    public class MovingAverageFilter : Filter
    {
        private double[] _buffer;
        private int _pos;
        private int _size;
        private double _sum;

        private bool _init;
        public MovingAverageFilter(FilterTypeEnum filterType, double sampleRate, double frequency)
            : base(filterType, ImpulseResponseEnum.Finite, "MovingAverageFilter")
        {
            switch (filterType)
            {
                case FilterTypeEnum.LowPass:
                case FilterTypeEnum.HighPass:
                    break;
                default:
                    throw new NotImplementedException(String.Format("{0}: {1}", this, filterType));
            }

            // Window length is the sample rate divided by 2*pi*frequency, rounded. For example,
            // 100 Hz and 1 Hz give 16. Very high cutoffs get the shortest window, one sample.
            var wlen = Math.Max(1, (int) (sampleRate/(2*Math.PI*frequency) + 0.5));
            InitAsDouble(wlen);
        }

        private void InitAsDouble(int windowSize)
        {
            _buffer = new double[windowSize];
            _size = windowSize;

            _pos = 0;
            _sum = 0;
        }

        public override void Reset()
        {
            // Clearing _init makes the next Process re-prime every slot and rebuild _sum from
            // zero.
            _buffer.Initialize();
            _pos = 0;
            _sum = 0;
            _init = false;
        }

        public override void Process(ref double[] inSamples, ref double[] outSamples, int count = -1)
        {
            if (count < 0)
            {
                count = inSamples.Length;
            }
            if (outSamples == null)
            {
                outSamples = new double[count];
            }
            else if (outSamples.Length < count)
            {
                throw new Exception(String.Format("{0}: {1}", ToString(), "outSamples.Length < count"));
            }

            // Init first
            if ((!_init)&&(count > 0))
            {
                _init = true;
                // Priming fills the newest slots with up to _size samples in reverse order and
                // fills the rest with their mean. With window 4 and samples a, b the buffer is [m,
                // m, b, a], where m = (a + b)/2, and _sum = 2(a + b). A count of zero leaves the
                // filter unprimed.
                var availableCount = count >= _size ? _size : count;
                var missingCount = _size - availableCount;
                for (var i = missingCount; i < _size; i++)
                {
                    _buffer[i] = inSamples[availableCount - 1 - (i - missingCount)];
                    _sum += _buffer[i];
                }
                var mean = _sum/availableCount;
                for (var i = 0; i < missingCount; i++)
                {
                    _buffer[i] = mean;
                    _sum += _buffer[i];
                }                
                // Slot 0 is overwritten first; it holds the mean or, for a full block, that
                // block's last priming sample.
                _pos = 0;
            }

            for (var j = 0; j < count; j++)
            {
                // The slot at _pos holds the oldest value, so swapping it for the new sample keeps
                // _sum equal to the total of all slots.
                var sample = _buffer[_pos];
                _sum += inSamples[j] - sample;
                _buffer[_pos] = inSamples[j];
                _pos++;
                if (_pos == _size)
                {
                    _pos = 0;
                }
                if (FilterType == FilterTypeEnum.HighPass)
                {
                    outSamples[j] = inSamples[j] - (_sum/_size);
                }
                else
                {
                    outSamples[j] = _sum/_size;
                }
            }
        }

        /// <summary>
        /// In-place use works because each input is read before the same index is written.
        /// </summary>
        public override void Process(ref double[] samples, int count = -1)
        {
            Process(ref samples, ref samples, count);
        }

        public override double Process(double sample)
        {
            // On the first call every slot is primed with this sample, so low-pass returns the
            // sample itself and high-pass returns 0.
            var samples = new [] { sample };
            Process(ref samples, ref samples, 1);
            return samples[0];
        }
    }
}
