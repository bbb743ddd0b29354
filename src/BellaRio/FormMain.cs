/*
 * Records and shows two signals from an NibpDevice: a calibrated pressure in mmHg and a pulse
 * waveform in volts. Device batches arrive through AdcDataEvent and are marshalled onto the UI
 * thread. There they are filtered per channel, stored in the shared _nibpPressureAndPulse buffer
 * and appended to the two OxyPlot series. Two timers advance the axes, rescale the pulse plot and
 * end a measurement once the pressure has stayed low. After a stop, RunAnalysisAuto finds pulse
 * peaks to set BPM and the SBP/DBP marker times, then a save dialog writes the buffer as EDF;
 * opening an EDF file refills the same buffer and plots.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GardeVex.Mathematics.Filters;
using NibpSystola;
using NibpSystola.NibpOxyPlot;
using NibpSystole.Properties;
using NibpSystole;
using RenveLix;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.WindowsForms;

namespace BellaRio
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Default Russian captions; the constructor replaces each with its SimpleLanguage
        /// translation before any axis or combo text is built from it.
        /// </summary>
        string str_Pressure = "Давление";
        string str_mmHg = "мм.рт.ст.";
        string str_FPG = "Фотоплетизмограмма (ФПГ)";
        string str_FPG_Short = "ФПГ";
        string str_V = "В";
        string str_Time = "Время";
        string str_sec = "сек.";
        string str_Pulse = "ЧСС";
        string str_bpm = "уд.мин.";
        double kPa_mmHg = 7.501;
        /// <summary>
        /// Heart-rate limits used by BpmToOxiPlot; values outside 30..950 bpm are drawn as gaps.
        /// </summary>
        const double bpm_Min = 30;
        const double bpm_Max = 950;

        PlotView _oxyPlotPressure;
        PlotView _oxyPlotPulse;
        NibpDevice nibpDevice;
        /// <summary>
        /// Every sample index is converted to seconds by dividing by this rate, so sample 12,345
        /// sits at 12.345 s on the time axes.
        /// </summary>
        const double NibpSamplesRate = 1000.0; // Hz
        const int _nibpRecSecMax = 60;
        /// <summary>
        /// MeasureAutoStop ends a measurement at 58,000 samples (58 s); the buffer below is 2,000
        /// samples longer, 60,000 in total, matching the 60 s reset in timer1_Tick.
        /// </summary>
        const int _nibpSamplesMeasureMax = 58000;
        /// <summary>
        /// An automatic stop on low pressure is only allowed after this many samples, so the first
        /// 10 s of a measurement cannot end it.
        /// </summary>
        const int _nibpSamplesMeasureMin = 10000;
        /// <summary>
        /// Pressure below this value counts as deflated for MeasureAutoStop.
        /// </summary>
        const double _nibpPressureOff = 5; // mmHg
        /// <summary>
        /// Channel indexes into each ADC batch and rows of _nibpPressureAndPulse: row 0 is
        /// pressure, row 1 is the pulse signal.
        /// </summary>
        const int CH_MPX = 0;
        const int CH_AC = 1;
        /// <summary>
        /// Stays false until the constructor has set the language combo, so the change handler
        /// ignores that first programmatic selection.
        /// </summary>
        private bool loaded = false;

        /// <summary>
        /// Parallel arrays, one entry per pressure combo item: entry i gives the pressure limit and
        /// the release pressure passed to MeasureStart, e.g. index 2 gives 200 and 50.
        /// </summary>
        private uint[] _nibpPressureLimits = { 300, 240, 200, 160, 120, 100 };
        private uint[] _nibpPressureMin = { 75, 60, 50, 40, 30, 25 };
        /// <summary>
        /// Added above the chosen limit and below zero on the pressure axes, so a 200 limit gives
        /// an axis of -20..220.
        /// </summary>
        private uint _nibpPressureAxisGap = 20;
        private uint[] _nibpTimeScales = { 10, 20, 30, 60, 90, 120 };
        /// <summary>
        /// Parallel pulse-axis ranges ordered from widest to narrowest; OxyPlotPulse_AutoScale
        /// scans them from the narrowest end.
        /// </summary>
        private double[] _nibpPulseAxisMax = { 1.8, 1.2, 1.0, 0.8, 0.6, 0.4, 0.2 };
        private double[] _nibpPulseAxisMin = { -0.9, -0.6, -0.5, -0.4, -0.3, -0.2, -0.1 };

        private int _nibpSamplesCount = 0;
        /// <summary>
        /// Row 0 holds calibrated pressure and row 1 the scaled pulse signal; _nibpSamplesCount is
        /// the number of valid columns.
        /// </summary>
        private double[,] _nibpPressureAndPulse = new double[2, _nibpSamplesMeasureMax + 2000];
        /// <summary>
        /// SBP and DBP hold marker times in seconds, not pressures; zero means no marker. BPM holds
        /// beats per minute from the last analysis.
        /// </summary>
        private double SBP = 0;
        private double DBP = 0;
        private double BPM = 0;

        /// <summary>
        /// Set by ReadFromEdf when a file has no SBP/DBP annotations, so OpenFile runs the analysis
        /// that also places new markers.
        /// </summary>
        private bool isAnalyzisNeeds = false;

        private string openFileName = null;
        /// <summary>
        /// Latest calibrated pressure, taken from the last sample of each batch and read by
        /// MeasureAutoStop.
        /// </summary>
        private double _nibpPressureValue = 0;
        private double _viewSec = 60;
        private uint TrSamlplesBufferSec = 60;

        private double _nibpIrDc = 0;
        private double _nibpIrLed = 0;

        private static OxyColor[] _line_colors_pressure = {OxyColors.Blue };
        private static OxyColor[] _line_colors_pulse = { OxyColors.Red, OxyColors.DarkGreen, OxyColors.DarkGray };

        private Filter[] _filters_hp = null; //high-pass filters
        private Filter[] _filters_lpf = null; //low-pass filters
        private Filter[] _filters_notch = null; //notch (bandstop) filters

        /// <summary>
        /// True while the verification or calibration dialog is open; timerPlot_Tick then skips the
        /// automatic measurement stop.
        /// </summary>
        private bool _calibDlg = false;
        /// <summary>
        /// Sample index at which pressure first fell below _nibpPressureOff, or 0 while it is
        /// above.
        /// </summary>
        private int MeasureAutoStopCounter = 0;

        public delegate void AdcDelegate(double[,] adc);

        public FormMain()
        {
            // Translated before InitializeComponent so the plots and combo texts built later use
            // the current language.
            str_Pressure = SimpleLanguage.Translate(str_Pressure);
            str_mmHg = SimpleLanguage.Translate(str_mmHg);
            str_FPG = SimpleLanguage.Translate(str_FPG);
            str_FPG_Short = SimpleLanguage.Translate(str_FPG_Short);
            str_V = SimpleLanguage.Translate(str_V);
            str_Time = SimpleLanguage.Translate(str_Time);
            str_sec = SimpleLanguage.Translate(str_sec);
            str_Pulse = SimpleLanguage.Translate(str_Pulse);
            str_bpm = SimpleLanguage.Translate(str_bpm);

            InitializeComponent();

            var buttons = new List<Button>()
            {
                buttonStart, buttonStop, buttonCancel, buttonMeasure
            };
            var menus = new List<ToolStripMenuItem>()
            {
                fileToolStripMenuItem, openToolStripMenuItem, exitToolStripMenuItem,
                видToolStripMenuItem,анализToolStripMenuItem,справкаToolStripMenuItem,
                saveToolStripMenuItem, analysisRepeatToolStripMenuItem, deviceToolStripMenuItem, calibrationToolStripMenuItem,
                infoToolStripMenuItem,экспортИзмеренийToolStripMenuItem,poverkaToolStripMenuItem
            };

            // Designer captions are set inside InitializeComponent, so they can only be translated
            // after it has run.
            foreach (Button b in buttons)
            {
                b.Text = SimpleLanguage.Translate(b.Text);
            }

            foreach (ToolStripMenuItem m in menus)
            {
                m.Text = SimpleLanguage.Translate(m.Text);
            }

            Text = SimpleLanguage.Translate("Zenvevel Систола");

            comboLanguage.Items.Add("EN");
            comboLanguage.Items.Add("RU");
            // The combo uses DropDownList style, so the stored language is upper-cased to match
            // the EN or RU item; this selection fires the change handler while loaded is still
            // false.
            comboLanguage.Text = Settings.Default.Language.ToUpper();
            loaded = true;
        }

        private void OxyPlotInit()
        {
            // Axes are added in a fixed order, time first, then left and right value axes; the
            // combo handlers reach them by position through Axes[1] and Axes[2].
            _oxyPlotPressure = NibpOxiPlotHelper.NewPlotView(str_Pressure);
            _oxyPlotPressure.Model.Axes.Add(NibpOxiPlotHelper.newLinearAxis(str_Time, str_sec, 0, _viewSec, AxisPosition.Top, OxyColors.Black, 0.0));
            _oxyPlotPressure.Model.Axes.Add(NibpOxiPlotHelper.newLinearAxis(str_Pressure, str_mmHg, -20, _nibpPressureLimits[0] + 20, AxisPosition.Left, _line_colors_pressure[0], 0.0));
            _oxyPlotPressure.Model.Axes.Add(NibpOxiPlotHelper.newLinearAxis(str_Pressure, str_mmHg, -20, _nibpPressureLimits[0] + 20, AxisPosition.Right, OxyColors.Undefined, 0.0));
            NibpOxiPlotHelper.AddLineSeries(_oxyPlotPressure.Model, str_Pressure, _line_colors_pressure[0]);
            splitContainer1.Panel1.Controls.Add(_oxyPlotPressure);

            _oxyPlotPulse = NibpOxiPlotHelper.NewPlotView(str_FPG);
            _oxyPlotPulse.Model.Axes.Add(NibpOxiPlotHelper.newLinearAxis(str_Time, str_sec, 0, _viewSec, AxisPosition.Bottom, OxyColors.Black, 0.0));
            _oxyPlotPulse.Model.Axes.Add(NibpOxiPlotHelper.newLinearAxis(str_FPG, str_V, -0.225, 0.45, AxisPosition.Left, OxyColors.Black, 0.1));
            _oxyPlotPulse.Model.Axes.Add(NibpOxiPlotHelper.newLinearAxis(str_Pulse, str_bpm, 0, 999, AxisPosition.Right, OxyColors.Undefined, 100));
            NibpOxiPlotHelper.AddLineSeries(_oxyPlotPulse.Model, str_FPG, _line_colors_pulse[0]);
            // The heart-rate series is tied to the right-hand axis through its key str_Pulse, and
            // RunAnalysisAuto later finds it again by this title.
            var seriesPulseBPM = NibpOxiPlotHelper.AddLineSeries(_oxyPlotPulse.Model, str_Pulse, _line_colors_pulse[1]);
            seriesPulseBPM.YAxisKey = str_Pulse;
            splitContainer1.Panel2.Controls.Add(_oxyPlotPulse);

            (_oxyPlotPulse.Model as NibpOxyPlotModel).AnnotationEvent += (Annotation s) =>
            {
                // An annotation is recognised by comparing its Tag with the current SBP, DBP or
                // BPM value, because DataToOxyPlot and RunAnalysisAuto store those values in Tag.
                // A moved SBP or DBP marker writes its new X back into the field and its Tag so it
                // still matches next time. The label shows the pressure sample under the marker: X
                // = 12.345 s gives index 12,345 of the pressure series.
                if (s is LineAnnotation)
                {
                    int value_type = 0;
                    int pressure_value = 0;
                    var lineAnn = s as LineAnnotation;
                    double annX = lineAnn.X;
                    int index = (int)(annX * NibpSamplesRate);
                    List<DataPoint> points = (_oxyPlotPressure.Model.Series[0] as LineSeries).Points;
                    if ((index > 0) && (index < points.Count)) pressure_value = (int)points[index].Y;

                    string[] valueTypeStr = { " ", " SBP ", " DBP ", " BPM " };
                    string strText = "";
                    if (s.Tag != null)
                    {
                        if (s.Tag.Equals(SBP))
                        {
                            value_type = 1;
                            SBP = annX;
                            s.Tag = SBP;
                            strText = String.Format("{0} {1} "+str_mmHg, valueTypeStr[value_type], pressure_value);
                        }
                        if (s.Tag.Equals(DBP))
                        {
                            value_type = 2;
                            DBP = annX;
                            s.Tag = DBP;
                            strText = String.Format("{0} {1} "+str_mmHg, valueTypeStr[value_type], pressure_value);
                        }
                        if (s.Tag.Equals(BPM))
                        {
                            value_type = 3;
                            strText = String.Format("{0} "+str_bpm, (int) (Math.Round(BPM)));
                        }
                    }
                    lineAnn.Text = strText;
                }
            };
        }


        /// <summary>
        /// Builds one filter chain per channel index, and SampleToFilter reads them by channel, so
        /// count must cover every channel the device reports. Channel 0 gets a 15 Hz low-pass and a
        /// 50 Hz band-stop; channel 1 also gets a high-pass stage and a 30 Hz low-pass; other
        /// channels pass through unchanged.
        /// </summary>
        private void CreateFilters(int count)
        {
            _filters_hp = new Filter[count];
            _filters_lpf = new Filter[count];
            _filters_notch = new Filter[count];

            for (int i = 0; i < count; i++)
            {
                switch (i)
                {
                    case 0:

                        _filters_hp[i] = null;
                        _filters_lpf[i] = new ButterworthFilter(FilterTypeEnum.LowPass, 4, NibpSamplesRate, 15);
                        _filters_notch[i] = new NotchFilter(FilterTypeEnum.BandStop, NibpSamplesRate, 50, 1.0);
                        break;

                    case 1:

                        _filters_hp[i] = new MovingAverageFilter(FilterTypeEnum.HighPass, NibpSamplesRate, 3);
                        _filters_lpf[i] = new ButterworthFilter(FilterTypeEnum.LowPass, 4, NibpSamplesRate, 30);
                        _filters_notch[i] = new NotchFilter(FilterTypeEnum.BandStop, NibpSamplesRate, 50, 1.0);
                        break;


                    default:
                        _filters_hp[i] = null;
                        _filters_lpf[i] = null;
                        _filters_notch[i] = null;
                        break;
                }
            }
        }


        /// <summary>
        /// Applies the chain in a fixed order of high-pass, low-pass, then notch, skipping any
        /// stage left null.
        /// </summary>
        private double SampleToFilter(int index, double value)
        {
            if (_filters_hp[index] != null) value = _filters_hp[index].Process(value);
            if (_filters_lpf[index] != null) value = _filters_lpf[index].Process(value);
            if (_filters_notch[index] != null) value = _filters_notch[index].Process(value);
            return value;
        }

        /// <summary>
        /// Queues the batch onto the form's thread with BeginInvoke, so the buffer, counters and
        /// plot series are only changed there and never at the same time as the timers. The same
        /// array is passed on and is filtered in place.
        /// </summary>
        private void TrUsbLinkOnAdcDataEvent(double[,] adc)
        {
            var del = new AdcDelegate(AdcDelegateMethod);
            BeginInvoke(del, new object[] { adc });
        }

        /// <summary>
        /// Filters every channel in place, then takes the last pressure sample as the device's
        /// current pressure. It then copies channels 0 and 1 into the buffer and appends plot
        /// points at X = sample index / 1000. The pulse channel is multiplied by 1.2 divided by
        /// channel 2 when that value is positive: a channel 2 value of 0.6 doubles it. Samples
        /// beyond the 60,000-column buffer are not stored, although the count still grows.
        /// </summary>
        private void AdcDelegateMethod(double[,] adc)
        {

            int datalen = adc.GetLength(1);

            for (int ch = 0; ch < nibpDevice.ChannelsCount; ch++)
            {
                for (int i = 0; i < datalen; i++)
                {
                    double v = adc[ch, i];
                    v = SampleToFilter(ch, v);
                    adc[ch, i] = v;
                }
            }


            nibpDevice.PressureNotCalib = adc[CH_MPX, adc.GetLength(1) - 1];

            _nibpPressureValue = nibpDevice.CalibValue(nibpDevice.PressureNotCalib);

            nibpDevice.Pressure = _nibpPressureValue;


            // With 59,900 samples stored, a batch of 200 keeps only its first 100 columns;
            // timer1_Tick clears everything once the count reaches 60,000.
            int maxSamples = _nibpPressureAndPulse.GetLength(1);

            for (int ch = 0; ch < CH_AC + 1; ch++)
            {
                for (int i = 0; i < datalen; i++)
                {
                    if ((_nibpSamplesCount + i) < (maxSamples))
                    {
                        Double v = adc[ch, i];
                        if (ch == CH_MPX) v = nibpDevice.CalibValue(v);
                        if (ch == CH_AC)
                        {
                            if (adc[2, i] > 0) v = v *(1.2 / adc[2, i]);
                            
                        
                        } 
                        _nibpPressureAndPulse[ch, _nibpSamplesCount + i] = v;
                    }
                }
            }


            for (int ch = 0; ch < CH_AC + 1; ch++)
            {

                LineSeries plot = null;
                switch (ch)
                {
                    case CH_MPX:
                        plot = _oxyPlotPressure.Model.Series[ch] as LineSeries;
                        break;

                    case CH_AC:
                        plot = _oxyPlotPulse.Model.Series[ch-1] as LineSeries;
                        break;
                }
                for (int i = 0; i < datalen; i++)
                {
                    Double v = adc[ch, i];
                    if (ch == CH_MPX) v = nibpDevice.CalibValue(v);
                    if (ch == CH_AC)
                    {
                        double IRdc = adc[2, i];
                        if (IRdc > 0)
                        {
                            v = v * (1.2 / IRdc);
                            _nibpIrDc = IRdc;
                            _nibpIrLed = adc[3, i];
                        }
                    }
                    if ((ch != CH_MPX) && (ch != CH_AC))
                    {
                        v = -100.0;
                    }
                    plot.Points.Add(new DataPoint((_nibpSamplesCount + i) / NibpSamplesRate, v));
                }

            }
            // Advanced only after both channels are written, because the store and plot loops
            // above both index from the old count.
            _nibpSamplesCount += datalen;
        }
        /// <summary>
        /// Derives all button and menu states from the device flags; analysis is only offered while
        /// the device is stopped.
        /// </summary>
        private void UpdateButtonsEnabled()
        {
            buttonStart.Enabled = !nibpDevice.Started;
            buttonStop.Enabled = nibpDevice.Started;
            buttonMeasure.Enabled = nibpDevice.Started;
            buttonCancel.Enabled = nibpDevice.Measured;
            deviceToolStripMenuItem.Enabled = nibpDevice.Started;
            анализToolStripMenuItem.Enabled = !nibpDevice.Started;
        }
        /// <summary>
        /// Clears both plots and the sample count before opening the device, so live data starts at
        /// time zero. On success the open-file name is dropped, so a later save proposes a new
        /// timestamped name; the timers start whether or not Open succeeded.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            hScrollBarOxyPlotMain.Visible = false;

            if (_oxyPlotPressure != null) { NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPressure.Model); }

            if (_oxyPlotPulse != null)
            {
                NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPulse.Model);
                NibpOxiPlotHelper.ClearAnnotation(_oxyPlotPulse.Model);
            }

            _nibpSamplesCount = 0;
            if (nibpDevice.Open(null))
            {

                openFileName = null; 
                Text = SimpleLanguage.Translate("Систола");

                nibpDevice.DataStart();
                if (nibpDevice.Started)
                {
                }
            }
            else
            {
                MessageBox.Show(SimpleLanguage.Translate("Проверьте подключение прибора."));
            }
            UpdateButtonsEnabled();

            timerPlot.Enabled = true; timer1sec.Enabled = true;
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // Returns at once unless the device is running, so open, save, cancel and auto-stop
            // can call this handler without checking first.
            if (!buttonStop.Enabled) return;

            nibpDevice.MeasureStop();
            nibpDevice.DataStop();
            nibpDevice.Close();
            timer1sec.Enabled = false; timerPlot.Enabled = false;

            hScrollBarOxyPlotMain.Minimum = 0;
            // Scroll range is the plotted length minus the view width: an axis maximum of 90 s
            // with _viewSec 60 gives 0..30. The thumb starts at the end so the latest data stays
            // in view.
            hScrollBarOxyPlotMain.Maximum = (int)(_oxyPlotPressure.Model.DefaultXAxis.Maximum - _viewSec);
            hScrollBarOxyPlotMain.SmallChange = 1;
            hScrollBarOxyPlotMain.LargeChange = 1;
            hScrollBarOxyPlotMain.Value = hScrollBarOxyPlotMain.Maximum;
            hScrollBarOxyPlotMain.Visible = true;
            UpdateButtonsEnabled();
        }

        /// <summary>
        /// Starts a new measurement from an empty buffer; the pressure combo must have a selection,
        /// since its index selects the limit and release pair directly.
        /// </summary>
        private void buttonMeasure_Click(object sender, EventArgs e)
        {
            NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPressure.Model);
            NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPulse.Model);
            _nibpSamplesCount = 0;

            uint pressureMax = 0;
            uint pressureOff = 0;
            int selectedIdex = comboBoxPressure.SelectedIndex;
            pressureMax = _nibpPressureLimits[selectedIdex];
            pressureOff = _nibpPressureMin[selectedIdex];
            nibpDevice.MeasureStart(pressureMax, pressureOff);

            UpdateButtonsEnabled();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            nibpDevice.MeasureStop();
            // Blocks the UI thread for 1.25 s after the stop command; queued ADC batches are
            // handled only once this returns, before the device is closed.
            Thread.Sleep(1250);
            buttonStop_Click(null, null);

            MeasureAutoStopCounter = 0;
            // Same ending as an automatic stop: analysis with the markers reset, then the save
            // dialog.
            RunAnalysisAuto(true);
            saveToolStripMenuItem_Click(null, null);
        }

        private string GetEdfFileName()
        {
            DateTime d = DateTime.Now.ToLocalTime();
            // The name is a translated prefix followed by the local time as year_month_day
            // hour_minute_second with zero padding, e.g. a D2 month of 3 gives 03.
            string strFileName = SimpleLanguage.Translate("Новый файл") + " " + $"{d.Year:D4}_{d.Month:D2}_{d.Day:D2} {d.Hour:D2}_{d.Minute:D2}_{d.Second:D2}.edf";
            return strFileName;
        }

        /// <summary>
        /// Writes the 2 buffer rows interleaved, sample i of channel ch going to index i * 2 + ch,
        /// at 1000 Hz with the device resolutions. Marker times are written as SBP and DBP
        /// annotations only when non-zero, matching how ReadFromEdf treats zero.
        /// </summary>
        private void StoreToEdf(string file_name)
        {
            int channelsCount = 2;
            int channelSamples = _nibpSamplesCount;
            double[] buff = new double[channelsCount * channelSamples];

            for (int ch = 0; ch < channelsCount; ch++)
            {
                for (int i = 0; i < _nibpSamplesCount; i++)
                {
                    buff[i * channelsCount + ch] = _nibpPressureAndPulse[ch, i];
                }
            }

            double[] res = nibpDevice.Resolutions;
            NibpEdf wf = new NibpEdf();

            wf.OpenWrite(file_name, (float)NibpSamplesRate, (uint)channelsCount, res);
            wf.WriteDouble(buff, (uint)(channelsCount * channelSamples));
            if (SBP != 0) wf.WriteAnnotation(SBP, "SBP");
            if (DBP != 0) wf.WriteAnnotation(DBP, "DBP");

            wf.Close();
            wf = null;
        }



        private void hScrollBarOxyPlotMain_ValueChanged(object sender, EventArgs e)
        {
            Axis xAxis = _oxyPlotPressure.Model.DefaultXAxis;
            double viewMax = xAxis.Maximum - xAxis.Minimum;
            // The scroll position maps linearly onto the part of the recording outside the view:
            // 90 s recorded, a 60 s view, Maximum 30 and Value 15 give a left edge of 15 s.
            double x0 = (_nibpSamplesCount / NibpSamplesRate - viewMax) / (hScrollBarOxyPlotMain.Maximum) * hScrollBarOxyPlotMain.Value;
            NibpOxiPlotHelper.AxisXmin(_oxyPlotPulse.Model, x0);
            NibpOxiPlotHelper.AxisXmin(_oxyPlotPressure.Model, x0);

            _oxyPlotPulse.InvalidatePlot(false);
            _oxyPlotPressure.InvalidatePlot(false);
        }

        /// <summary>
        /// Ends a measurement in one of two cases. The first is reaching 58,000 samples. The second
        /// is the pressure staying below 5 mmHg for more than 1 s, once that drop began at or after
        /// sample 10,000. For example, a drop first seen at sample 30,000 stops at about sample
        /// 31,001, while a rise above 5 mmHg resets the start point to 0, which blocks the second
        /// case.
        /// </summary>
        private void MeasureAutoStop()
        {
            if (nibpDevice.Measured)
            {
                if (_nibpPressureValue < _nibpPressureOff)
                {
                    if(MeasureAutoStopCounter == 0)
                    {
                        MeasureAutoStopCounter = _nibpSamplesCount;
                    } 
                } else
                {
                    MeasureAutoStopCounter = 0;
                }

                if ((_nibpSamplesCount >= _nibpSamplesMeasureMax)
                    ||
                    (((_nibpSamplesCount - MeasureAutoStopCounter) > NibpSamplesRate) &&
                    ((MeasureAutoStopCounter >= _nibpSamplesMeasureMin)))
                    )
                {
                    nibpDevice.MeasureStop();
                    buttonStop_Click(null, null);
                    MeasureAutoStopCounter = 0;

                    RunAnalysisAuto(true);
                    saveToolStripMenuItem_Click(null, null);
                }
            }
        }

        private void timerPlot_Tick(object sender, EventArgs e)
        {

            // Runs every 50 ms; the automatic stop is held off while a calibration dialog is using
            // the device.
            if (!_calibDlg) MeasureAutoStop();

            if (_oxyPlotPressure != null)
            {
                // The right edge of both time axes follows the number of samples recorded so far.
                double X = _nibpSamplesCount / NibpSamplesRate;
                NibpOxiPlotHelper.AxisXmax(_oxyPlotPressure.Model, X);
                NibpOxiPlotHelper.AxisXmax(_oxyPlotPulse.Model, X);


                _oxyPlotPressure.InvalidatePlot(true);
                _oxyPlotPulse.InvalidatePlot(true);
            }
        }

        /// <summary>
        /// Chooses the narrowest pulse range that fits most of the recording, judged from up to 60
        /// one-second windows. Each window's peak-to-peak span is measured with 0 as the starting
        /// max and min, so every span includes zero. Scanning from the narrowest entry, a range
        /// wins when its maximum exceeds 1.25 times the span in more than 75% of the windows. With
        /// 20 seconds that needs 16 windows; if none qualifies, or there are no whole seconds,
        /// index 0, the widest range, is kept.
        /// </summary>
        private void OxyPlotPulse_AutoScale()
        {
            int seconds = Math.Min(_nibpRecSecMax, _nibpSamplesCount / 1000);
            double[] max = new double[_nibpRecSecMax];
            double[] min = new double[_nibpRecSecMax];

            for (int s = 0; s < seconds; s++)
            {
                double max0 = 0;
                double min0 = 0;
                for (int i = s * 1000; i < (s + 1) * 1000; i++)
                {
                    double v = _nibpPressureAndPulse[CH_AC, i];
                    if (v > max0) max0 = v;
                    if (v < min0) min0 = v;
                }
                max[s] = max0;
                min[s] = min0;
            }

            int bestMatch = 0;
            for (int i = _nibpPulseAxisMax.Length - 1; i >= 0; i--)
            {
                int counter = 0;
                for (int s = 0; s < seconds; s++)
                {
                    if (_nibpPulseAxisMax[i] > ((5.0 * (max[s] - min[s])) / 4.0)) counter++;
                }
                if (counter > (75 * seconds) / 100)
                {
                    bestMatch = i;
                    break;
                }
            }
            // Only a changed index is assigned, since each assignment runs the pulse combo handler
            // and redraws the plot.
            if (bestMatch != comboBoxPulseAmpl.SelectedIndex) comboBoxPulseAmpl.SelectedIndex = bestMatch;
        }

        /// <summary>
        /// Runs every second while live. The pulse plot is rescaled once more than 10 s exist, and
        /// everything is cleared after 60 s, so live viewing restarts at time zero.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_nibpSamplesCount > _nibpSamplesMeasureMin) OxyPlotPulse_AutoScale();

            if (_nibpSamplesCount >= (NibpSamplesRate * TrSamlplesBufferSec))
            {
                _nibpSamplesCount = 0;
                NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPressure.Model);
                NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPulse.Model);
            }
        }

        /// <summary>
        /// Refills the buffer from an EDF file record by record, copying the first two channels out
        /// of the interleaved read buffer until a read returns no samples. The read size is given
        /// as buffer length times 8, the byte size of a double. The last annotations starting with
        /// SBP and DBP give the marker times. The file is closed even when reading throws, and the
        /// sample count is set only after a complete read.
        /// </summary>
        private void ReadFromEdf(string file_name)
        {
            NibpEdf EdfFile = new NibpEdf();
            EdfFile.OpenRead(file_name);
            int channelsCount = EdfFile._edfFile.Header.SignalsCount;
            int channelSamples = EdfFile._edfFile.SignalParams[0].Samples_Datarecord;
            int datalen = 0;
            int samples = 0;

            try
            {
                for (int i = 0; i < EdfFile._edfFile.Header.DatarecordsCount; i++)
                {
                    double[] buff = new double[channelsCount * channelSamples];
                    samples = EdfFile._edfFile.ReadNextData(buff, (uint)(buff.Length * 8));
                    // Samples past the 60 s buffer are left out, as in AdcDelegateMethod.
                    samples = Math.Min(samples, _nibpPressureAndPulse.GetLength(1) - datalen);
                    if (samples > 0)
                    {
                        for (int ch = 0; ch < 2; ch++)
                        {
                            for (int s = 0; s < samples; s++)
                            {
                                _nibpPressureAndPulse[ch, datalen + s] = buff[s * channelsCount + ch];
                            }
                        }
                        datalen += samples;
                    }
                    else break;
                }

                double sbp = 0; double dbp = 0;
                for (int i = 0; i < EdfFile._edfFile.Header.AnnotationsCount; i++)
                {
                    double time;
                    string an;
                    EdfFile._edfFile.ReadAnnotation(i, out time, out an);
                    if (an.IndexOf("SBP") == 0)
                    {
                        sbp = time;
                    }
                    if (an.IndexOf("DBP") == 0)
                    {
                        dbp = time;
                    }
                }
                // This exact pair of annotation times is treated like a file without markers, so
                // the analysis places new ones.
                if ((sbp == 10) && (dbp == 20))
                {
                    sbp = 0; dbp = 0;
                }
                SBP = sbp;
                DBP = dbp;
                if ((SBP == 0) && (DBP == 0)) isAnalyzisNeeds = true;
            }
            finally
            {
                EdfFile.Close();
                EdfFile = null;
            }

            _nibpSamplesCount = datalen;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
        /// <summary>
        /// Starts from a folder under the user's documents, created if missing, and prefers the
        /// folder of the last opened or saved file when it still exists. Any error while reading
        /// that path is ignored and the default folder is kept.
        /// </summary>
        private string GetFilesDirectory()
        {
            string folderFiles = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.CompanyName + @"\" + Application.ProductName;
            if (!Directory.Exists(folderFiles)) Directory.CreateDirectory(folderFiles);

            try
            {
                string dir = Path.GetDirectoryName(Settings.Default.LastFile);
                if (Directory.Exists(dir))
                {
                    folderFiles = dir;
                }
                else
                {
                }
            }
            catch (Exception)
            {
                
            }
            return folderFiles;
        }


        /// <summary>
        /// Rebuilds both plots from the buffer, so the series match _nibpSamplesCount exactly after
        /// a file is read.
        /// </summary>
        private void DataToOxyPlot()
        {
            NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPressure.Model);
            NibpOxiPlotHelper.ClearLineSeries(_oxyPlotPulse.Model);

            NibpOxiPlotHelper.ClearAnnotation(_oxyPlotPulse.Model);
            NibpOxiPlotDataHelper.DataToSeries(_oxyPlotPressure.Model.Series[0] as DataPointSeries, _nibpPressureAndPulse, CH_MPX, _nibpSamplesCount);
            NibpOxiPlotDataHelper.DataToSeries(_oxyPlotPulse.Model.Series[0] as DataPointSeries, _nibpPressureAndPulse, CH_AC, _nibpSamplesCount);


            if (SBP != 0)
            {

                var a = NibpOxiPlotHelper.AddLineAnnotaion(_oxyPlotPulse.Model, "SBP", SBP, OxyColors.Black, LineAnnotationType.Vertical);
                a.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Right;
                // Tag carries the SBP value so the handler set in OxyPlotInit can recognise this
                // marker and fill in its pressure label.
                a.Tag = SBP;

                (_oxyPlotPulse.Model as NibpOxyPlotModel).AnnotationChanged(a);
            }

            if (DBP != 0)
            {
                var a = NibpOxiPlotHelper.AddLineAnnotaion(_oxyPlotPulse.Model, "DBP", DBP, OxyColors.Black, LineAnnotationType.Vertical);
                a.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left;
                a.Tag = DBP;

                (_oxyPlotPulse.Model as NibpOxyPlotModel).AnnotationChanged(a);
            }

            _oxyPlotPressure.InvalidatePlot(true);
            _oxyPlotPulse.InvalidatePlot(true);
        }


        /// <summary>
        /// Returns without changes when the file is missing, so a stale LastFile at startup just
        /// leaves the plots empty.
        /// </summary>
        private void OpenFile(string file_name)
        {
            if (!File.Exists(file_name)) return;
            Settings.Default.LastFile = file_name;

            openFileName = file_name;
            Text = file_name;
            ReadFromEdf(file_name);

            DataToOxyPlot();

            double max = 0;
            for (int i = 0; i < _nibpSamplesCount; i++)
            {
                max = Math.Max(max, _nibpPressureAndPulse[CH_MPX, i]);
            }
            int selIndex = 0;
            // Picks the smallest pressure range whose limit plus 20 still reaches the recorded
            // maximum. A maximum of 170 skips 100 and 120, takes 160 (index 3), and anything above
            // 320 falls back to index 0.
            for (int i = _nibpPressureLimits.Length - 1; i >= 0; i--)
            {
                if ((_nibpPressureLimits[i] + _nibpPressureAxisGap) >= max)
                {
                    selIndex = i;
                    break;
                }
            }

            comboBoxPressure.SelectedIndex = selIndex;
            OxyPlotPulse_AutoScale();
            // Count - 3 selects the 60 s entry of the six time scales.
            comboBoxTimeScale.SelectedIndex = comboBoxTimeScale.Items.Count - 3;

            // Files that already carry markers keep them: the analysis redraws heart rate and
            // markers without replacing SBP and DBP.
            if (isAnalyzisNeeds)
            {
                isAnalyzisNeeds = false;
                RunAnalysisAuto(true);
            } else
            {
                RunAnalysisAuto(false);
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stops live acquisition first, so device batches cannot append to the buffer the file
            // is about to fill.
            buttonStop_Click(null, null);

            OpenFileDialog d = new OpenFileDialog();
            d.InitialDirectory = GetFilesDirectory();
            d.Filter = SimpleLanguage.Translate("Файлы данных")+" | *.edf";
            d.FileName = "";
            d.CheckFileExists = true;
            if (d.ShowDialog() == DialogResult.OK)
            {
                OpenFile(d.FileName);

            }
            d = null;
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            buttonStop_Click(null, null);

            SaveFileDialog d = new SaveFileDialog();
            d.InitialDirectory = GetFilesDirectory();
            d.Filter = SimpleLanguage.Translate("Файлы данных")+" | *.edf";
            d.OverwritePrompt = true;
            d.FileName = GetEdfFileName();

            // A recording opened from file is offered under its own name, otherwise a new
            // timestamped name is proposed.
            if (openFileName != null)
            {
                try {
                    d.FileName = Path.GetFileName(openFileName);
                } catch (Exception) { };
            }
            else
            {
                d.FileName = GetEdfFileName();
            }

            if (d.ShowDialog() == DialogResult.OK)
            {
                StoreToEdf(d.FileName);
                // Remembered so the next open or save dialog starts in this folder.
                Settings.Default.LastFile = d.FileName;
            }
        }

        private void comboBoxPressure_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_oxyPlotPressure == null) return;

            int index = comboBoxPressure.SelectedIndex;
            // Axes[1] and Axes[2] are the left and right pressure axes, in the order OxyPlotInit
            // added them; both get the same range, e.g. index 2 gives -20..220.
            Axis AxisLeft = _oxyPlotPressure.Model.Axes[1];
            AxisLeft.Maximum = _nibpPressureLimits[index] + _nibpPressureAxisGap;
            AxisLeft.Minimum = -_nibpPressureAxisGap;
            Axis AxisRight = _oxyPlotPressure.Model.Axes[2];
            AxisRight.Maximum = AxisLeft.Maximum;
            AxisRight.Minimum = AxisLeft.Minimum;
            _oxyPlotPressure.InvalidatePlot(false);
        }

        private void анализToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Marks each detected peak as a point annotation at its time and value.
        /// </summary>
        private void AddRRLineSeries(PlotModel pm,List<NibpSystola.FindPeaks.TPeak> rr, OxyColor color)
        {
            int imax = rr.Count;

            for (int i = 0; i < imax; i++)
            {
                NibpOxiPlotHelper.AddPointAnnotation(pm, rr[i].X, rr[i].Value, color);
            }
        }

        /// <summary>
        /// Returns NaN for rates outside bpm_Min..bpm_Max, which callers turn into gaps or skip.
        /// </summary>
        private double BpmToOxiPlot(double bpm, PlotModel pm)
        {
            if (bpm < bpm_Min) return Double.NaN;
            if (bpm > bpm_Max) return Double.NaN;

            return bpm;
        }

        private void AddBpmLineSeries(PlotModel pm, LineSeries ls, List<NibpSystola.FindPeaks.TPeak> rr, OxyColor color)
        {
            int imax = rr.Count;
            for (int i = 0; i < imax; i++)
            {
                double dbpm = 0;
                // The peak value is taken as an interval in seconds: 0.8 s gives 60 / 0.8 = 75
                // bpm, while a value of zero or less gives 0, which falls below bpm_Min.
                if (rr[i].Value > 0) dbpm = 60 / rr[i].Value;
                double bpm = BpmToOxiPlot(dbpm, pm);
                if (Double.IsNaN(bpm))
                {
                    // An undefined point breaks the line, so rejected rates show as gaps rather
                    // than jumps.
                    ls.Points.Add(DataPoint.Undefined);
                }
                else
                {
                    ls.Points.Add(new DataPoint(rr[i].X, bpm));
                    
                }

            }
        }

        private void AddPeakAnnotions(PlotModel pm,int[] peaks,double[] samples)
        {
            int count = peaks.Length;
            if (count > 0)
            {
                double[] xpeak = new double[count];
                double[] ypeak = new double[count];
                for (int i = 0; i < count; i++)
                {
                    // The absolute value is taken before indexing; the index is then converted to
                    // seconds for the X position.
                    int index = Math.Abs(peaks[i]);
                    xpeak[i] = index / NibpSamplesRate;
                    ypeak[i] = samples[index];
                }
                NibpOxiPlotDataHelper.AddFindPeakAnnotation(_oxyPlotPulse.Model, count, xpeak, ypeak);
            }
        }

        /// <summary>
        /// Detects peaks in copies of the pulse and pressure rows, then redraws the heart-rate
        /// series, the BPM line, peak amplitudes and the SBP/DBP markers. With IsResetManual true,
        /// SBP and DBP are recomputed; with false, the existing marker times are kept and only
        /// redrawn.
        /// </summary>
        private void RunAnalysisAuto(bool IsResetManual)
        {
            NibpOxiPlotHelper.ClearAnnotation(_oxyPlotPulse.Model);
            int samples = _nibpSamplesCount;
            double[] bufPulse = new double[samples];
            for (int i = 0; i < samples; i++) { bufPulse[i] = _nibpPressureAndPulse[CH_AC, i]; }
            double[] buffPressure = new double[samples];
            for (int i = 0; i < samples; i++) { buffPressure[i] = _nibpPressureAndPulse[CH_MPX, i]; }

            NibpSystola.FindPeaks.FindPeakSimple pfa = new NibpSystola.FindPeaks.FindPeakSimple(NibpSamplesRate, 0.01, 0.05);
            int[] peaks = pfa.Find(out int[] posPeaks, out int[] negPeaks, bufPulse, 0, -1); 
            try
            {
                // First throws when no series has the heart-rate title; the empty catch then
                // leaves the series untouched and analysis continues.
                var bpmLine = _oxyPlotPulse.Model.Series.Where(r => r.Title == str_Pulse).First() as LineSeries; 
                bpmLine.Points.Clear();
                AddBpmLineSeries(_oxyPlotPulse.Model, bpmLine, pfa._RR, OxyColors.DarkGreen);
            }
            catch (Exception) { }

            BPM = pfa.GetBpm();
            if (BPM != 0)
            {
                var a = NibpOxiPlotHelper.AddLineAnnotaion(_oxyPlotPulse.Model, str_Pulse, BpmToOxiPlot(BPM, _oxyPlotPulse.Model), OxyColors.Black, LineAnnotationType.Horizontal);
      
                // Tag holds BPM so the handler set in OxyPlotInit labels this line with the
                // rounded rate; YAxisKey places it on the right-hand heart-rate axis.
                a.Tag = BPM;
                a.YAxisKey = str_Pulse;
                a.Selectable = false;
                a.LineStyle = LineStyle.Dot;
                a.Layer = AnnotationLayer.AboveSeries;
                a.TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom;
                a.FontSize = _oxyPlotPulse.Model.DefaultFontSize;
            }
            AddRRLineSeries(_oxyPlotPulse.Model, pfa._R_Ampl, OxyColors.DarkRed);
            int[] rr = pfa.GetRR(posPeaks, out double[] drr);
            // FindSBP returns an index into rr, so it is range-checked before use; no valid index
            // means no markers are drawn.
            int index_sbp = pfa.FindSBP(rr);
            if ((index_sbp >= 0) && (index_sbp < rr.Length))
            {
                if (IsResetManual == true)
                {
                    // rr holds sample indexes, so 23,500 becomes an SBP marker at 23.5 s.
                    SBP = rr[index_sbp] / NibpSamplesRate;
                }
                // Markers in the first 4 s are not drawn; SBP accepts exactly 4 s while DBP needs
                // more than 4 s.
                if (SBP >= 4)
                {
                    var a = NibpOxiPlotHelper.AddLineAnnotaion(_oxyPlotPulse.Model, "SBP", SBP, OxyColors.Black, LineAnnotationType.Vertical);
                    a.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Right;
                    a.Tag = SBP;
                }

                if (IsResetManual == true)
                {
                    // DBP is derived from the SBP time and the pressure record, so it must follow
                    // the SBP assignment above.
                    DBP = pfa.FindDBP(SBP, buffPressure);
                }
                if (DBP > 4)
                {
                    var a = NibpOxiPlotHelper.AddLineAnnotaion(_oxyPlotPulse.Model, "DBP", DBP, OxyColors.Black, LineAnnotationType.Vertical);
                    a.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left;
                    a.Tag = DBP;
                }

            }
            NibpOxiPlotHelper.AnnotaionRefresh(_oxyPlotPulse.Model);
            _oxyPlotPulse.InvalidatePlot(true);
        }

        private void автоToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunAnalysisAuto(true);
        }

        /// <summary>
        /// Setup order matters: combos are filled before the plots exist, so their change handlers
        /// return early and are called again explicitly after OxyPlotInit. Filters are created
        /// before subscribing to device data, because every batch is filtered as soon as it
        /// arrives. The last file is opened last, once plots, combos and device are ready.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;

            comboBoxPressure.Items.Clear();
            for (int i = 0; i < _nibpPressureLimits.Length; i++)
            {
                comboBoxPressure.Items.Add(String.Format("{0} / {1}  "+str_mmHg, _nibpPressureLimits[i], _nibpPressureMin[i]));
            }

            string strLang = SimpleLanguage.Translate("На экране {0} сек.");
            comboBoxTimeScale.Items.Clear();
            for (int i = 0; i < _nibpTimeScales.Length; i++)
            {
                string str = String.Format(strLang, _nibpTimeScales[i]);
                // A zero time scale would show the whole-record caption instead of a seconds
                // count.
                if (_nibpTimeScales[i] == 0)
                {
                    str = String.Format(SimpleLanguage.Translate("Вся запись"));
                }
                comboBoxTimeScale.Items.Add(str);
            }
            comboBoxTimeScale.SelectedIndex = comboBoxTimeScale.Items.Count - 3;

            comboBoxPulseAmpl.Items.Clear();
            for (int i = 0; i < _nibpPulseAxisMax.Length; i++)
            {
                comboBoxPulseAmpl.Items.Add(String.Format(str_FPG_Short+" +{0:F1} / {1:F1}  "+str_V,
                    _nibpPulseAxisMax[i], _nibpPulseAxisMin[i]));
            }
            // Set before OxyPlotInit, so the handler returns early here and is re-run below.
            comboBoxPulseAmpl.SelectedIndex = 4;

            OxyPlotInit();

            // Index 2 selects the 200 / 50 mmHg pair, which buttonMeasure_Click also uses as the
            // default measurement range.
            comboBoxPressure.SelectedIndex = 2;
            comboBoxPressure_SelectedIndexChanged(null, null);
            comboBoxTimeScale_SelectedIndexChanged(null, null);
            comboBoxPulseAmpl_SelectedIndexChanged(null, null);


            CreateFilters(4);
            nibpDevice = new NibpDevice();
            nibpDevice.AdcDataEvent += TrUsbLinkOnAdcDataEvent;

            OpenFile(Settings.Default.LastFile);

        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves window placement together with every setting changed during the session,
            // including LastFile and Language.
            Settings.Default.LastLocation = this.Location;
            Settings.Default.LastSize = this.Size;
            Settings.Default.Save();
        }

        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void buttonAnalysis_Click(object sender, EventArgs e)
        {
            RunAnalysisAuto(true);
        }

        private void comboBoxTimeScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_oxyPlotPulse == null) return;
            if (_oxyPlotPressure == null) return;
            int index = comboBoxTimeScale.SelectedIndex;
            // The -1 guard covers the moments when the combo has no selection.
            if (index == -1) return;
            double value = _nibpTimeScales[index];

            NibpOxiPlotHelper.AxisXview(_oxyPlotPressure.Model, value);
            
            NibpOxiPlotHelper.AxisXview(_oxyPlotPulse.Model, value);
            _oxyPlotPressure.InvalidatePlot(false);
            _oxyPlotPulse.InvalidatePlot(false);
        }

        private void poverkaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog is modal but timers still tick during it, so this flag stops
            // timerPlot_Tick from ending a measurement meanwhile.
            _calibDlg = true;
            FormPoverka d = new FormPoverka();
            d._nibp = nibpDevice;
            d.ShowDialog();
            _calibDlg = false;
        }

        private void calibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _calibDlg = true;
            FormCalibration d = new FormCalibration();
            d._nibp = nibpDevice;
            if (d.ShowDialog() == DialogResult.OK)
            {
                // After a confirmed calibration, acquisition is restarted so incoming data uses
                // the device's new calibration.
                buttonStop_Click(null, null);
                buttonStart_Click(null, null);
            }
            _calibDlg = false;
        }

        /// <summary>
        /// Applies the selected range to the pulse axis at Axes[1]; OxyPlotPulse_AutoScale drives
        /// this handler by setting SelectedIndex.
        /// </summary>
        private void comboBoxPulseAmpl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_oxyPlotPulse == null) return;
            int index = comboBoxPulseAmpl.SelectedIndex;
            if (index == -1) return;
            Axis AxisLeft = _oxyPlotPulse.Model.Axes[1];
            AxisLeft.Maximum = _nibpPulseAxisMax[index];
            AxisLeft.Minimum = _nibpPulseAxisMin[index];
            _oxyPlotPulse.InvalidatePlot(false);
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the change fired while the constructor sets the initial language, so startup
            // never asks to restart.
            if (loaded == false) return;

            SimpleLanguage.SetCurrentLanguage(comboLanguage.Text.ToLower());
            Settings.Default.Language = comboLanguage.Text.ToLower();

            if (MessageBox.Show("Restart now?","Translation",MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Application.Restart starts a new instance; Environment.Exit then ends this
                // process at once.
                Application.Restart();
                Environment.Exit(0);
            }
        }
    }
}
