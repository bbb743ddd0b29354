/*
 * Detects pulse peaks in a sampled oscillation signal and derives beat timing from them. Find is
 * the entry point: it picks local maxima that stand out by _minAmplitude within a _minWidth
 * window, drops isolated peaks with FilterPeaksOnRr, locates the trough between each pair of peaks
 * and fills the shared lists _RR and _R_Ampl. GetBpm and FindDBP read those lists, so Find must
 * run first at the same sample rate; FindDBP also refills _R_Ampl_diff. GetAmplitude and GetRR
 * work on peak arrays of the kind Find returns, and FindSBP works on a position array given by the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace NibpSystola.FindPeaks
{
    /// <summary>
    /// Поиск пиков сигнала пульсации
    /// </summary>
    public class FindPeakSimple
    {
        /// <summary>
        /// One entry per accepted beat: X is the peak time in seconds, Value the interval to the
        /// previous peak in seconds; cleared and refilled by each Find call.
        /// </summary>
        public List<TPeak> _RR = new List<TPeak>();
        /// <summary>
        /// Same beats as _RR, with Value the peak sample minus the trough found before it.
        /// </summary>
        public List<TPeak> _R_Ampl = new List<TPeak>();
        /// <summary>
        /// Filled by FindDBP with the absolute difference of the left and right sums for each
        /// candidate beat.
        /// </summary>
        public List<TPeak> _R_Ampl_diff = new List<TPeak>();
 
        /// <summary>
        /// Bounds on the accepted beat rate; as intervals they give 60/900 ≈ 0.067 s up to 60/180 ≈
        /// 0.333 s.
        /// </summary>
        private const int _bpmMin = 180;
        private const int _bpmMax = 900;


        private double _samplesRate;
        private double _minAmplitude;
        private double _minWidth;

        protected int[] _posPeaks = null;
        protected int[] _negPeaks = null;

        /// <summary>
        /// Returns the time in seconds of the beat after sbp_time whose pressure lies in the window
        /// below the SBP pressure and whose left and right sums differ the most, or 0 when no beat
        /// qualifies. pressure is indexed by time times _samplesRate, so it must share the signal's
        /// sample rate, and sbp_time must map inside it because that first lookup is outside the
        /// try.
        /// </summary>
        public double FindDBP(double sbp_time, double[] pressure)
        {
            _R_Ampl_diff.Clear();
            int sbp_pos = (int)(sbp_time * _samplesRate);
            double sbp = pressure[sbp_pos];
            // With sbp 120 the window is 70 to 105.
            double dbp_max = sbp - 15;
            double dbp_min = sbp - 50;
            // Pressure margin that ends each walk, and so limits how many beats each sum covers.
            double pressure_step = 10;

            double dbp_time = 0;
            double diff_max = 0;

            for (int i = 0; i < _R_Ampl.Count; i++)
            {
                // An index out of range in pressure drops only that beat.
                try
                {
                    double dbp = pressure[(int)(_R_Ampl[i].X * _samplesRate)];
                    if ((dbp <= dbp_max) && (dbp >= (dbp_min)))
                    {
                        if (_R_Ampl[i].X > sbp_time)
                        {
                            double left_s = 0;
                            double right_s = 0;

                            // Walks back from beat i and sums amplitude rises until pressure
                            // climbs more than pressure_step above this beat's pressure.
                            for (int j = i; j > 0; j--)
                            {
                                int curr_pos = (int)(_R_Ampl[j].X * _samplesRate);
                                if (pressure[curr_pos] > (dbp + pressure_step))
                                {
                                    break;
                                }
                                else
                                {
                                    // Each step adds half the amplitude change between
                                    // neighbouring beats times their time gap; the loop stops at j
                                    // = 1 so j - 1 stays a valid index.
                                    left_s += (_R_Ampl[j].Value - _R_Ampl[j - 1].Value) / 2 * (_R_Ampl[j].X - _R_Ampl[j - 1].X);
                                }        
                                
                            }
                            
                            
                            // Walks forward from beat i until pressure falls more than
                            // pressure_step below this beat's pressure.
                            for (int j = i; j < _R_Ampl.Count - 1; j++)
                            {
                                int curr_pos = (int)(_R_Ampl[j].X * _samplesRate);
                                if (pressure[curr_pos] < (dbp - pressure_step))
                                {
                                    break;
                                }
                                else
                                {
                                    right_s += (_R_Ampl[j + 1].Value - _R_Ampl[j].Value) / 2 * (_R_Ampl[j + 1].X - _R_Ampl[j].X);
                                }
                            }
                            

                            // Only the size of the imbalance counts; ties keep the earlier beat
                            // because the test below is strictly greater.
                            double diff = left_s - right_s;
                            diff = Math.Abs(diff);
                            _R_Ampl_diff.Add(new TPeak(_R_Ampl[i].X, diff));

                            if (diff > diff_max)
                            {
                                diff_max = diff;
                                dbp_time = _R_Ampl[i].X;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return dbp_time;
        }

        /// <summary>
        /// Averages RR intervals in two passes and returns beats per minute, or 0 when _RR is empty
        /// or nothing passes. Example: 0.2, 0.2 and 0.5 s: 0.5 is over 0.333 and is skipped, giving
        /// mean 0.2; the second pass keeps 0.138 to 0.288 s, so both 0.2 values remain and the
        /// result is 60 / 0.2 = 300.
        /// </summary>
        public double GetBpm()
        {
            if (_RR.Count == 0)
                return 0;

            // удаляем рейнжи где лежат экстремумы
            double rr_mean = 0;
            int n = 0;
            for (int i = 0; i < _RR.Count; i++)
            {
                double rr = _RR[i].Value;
                if ((rr < (60.0 / _bpmMax)) || (rr > (60.0 / _bpmMin)))
                    continue;

                n++;
                rr_mean += rr;
            }

            if (n == 0)
                return 0;
            rr_mean = rr_mean / n;


            n = 0;
            double rr_sum = 0;
            // This pass checks every interval, including those skipped above, against 0.69 to 1.44
            // times the first mean.
            for (int i = 0; i < _RR.Count; i++)
            {
                double rr = _RR[i].Value;

                if ((rr <= (rr_mean * 1.44)) && (rr >= rr_mean * 0.69))
                {
                    rr_sum += rr;
                    n++;
                }
            }

            if (n == 0)
                return 0;

            double RR = rr_sum / n;

            return 60.0 / RR;
        }

        /// <summary>
        /// samplesRate is in samples per second, since positions are divided by it to get seconds;
        /// minWidth in seconds becomes the window of the peak test in Find, and minAmplitude the
        /// drop required on each side of a peak.
        /// </summary>
        public FindPeakSimple(double samplesRate, double minAmplitude, double minWidth)
        {
            _samplesRate = samplesRate;
            _minAmplitude = minAmplitude;
            _minWidth = minWidth;
        }


        /// <summary>
        /// Получить значения пиков между отрицательной и следующей положительной амплитудой
        /// </summary>
        /// <param name="peaks">Массив пиков</param>
        /// <param name="samples">Отсчеты сигнала</param>
        /// <returns></returns>
        public int[] GetAmplitude(int[] peaks, double[] samples, out double[] Amplitude)
        {
            // Expects the signed array from Find with troughs negated; each positive entry right
            // after a negative one yields that peak and samples[peak] minus samples[trough].
            // Example: {-10, 25, -40, 55} gives peaks {25, 55} and amplitudes
            // samples[25]-samples[10] and samples[55]-samples[40].
            List<int> peaksList = new List<int>();
            List<double> amplitude = new List<double>();
            // определим амплитуду - между положительным и отрицательным пиком 
            if (peaks.Length > 1)
            {
                for (int i = 1; i < peaks.Length; i++)
                {
                    if (peaks[i] > 0)
                    {
                        if (peaks[i - 1] < 0)
                        {
                            peaksList.Add(peaks[i]);
                            double ampl = samples[Math.Abs(peaks[i])] - samples[Math.Abs(peaks[i - 1])];
                            amplitude.Add(ampl);
                        }
                    }
                }
            }

            Amplitude = amplitude.ToArray();
            return peaksList.ToArray();
        }

        /// <summary>
        /// Поиск минимума на участке
        /// </summary>
        /// <param name="samples"></param>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        /// <returns></returns>
        protected int FindLocalMin(double[] samples, int start = 0, int stop = -1)
        {
            // Returns the index of the lowest sample in start+1 to stop-1 only if it is strictly
            // below samples[start], else -1; with the default stop of -1 the loop does not run and
            // the result is -1. Among equal minima the first one wins.
            int posFalling = -1;
            double value = samples[start];
            for (int i = start + 1; i < stop; i++)
            {
                if (samples[i] < value)
                {
                    posFalling = i;
                    value = samples[i];
                }
            }
            return posFalling;
        }

        /// <summary>
        /// For each position above t_ms, counts positions within t_ms after it (right) and before
        /// it (left), both including itself, with index 0 never counted on the left, and keeps the
        /// index with the lowest left/right ratio among those with at least 10 on the right.
        /// Example: left 5, right 12 gives 0.42. The start value 1 means the ratio may not exceed
        /// 1, the &lt;= test lets later ties win, and 0 is returned when nothing qualifies.
        /// </summary>
        public int FindSBP(int[] rr_pos)
        {
            int res = 0;
            double min_sbp = 1;

            int t_ms = 3000;

            for (int i = 0; i < rr_pos.Length; i++)
            {
                if (rr_pos[i] > t_ms)
                {
                    int right = 0;
                    for (int j = i; j < rr_pos.Length; j++)
                    {
                        if ((rr_pos[j] - rr_pos[i]) < t_ms)
                        {
                            right++;
                        }
                    }

                    int left = 0;
                    for (int j = i; j > 0; j--)
                    {
                        if ((rr_pos[i] - rr_pos[j]) < t_ms)
                        {
                            left++;
                        }
                    }

                    if (right > 9)
                    {

                        double curr_sbp = (double)left / right;
                        if (curr_sbp <= min_sbp)
                        {
                            res = i;
                            min_sbp = curr_sbp;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Получить значения и позиции RR интервалов
        /// </summary>
        /// <param name="peaks"></param>
        /// <param name="RR"></param>
        /// <returns></returns>
        public int[] GetRR(int[] peaks, out double[] RR)
        {
            // Takes plain peak positions; each gap in seconds between 60/900 and 60/180 s is kept
            // together with the later peak's position, and intervals are stored negated, so RR
            // comes back negative. Example at 1000 Hz: {0, 250, 500, 1000} gives 0.25, 0.25, 0.5
            // s; 0.5 fails the range, so RR is {-0.25, -0.25} at {250, 500}.
            List<int> peaksList = new List<int>();
            List<double> rrs = new List<double>();
            double maxRR = 60.0 / _bpmMin;
            double minRR = 60.0 / _bpmMax;

            // посмотрим знаю RR интервалов
            if (peaks.Length > 1)
            {
                for (int i = 1; i < peaks.Length; i++)
                {
                    double rr = (peaks[i] - peaks[i - 1]) / _samplesRate;
                    if ((rr >= minRR) && (rr <= maxRR))
                    {
                        rrs.Add(-rr);
                        peaksList.Add(peaks[i]);
                    }
                }
            }

            if (rrs.Count > 0)
            {
                // Outliers outside 0.66 to 1.33 times the mean are removed back to front so both
                // lists stay aligned; index 0 is never removed.
                double srr = Math.Abs(rrs.Sum()) / rrs.Count;
                for (int i = rrs.Count - 1; i > 0; i--)
                {
                    double rr = Math.Abs(rrs[i]);
                    if ((rr < (srr * 0.66)) || (rr > (srr * 1.33)))
                    {
                        rrs.RemoveAt(i);
                        peaksList.RemoveAt(i);
                    }
                }
            }
            RR = rrs.ToArray();
            return peaksList.ToArray();
        }

        /// <summary>
        /// Removes a peak only when both its gaps, to the next and to the previous peak, exceed
        /// 60/minBpm seconds; an end peak uses its single gap for both. Example at 1000 Hz with
        /// minBpm 180 on {0, 200, 900}: the last peak's 0.7 s gap exceeds 0.333 so it goes, then
        /// the new last peak with its 0.2 s gap stays.
        /// </summary>
        public void FilterPeaksOnRr(ref List<int> positive, double minBpm, double maxBpm)
        {
            if (positive.Count < 2)
                return;

            double maxRR = 1.0 / (minBpm / 60);
            double minRR = 1.0 / (maxBpm / 60);

            // A single peak left has no neighbour to measure against and stays.
            for (int i = 0; (i < positive.Count) && (positive.Count >= 2); i++)
            {
                double rrLeft = minRR;
                double rrRight = minRR;

                if ((i > 0) && (i < (positive.Count - 1)))
                {
                    // rrLeft holds the gap to the next peak and rrRight the gap to the previous
                    // one.
                    rrLeft = (positive[i + 1] - positive[i]) / _samplesRate;
                    rrRight = (positive[i] - positive[i - 1]) / _samplesRate;
                }
                else
                {
                    if (i == 0)
                    {
                        rrLeft = (positive[i + 1] - positive[i]) / _samplesRate;
                        rrRight = rrLeft;
                    }
                    if (i == (positive.Count - 1))
                    {
                        rrRight = (positive[i] - positive[i - 1]) / _samplesRate;
                        rrLeft = rrRight;
                    }
                }

                if ((rrLeft > maxRR) && (rrRight > maxRR))
                {
                    positive.RemoveAt(i);
                    // The index is reset so the loop next revisits the peak before the removed
                    // one, or the new first peak, since its neighbour has changed.
                    if (i == 0)
                        i = -1;
                    else
                        i = i - 2;
                }
            }
        }

        /// <summary>
        /// Поиск пиков
        /// </summary>
        /// <param name="negPeaks">Отрицательные пики</param>
        /// <param name="samples">Сигнал</param>
        /// <param name="start">Начало</param>
        /// <param name="stop">Конец</param>
        /// <returns>Чередующиеся отрицательные (со знаком минус) и положительные пики</returns>
        public int[] Find(out int[] posPeaks, out int[] negPeaks, double[] samples, int start = 0, int stop = -1)
        {
            // Returns troughs negated and peaks alternating, starting with a trough; posPeaks
            // holds every peak left after filtering, negPeaks only the troughs found, which number
            // at most one fewer.
            List<int> posPeaksList = new List<int>();
            List<int> negPeaksList = new List<int>();
            if (stop < 0)
            {
                stop = samples.Length;
            }

            // Window in samples; for example 100 Hz with minWidth 0.1 gives 10.
            int avgLen = (int)(_samplesRate * _minWidth);

            double[] expLeft = new double[samples.Length];
            double[] expRight = new double[samples.Length];

            for (int index = start; index < stop; index++)
            {
                double leftDer = 0, rightDer = 0;
                int sign = 0;

                // Skipping avgLen samples at each edge keeps the walks below inside the array.
                if ((index > avgLen) && (index < (samples.Length - avgLen)))
                {
                    // Strict rise then non-strict fall, so only the first sample of a flat top
                    // counts.
                    if ((samples[index] > samples[index - 1]) && (samples[index] >= samples[index + 1]))
                    {
                        sign = 1;
                    }

                    if ((samples[index] < samples[index - 1]) && (samples[index] <= samples[index + 1]))
                    {
                        sign = -1;
                    }

                    if (sign != 0)
                    {
                        // The sums telescope: after k steps rightDer is samples[index] minus
                        // samples[index+k], and for a peak the walk stops as soon as a later
                        // sample is higher, leaving a negative sum.
                        for (int i = index; i < (index + avgLen); i++)
                        {
                            rightDer += samples[i] - samples[i + 1];

                            if ((sign > 0) && (rightDer < 0))
                                break;
                            if ((sign < 0) && (rightDer > 0))
                                break;
                        }
                        for (int i = index; i > (index - avgLen); i--)
                        {
                            leftDer += samples[i] - samples[i - 1];

                            if ((sign > 0) && (leftDer < 0))
                                break;
                            if ((sign < 0) && (leftDer > 0))
                                break;
                        }

                        expLeft[index] = leftDer;
                        expRight[index] = rightDer;

                        // A maximum passes only if no sample within avgLen on either side is
                        // higher and the samples avgLen away stand at least _minAmplitude below
                        // it; minima are not collected here, troughs come from FindLocalMin below.
                        if ((sign > 0) && (rightDer >= _minAmplitude) && (leftDer >= _minAmplitude))
                        {
                            posPeaksList.Add(index);
                        }
                    }
                }
            }

            // Drops peaks farther than 60/180 s from both neighbours.
            FilterPeaksOnRr(ref posPeaksList, _bpmMin, _bpmMax);

            List<int> peakb = new List<int>();

            _RR.Clear();
            _R_Ampl.Clear();

            if (posPeaksList.Count >= 2)
            {
                for (int i = 0; i < posPeaksList.Count; i++)
                {
                    if (i > 0)
                    {
                        // The trough is the lowest sample between consecutive peaks; a pair with
                        // no sample below the earlier peak is skipped and adds nothing to the
                        // lists.
                        int localMin = FindLocalMin(samples, posPeaksList[i - 1], posPeaksList[i]);
                        if (localMin >= 0)
                        {
                            negPeaksList.Add(localMin);

                            peakb.Add(-localMin);
                            peakb.Add(posPeaksList[i]);

                            double x = posPeaksList[i] / _samplesRate;
                            double y = samples[posPeaksList[i]] - samples[localMin];
                            _R_Ampl.Add(new TPeak(x, y));

                            x = posPeaksList[i] / _samplesRate;
                            y = (posPeaksList[i] - posPeaksList[i - 1]) / _samplesRate;
                            _RR.Add(new TPeak(x, y));
                        }
                    }
                }
            }

            posPeaks = posPeaksList.ToArray();
            negPeaks = negPeaksList.ToArray();

            return peakb.ToArray();
        }


    }
}
