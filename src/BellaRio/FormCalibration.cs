/*
 * Builds a calibration for the device's pressure sensor. Each Memorize pairs the live uncalibrated
 * reading with the manometer value typed in kPa, and the list is shown in kPa. OK writes the whole
 * list to the device with the current UTC time. The points start as a copy of the device's stored
 * calibration, and edits stay local until OK succeeds, so closing any other way leaves the device
 * unchanged. _nibp must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using NibpSystole;
using RenveLix;

namespace BellaRio
{
    /// <summary>
    /// Calibration of the device's pressure sensor against a reference manometer in kPa. OK
    /// writes the points with the current date to the device.
    /// </summary>
    public partial class FormCalibration : Form
    {
        public NibpDevice _nibp;
        /// <summary>
        /// Working copy of the points in the order they were memorized. CalibValue sorts them by
        /// sensor value, so that order does not matter on the device.
        /// </summary>
        private List<NibpDeviceCalibPoint> _points = new List<NibpDeviceCalibPoint>();

        public FormCalibration()
        {
            InitializeComponent();

            Text = SimpleLanguage.Translate(Text);
            foreach (Control c in new Control[] { buttonMemorize, buttonReset, buttonPump, labelManometer, labelPumpLimit })
            {
                c.Text = SimpleLanguage.Translate(c.Text);
            }
            // The prefix is added after the loop, so only the designer text goes through
            // translation.
            labelPumpLimit.Text = SimpleLanguage.Translate("до") + " " + labelPumpLimit.Text;
            foreach (ColumnHeader h in listViewPoints.Columns)
            {
                h.Text = SimpleLanguage.Translate(h.Text);
            }
        }

        private void FormCalibration_Load(object sender, EventArgs e)
        {
            NibpDeviceCalibData data = _nibp.CalibData;
            if (data.Points.Length > 0)
            {
                // The stored date is UTC file time, converted to local time for display.
                labelDate.Text = SimpleLanguage.Translate("Дата калибровки") + ": " + DateTime.FromFileTimeUtc(data.FileTimeUtc).ToLocalTime();
            }
            else
            {
                labelDate.Text = SimpleLanguage.Translate("Прибор не калиброван.");
            }
            _points.AddRange(data.Points);
            ShowPoints();
            // Calling the tick once fills the device label at once instead of after the first 200
            // ms tick.
            timerRefresh_Tick(null, null);
        }

        private void ShowPoints()
        {
            listViewPoints.Items.Clear();
            for (int i = 0; i < _points.Count; i++)
            {
                var item = new ListViewItem((i + 1).ToString());
                // Sensor is held in mmHg and shown in kPa: 75.01 / 7.501 gives 10.00.
                item.SubItems.Add((_points[i].Sensor / NibpDevice.kPa_mmHg).ToString("F2"));
                item.SubItems.Add(_points[i].Manometer.ToString("F2"));
                listViewPoints.Items.Add(item);
            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            labelDevice.Text = String.Format("{0}: {1:F2} {2}", SimpleLanguage.Translate("Прибор"),
                _nibp.PressureNotCalib / NibpDevice.kPa_mmHg, SimpleLanguage.Translate("кПа"));
        }

        private void buttonMemorize_Click(object sender, EventArgs e)
        {
            double manometer;
            // The current culture decides the decimal separator, so "12,5" parses under a comma
            // culture and fails under a dot one.
            if (!double.TryParse(textBoxManometer.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out manometer))
            {
                MessageBox.Show(SimpleLanguage.Translate("Неверный формат числа. Проверьте разделитель."));
                return;
            }
            // The sensor value is the single reading at the moment of the click, narrowed to float
            // as stored on the device.
            _points.Add(new NibpDeviceCalibPoint { Sensor = (float)_nibp.PressureNotCalib, Manometer = (float)manometer });
            ShowPoints();
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            _points.Clear();
            ShowPoints();
        }

        private void buttonPump_Click(object sender, EventArgs e)
        {
            // Toggles the pump: it inflates to 300 mmHg, about 40 kPa as the label states, then
            // deflates to 0.
            if (_nibp.Measured) _nibp.MeasureStop();
            else _nibp.MeasureStart(300, 0);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var data = new NibpDeviceCalibData { FileTimeUtc = DateTime.UtcNow.ToFileTimeUtc(), Points = _points.ToArray() };
            // WriteCalibration reads the data back, so CalibData shows what the device stored. On
            // failure the dialog stays open and the points are kept.
            if (!_nibp.WriteCalibration(data))
            {
                MessageBox.Show(SimpleLanguage.Translate("Ошибка записи калибровки."));
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void FormCalibration_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops a pump run started here, so it does not outlive the dialog.
            if (_nibp.Measured) _nibp.MeasureStop();
        }
    }
}
