/*
 * Translates interface strings, using the Russian text itself as the lookup key. Load must be
 * called before Translate, since it creates the table Translate reads, and SetCurrentLanguage
 * picks which inner dictionary is used. A key or language with no entry comes back unchanged,
 * which is the case for every key under "ru" because its dictionary stays empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Schema;

namespace NibpSystole
{
    public class SimpleLanguage
    {
        /// <summary>
        /// Defaults to "en"; a code not present in entries makes Translate return its input.
        /// </summary>
        private static String currentLanguage = "en";

        private static Dictionary<String, Dictionary<String, String>> entries;

        public static void Load()
        {
            // Each call rebuilds the whole table; keys must be distinct within a dictionary
            // because Dictionary.Add throws on a duplicate.
            entries = new Dictionary<String, Dictionary<String, String>>();

            Dictionary<String, String> ru = new Dictionary<String, String>();
            Dictionary<String, String> en = new Dictionary<String, String>();

            entries.Add("ru", ru);
            entries.Add("en", en);


            en.Add("Включить", "On");
            en.Add("Выключить", "Off");
            en.Add("Давление", "Pressure");
            en.Add("мм.рт.ст.", "mmHg");
            en.Add("кПа", "kPa");
            en.Add("от", "from");
            en.Add("до", "to");
            en.Add("Фотоплетизмограмма (ФПГ)", "Photoplethysmogram (PPG)");
            en.Add("ФПГ", "PPG");
            en.Add("В", "V");
            en.Add("Время", "Time");
            en.Add("сек.", "s");
            en.Add("ЧСС", "Pulse");
            en.Add("уд.мин.", "bpm");
            en.Add("Поверка", "Verification");
            en.Add("Калибровка", "Calibration");
            en.Add("Информация", "Info");
            en.Add("Прибор", "Device");
            en.Add("Выполнить", "Run");
            en.Add("Анализ", "Analysis");
            en.Add("Выход", "Exit");
            en.Add("Экспорт измерений", "Export measurements");
            en.Add("Записать", "Record");
            en.Add("Открыть", "Open");
            en.Add("Файл", "File");
            en.Add("Измерение", "Measure");
            en.Add("Прервать", "Abort");
            en.Add("Вид", "View");
            en.Add("Справка", "Help");
            en.Add("Нейроботикс Систола", "Calsavik Systole");
            en.Add("Точка калибровки", "Calibration point");
            en.Add("Запомнить", "Memorize");
            en.Add("Сброс", "Reset");
            en.Add("Накачка", "Pump");
            en.Add("Прибор (кПа)", "Device (kPa)");
            en.Add("Манометр (кПа)", "Manometer (kPa)");
            en.Add("Манометр", "Manometer");
            en.Add("Показания манометра (ожидаемые)", "Manometer values (expected)");
            en.Add("Показания прибора (текущие)", "Device values (current)");
            en.Add("40 кПа (300 мм.рт.ст.)", "40 kPa (300 mmHg)");
            en.Add("Дата калибровки", "Calibration date");
            en.Add("Ошибка записи калибровки.", "Error while recording calibration");
            en.Add("Прибор не калиброван.", "Device is not calibrated");
            en.Add("Неверный формат числа. Проверьте разделитель.", "Incorrect number format. Check the delimiter");
            // The {0} placeholder is kept in both texts so a formatted argument still fits after
            // translation.
            en.Add("На экране {0} сек.", "{0} s/screen");
            en.Add("Вся запись", "Fit to screen");
            en.Add("Проверьте подключение прибора.", "Check device connection");
            en.Add("Систола", "Systole");
            en.Add("Новый файл", "New file");
            en.Add("Файлы данных", "Data files");

        }

        public static void SetCurrentLanguage(String lang)
        {
            currentLanguage = lang;
        }

        public static String Translate(String input)
        {
            // entries is null until Load runs, so calling this first throws.
            if (entries.ContainsKey(currentLanguage))
            {
                Dictionary<String, String> dicter = entries[currentLanguage];
                if (dicter.ContainsKey(input))
                {
                    return dicter[input];
                }
            }

            return input;
        }
    }
}
