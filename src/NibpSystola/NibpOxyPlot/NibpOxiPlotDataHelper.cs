/*
 * Fills OxyPlot series with sample data. DataToSeries plots one channel of recorded samples at a
 * fixed 1000 samples per second. PressureGen synthesizes a chamber pressure curve and a matching
 * pulse signal. AddFindPeakAnnotation marks found peaks as red points through NibpOxiPlotHelper.
 */
using System;
using NibpSystola.FindPeaks;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace NibpSystola.NibpOxyPlot
{
    public class NibpOxiPlotDataHelper
    {
        /// <summary>
        /// Sample rate in samples per second; both methods turn a sample index into seconds by
        /// dividing by it.
        /// </summary>
        private const double SamplesRate = 1000;

        /// <summary>
        /// Adds count points from one row of data, with x in seconds: index 2500 lands at 2.5 s.
        /// count must not exceed the row length.
        /// </summary>
        public static void DataToSeries(DataPointSeries series, double[,] data, int channel, int count)
        {
            for (int i = 0; i < count; i++)
            {
                double x = (i / SamplesRate);
                series.Points.Add(new DataPoint(x, data[channel, i]));
            }
        }


        /// <summary>
        /// Builds 60 s of data, which is 60000 samples. Pressure rises by 20 per second to 200 at
        /// 10 s, falls by 5 per second to 0 at 50 s, then stays at 0. The pulse is a 5 Hz sine with
        /// amplitude 0.1.
        /// </summary>
        public static void PressureGen(DataPointSeries seriesPressure, DataPointSeries seriesPulse, out double[] pulseSamples)
        {
            const double rate = SamplesRate;
            int pointsCnt = (int)(rate * 60 * 1);
            const double ChamberMaxPressure = 200;
            const double SysPressure = 120;
            const double DiaPressure = 80;
            const double PulseFrequency = 300;
            const double AmplitudeMax = 0.1;

            pulseSamples = new double[pointsCnt];
            Random r = new Random();
            for (int i = 0; i < pointsCnt; i++)
            {
                double time = i / rate;
                double pessure = 0;
                if (time <= 10)
                {
                    pessure = (ChamberMaxPressure/10)*time;
                }
                if (time > 10 && time < (50))
                {
                    pessure = ChamberMaxPressure - (ChamberMaxPressure/40)*(time-10);
                }

                double puls = AmplitudeMax*Math.Sin(2*Math.PI*(PulseFrequency/60) * (i/rate));
                // Above 120 the pulse is cut off, and between 80 and 120 it is scaled down
                // linearly; at a pressure of 100 the factor is 1 - 20/40 = 0.5.
                if (pessure > SysPressure)
                {
                   puls = 0;
                }
                else if(pessure > DiaPressure)
                {
                    puls *= 1.0 - (pessure - DiaPressure) / (SysPressure - DiaPressure);
                }
                // Adds uniform noise within ±0.0025 to every sample, including samples where the
                // pulse is zero.
                puls += (r.NextDouble()-0.5)*0.005;

                seriesPressure.Points.Add(new DataPoint(time, pessure));
                seriesPulse.Points.Add(new DataPoint(time, puls));
                pulseSamples[i] = puls;
            }
        }



        /// <summary>
        /// Puts a red point at each (x[i], y[i]) for the first count peaks.
        /// </summary>
        public static void AddFindPeakAnnotation(PlotModel pm, int count, double[] x, double[] y)
        {
            for (int i=0; i<count; i++)
            { 
                try
                {
                    NibpOxiPlotHelper.AddPointAnnotation(pm,x[i], y[i], OxyColors.Red);
                }
                catch (Exception e)
                {
                }
            }
        }


    }
}
