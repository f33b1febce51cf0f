/*
 * Holds the main window's shared state and its start-up: the per-device configuration tables,
 * paths, parsed code lists and the loaded dictionary. At Load it builds the data folders from
 * path, reads the dictionary, and fills the configuration and code tables from the files beside
 * it. It then fills the port, baud-rate and address lists with their defaults.
 * FindDictionaryString is the lookup the other windows use, each passing its own dictionary list
 * and language index.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace NorvaRix
{
    public partial class Form1 : Form
    {
        // Адресный прибор: 15 зон, 127 извещателей и 40 каналов БВВ на зону, 4 ИТ.
        string[] BSHA_STATE = new string[15];
        string[] IT_STATE = new string[4];
        string[] IT_IDENTIFICAT = new string[4];
        string[] APIPRESENT = new string[15 * 127];
        string[] BVVPRESENT = new string[15 * 40];
        bool[] GROUP_BVVPRESENT = new bool[15 * 2];
        string[] DET_STATE_PRESENT = new string[15];
        string[] BVV_STATE_PRESENT = new string[15];
        string[] DET_IDENTIFICAT = new string[15 * 127];
        string[] BVV_IDENTIFICAT = new string[15 * 40];
        string[] BVVCH_IDENTIFICAT = new string[15 * 40];
        string[,] CONF_BSHA_STATE = new string[15, 7];
        string[,] CONF_DET_STATE_PRESENT = new string[15, 7];
        string[,] CONF_BVV_STATE_PRESENT = new string[15, 7];
        /// <summary>
        /// Rows follow the counts above (15 × 127 = 1905 rows, so the last row is 1904), with seven
        /// string columns per row.
        /// </summary>
        string[,] CONF_DET_IDENTIFICAT = new string[15 * 127, 7];
        string[,] CONF_BVV_IDENTIFICAT = new string[15 * 40, 7];
        string[,] CONF_BVVCH_IDENTIFICAT = new string[15 * 40, 7];
        string[,] CONF_IT_STATE = new string[4, 7];
        string[,] CONF_IT_IDENTIFICAT = new string[4, 7];

        // Прибор 1/832: 8 шлейфов, 4 блока кнопок, 4 блока выходов, по 8 идентификаторов на каждый.
        string[,] CONFIGLOOP832 = new string[8, 7];
        string[,] CONFIGILOOP832 = new string[8 * 8, 7];
        string[,] CONFIGBKN832 = new string[4, 7];
        string[,] CONFIGIBKN832 = new string[4 * 8, 7];
        string[,] CONFIGOUT832 = new string[4, 7];
        string[,] CONFIGIOUT832 = new string[4 * 8, 7];
        string[] LOOPSTATE = new string[8];
        string[] BKNSTATE = new string[4];
        string[] OUTSTATE = new string[4];
        string[] LOOPIDENTIFICAT = new string[8 * 8];
        string[] BKNIDENTIFICAT = new string[4 * 8];
        string[] OUTIDENTIFICAT = new string[4 * 8];

        /// <summary>
        /// This is the application folder. Every other data path is derived from it in Form1_Load,
        /// so it must hold its final value before the form is first shown.
        /// </summary>
        string path = Application.StartupPath;
        string pathConfDevice = "";
        string pathConfPCN = "";
        string pathBackup = "";
        string pathConf = "";
        string MyFolderConf = "Configuration";
        string folderNameConfiguration = "Configuration";
        string fileNameElverelAddressConfiguration = "ConfigurationElverelAddress.txt";
        string fileNameElverel832Configuration = "ConfigurationElverel832.txt";
        string fileNameElverel8Identuficat = "";
        string fileNameElverel4Identuficat = "";
        string fileNameElverel2Identuficat = "";
        string fileNameConf = "";

        ArrayList ListConfig = new ArrayList();
        ArrayList ListTmp = new ArrayList();
        ArrayList arrayFileTxt = new ArrayList();
        ArrayList ListCodeCV1500 = new ArrayList();
        ArrayList ListCodeElverelAddress = new ArrayList();
        ArrayList ListCodeElverel832 = new ArrayList();
        ArrayList ListCodeElverel8 = new ArrayList();
        ArrayList ListCodeElverel4 = new ArrayList();
        ArrayList ListCodeElverel2 = new ArrayList();
        /// <summary>
        /// Starts empty and is replaced by a device read or a loaded file, with one pipe-separated
        /// line per entry, such as "01|01|001|name".
        /// </summary>
        string[] arrayConfig = new string[0];
        string[] ArrayTxt = new string[0];
        structConfigElverelAddress[] CV1500Conf = new structConfigElverelAddress[0];
        structConfigElverelAddress[] ElverelAddressConf = new structConfigElverelAddress[0];
        structConfigElverelAddress[] Elverel832Conf = new structConfigElverelAddress[0];
        structConfigElverelAddress[] Elverel8Conf = new structConfigElverelAddress[0];
        structConfigElverelAddress[] Elverel4Conf = new structConfigElverelAddress[0];
        structConfigElverelAddress[] Elverel2Conf = new structConfigElverelAddress[0];

        /// <summary>
        /// The default object number; the object number text box is filled with it at Load.
        /// </summary>
        string ObjectNumber = "0001";
        int indexElverel = 0;
        // Язык: 0 - английский, 1 - русский, 3 - украинский.
        int il = 1;
        // Строки словаря "ключ|en|ru||uk".
        ArrayList Dictionary = new ArrayList();
        string WindowsName = "NorvaRix";
        bool ErrorReadCOM = false;
        bool EnReadFromDevice = true;

        // Типы событий для выпадающего списка таблицы кодов.
        string[] TypeCodeGriphon = { "A", "F", "T", "O", "C", "R", "S" };
        /// <summary>
        /// Parallel to TypeCodeGriphon: the name at each index belongs to the code letter at the
        /// same index, and both arrays hold seven entries.
        /// </summary>
        string[] TypeNameGriphon = { "Тревога", "Пожар", "Неисправность", "Взятие", "Снятие", "Восстановление", "Служебное" };

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // These are built at Load, not in field initializers, so they follow whatever path
            // holds when the form is first shown.
            pathConfDevice = path + "\\ConfDevice";
            pathConfPCN = path + "\\ConfPCN";
            pathBackup = path + "\\Backup";
            // CreateDirectory does nothing when the folder already exists, so files from earlier
            // runs are kept.
            Directory.CreateDirectory(pathConfDevice);
            Directory.CreateDirectory(pathConfPCN);
            Directory.CreateDirectory(pathBackup);
            fileNameElverel8Identuficat = path + "\\IdentificatElverel8.txt";
            fileNameElverel4Identuficat = path + "\\IdentificatElverel4.txt";
            fileNameElverel2Identuficat = path + "\\IdentificatElverel2.txt";

            Dictionary.Clear();
            string fn = path + "\\Dictionary.txt";
            if (File.Exists(fn))
            {
                // The file is read in the Windows-1251 code page. If the file is missing, the
                // dictionary stays empty and every lookup returns its key.
                string[] lines = File.ReadAllLines(fn, Encoding.GetEncoding(1251));
                for (int i = 0; i < lines.Length; i++)
                {
                    // Blank lines and lines starting with # are dropped. The empty-string test
                    // runs first, so Substring never sees an empty line.
                    if (lines[i] != "" && lines[i].Substring(0, 1) != "#") { Dictionary.Add(lines[i]); }
                }
            }

            // The dictionary is loaded first; the configuration and code tables follow, each from
            // its own file in the application folder.
            LoadFileConfigurationElverelAddress();
            ReadConfiguration832();
            ReadCodeCV1500(path + "\\CodeCV1500.txt");
            ReadCodeElverelAddress(path + "\\CodeElverelAddress.txt");
            ReadCodeElverel832(path + "\\CodeElverel832.txt");
            ReadCodeElverel8(path + "\\CodeElverel8.txt");
            ReadCodeElverel4(path + "\\CodeElverel4.txt");
            ReadCodeElverel2(path + "\\CodeElverel2.txt");

            comboBox_Port.Items.AddRange(SerialPort.GetPortNames());
            // With no serial ports present, the list stays empty and nothing is selected.
            if (comboBox_Port.Items.Count > 0) { comboBox_Port.SelectedIndex = 0; }
            comboBox_BaundRate.Items.AddRange(new object[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 });
            // Index 3 of the list above is 9600 baud.
            comboBox_BaundRate.SelectedIndex = 3;
            for (int i = 1; i <= 16; i++) { deviceAddresscomboBox.Items.Add(i); }
            // Addresses run from 1 to 16, so index 0 is address 1.
            deviceAddresscomboBox.SelectedIndex = 0;
            textBox_NumberObject.Text = ObjectNumber;
            textBox_Destination.Text = pathBackup;
            radioButton1.Checked = true;
        }

        /// <summary>
        /// Looks key up in the dictionary lines "key|en|ru||uk"; column il + 1 is the language.
        /// A missing key or an empty translation gives the key itself.
        /// </summary>
        private string FindDictionaryString(string key, int il)
        {
            // Delegates to the static lookup with this window's own dictionary.
            return FindDictionaryString(Dictionary, key, il);
        }

        internal static string FindDictionaryString(ArrayList dictionary, string key, int il)
        {
            for (int i = 0; i < dictionary.Count; i++)
            {
                // Each line is split on '|'. Column 0 is the key and column il + 1 is the
                // language, so il = 0 reads column 1 and il = 3 reads column 4, skipping the empty
                // column 3.
                string[] s = dictionary[i].ToString().Split('|');
                // Lines are scanned in order, and the first line with a matching key and a
                // non-empty entry in that column wins. A matching line that is too short is passed
                // over, not treated as an error. For a line "Loop|Loop|Шлейф", il = 1 gives s[2] =
                // "Шлейф".
                if (s[0] == key && s.Length > il + 1 && s[il + 1] != "")
                {
                    return s[il + 1];
                }
            }
            // When no line is usable, the key itself is returned, so an untranslated label shows
            // the key text.
            return key;
        }
    }
}
