using System;

namespace GardeVex.Mathematics.Filters
{
    public class IIRFilter : Filter
    {
        private readonly double[] _coefA;
        private readonly double[] _coefB;
        private readonly double _gain;
        private readonly IIRFilter[] _sections;
        private readonly double[] _x;

        private readonly double[] _y;

        public IIRFilter(ref double[][] sos, double gain)
            : base(FilterTypeEnum.Unknown, ImpulseResponseEnum.Infinite, "IIRFilter")
        {
            _gain = gain;
            _sections = new IIRFilter[sos.Length];
            for (var i = 0; i < sos.Length; i++)
            {
                // Each row's first half is the numerator and its second half the denominator, so a
                // six-value Butterworth row yields three of each.
                var count = sos[i].Length/2;
                var a = new double[count];
                var b = new double[count];
                Array.Copy(sos[i], count, a, 0, count);
                Array.Copy(sos[i], 0, b, 0, count);
                _sections[i] = new IIRFilter(ref b, ref a);
            }
        }

        public IIRFilter(ref double[] coefB, ref double[] coefA)
            : base(FilterTypeEnum.Unknown, ImpulseResponseEnum.Infinite, "IIRFilter")
        {
            _coefB = coefB;
            _x = new double[coefB.Length];
            _coefA = coefA;
            _y = new double[coefA.Length];
            _gain = 1;

            // a0 is read before the loops because _coefA[0] itself becomes 1. The arrays the
            // caller passed are divided in place.
            var a0 = _coefA[0];

            for (var i = 0; i < _coefB.Length; i++)
            {
                _coefB[i] /= a0;
            }

            for (var i = 0; i < _coefA.Length; i++)
            {
                _coefA[i] /= a0;
            }
        }


        public override void Reset()
        {
            if (_x != null)
                Array.Clear(_x, 0, _x.Length);
            if (_y != null)
                Array.Clear(_y, 0, _y.Length);
            if (_sections != null)
            {
                foreach (var t in _sections)
                {
                    if (t != null)
                        t.Reset();
                }
            }
        }

        public override double Process(double sample)
        {
            double res;
            if (_sections != null)
            {
                res = sample;
                for (var j = 0; j < _sections.Length; j++)
                {
                    res = _sections[j].Process(res);
                }
                res *= _gain;
            }
            else
            {
                res = sample*_coefB[0];
                // Shifting from the end down makes _x[i] hold the input from i steps back before
                // it is weighted. The new sample goes into _x[0] only after the loop, since b[0]
                // has already weighted it.
                for (var i = _coefB.Length - 1; i > 0; i--)
                {
                    _x[i] = _x[i - 1];
                    res += _coefB[i]*_x[i];
                }
                _x[0] = sample;

                // Feedback subtracts a[i] times past outputs; a[0] is 1 after the constructor's
                // scaling.
                for (var i = _coefA.Length - 1; i > 0; i--)
                {
                    _y[i] = _y[i - 1];
                    res -= _coefA[i]*_y[i];
                }
                _y[0] = res;
            }
            return res;
        }
    }
}
