/*
 * Builds a two-pole, two-zero section centred on frequency, with poles at radius R = 1 -
 * 3·bandwidth/sampleRate; a 10 Hz bandwidth at 1000 Hz gives R = 0.97. For band-stop the zeros lie
 * on the unit circle at that angle, and Kcoef scales the numerator for gain 1 at DC. Band-pass
 * uses the denominator minus that numerator, which gives one minus the band-stop response.
 * Frequency 0 makes Kcoef's divisor zero.
 */
using System;

namespace GardeVex.Mathematics.Filters
{
    internal class NotchCalculation
    {
        public static void Calculate(out double[] coefX, out double[] coefY, FilterTypeEnum filterType, double sampleRate, double frequency, double bandwidth)
        {
            var fOverFs = frequency/sampleRate;
            var R = 1 - 3*Math.Abs(bandwidth)/sampleRate;
            var Kcoef = (1 - 2*R*Math.Cos(2*Math.PI*fOverFs) + R*R)/(2 - 2*Math.Cos(2*Math.PI*fOverFs));
            coefX = new double[3];
            coefY = new double[3];

            switch (filterType)
            {
                case FilterTypeEnum.BandStop:
                    {
                        coefX[0] = Kcoef;
                        coefX[1] = (-2) * Kcoef * Math.Cos(2 * Math.PI * fOverFs);
                        coefX[2] = Kcoef;
                        coefY[0] = 1;
                        coefY[1] = (-2) * R * Math.Cos(2 * Math.PI * fOverFs);
                        coefY[2] = R * R;
                    }
                    break;
                case FilterTypeEnum.BandPass:
                    {
                        coefX[0] = 1 - Kcoef;
                        coefX[1] = 2 * (Kcoef - R) * Math.Cos(2 * Math.PI * fOverFs);
                        coefX[2] = R * R - Kcoef;
                        coefY[0] = 1;
                        coefY[1] = (-2) * R * Math.Cos(2 * Math.PI * fOverFs);
                        coefY[2] = R * R;
                    }
                    break;
                default:
                    throw new NotImplementedException(String.Format("{0}: {1}", "NotchCalculation", filterType));
            }
        }
    }
}
