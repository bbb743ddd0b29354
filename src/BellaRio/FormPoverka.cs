/*
 * Shows two readings, refreshed every 200 ms: the pressure a reference manometer should read and
 * the device's raw reading. The first is the live uncalibrated reading passed through the device
 * calibration. A pump toggle sweeps the range for comparison, and _nibp must be set before the
 * form loads.
 */
using System;
using System.Windows.Forms;
using NibpSystole;
using RenveLix;

namespace BellaRio
{
    /// <summary>
    /// Verification: the reading a reference manometer is expected to show, that is the
    /// calibrated pressure, beside the device's uncalibrated reading.
    /// </summary>
    public partial class FormPoverka : Form
    {
        public NibpDevice _nibp;

        public FormPoverka()
        {
            InitializeComponent();

            Text = SimpleLanguage.Translate(Text);
            foreach (Control c in new Control[] { labelExpectedTitle, labelCurrentTitle, labelRange, labelNotCalibrated, buttonPump })
            {
                c.Text = SimpleLanguage.Translate(c.Text);
            }
            // This is built after the loop and replaces the translated designer text.
            labelRange.Text = String.Format("{0} 0 {1} {2}", SimpleLanguage.Translate("от"), SimpleLanguage.Translate("до"),
                SimpleLanguage.Translate("40 кПа (300 мм.рт.ст.)"));
        }

        private void FormPoverka_Load(object sender, EventArgs e)
        {
            // CalibValue returns its input unchanged when there are fewer than two points, so both
            // lines would then show the same value.
            labelNotCalibrated.Visible = _nibp.CalibData.Points.Length < 2;
            timerRefresh_Tick(null, null);
        }

        private string PressureText(double mmHg)
        {
            // For 150 mmHg, 150 / 7.501 gives 20.00 kPa, shown beside 150 mmHg.
            return String.Format("{0:F2} {1}   {2:F0} {3}", mmHg / NibpDevice.kPa_mmHg, SimpleLanguage.Translate("кПа"),
                mmHg, SimpleLanguage.Translate("мм.рт.ст."));
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            labelExpected.Text = PressureText(_nibp.CalibValue(_nibp.PressureNotCalib));
            labelCurrent.Text = PressureText(_nibp.PressureNotCalib);
        }

        private void buttonPump_Click(object sender, EventArgs e)
        {
            if (_nibp.Measured) _nibp.MeasureStop();
            else _nibp.MeasureStart(300, 0);
        }

        private void FormPoverka_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops a pump run left going, so it does not outlive the dialog.
            if (_nibp.Measured) _nibp.MeasureStop();
        }
    }
}
