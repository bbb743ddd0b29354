using System;
using System.Windows.Forms;
using BellaRio;
using NibpSystole.Properties;

namespace NibpSystole
{
    static class Program
    {
        /// <summary>
        /// The language tables are loaded before FormMain's constructor translates its texts.
        /// </summary>
        [STAThread]
        static void Main()
        {
            SimpleLanguage.Load();
            SimpleLanguage.SetCurrentLanguage(Settings.Default.Language);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
