/*
 * Reads event-code tables and the "Варта 1/832" device configuration, and turns them into a
 * configuration grid and files. ReadCodeElverel8 and ReadCodeElverel832 parse pipe-separated code
 * files into ListCodeElverel8/ListCodeElverel832, the code grid and arrays of
 * structConfigElverelAddress. LoadConfig832FromDevice opens the serial port and queries loop,
 * output and button states, then identifiers, storing them in the shared
 * LOOPSTATE/OUTSTATE/BKNSTATE and LOOPIDENTIFICAT/BKNIDENTIFICAT/OUTIDENTIFICAT arrays. It then
 * calls FormationListConfiguration832, which fills dataGridView_Config, ListConfig and arrayConfig
 * and writes them to a text file. BuildFileConfigurationsElverel832 reads Elverel832Conf, so
 * ReadCodeElverel832 must have created it first; it writes one ".elverel" file for each group 0–99
 * that yields at least one event line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace NorvaRix
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// One parsed record of an event-code file; ReadCodeElverel8 and ReadCodeElverel832 create
        /// one for each accepted seven-field line, in file order.
        /// </summary>
        struct structConfigElverelAddress//структура конфигурации для прибора с использованием адреса объекта
        {
            /// <summary>
            /// First field of the line; BuildFileConfigurationsElverel832 writes Q:3 when it is
            /// exactly "R" and Q:1 for any other value.
            /// </summary>
            public string ER; //используются при передаче инф. радиоканал (R) или в кодограммной
            /// <summary>
            /// Second field of the line, written after "#C:" in each generated event line.
            /// </summary>
            public string code;
            /// <summary>
            /// Sixth field; "XXX" expands to every object number 000–255 that the read
            /// configuration contains, any other value is written as one object number.
            /// </summary>
            public string zone;
            /// <summary>
            /// Seventh field, written after "T:".
            /// </summary>
            public string EventType;
            /// <summary>
            /// Third field, written after "M:".
            /// </summary>
            public string name;
            /// <summary>
            /// Fourth field as an integer, or -1 when it does not parse; only records holding 0–99
            /// are written out by BuildFileConfigurationsElverel832.
            /// </summary>
            public int namberGroup;
            /// <summary>
            /// Fifth field; exactly "GD" makes output depend on the group being found in the read
            /// configuration, any other value skips that check.
            /// </summary>
            public string groupSD;
            /// <summary>
            /// Zero-based index of the record in its array.
            /// </summary>
            public int n;//сквозной номер записи

        }

        //-----------------------------------------------------------------------------------
        // загрузка кодов событий из файла "Показания прибора.txt"
        private void ReadCodeElverel8(String fn)
        {
            // Fills ListCodeElverel8, the code table and Elverel8Conf from the event-code file. A
            // null, empty or missing file name leaves all three unchanged.
            if(fn != null && fn != "")
            {
                // A path to a file that does not exist changes nothing and shows no message.
                if (System.IO.File.Exists(fn) == true)
                {
                    // Cleared only after the file is known to exist, so a bad path keeps the
                    // previous list.
                    ListCodeElverel8.Clear();
                    // Code page 1251 decodes the Cyrillic text in the file.
                    System.IO.StreamReader myFile = new System.IO.StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
                    string myString = "";
                    ClearTableCode();
                    // Reading stops at end of file or at the end marker; lines after the marker
                    // are ignored.
                    while (myString != null && myString != "#end configuration" )
                    {
                        myString = myFile.ReadLine();
                        if (myString != null)
                        {
                            // RemoveEmptyEntries collapses empty fields, so "R||Name|3|GD|XXX|1"
                            // yields six parts and is dropped, while "R|E1|Name|3|GD|XXX|1" yields
                            // seven and is kept.
                            string[] split = myString.Split(new Char[] { '|' },StringSplitOptions.RemoveEmptyEntries );
                            // A blank or all-pipe line gives no parts; continue leaves myString as
                            // the raw line, which is not null, so reading goes on.
                            if (split.Length == 0) continue;
                            string tmp = split[0].Trim();
                            string sub = tmp.Length > 0 ? tmp.Substring(0, 1) : "";
                            // Lines are kept only with exactly seven parts and a first part not
                            // starting with "#", so comment and header lines are skipped.
                            if (split.Length == 7 && sub != "#")
                            {
                                // Parts are rejoined untrimmed; trimming happens when the struct
                                // array is built below.
                                ListCodeElverel8.Add(split[0] + "|" + split[1] + "|" + split[2] + "|" + split[3] + "|" +
                                split[4] + "|" + split[5] + "|" + split[6]);
                            }
                            // The loop test sees the trimmed, lower-cased first field, so the end
                            // marker matches in any letter case and with surrounding spaces.
                            myString = split[0].Trim().ToLower();
                               
                        }
                    }
                    myFile.Close();
                    // The grid is filled from the accepted lines only, after the file is closed.
                    FillingTableCode(ListCodeElverel8);
                    int lt = ListCodeElverel8.Count;
                    // The array is rebuilt on every call with one entry per accepted line; a file
                    // with none gives an empty array.
                    Elverel8Conf = new structConfigElverelAddress[lt];
                    for (int i = 0; i < lt; i++)
                    {
                        Elverel8Conf[i].n = i;
                        string tmpstr = ListCodeElverel8[i].ToString();
                        string[] split1 = tmpstr.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        Elverel8Conf[i].ER = split1[0].Trim();
                        Elverel8Conf[i].code = split1[1].Trim();
                        Elverel8Conf[i].name = split1[2].Trim();
                        int nb = -1;
                        try
                        {
                            // Convert.ToInt32 accepts surrounding white space, so " 7 " gives 7,
                            // while "G7" throws and leaves -1.
                            nb = System.Convert.ToInt32(split1[3]);
                        }
                        catch
                        {
                            nb = -1;
                        }
                        Elverel8Conf[i].namberGroup = nb;
                        // Indexes 4 to 6 exist because only seven-part lines were stored.
                        Elverel8Conf[i].groupSD = split1[4].Trim();
                        Elverel8Conf[i].zone = split1[5].Trim();
                        Elverel8Conf[i].EventType = split1[6].Trim();
                    }//for i
                }//if
            }
        }//void
        // -------------------------чтение конфигурации прибора "Варта 1/8" или "Варта 1/816" из файла----------------------------
        private void LoadConfig8UFromFile()
        {

        }//void
        // -------------------------чтение конфигурации прибора "Варта 1/832" с прибора -------------------------
        private void LoadConfig832FromDevice()
        {
            // Every query loop below runs only while this flag stays true; the loop-state stage
            // clears it after five empty answers for one row, which also ends every later stage.
            EnReadFromDevice = true;
            bool resultInit = OpenSerialPort();

            // On failure the method returns before any progress window or state array is touched.
            if (resultInit == false)
            {
                System.Windows.Forms.MessageBox.Show(FindDictionaryString("Port", il) + " " +
                    serialPort1.PortName + " " + FindDictionaryString("Is not accessible!!!", il), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // выясним количество опрашиваемых шлейфов , или нет
            int nb = 0; //сумма шлейфов
            int maxProgress = 0;
            // Rows whose first column is non-empty are counted across the six tables; the sum only
            // sets the progress bar maximum.
            for (int i = 0; i < CONFIGBKN832.GetLength(0); i++)
            {
                if (CONFIGBKN832[i, 0] != "")
                {
                    nb++;
                }
            }
            for (int i = 0; i < CONFIGLOOP832.GetLength(0); i++)
            {
                if (CONFIGLOOP832[i, 0] != "")
                {
                    nb++;
                }
            }
            for (int i = 0; i < CONFIGOUT832.GetLength(0); i++)
            {
                if (CONFIGOUT832[i, 0] != "")
                {
                    nb++;
                }
            }
            for (int i = 0; i < CONFIGILOOP832.GetLength(0); i++)
            {
                if (CONFIGILOOP832[i, 0] != "")
                {
                    nb++;
                }
            }
            for (int i = 0; i < CONFIGIBKN832.GetLength(0); i++)
            {
                if (CONFIGIBKN832[i, 0] != "")
                {
                    nb++;
                }
            }
            for (int i = 0; i < CONFIGIOUT832.GetLength(0); i++)
            {
                if (CONFIGIOUT832[i, 0] != "")
                {
                    nb++;
                }
            }
            nb++; // + шлейф 35
            maxProgress += nb;
            // The progress window is opened only after the port opened and is closed once all
            // stages end.
            DownloadProgectsForm DPForm = new DownloadProgectsForm(Dictionary);
            DPForm._il = il;
            DPForm.Show();
            DPForm.ProgressMax = maxProgress;
            DPForm.ProgressValue = 0;
            //запрос состояний шлейфов и реле
            int LENBUF = 20;
            int counter1 = 0;
            // Loop-state rows get five tries; the stages after it get three.
            int maxCounter = 5;
            // The device address is one more than indexElverel. FormationListConfiguration832 puts
            // the same value in the input field.
            int taddr = indexElverel + 1;
            //запрашиваем состояния шлейфов 
            string ReadingAnsver = "";
            // count holds consecutive empty answers for the current row; loopidx is the row being
            // queried.
            int count = 0, loopidx = 0;
            while (loopidx < CONFIGLOOP832.GetLength(0) && EnReadFromDevice)
            {
                // Columns 3–5 of the row go into the request, and column 6 names the answer type
                // for ReadFlow and for the switch below.
                byte[] buffMessege = FormationCommandRead832(taddr, CONFIGLOOP832[loopidx, 3],
                CONFIGLOOP832[loopidx, 4], CONFIGLOOP832[loopidx, 5], LENBUF);
                ReadingAnsver = ReadFlow(buffMessege, CONFIGLOOP832[loopidx, 6]);
                // Lets the window repaint and handle input between requests.
                System.Windows.Forms.Application.DoEvents();
                // An empty answer means no reply; the same row is requested again on the next
                // pass.
                if (ReadingAnsver != "")
                {
                    switch (CONFIGLOOP832[loopidx, 6])
                    {
                        case "TS":
                            // The first two characters are kept as the loop state; "00" later
                            // makes the identifier stage skip that loop. Rows of another type are
                            // read but not stored.
                            LOOPSTATE[loopidx] = ReadingAnsver.Substring(0, 2);
                            break;
                    }
                    count = 0;
                    loopidx++;
                    // Every row is queried and counted, including those with an empty first
                    // column, so counter1 can exceed maxProgress; if the setter throws, the bar is
                    // set to its maximum.
                    try
                    {
                        DPForm.ProgressValue = counter1;
                    }
                    catch
                    {
                        DPForm.ProgressValue = maxProgress;
                    }
                    counter1++;
                }
                else
                {
                    count++;
                }
                // The fifth empty answer skips the row and clears the flag, so later stages do not
                // run, yet the window and port are still closed and FormationListConfiguration832
                // still runs on whatever the arrays hold.
                if (count >= maxCounter)
                {
                    loopidx++;
                    counter1++;
                    count = 0;
                    EnReadFromDevice = false;
                }
            }//ШЛЕЙФЫ
            count = 0;
            loopidx = 0;
            // From here on, three empty answers skip the row or loop and move on without stopping
            // the read.
            maxCounter = 3;
            //OUT
            while (loopidx < CONFIGOUT832.GetLength(0) && EnReadFromDevice)
            {
                byte[] buffMessege = FormationCommandRead832(taddr, CONFIGOUT832[loopidx, 3],
                CONFIGOUT832[loopidx, 4], CONFIGOUT832[loopidx, 5], LENBUF);
                ReadingAnsver = ReadFlow(buffMessege, CONFIGOUT832[loopidx, 6]);
                System.Windows.Forms.Application.DoEvents();
                if (ReadingAnsver != "")
                {
                    switch (CONFIGOUT832[loopidx, 6])
                    {
                        case "BS":
                            // Only "BS" answers are stored as output states.
                            OUTSTATE[loopidx] = ReadingAnsver.Substring(0, 2);
                            break;
                    }
                    count = 0;
                    loopidx++;
                    try
                    {
                        DPForm.ProgressValue = counter1;
                    }
                    catch
                    {
                        DPForm.ProgressValue = maxProgress;
                    }
                    counter1++;
                }
                else
                {
                    count++;
                }
                if (count >= maxCounter)
                {
                    loopidx++;
                    counter1++;
                    count = 0;
                }
            }//OUT 
            //запрашиваем состояния кнопок
            loopidx = 0;
            count = 0;
            while (loopidx < CONFIGBKN832.GetLength(0) && EnReadFromDevice)
            {
                byte[] buffMessege = FormationCommandRead832(taddr, CONFIGBKN832[loopidx, 3],
                CONFIGBKN832[loopidx, 4], CONFIGBKN832[loopidx, 5], LENBUF);
                ReadingAnsver = ReadFlow(buffMessege, CONFIGBKN832[loopidx, 6]);
                System.Windows.Forms.Application.DoEvents();
                if (ReadingAnsver != "")
                {
                    switch (CONFIGBKN832[loopidx, 6])
                    {
                        case "TS":
                            // Only "TS" answers are stored as button states.
                            BKNSTATE[loopidx] = ReadingAnsver.Substring(0, 2);
                            break;
                    }
                    count = 0;
                    loopidx++;
                    try
                    {
                        DPForm.ProgressValue = counter1;
                    }
                    catch
                    {
                        DPForm.ProgressValue = maxProgress;
                    }
                    counter1++;
                }
                else
                {
                    count++;
                }
                if (count >= maxCounter)
                {
                    loopidx++;
                    counter1++;
                    count = 0;
                }
            }//BKN
            //запрашиваем идентификаторы
            loopidx = 0;
            count = 0;
            // The same index selects the CONFIGIBKN832 row, so that table needs at least
            // BKNSTATE.Length rows.
            while (loopidx < BKNSTATE.Length && EnReadFromDevice)
            {
                // A state of "00" skips the button with no request and no progress step; any other
                // value, null included, is queried.
                if (BKNSTATE[loopidx] != "00")
                {
                    byte[] buffMessege = FormationCommandRead832(taddr, CONFIGIBKN832[loopidx, 3],
                    CONFIGIBKN832[loopidx, 4], CONFIGIBKN832[loopidx, 5], LENBUF);
                    ReadingAnsver = ReadFlow(buffMessege, CONFIGIBKN832[loopidx, 6]);
                    System.Windows.Forms.Application.DoEvents();
                    string sIndefication = "";
                    // Decoded before the empty check; for an empty answer the result is not used.
                    sIndefication = EncodingIdentificator832(ReadingAnsver);

                    if (ReadingAnsver != "")
                    {
                        // Each button owns eight slots starting at loopidx*8, so BKNIDENTIFICAT
                        // needs 8 × BKNSTATE.Length entries; button 2 fills slots 16–23 with zone
                        // 37.
                        int seq = loopidx * 8;//костыль !!!!!!!!!!!!!!!!!!!
                        // The first slot is written for any answer type; slots two to eight are
                        // filled only for "IB".
                        BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 1.ToString() + "|" +
                        FindDictionaryString("Loop", il) + "-1 - " + sIndefication; seq++;
                        switch (CONFIGIBKN832[loopidx, 6])
                        {
                            case "IB":
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 2.ToString() + "|" +
                                FindDictionaryString("Loop", il) + "-2 - " + sIndefication; seq++;
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 3.ToString() + "|" +
                                FindDictionaryString("Manual start-up", il) + "-" + sIndefication; seq++;
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 4.ToString() + "|" +
                                FindDictionaryString("Automatics", il) + "-" + sIndefication; seq++;
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 5.ToString() + "|" +
                                FindDictionaryString("Blocking", il) + "-" + sIndefication; seq++;
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 6.ToString() + "|" +
                                FindDictionaryString("Pressure", il) + "-" + sIndefication; seq++;
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 7.ToString() + "|" +
                                FindDictionaryString("Loop", il) + "-7 - " + sIndefication; seq++;
                                BKNIDENTIFICAT[seq] = (loopidx + 35).ToString() + "|" + 8.ToString() + "|" +
                                FindDictionaryString("Loop", il) + "-8 - " + sIndefication; seq++;
                                break;
                        }
                        count = 0;
                        loopidx++;
                        try
                        {
                            DPForm.ProgressValue = counter1;
                        }
                        catch
                        {
                            DPForm.ProgressValue = maxProgress;
                        }
                        counter1++;
                    }
                    else
                    {
                        count++;
                    }
                    // Three empty answers give up on this button, leaving its slots as they were.
                    if (count >= maxCounter)
                    {
                        loopidx++;
                        counter1++;
                        count = 0;
                    }
                }
                else
                {
                    // Skipped buttons do not advance the progress bar.
                    loopidx++;
                }
            }//BKN Identific
            //запрашиваем идентификаторы извещателей ШЛЕЙФЫ
            loopidx = 0;
            count = 0;
            // l is the zero-based loop number covering eight rows, el the element within it;
            // loopidx stays equal to l*8+el.
            int l = 0, el = 0;
            while (loopidx < CONFIGILOOP832.GetLength(0) && EnReadFromDevice)
            {
                // LOOPSTATE needs one entry per eight rows of CONFIGILOOP832; a "00" loop skips
                // all eight rows.
                if (LOOPSTATE[l] != "00")
                {
                    byte[] buffMessege = FormationCommandRead832(taddr, CONFIGILOOP832[loopidx, 3],
                    CONFIGILOOP832[loopidx, 4], CONFIGILOOP832[loopidx, 5], LENBUF);
                    ReadingAnsver = ReadFlow(buffMessege, CONFIGILOOP832[loopidx, 6]);
                    System.Windows.Forms.Application.DoEvents();
                    if (ReadingAnsver != "")
                    {
                        string sIndefication = "";
                        sIndefication = EncodingIdentificator832(ReadingAnsver);

                        // seq equals loopidx here; l=2, el=3 gives slot 19 holding "3|4|" plus the
                        // identifier.
                        int seq = l * 8 + el;//костыль !!!!!!!!!!!!!!!!!!!
                        LOOPIDENTIFICAT[seq] = (l + 1).ToString() + "|" + (el + 1).ToString() + "|" + sIndefication;

                        count = 0;
                        el++;
                        loopidx++;
                        // After the eighth element the next loop starts at element 0.
                        if (el == 8)
                        {
                            l++;
                            el = 0;
                        }
                        try
                        {
                            DPForm.ProgressValue = counter1;
                        }
                        catch
                        {
                            DPForm.ProgressValue = maxProgress;
                        }
                        counter1++;
                    }
                    else
                    {
                        count++;
                    }
                    // Three empty answers abandon the rest of the loop: a failure at el 5 of l 1
                    // jumps loopidx to 16, leaving elements 5–7 of that loop unchanged.
                    if (count >= maxCounter)
                    {

                        l++;
                        loopidx = 8 * l;
                        el = 0;
                        counter1++;
                        count = 0;
                    }
                }
                else
                {
                    // Jumps to the first row of the next loop without requests or progress steps.
                    l++;
                    loopidx = 8 * l;
                    el = 0;
                }
            }//LOOP Identific
            //запрашиваем идентификаторы извещателей ВЫХОДЫ
            loopidx = 0;
            count = 0;
            l = 0; el = 0;
            while (loopidx < CONFIGIOUT832.GetLength(0) && EnReadFromDevice)
            {
                // OUTSTATE needs one entry per eight rows of CONFIGIOUT832.
                if (OUTSTATE[l] != "00")
                {
                    byte[] buffMessege = FormationCommandRead832(taddr, CONFIGIOUT832[loopidx, 3],
                    CONFIGIOUT832[loopidx, 4], CONFIGIOUT832[loopidx, 5], LENBUF);
                    ReadingAnsver = ReadFlow(buffMessege, CONFIGIOUT832[loopidx, 6]);
                    System.Windows.Forms.Application.DoEvents();
                    if (ReadingAnsver != "")
                    {
                        string sIndefication = "";
                        sIndefication = EncodingIdentificator832(ReadingAnsver);
                        int seq = l * 8 + el;
                        // Output zones are numbered from 20, so l=0, el=0 gives "20|1|" plus the
                        // identifier.
                        OUTIDENTIFICAT[seq] = (l + 20).ToString() + "|" + (el + 1).ToString() + "|" + sIndefication;
                        count = 0;
                        el++;
                        loopidx++;
                        if (el == 8)
                        {
                            l++;
                            el = 0;
                        }
                        try
                        {
                            DPForm.ProgressValue = counter1;
                        }
                        catch
                        {
                            DPForm.ProgressValue = maxProgress;
                        }
                        counter1++;
                    }
                    else
                    {
                        count++;
                    }
                    if (count >= maxCounter)
                    {
                        l++;
                        loopidx = 8 * l;
                        el = 0;
                        counter1++;
                        count = 0;
                    }
                }
                else
                {
                    l++;
                    loopidx = 8 * l;
                    el = 0;
                }
            }//OUT Identific
            // Reached whether every stage ran or the read stopped early.
            DPForm.Close();
            CloseSerialPort();//закрываем порт
            //мы получили все необходимое запрашиваемой конфигурации
            //осталось вывести в таблицу
            FormationListConfiguration832();

        }//void
        //-------------Формируем список конфигурации прибора из считанных данных -------------------------------
        private void FormationListConfiguration832()
        {
            int nshl = 0, nel = 0;
            // The same device address the requests used.
            int ntaddr = indexElverel + 1;
            // Grid and list are both cleared, so a repeated load replaces rather than appends.
            ClearTableConfig();
            ListConfig.Clear();
            // Row number starting at 1 and running on across the loop, button and output arrays,
            // in that order.
            int ipos = 0;
            for (int i = 0; i < LOOPIDENTIFICAT.Length; i++)
            {
                // An empty string marks an unused slot. Every slot must hold a string, because a
                // null would pass this check and throw on Split.
                if (LOOPIDENTIFICAT[i] != "")
                {
                    ipos += 1;
                    string tmp = LOOPIDENTIFICAT[i];
                    string[] split = tmp.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    nshl = 0;
                    try
                    {
                        // A part that does not parse leaves 0.
                        nshl = System.Convert.ToInt32(split[0]);
                    }
                    catch { }
                    nel = 0;
                    try
                    {
                        nel = System.Convert.ToInt32(split[1]);
                    }
                    catch { }
                    // With indexElverel 0 and slot "3|4|ABC" this gives grid row
                    // "1","01","03","004","ABC" and list line "01|03|004|ABC".
                    string input = ntaddr.ToString("D2");
                    string zone = nshl.ToString("D2");
                    string ik = nel.ToString("D3");
                    // Text after a further '|' in the name is dropped.
                    string name = split[2];
                    dataGridView_Config.Rows.Add(ipos.ToString(), input, zone, ik, name);
                    ListConfig.Add(input + "|" + zone + "|" + ik + "|" + name);
                }
            }
            for (int i = 0; i < BKNIDENTIFICAT.Length; i++)
            {
                if (BKNIDENTIFICAT[i] != "")
                {
                    ipos += 1;
                    string tmp = BKNIDENTIFICAT[i];
                    string[] split = tmp.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    nshl = 0;
                    try
                    {
                        nshl = System.Convert.ToInt32(split[0]);
                    }
                    catch { }
                    nel = 0;
                    try
                    {
                        nel = System.Convert.ToInt32(split[1]);
                    }
                    catch { }
                    string input = ntaddr.ToString("D2");
                    string zone = nshl.ToString("D2");
                    string ik = nel.ToString("D3");
                    string name = split[2];
                    dataGridView_Config.Rows.Add(ipos.ToString(), input, zone, ik, name);
                    ListConfig.Add(input + "|" + zone + "|" + ik + "|" + name);
                }
            }

            for (int i = 0; i < OUTIDENTIFICAT.Length; i++)
            {
                if (OUTIDENTIFICAT[i] != "")
                {
                    ipos += 1;
                    string tmp = OUTIDENTIFICAT[i];
                    string[] split = tmp.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    nshl = 0;
                    try
                    {
                        nshl = System.Convert.ToInt32(split[0]);
                    }
                    catch { }
                    nel = 0;
                    try
                    {
                        nel = System.Convert.ToInt32(split[1]);
                    }
                    catch { }
                    string input = ntaddr.ToString("D2");
                    string zone = nshl.ToString("D2");
                    string ik = nel.ToString("D3");
                    string name = split[2];
                    dataGridView_Config.Rows.Add(ipos.ToString(), input, zone, ik, name);
                    ListConfig.Add(input + "|" + zone + "|" + ik + "|" + name);
                }
            }
            //конфигурация записана в List, переносим в массив
            arrayConfig = ListConfig.ToArray(typeof(string)) as string[];
            label_ConfigurationInfo.Visible = true;
            // With no rows the label turns red and no file is written, so an earlier file is left
            // as it was.
            if (arrayConfig.Length > 0)
            {
                string prib = "";
                // When several buttons are checked the later one wins; with none checked the name
                // is empty.
                if (radioButton1.Checked == true) { prib = "CV1500"; }
                if (radioButton2.Checked == true) { prib = "Варта-Адрес"; }
                if (radioButton3.Checked == true) { prib = "Варта-1/832"; }
                if (radioButton4.Checked == true) { prib = "Варта-1/832-У8"; }
                if (radioButton5.Checked == true) { prib = "Варта-1/8-У1"; }
                if (radioButton6.Checked == true) { prib = "Варта-1/8"; }
                if (radioButton7.Checked == true) { prib = "Варта-1/4"; }
                if (radioButton8.Checked == true) { prib = "Варта-1/2GSM"; }
                if (radioButton9.Checked == true) { prib = "Варта-1/2"; }
                if (radioButton10.Checked == true) { prib = "Варта-1/816"; }

                label_ConfigurationInfo.Text = "Конфигурация прибора " + prib + " загружена успешно";
                label_ConfigurationInfo.BackColor = Color.Lime;
                // One file per object under pathConfDevice, holding the same lines as arrayConfig.
                string fnout = pathConfDevice + "\\" + ObjectNumber + ".txt";
                WriteTextFile(fnout, arrayConfig);
            }
            else
            {
                label_ConfigurationInfo.Text = "Ошибка загрузки конфигурации прибора";
                label_ConfigurationInfo.BackColor = Color.Red;
            }
  
        }//void
        //-----------------Кодировка идентификатора для '32' прибора-------------------------

        private string EncodingIdentificator832(string ident)
        {
            // Input must have an even length of at most 40 hex characters; longer input overruns
            // the 20-byte buffer and an odd length makes Substring throw.
            byte[] bytes = new byte[20];
            int i = 0, k = 0;
            bool zero = false;
            while (i < ident.Length)
            {
                // Two characters make one byte, e.g. "41" gives 0x41.
                string s = ident.Substring(i, 2);
                try
                {
                    bytes[k] = System.Convert.ToByte(s, 16);

                }
                catch
                {
                    // A pair that is not hex becomes 0x10.
                    bytes[k] = 0x10;

                }
                // From the first zero byte on, every byte becomes a space: "4142004300" gives 41
                // 42 20 20 20 followed by fifteen unused slots.
                if (bytes[k] == 0) zero = true;//эксперимент
                if (zero) bytes[k] = 0x20;//эксперимент
                i += 2;
                k++;
            }

            //для работы в кодировке win-1251
            // Code page 1251 maps one byte to one character, so the result is always 20 characters
            // long; unused trailing slots come out as NUL characters.
            return System.Text.Encoding.GetEncoding(1251).GetString(bytes);
        }
        //--------------------------------------------------------------
        private void ReadCodeElverel832(String fn)
        {
            // Same format and rules as ReadCodeElverel8, filling ListCodeElverel832, the code table
            // and Elverel832Conf.
            if(fn != null && fn != "")
            {
                if (System.IO.File.Exists(fn) == true)
                {
                    // As in ReadCodeElverel8, the list is kept when the file is missing.
                    ListCodeElverel832.Clear();
                    System.IO.StreamReader myFile = new System.IO.StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
                    string myString = "";
                    ClearTableCode();
                    // Ends at end of file or when the lower-cased first field of a line equals the
                    // marker.
                    while (myString != null && myString != "#end configuration")
                    {
                        myString = myFile.ReadLine();
                        if (myString != null)
                        {
                            string[] split = myString.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (split.Length == 0) continue;
                            string tmp = split[0].Trim();
                            string sub = tmp.Length > 0 ? tmp.Substring(0, 1) : "";
                            if (split.Length == 7 && sub != "#")
                            {
                                ListCodeElverel832.Add(split[0] + "|" + split[1] + "|" + split[2] + "|" + split[3] + "|" +
                                split[4] + "|" + split[5] + "|" + split[6]);
                            }
                            // Lower-casing lets "#END CONFIGURATION" stop reading too.
                            myString = split[0].Trim().ToLower();
                            
                        }
                    }
                    myFile.Close();
                    FillingTableCode(ListCodeElverel832);
                    int lt = ListCodeElverel832.Count;
                    // Replaced on each call; BuildFileConfigurationsElverel832 iterates this
                    // array.
                    Elverel832Conf = new structConfigElverelAddress[lt];
                    for (int i = 0; i < lt; i++)
                    {
                        Elverel832Conf[i].n = i;
                        string tmpstr = ListCodeElverel832[i].ToString();
                        string[] split1 = tmpstr.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        Elverel832Conf[i].ER = split1[0].Trim();
                        Elverel832Conf[i].code = split1[1].Trim();
                        Elverel832Conf[i].name = split1[2].Trim();
                        int nb = -1;
                        try
                        {
                            // A group that does not parse becomes -1, which matches none of the
                            // groups 0–99 scanned when files are built.
                            nb = System.Convert.ToInt32(split1[3]);
                        }
                        catch
                        {
                            nb = -1;
                        }
                        Elverel832Conf[i].namberGroup = nb;
                        Elverel832Conf[i].groupSD = split1[4].Trim();
                        Elverel832Conf[i].zone = split1[5].Trim();
                        Elverel832Conf[i].EventType = split1[6].Trim();
                    }//for i 
                }//if
             }
        }//void
        //-----------------------------------------------------------------
        //let s formation all files 
        private void BuildFileConfigurationsElverel832(string Hgriphon)
        {

            // Empty until the first group with event lines; it then also marks that both folders
            // were prepared.
            string tmpfolder_pcn = "";
            string tmpfolder_backup = "";
            // Only the first group's line count is added, so this tells only whether any group
            // file was written.
            int nrecord = 0;
            // Group numbers outside 0–99 are never written.
            for (int z = 0; z < 100; z++)//сканируем 0-99 групп
            {


                int kol = 0;//количество строк во временном файле конфигурации
                // Two-digit group number used in the header, the file name and every lookup.
                string nstr = z.ToString("D2");
                ListTmp.Clear();
                // Each group file starts with four header lines: Hgriphon, object number plus
                // group, "3600" and "0".
                ListTmp.Add(Hgriphon);//заголовок
                ListTmp.Add(ObjectNumber + nstr);
                ListTmp.Add("3600");
                ListTmp.Add("0");
                // All records are checked for every group, and each record lands only in the file
                // of its own group.
                for (int i = 0; i < Elverel832Conf.Length; i++)
                {
                    //  структура конфигурации  
                    // в один храним инфо для создания одного временного файла
                    if (Elverel832Conf[i].namberGroup == z)
                    {
                        // Exact match, so "r" also gives Q:1.
                        string Q = "1";//флаг ER
                        if (Elverel832Conf[i].ER == "R") Q = "3";
                        string C = Elverel832Conf[i].code;
                        string I = Elverel832Conf[i].zone;
                        string T = Elverel832Conf[i].EventType;
                        string name = Elverel832Conf[i].name;
                        // groupSD=GD - ГРУППА
                        //groupSD=SD - Устройство
                        // группа ориентирована на кодограммную передачу
                        if (Elverel832Conf[i].groupSD == "GD")//ГРУППА
                        {
                            // When SearchGroup returns false, a "GD" record adds no line.
                            bool status = SearchGroup(nstr);//группа обнаружена в считанной конфигурации
                            if (status)
                            {
                                if (I == "XXX") //для всех объектов выходных реле и приборов
                                {
                                    // Each three-digit number 000–255 that SearchZone reports
                                    // found gives one line, with the text from SelectIdentificator
                                    // after the name.
                                    for (int k = 0; k < 256; k++)
                                    {
                                        string ik = k.ToString("D3");
                                        bool found = SearchZone(nstr, ik);//объект найден в считанной конфигурации
                                        if (found)
                                        {
                                            string nm = SelectIdentificator(nstr, ik);
                                            // Code "A1", Q "1", object "005", type "2", name "N"
                                            // and identifier "X" give "#C:A1Q:1I:005T:2M:N X"
                                            // ending in a backslash and n.
                                            string findstr = "#C:" + C + "Q:" + Q + "I:" + ik + "T:" + T + "M:" + name + " " + nm + "\\n";
                                            // к идетификатора добавим, код T
                                            //заменим \n на системный код перевода строки
                                            string strtmp = findstr.Replace("\n", System.Environment.NewLine);
                                            ListTmp.Add(strtmp);
                                            kol++;
                                        }
                                    }
                                }
                                else //для указанного узла шлейфа или прибора
                                {

                                    // The object number from the file is used as given, without a
                                    // SearchZone check.
                                    string nm = SelectIdentificator(nstr, I);
                                    string findstr = "#C:" + C + "Q:" + Q + "I:" + I + "T:" + T + "M:" + name + " " + nm + "\\n";
                                    // к идетификатора добавим, код T
                                    //заменим \n на системный код перевода строки
                                    string strtmp = findstr.Replace("\n", System.Environment.NewLine);
                                    ListTmp.Add(strtmp);
                                    kol++;
                                }
                            }


                        }
                        else //УСТРОЙСТВО (не группа)правило по заданию, в поле I может быть либо узел или XXX
                        {

                            if (I == "XXX") //для всех объектов выходных реле и приборов
                            {
                                for (int k = 0; k < 256; k++)
                                {
                                    string ik = k.ToString("D3");
                                    bool found = SearchZone(nstr, ik);//объект найден в считанной конфигурации
                                    if (found)
                                    {
                                        string nm = SelectIdentificator(nstr, ik);
                                        string findstr = "#C:" + C + "Q:" + Q + "I:" + ik + "T:" + T + "M:" + name + " " + nm + "\\n";
                                        // к идетификатора добавим, код T
                                        //заменим \n на системный код перевода строки
                                        string strtmp = findstr.Replace("\n", System.Environment.NewLine);
                                        ListTmp.Add(strtmp);
                                        kol++;
                                    }
                                }

                            }
                            else //для указанного узла шлейфа или прибора
                            {
                                // No identifier lookup here, so the name is followed by a single
                                // space.
                                string nm = "";
                                string findstr = "#C:" + C + "Q:" + Q + "I:" + I + "T:" + T + "M:" + name + " " + nm + "\\n";
                                //заменим \n на системный код перевода строки
                                string strtmp = findstr.Replace("\n", System.Environment.NewLine);
                                ListTmp.Add(strtmp);
                                kol++;
                            }
                        }


                    }


                }


                // A group with only the four header lines produces no file.
                if (kol > 0)
                {
                    // The folders are created or cleared and tmpfolder_pcn set once, at the first
                    // group that yields a line. nrecord counts that group's lines, so the result
                    // label is green when any group file is written.
                    if (tmpfolder_pcn == "")
                    {
                        tmpfolder_pcn = pathConfPCN + "\\" + ObjectNumber;
                        if (System.IO.Directory.Exists(tmpfolder_pcn) == false)
                        {
                            try
                            {
                                System.IO.Directory.CreateDirectory(tmpfolder_pcn);
                            }
                            catch (System.Exception excp)
                            {
                                MessageBox.Show(excp.Message);
                            }
                        }//if
                         //время чтобы в папке была только текущая конфигурация
                        else
                        {
                            // Existing files are removed so the folder holds only this build.
                            DeleteFiles(tmpfolder_pcn);
                        }
                        //сделаем копию в резерв
                        tmpfolder_backup = pathBackup + "\\" + ObjectNumber;
                        if (System.IO.Directory.Exists(tmpfolder_backup) == false)
                        {
                            try
                            {
                                System.IO.Directory.CreateDirectory(tmpfolder_backup);
                            }
                            catch (System.Exception excp)
                            {
                                MessageBox.Show(excp.Message);
                            }
                        }//if
                         //время чтобы в папке была только текущая конфигурация
                        else
                        {
                            DeleteFiles(tmpfolder_backup);
                        }
                        nrecord += kol;
                    }//if
                    if (tmpfolder_pcn != "")
                    {
                        // The same lines go to the main folder and the backup folder.
                        string[] tmparray = ListTmp.ToArray(typeof(string)) as string[];
                        // E.g. ObjectNumber "1234" and group 7 give "123407.elverel"; the backup
                        // copy has the same name and content.
                        string fnout = tmpfolder_pcn + "\\" + ObjectNumber + nstr + ".elverel";
                        WriteTextFile(fnout, tmparray);
                        //в резерв копию
                        if (tmpfolder_backup != "")
                        {
                            fnout = tmpfolder_backup + "\\" + ObjectNumber + nstr + ".elverel";
                            WriteTextFile(fnout, tmparray);
                        }//if
                    }//if
                }

            }//for
            // Green only when at least one group file was written; otherwise red and no file
            // exists for any group.
            if (nrecord > 0)
            {
                label_BuildInfo.BackColor = Color.Lime;
                label_BuildInfo.Text = "Файлы конфигурации ПЦН созданы успешно.";
            }
            else
            {
                label_BuildInfo.BackColor = Color.Red;
                label_BuildInfo.Text = "Ошибка создания файлов конфигурации ПЦН.";
            }
        }//fn




    }//class
}//namespace
