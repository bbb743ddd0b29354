using System;

namespace GardeVex.Mathematics.Filters
{
    /// <summary>
    /// Cascades up to two Butterworth IIR filters. Band-pass is a high-pass at low followed by a
    /// low-pass at high; band-stop sums a low-pass at low and a high-pass at high.
    /// </summary>
    public class ButterworthFilter : Filter
    {
        private readonly IIRFilter _iirFilterHigh;
        private readonly IIRFilter _iirFilterLow;
        public ButterworthFilter(FilterTypeEnum filterType, int order, double sampleRate, double low, double high)
            : base(filterType, ImpulseResponseEnum.Infinite, "ButterworthFilter")
        {
            double[][] sos;
            double gain;

            // Both cutoffs are clamped to Nyquist/sqrt(2). For example, at a 100 Hz sample rate
            // any cutoff above about 35.36 Hz becomes 35.36.
            var maxFs = (sampleRate / 2) / Math.Sqrt(2);

            if (low > maxFs)
            {
                low = maxFs;
            }
            if (high > maxFs)
            {
                high = maxFs;
            }
            switch (filterType)
            {
                case FilterTypeEnum.LowPass:
                    ButterworthCalc.Butter(out sos, out gain, FilterTypeEnum.LowPass, order, low, low, sampleRate);
                    _iirFilterLow = new IIRFilter(ref sos, gain);
                    break;
                case FilterTypeEnum.HighPass:
                    ButterworthCalc.Butter(out sos, out gain, FilterTypeEnum.HighPass, order, high, high, sampleRate);
                    _iirFilterHigh = new IIRFilter(ref sos, gain);
                    break;
                case FilterTypeEnum.BandPass:
                    ButterworthCalc.Butter(out sos, out gain, FilterTypeEnum.HighPass, order, low, low, sampleRate);
                    _iirFilterLow = new IIRFilter(ref sos, gain);
                    ButterworthCalc.Butter(out sos, out gain, FilterTypeEnum.LowPass, order, high, high, sampleRate);
                    _iirFilterHigh = new IIRFilter(ref sos, gain);
                    break;
                case FilterTypeEnum.BandStop:
                    // Band-stop is built as a low-pass at low and a high-pass at high, summed in
                    // parallel by Process.
                    ButterworthCalc.Butter(out sos, out gain, FilterTypeEnum.LowPass, order, low, low, sampleRate);
                    _iirFilterLow = new IIRFilter(ref sos, gain);
                    ButterworthCalc.Butter(out sos, out gain, FilterTypeEnum.HighPass, order, high, high, sampleRate);
                    _iirFilterHigh = new IIRFilter(ref sos, gain);
                    break;
                default:
                    throw new NotImplementedException(String.Format("{0}: {1}", this, filterType));
            }
        }

        /// <summary>
        /// This constructor only allows LowPass and HighPass. The check runs after the chained
        /// constructor has already built the filters.
        /// </summary>
        public ButterworthFilter(FilterTypeEnum filterType, int order, double sampleRate, double frequency)
            : this(filterType, order, sampleRate, frequency, frequency)
        {
            switch (filterType)
            {
                case FilterTypeEnum.LowPass:
                case FilterTypeEnum.HighPass:
                    break;
                default:
                    throw new NotImplementedException(String.Format("{0}: {1}", this, filterType));
            }
        }

        public override void Reset()
        {
            if (_iirFilterHigh != null)
            {
                _iirFilterHigh.Reset();
            }
            if (_iirFilterLow != null)
            {
                _iirFilterLow.Reset();
            }
        }

        /// <summary>
        /// The low field always runs first. For band-pass that field holds the high-pass stage.
        /// For band-stop both stages take the same sample and their outputs are added.
        /// </summary>
        public override double Process(double sample)
        {
            if (FilterType == FilterTypeEnum.BandStop)
            {
                return _iirFilterLow.Process(sample) + _iirFilterHigh.Process(sample);
            }
            if (_iirFilterLow != null)
            {
                sample = _iirFilterLow.Process(sample);
            }
            if (_iirFilterHigh != null)
            {
                sample = _iirFilterHigh.Process(sample);
            }
            return sample;
        }
    }
}
