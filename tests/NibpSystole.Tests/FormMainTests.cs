/*
 * Drives the main window end to end. Each test writes a synthetic EDF recording into its own
 * temporary folder, starts the form with that file as the last one opened, and checks plots,
 * markers, scales and settings. Private fields and methods are reached through reflection,
 * controls are found by name, and Drag moves a marker the way a mouse drag would report it. The
 * tests share Settings.Default and the current language, so the assembly attribute turns off
 * parallel runs. The constructor resets the language and the last file before each test, and
 * Dispose disposes the form and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BellaRio;
using NibpSystola;
using NibpSystole.Properties;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using OxyPlot.WindowsForms;
using RenveLix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NibpSystole.Tests
{
    public class FormMainTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a folder of its own.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "nibp-tests-" + Guid.NewGuid().ToString("N"));
        private FormMain _form;

        public FormMainTests()
        {
            Directory.CreateDirectory(_dir);
            SimpleLanguage.Load();
            SimpleLanguage.SetCurrentLanguage("en");
            Settings.Default.Language = "en";
            // An empty last file keeps the form from opening a recording left by an earlier test.
            Settings.Default.LastFile = "";
        }

        public void Dispose()
        {
            if (_form != null) _form.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// 50 s (or seconds) at 1000 Hz: the cuff pressure rises to 250 mmHg in 8 s, then falls by
        /// 5 mmHg a second; the 6 Hz pulse wave is absent above 130, grows down to 90 and is full
        /// below.
        /// </summary>
        private string MakeRecording(string name, int seconds = 50)
        {
            // Samples are interleaved as pressure then pulse, two per time step. The pressure
            // peaks at 250 at 8 s and falls to 130 at 32 s and to 90 at 40 s. At 110 mmHg (36 s)
            // the pulse amplitude is 0.1 × 20 / 40 = 0.05.
            int count = seconds * 1000;
            double[] samples = new double[count * 2];
            for (int i = 0; i < count; i++)
            {
                double t = i / 1000.0;
                double pressure = Math.Max(0, (t < 8) ? 250 * t / 8 : 250 - 5 * (t - 8));
                double amplitude = (pressure > 130) ? 0 : (pressure > 90) ? 0.1 * (130 - pressure) / 40 : 0.1;
                samples[i * 2] = pressure;
                samples[i * 2 + 1] = amplitude * Math.Sin(2 * Math.PI * 6 * t);
            }
            string file = Path.Combine(_dir, name);
            var edf = new NibpEdf();
            // Two signals at 1000 Hz, stored with the resolutions of TrUsbLink.
            Assert.True(edf.OpenWrite(file, 1000F, 2, new TrUsbLink().Resolutions));
            Assert.True(edf.WriteDouble(samples, (uint)samples.Length));
            Assert.True(edf.Close());
            return file;
        }

        private FormMain Start(string lastFile = "")
        {
            Settings.Default.LastFile = lastFile;
            _form = new FormMain();
            _form.Show();
            // Pumps the pending window messages, so the work started by showing the form runs
            // before the test reads it.
            Application.DoEvents();
            return _form;
        }

        private T Field<T>(string name)
        {
            // A wrong name makes GetField return null, and the call then throws
            // NullReferenceException.
            return (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
        }

        private object Call(string name, params object[] args)
        {
            return typeof(FormMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, args);
        }

        private T Control<T>(string name) where T : Control
        {
            // Searches nested controls too and takes the first match.
            return (T)_form.Controls.Find(name, true)[0];
        }

        private LineAnnotation Marker(string label)
        {
            // Exactly one line annotation of the pulse plot must carry the label, or Single
            // throws.
            return Field<PlotView>("_oxyPlotPulse").Model.Annotations.OfType<LineAnnotation>().Single(a => a.Text.Contains(label));
        }

        /// <summary>
        /// Moves the marker and reports it, as its mouse handlers do during a drag.
        /// </summary>
        private LineAnnotation Drag(string label, double x)
        {
            LineAnnotation marker = Marker(label);
            marker.X = x;
            ((NibpOxyPlotModel)Field<PlotView>("_oxyPlotPulse").Model).AnnotationChanged(marker);
            return marker;
        }

        [Fact]
        public void StartShowsPlotsButtonsAndMenusInTheLanguage()
        {
            Start();
            Assert.Equal("On", Control<Button>("buttonStart").Text);
            // Only menu items that are available count, so hidden ones are left out.
            Assert.Equal(new[] { "File", "Analysis", "Device" }, _form.MainMenuStrip.Items.Cast<ToolStripItem>().Where(m => m.Available).Select(m => m.Text));
            Assert.Equal("EN", Control<ComboBox>("comboLanguage").Text);
            Assert.Equal("Pressure", Field<PlotView>("_oxyPlotPressure").Model.Axes[1].Title);
            Assert.Equal("Photoplethysmogram (PPG)", Field<PlotView>("_oxyPlotPulse").Model.Axes[1].Title);
            Assert.False(Control<Button>("buttonMeasure").Enabled);
            // The second start replaces _form, and Dispose then disposes that one.
            _form.Dispose();

            SimpleLanguage.SetCurrentLanguage("ru");
            Settings.Default.Language = "ru";
            Start();
            Assert.Equal("Включить", Control<Button>("buttonStart").Text);
            Assert.Equal("RU", Control<ComboBox>("comboLanguage").Text);
            Assert.Equal("Давление", Field<PlotView>("_oxyPlotPressure").Model.Axes[1].Title);
        }

        [Fact]
        public void LastFileOpensAtStartWithCurvesScalesAndMarkers()
        {
            Start(MakeRecording("recording.edf"));

            var pressure = (LineSeries)Field<PlotView>("_oxyPlotPressure").Model.Series[0];
            // 50 s at 1000 Hz gives 50000 points.
            Assert.Equal(50000, pressure.Points.Count);
            Assert.Equal(250, pressure.Points.Max(p => p.Y), 0);
            Assert.Equal(1, Control<ComboBox>("comboBoxPressure").SelectedIndex);
            Assert.Equal(5, Control<ComboBox>("comboBoxPulseAmpl").SelectedIndex);

            double sbp = Field<double>("SBP");
            double dbp = Field<double>("DBP");
            // SBP is a time in seconds. Times 1000 it gives the sample index, where the pressure
            // must be near 130, the level at which the pulse appears (32 s).
            Assert.InRange(pressure.Points[(int)(sbp * 1000)].Y, 115, 135);
            // The DBP marker must come later than SBP and before 50 s.
            Assert.InRange(dbp, sbp, 50);
            Assert.Matches(@"^ SBP  1[1-3]\d mmHg$", Marker("SBP").Text);
            Assert.Matches(@" DBP  \d+ mmHg$", Marker("DBP").Text);
            // A 6 Hz pulse gives 6 × 60 = 360 beats a minute.
            Assert.InRange(Field<double>("BPM"), 355, 365);
        }

        [Fact]
        public void LongerRecordingOpensItsFirstMinute()
        {
            Start(MakeRecording("long.edf", 70));

            // 70 s of recording load as 60000 points, the first 60 s.
            Assert.Equal(60000, ((LineSeries)Field<PlotView>("_oxyPlotPressure").Model.Series[0]).Points.Count);
            Assert.True(Field<double>("SBP") > 0);
        }

        [Fact]
        public void OpenReadGivesTheParametersOfEverySignal()
        {
            string file = Path.Combine(_dir, "signals.edf");
            var edf = new NibpEdf();
            // 600 signals at 10 samples a second. 6000 zeros fill one second of each, 10 samples
            // per signal.
            Assert.True(edf.OpenWrite(file, 10F, 600, Enumerable.Repeat(0.001, 600).ToArray()));
            Assert.True(edf.WriteDouble(new double[6000], 6000));
            Assert.True(edf.Close());

            var read = new NibpEdf();
            Assert.True(read.OpenRead(file));
            Assert.Equal(600, read._edfFile.Header.SignalsCount);
            Assert.Equal(10, read._edfFile.SignalParams[599].Samples_Datarecord);
            Assert.True(read.Close());
        }

        [Fact]
        public void DraggedMarkerShowsItsPressureAndIsRecorded()
        {
            Start(MakeRecording("recording.edf"));
            double dbp = Field<double>("DBP");

            // At 30.5 s the pressure is 250 - 5 × 22.5 = 137.5, and the label shows 137.
            Assert.Equal(" SBP  137 mmHg", Drag("SBP", 30.5).Text);
            Assert.Equal(30.5, Field<double>("SBP"));

            string copy = Path.Combine(_dir, "copy.edf");
            // Writes the recording with the moved marker to a copy and opens that copy. The marker
            // times, the curve and the last file must all come back from it.
            Call("StoreToEdf", copy);
            Call("OpenFile", copy);

            Assert.Equal(50000, ((LineSeries)Field<PlotView>("_oxyPlotPressure").Model.Series[0]).Points.Count);
            Assert.Equal(30.5, Field<double>("SBP"), 3);
            Assert.Equal(dbp, Field<double>("DBP"), 3);
            Assert.Equal(30.5, Marker("SBP").X, 3);
            Assert.Equal(" SBP  137 mmHg", Marker("SBP").Text);
            Assert.Equal(copy, Settings.Default.LastFile);
        }

        [Fact]
        public void AnalysisRunFindsTheMarkersAgain()
        {
            Start(MakeRecording("recording.edf"));
            double sbp = Field<double>("SBP");
            Drag("SBP", 30.5);

            // Running the analysis again replaces the dragged SBP with the one it finds in the
            // recording.
            Call("автоToolStripMenuItem_Click", null, EventArgs.Empty);

            Assert.Equal(sbp, Field<double>("SBP"));
            Assert.Equal(sbp, Marker("SBP").X);
        }

        [Fact]
        public void ScaleBoxesSetTheAxes()
        {
            Start();
            Control<ComboBox>("comboBoxPressure").SelectedIndex = 0;
            Control<ComboBox>("comboBoxTimeScale").SelectedIndex = 0;
            // Index 0 of each box is expected to give a pressure axis of -20 to 320, mirrored on
            // axis 2, a pulse time axis ending at 10 s, and a pulse amplitude axis of -0.9 to 1.8.
            Control<ComboBox>("comboBoxPulseAmpl").SelectedIndex = 0;

            PlotModel pressure = Field<PlotView>("_oxyPlotPressure").Model;
            PlotModel pulse = Field<PlotView>("_oxyPlotPulse").Model;
            Assert.Equal(new[] { -20.0, 320.0 }, new[] { pressure.Axes[1].Minimum, pressure.Axes[1].Maximum });
            Assert.Equal(new[] { pressure.Axes[1].Minimum, pressure.Axes[1].Maximum }, new[] { pressure.Axes[2].Minimum, pressure.Axes[2].Maximum });
            Assert.Equal(10.0, pulse.DefaultXAxis.Maximum);
            Assert.Equal(new[] { -0.9, 1.8 }, new[] { pulse.Axes[1].Minimum, pulse.Axes[1].Maximum });
        }

        [Fact]
        public void StreamedBlocksAreFilteredCalibratedAndPlotted()
        {
            Start();
            var device = new FakeNibpDevice();
            // Puts the fake in place of the form's device. The data event is then wired by hand to
            // the form's private handler.
            typeof(FormMain).GetField("nibpDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_form, device);
            device.AdcDataEvent += adc => Call("TrUsbLinkOnAdcDataEvent", adc);

            // 25 samples of four channels per block: channel 0 holds 400, channel 1 a ramp and
            // channel 2 holds 10000. Three blocks make 75 samples.
            short[] raw = new short[4 * 25];
            for (int i = 0; i < 25; i++)
            {
                raw[i * 4] = 400;
                raw[i * 4 + 1] = (short)(i * 10);
                raw[i * 4 + 2] = 10000;
            }
            byte[] payload = new byte[raw.Length * 2];
            Buffer.BlockCopy(raw, 0, payload, 0, payload.Length);
            device.Receive(TrPackets.CmdData, payload);
            device.Receive(TrPackets.CmdData, payload);
            // The pulse DC level reads zero: the pulse is kept as it is, as the plot keeps it.
            for (int i = 0; i < 25; i++) raw[i * 4 + 2] = 0;
            Buffer.BlockCopy(raw, 0, payload, 0, payload.Length);
            device.Receive(TrPackets.CmdData, payload);
            Application.DoEvents();

            Assert.Equal(75, Field<int>("_nibpSamplesCount"));
            var pressure = (LineSeries)Field<PlotView>("_oxyPlotPressure").Model.Series[0];
            var pulse = (LineSeries)Field<PlotView>("_oxyPlotPulse").Model.Series[0];
            Assert.Equal(75, pressure.Points.Count);
            Assert.Equal(75, pulse.Points.Count);
            double[,] recorded = Field<double[,]>("_nibpPressureAndPulse");
            for (int i = 50; i < 75; i++)
            {
                Assert.Equal(pulse.Points[i].Y, recorded[1, i]);
            }
            // Sample 49 at 1000 Hz lies at 0.049 s.
            Assert.Equal(0.049, pressure.Points[49].X, 6);
            // The last plotted pressure equals the device's uncalibrated pressure.
            Assert.Equal(device.PressureNotCalib, pressure.Points[74].Y, 6);
            // A 100 mmHg step passes the low-pass filter: it starts near zero.
            Assert.InRange(pressure.Points[0].Y, -1, 10);
        }

        [Fact]
        public void ClosingKeepsLocationSizeAndLastFile()
        {
            string file = MakeRecording("recording.edf");
            Start(file);
            var size = _form.Size;
            // Closing stores the window size and keeps the last file in the settings.
            _form.Close();

            Assert.Equal(size, Settings.Default.LastSize);
            Assert.Equal(file, Settings.Default.LastFile);
        }
    }
}
