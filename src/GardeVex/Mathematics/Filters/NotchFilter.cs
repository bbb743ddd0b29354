/*
 * Wraps a single direct-form IIRFilter whose coefficients come from NotchCalculation, passed
 * numerator first. Types other than band-stop and band-pass throw there.
 */
namespace GardeVex.Mathematics.Filters
{
    public class NotchFilter : Filter
    {
        private readonly IIRFilter _iirFilter;

        public NotchFilter(FilterTypeEnum filterType, double sampleRate, double frequency, double bandwidth = 1) : base(filterType, ImpulseResponseEnum.Infinite, "NotchFilter")
        {
            double[] numerator;
            double[] denominator;
            NotchCalculation.Calculate(out numerator, out denominator, filterType, sampleRate, frequency, bandwidth);
            _iirFilter = new IIRFilter(ref numerator, ref denominator);
        }

        public override void Reset()
        {
            // Clears the section's stored input and output history.
            _iirFilter.Reset();
        }

        public override double Process(double sample)
        {
            return _iirFilter.Process(sample);
        }
    }
}
