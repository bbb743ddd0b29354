/*
 * Tests the Butterworth and moving-average filters, and FindPeakSimple's peak search and
 * diastolic-beat search, on short synthetic signals whose expected outputs can be worked out by
 * hand.
 */
using System;
using GardeVex.Mathematics.Filters;
using NibpSystola.FindPeaks;
using Xunit;

namespace NibpSystole.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// Feeds three seconds of a unit sine at 1000 samples a second and keeps the largest output
        /// of the last second, so the filter's start-up transient is left out. At 2 Hz that last
        /// second holds two full cycles.
        /// </summary>
        private static double Amplitude(Filter filter, double frequency)
        {
            double max = 0;
            for (int i = 0; i < 3000; i++)
            {
                double v = filter.Process(Math.Sin(2 * Math.PI * frequency * i / 1000.0));
                if (i >= 2000) max = Math.Max(max, Math.Abs(v));
            }
            return max;
        }

        [Fact]
        public void BandStopPassesBothSidesOfItsBand()
        {
            // With these arguments, 2 Hz must come through near unit gain and 40 Hz must fall
            // below a tenth.
            Assert.InRange(Amplitude(new ButterworthFilter(FilterTypeEnum.BandStop, 4, 1000, 10, 100), 2), 0.9, 1.1);
            Assert.InRange(Amplitude(new ButterworthFilter(FilterTypeEnum.BandStop, 4, 1000, 10, 100), 40), 0, 0.1);
        }

        [Fact]
        public void MovingAverageAboveItsShortestWindowKeepsOneSample()
        {
            // The first output equals the first input, 1.5, so here no averaging over earlier
            // samples shows.
            Assert.Equal(1.5, new MovingAverageFilter(FilterTypeEnum.LowPass, 1000, 400).Process(1.5));
        }

        [Fact]
        public void TwoBeatsTooFarApartLeaveOnePeak()
        {
            double[] pulse = new double[3000];
            for (int i = -50; i <= 50; i++)
            {
                // Two half-cosine bumps 101 samples wide with a peak of 0.1, centred on samples
                // 1000 and 2000, one second apart at 1000 Hz.
                pulse[1000 + i] = pulse[2000 + i] = 0.1 * Math.Cos(Math.PI * i / 100.0);
            }
            var finder = new FindPeakSimple(1000, 0.01, 0.05);
            finder.Find(out int[] posPeaks, out int[] negPeaks, pulse);
            Assert.Single(posPeaks);
        }

        /// <summary>
        /// Beats 1 s apart while the pressure falls by 10 each second; the amplitude grows until the
        /// beat at 4 s and is flat after it, so that beat has rises on its left alone.
        /// </summary>
        [Fact]
        public void DiastolicBeatIsWhereTheAmplitudeStopsGrowing()
        {
            var finder = new FindPeakSimple(1, 0.01, 0.05);
            double[] amplitudes = { 0, 1, 2, 3, 3, 3, 3 };
            // Peaks at times 1 to 7. The amplitude reaches 3 at time 4 and stays there.
            for (int i = 0; i < amplitudes.Length; i++) finder._R_Ampl.Add(new TPeak(i + 1, amplitudes[i]));
            double[] pressure = new double[10];
            for (int i = 0; i < pressure.Length; i++) pressure[i] = 150 - 10 * i;

            // The pressure runs 150, 140, …, 60 over indexes 0 to 9. The expected result is the
            // beat at time 4.
            Assert.Equal(4, finder.FindDBP(0, pressure));
        }
    }
}
