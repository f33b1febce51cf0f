/*
 * Reads a device's configuration over the serial port in seven passes over the CONF_* tables. Each
 * table row supplies a group number in column 1, three request fields in columns 3 to 5 and a
 * reply class in column 6. Replies are stored in the state, presence and identifier arrays. Order
 * matters: the group states from the first pass decide whether later passes send requests, the
 * presence masks decide which identifiers are read, and IT_STATE decides which IT identifiers are
 * read. FormationListConfiguration then turns the arrays into grid rows and
 * "device|zone|address|identifier" strings in arrayConfig and saves them to a file. The lookup
 * helpers search arrayConfig.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Diagnostics;

namespace NorvaRix
{
    public partial class Form1 : Form
    {
        #region Чтение конфигурации из прибора Адрес
        /// <summary>
        /// Opens the port and counts the progress maximum. It then runs the seven read passes,
        /// closes the progress form and the port, and builds the configuration list from whatever
        /// the arrays hold at that point. In each pass a row moves on only after a usable reply or
        /// after repcnt empty replies in a row.
        /// </summary>
        private void LoadConfigFromElverelAddress()
        {
            // Each pass checks this flag before every row. Only the first pass clears it, after
            // too many failed attempts on one row. Once it is cleared, all remaining passes are
            // skipped.
            EnReadFromDevice = true;

            // For the port name "Ethernet", OpenSerialPort returns true without opening anything.
            bool resultInit = OpenSerialPort();

            if (resultInit == false)
            {
                MessageBox.Show(FindDictionaryString("Port", il) + " " + serialPort1.PortName + " " + FindDictionaryString("Is not accessible!!!", il), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int t = 0;
            int maxProgress = 0;

            // The progress maximum is the number of rows whose column 0 is not empty, over all
            // seven tables, plus one. Example: tables with 15, 15, 15, 0, 0, 4 and 4 filled rows
            // give maxProgress = 54.
            for (int d = 0; d < CONF_BSHA_STATE.GetLength(0); d++)
            {
                if (CONF_BSHA_STATE[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            for (int d = 0; d < CONF_DET_STATE_PRESENT.GetLength(0); d++)
            {
                if (CONF_DET_STATE_PRESENT[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            for (int d = 0; d < CONF_BVV_STATE_PRESENT.GetLength(0); d++)
            {
                if (CONF_BVV_STATE_PRESENT[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            for (int d = 0; d < CONF_DET_IDENTIFICAT.GetLength(0); d++)
            {
                if (CONF_DET_IDENTIFICAT[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            for (int d = 0; d < CONF_BVVCH_IDENTIFICAT.GetLength(0); d++)
            {
                if (CONF_BVVCH_IDENTIFICAT[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            for (int d = 0; d < CONF_IT_STATE.GetLength(0); d++)
            {
                if (CONF_IT_STATE[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            for (int d = 0; d < CONF_IT_IDENTIFICAT.GetLength(0); d++)
            {
                if (CONF_IT_IDENTIFICAT[d, 0] != "")
                {
                    t = t + 1;
                }
            }

            t = t + 1;

            // maxProgress stays fixed from here on.
            maxProgress = maxProgress + t;

            // The form gets the shared Dictionary and the current language index il so it can show
            // localized text.
            DownloadProgectsForm frmp = new DownloadProgectsForm(Dictionary);

            frmp._il = il;

            frmp.Show();
            frmp.ProgressMax = maxProgress;
            frmp.ProgressValue = 0;
            
            // LENBUF is the length argument passed to every read command. repcnt is 5 for the
            // first pass and 3 for all later passes.
            int LENBUF = 20;
            int stp = 0;
            int repcnt = 5;

            // The device address is one-based. The combo box handler stores a zero-based index, so
            // index 0 becomes address 1.
            int index = indexElverel+1;

            string ReplyData = "";

            int ij = 0;
            int nrep = 0;

            // First pass: reads each group's state reply into BSHA_STATE. Later passes use the
            // first two characters of that reply to decide whether to query the group.
            while (ij < CONF_BSHA_STATE.GetLength(0) && EnReadFromDevice)
            {
                byte[] ibuf = FormationCommandRead(index, CONF_BSHA_STATE[ij, 3], CONF_BSHA_STATE[ij, 4], CONF_BSHA_STATE[ij, 5], LENBUF);

                // ReadFlow gets the built command and the reply class. An empty string counts as a
                // failed attempt, and the row is retried.
                ReplyData = ReadFlow(ibuf, CONF_BSHA_STATE[ij, 6]);

                Application.DoEvents(); // Обновляем состояние формы

                if (ReplyData != "")
                {
                    int group = 0;
                    try
                    {
                        // A non-numeric group in column 1 becomes 0, which then fails the 1..15
                        // check below.
                        group = Convert.ToInt16(CONF_BSHA_STATE[ij, 1]);
                    }
                    catch
                    {
                        group = 0;
                    }

                    // Groups from 1 to 15 are accepted. A reply for a group outside that range is
                    // dropped, and the row is still counted as done.
                    if (group > 0 & group < 16)
                    {
                        string clss = CONF_BSHA_STATE[ij, 6];

                        switch (clss)
                        {
                            case "SBS":
                                // Only rows whose class is "SBS" store the reply. Other classes
                                // still advance the row and the progress bar.
                                BSHA_STATE[group - 1] = ReplyData;
                                break;
                            default:
                                break;
                        }
                        
                        nrep = 0;
                        ij = ij + 1;

                        try
                        {
                            // The loops step over every row, including rows not counted in
                            // maxProgress, so stp can pass the maximum. If setting it throws, the bar
                            // is set to maxProgress instead.
                            frmp.ProgressValue = stp;
                        }
                        catch
                        {
                            frmp.ProgressValue = maxProgress;
                        }
                        stp = stp + 1;
                    }
                    else
                    {
                        ij = ij + 1;
                        stp = stp + 1;
                    }
                }
                else
                {
                    nrep++;
                }

                // After repcnt empty replies on the same row, that row is skipped. Clearing
                // EnReadFromDevice ends this pass and every pass after it.
                if (nrep >= repcnt)
                {
                    ij = ij + 1;
                    stp = stp + 1;
                    nrep = 0;
                    EnReadFromDevice = false;
                }
            }

            ij = 0;
            nrep = 0;
            // From here on, three empty replies skip a row but do not stop the whole read.
            repcnt = 3;

            // Считываем информацию о групах датчиков

            while (ij < CONF_DET_STATE_PRESENT.GetLength(0) && EnReadFromDevice)
            {
                int group = 0;
                try
                {
                    group = Convert.ToInt16(CONF_DET_STATE_PRESENT[ij, 1]);
                }
                catch
                {
                    group = 0;
                }

                // Column 1 must hold a group from 1 up to the length of BSHA_STATE, because group
                // - 1 is used as an index before the 1..15 check. A state of "00" skips the group
                // without sending a request.
                string StateBSHA = BSHA_STATE[group - 1].Substring(0, 2);

                if (StateBSHA != "00")
                {
                    byte[] ibuf = FormationCommandRead(index, CONF_DET_STATE_PRESENT[ij, 3], CONF_DET_STATE_PRESENT[ij, 4], CONF_DET_STATE_PRESENT[ij, 5], LENBUF);

                    ReplyData = ReadFlow(ibuf, CONF_DET_STATE_PRESENT[ij, 6]);

                    Application.DoEvents(); // Обновляем состояние формы

                    if (ReplyData != "")
                    {
                        if (group > 0 & group < 16)
                        {
                            string clss = CONF_DET_STATE_PRESENT[ij, 6];
                            switch (clss)
                            {
                                case "SPD":
                                    {
                                        DET_STATE_PRESENT[group - 1] = ReplyData;
                                        // Декодруем маски наличия датчиков
                                        for (int z = 0; z < 127; z++)
                                        {
                                            // Numbers 1 to 126 map onto hex characters of the
                                            // reply: character number / 4, and bit position number
                                            // - 4 * character. Position 0 is the 0x08 bit and
                                            // position 3 is the 0x01 bit. Example: number 5 is
                                            // character 1, position 1, mask 0x04. The top bit of
                                            // character 0 has no number. The reply needs at least
                                            // 32 characters, because z = 126 reads character 31.
                                            int number = z + 1;
                                            int digit = Convert.ToInt16(number / 4);
                                            string digitText = ReplyData.Substring(digit, 1);
                                            int bit = number - (digit * 4);
                                            Byte digitValue = 0x00;
                                            try
                                            {
                                                // A digit that is not hex leaves digitValue at 0, so
                                                // its four numbers read as absent.
                                                digitValue = Convert.ToByte(digitText, 16);
                                            }
                                            catch
                                            {

                                            }

                                            bool res = false;
                                            int masked = 0;
                                            switch (bit)
                                            {
                                                case 0:
                                                    {
                                                        masked = (digitValue & 0x08);
                                                        if(masked == 0x08)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                case 1:
                                                    {
                                                        masked = (digitValue & 0x04);
                                                        if (masked == 0x04)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        masked = (digitValue & 0x02);
                                                        if (masked == 0x02)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                case 3:
                                                    {
                                                        masked = (digitValue & 0x01);
                                                        if (masked == 0x01)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                default:
                                                    break;
                                            }

                                            // Each group owns 127 consecutive slots. Example:
                                            // group 2 and z = 4 give slot 131, which stores "005".
                                            int slot = (group - 1) * 127 + z;

                                            if (res)
                                            {
                                                // Slots whose bit is clear are not written, so they
                                                // keep their earlier value.
                                                // FormationListConfiguration treats "0" as empty.
                                                APIPRESENT[slot] = number.ToString("D3");
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    break;
                            }
                            nrep = 0;
                            ij = ij + 1;
                            try
                            {
                                frmp.ProgressValue = stp;
                            }
                            catch
                            {
                                frmp.ProgressValue = maxProgress;
                            }
                            stp = stp + 1;
                        }
                        else
                        {
                            ij = ij + 1;
                            stp = stp + 1;
                        }
                    }
                    else
                    {
                        nrep++;
                    }

                    // Three empty replies in a row skip this row. The pass goes on with the next
                    // one.
                    if (nrep >= repcnt)
                    {
                        ij = ij + 1;
                        stp = stp + 1;
                        nrep = 0;
                    }
                }
                else
                {
                    // A group in state "00" still moves the progress counter, so the bar keeps
                    // pace with the row count.
                    ij = ij + 1;
                    stp = stp + 1;
                }
            }

            //Считываем информацию о групах ВВ

            ij = 0;
            nrep = 0;

            while (ij < CONF_BVV_STATE_PRESENT.GetLength(0) && EnReadFromDevice)
            {
                int group = 0;
                try
                {
                    group = Convert.ToInt16(CONF_BVV_STATE_PRESENT[ij, 1]);
                }
                catch
                {
                    group = 0;
                }

                string StateBSHA = BSHA_STATE[group - 1].Substring(0, 2);

                if (StateBSHA != "00")
                {
                    byte[] ibuf = FormationCommandRead(index, CONF_BVV_STATE_PRESENT[ij, 3], CONF_BVV_STATE_PRESENT[ij, 4], CONF_BVV_STATE_PRESENT[ij, 5], LENBUF);

                    ReplyData = ReadFlow(ibuf, CONF_BVV_STATE_PRESENT[ij, 6]);

                    Application.DoEvents(); // Обновляем состояние формы

                    if (ReplyData != "")
                    {
                        if (group > 0 & group < 16)
                        {
                            string clss = CONF_BVV_STATE_PRESENT[ij, 6];
                            switch (clss)
                            {
                                case "SPB":
                                    {
                                        BVV_STATE_PRESENT[group - 1] = ReplyData;
                                        // Декодруем маски наличия датчиков
                                        for (int z = 0; z < 40; z++)
                                        {
                                            int number = z + 1;
                                            int digit = Convert.ToInt16(number / 4);
                                            string digitText = ReplyData.Substring(digit, 1);
                                            int bit = number - (digit * 4);
                                            Byte digitValue = 0x00;
                                            try
                                            {
                                                digitValue = Convert.ToByte(digitText, 16);
                                            }
                                            catch
                                            {

                                            }

                                            bool res = false;
                                            int masked = 0;
                                            switch (bit)
                                            {
                                                case 0:
                                                    {
                                                        masked = (digitValue & 0x08);
                                                        if (masked == 0x08)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                case 1:
                                                    {
                                                        masked = (digitValue & 0x04);
                                                        if (masked == 0x04)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        masked = (digitValue & 0x02);
                                                        if (masked == 0x02)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                case 3:
                                                    {
                                                        masked = (digitValue & 0x01);
                                                        if (masked == 0x01)
                                                        {
                                                            res = true;
                                                        }
                                                        break;
                                                    }
                                                default:
                                                    break;
                                            }

                                            // Each group owns 40 slots in BVVPRESENT and two flags
                                            // in GROUP_BVVPRESENT.
                                            int slot = (group - 1) * 40 + z;

                                            int flag = (group - 1) * 2;

                                            if (res)
                                            {
                                                // Numbers are stored offset by 128. Example: group
                                                // 1, z = 35 stores "164" and sets flag 1. Any z from
                                                // 0 to 34 sets flag 0 instead.
                                                BVVPRESENT[slot] = (number + 128).ToString();
                                                if(z > 34)
                                                {
                                                    GROUP_BVVPRESENT[flag + 1] = true;
                                                }
                                                else
                                                {
                                                    GROUP_BVVPRESENT[flag]     = true;
                                                }
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    break;
                            }
                            nrep = 0;
                            ij = ij + 1;
                            try
                            {
                                frmp.ProgressValue = stp;
                            }
                            catch
                            {
                                frmp.ProgressValue = maxProgress;
                            }
                            stp = stp + 1;
                        }
                        else
                        {
                            ij = ij + 1;
                            stp = stp + 1;
                        }
                    }
                    else
                    {
                        nrep++;
                    }

                    if (nrep >= repcnt)
                    {
                        ij = ij + 1;
                        stp = stp + 1;
                        nrep = 0;
                    }
                }
                else
                {
                    ij = ij + 1;
                    stp = stp + 1;
                }
            }

            // Считывание Идентификаторов  ИП для ШС в охране
            ij = 0;
            nrep = 0;

            while (ij < CONF_DET_IDENTIFICAT.GetLength(0) && EnReadFromDevice)
            {
                int group = 0;
                try
                {
                    group = Convert.ToInt16(CONF_DET_IDENTIFICAT[ij, 1]);
                }
                catch
                {
                    group = 0;
                }

                string StateBSHA = BSHA_STATE[group - 1].Substring(0, 2);

                if (StateBSHA != "00")
                {
                    // The row index ij is used directly as the slot index into APIPRESENT and
                    // DET_IDENTIFICAT. A request is sent only for slots the presence pass marked
                    // as non-"0".
                    if (APIPRESENT[ij] != "0")
                    {
                        byte[] ibuf = FormationCommandRead(index, CONF_DET_IDENTIFICAT[ij, 3], CONF_DET_IDENTIFICAT[ij, 4], CONF_DET_IDENTIFICAT[ij, 5], LENBUF);

                        ReplyData = ReadFlow(ibuf, CONF_DET_IDENTIFICAT[ij, 6]);

                        Application.DoEvents(); // Обновляем состояние формы

                        if (ReplyData != "")
                        {
                            if (group > 0 & group < 16)
                            {
                                string clss = CONF_DET_IDENTIFICAT[ij, 6];
                                switch (clss)
                                {
                                    case "ITD":
                                        // The hex reply is turned into identifier text. The result
                                        // is stored at the same slot as its presence entry, so the
                                        // list builder can pair them.
                                        DET_IDENTIFICAT[ij] = EncodingIdentificator(ReplyData);
                                        break;
                                    default:
                                        break;
                                }
                                nrep = 0;
                                ij = ij + 1;
                                try
                                {
                                    frmp.ProgressValue = stp;
                                }
                                catch
                                {
                                    frmp.ProgressValue = maxProgress;
                                }
                                stp = stp + 1;
                            }
                            else
                            {
                                ij = ij + 1;
                                stp = stp + 1;
                            }
                        }
                        else
                        {
                            nrep++;
                        }

                        if (nrep >= repcnt)
                        {
                            ij = ij + 1;
                            stp = stp + 1;
                            nrep = 0;
                        }
                    }
                    else
                    {
                        ij = ij + 1;
                        stp = stp + 1;
                    }
                }
                else
                {
                    ij = ij + 1;
                    stp = stp + 1;
                }
            }

            // Считывание Идентификаторов  ВВЧ
            ij = 0;
            nrep = 0;

            while (ij < CONF_BVVCH_IDENTIFICAT.GetLength(0) && EnReadFromDevice)
            {
                int group = 0;
                try
                {
                    group = Convert.ToInt16(CONF_BVVCH_IDENTIFICAT[ij, 1]);
                }
                catch
                {
                    group = 0;
                }

                string StateBSHA = BSHA_STATE[group - 1].Substring(0, 2);

                if (StateBSHA != "00")
                {
                    // The same slot pairing applies here: row ij checks BVVPRESENT[ij] and fills
                    // BVVCH_IDENTIFICAT[ij].
                    if (BVVPRESENT[ij] != "0")
                    {
                        byte[] ibuf = FormationCommandRead(index, CONF_BVVCH_IDENTIFICAT[ij, 3], CONF_BVVCH_IDENTIFICAT[ij, 4], CONF_BVVCH_IDENTIFICAT[ij, 5], LENBUF);

                        ReplyData = ReadFlow(ibuf, CONF_BVVCH_IDENTIFICAT[ij, 6]);

                        Application.DoEvents(); // Обновляем состояние формы

                        if (ReplyData != "")
                        {
                            if (group > 0 & group < 16)
                            {
                                string clss = CONF_BVVCH_IDENTIFICAT[ij, 6];
                                switch (clss)
                                {
                                    case "IBC":
                                        BVVCH_IDENTIFICAT[ij] = EncodingIdentificator(ReplyData);
                                        break;
                                    default:
                                        break;
                                }
                                nrep = 0;
                                ij = ij + 1;
                                try
                                {
                                    frmp.ProgressValue = stp;
                                }
                                catch
                                {
                                    frmp.ProgressValue = maxProgress;
                                }
                                stp = stp + 1;
                            }
                            else
                            {
                                ij = ij + 1;
                                stp = stp + 1;
                            }
                        }
                        else
                        {
                            nrep++;
                        }

                        if (nrep >= repcnt)
                        {
                            ij = ij + 1;
                            stp = stp + 1;
                            nrep = 0;
                        }
                    }
                    else
                    {
                        ij = ij + 1;
                        stp = stp + 1;
                    }
                }
                else
                {
                    ij = ij + 1;
                    stp = stp + 1;
                }
            }


            // Считывание состояния ИТ
            ij = 0;
            nrep = 0;


            // IT state pass: there is no group or presence check, so every row sends a request.
            // The reply is stored at the row's own index.
            while (ij < CONF_IT_STATE.GetLength(0) && EnReadFromDevice)
            {
                byte[] ibuf = FormationCommandRead(index, CONF_IT_STATE[ij, 3], CONF_IT_STATE[ij, 4], CONF_IT_STATE[ij, 5], LENBUF);

                ReplyData = ReadFlow(ibuf, CONF_IT_STATE[ij, 6]);

                Application.DoEvents(); // Обновляем состояние формы

                if (ReplyData != "")
                {
                    string clss = CONF_IT_STATE[ij, 6];
                    switch (clss)
                    {
                        case "ITS":
                            IT_STATE[ij] = ReplyData;
                            break;
                        default:
                            break;
                    }

                    nrep = 0;
                    ij = ij + 1;
                    try
                    {
                        frmp.ProgressValue = stp;
                    }
                    catch
                    {
                        frmp.ProgressValue = maxProgress;
                    }
                    stp = stp + 1;
                }
                else
                {
                    nrep++;
                }

                if (nrep >= repcnt)
                {
                    ij = ij + 1;
                    stp = stp + 1;
                    nrep = 0;
                }
            }

            // Считывание Идентификаторов  ИТ
            ij = 0;
            nrep = 0;

            while (ij < CONF_IT_IDENTIFICAT.GetLength(0) && EnReadFromDevice)
            {
                // A state of "00" means the IT entry is skipped. The list builder also leaves out
                // "00" entries.
                if (IT_STATE[ij] != "00")
                {
                    byte[] ibuf = FormationCommandRead(index, CONF_IT_IDENTIFICAT[ij, 3], CONF_IT_IDENTIFICAT[ij, 4], CONF_IT_IDENTIFICAT[ij, 5], LENBUF);

                    ReplyData = ReadFlow(ibuf, CONF_IT_IDENTIFICAT[ij, 6]);

                    Application.DoEvents(); // Обновляем состояние формы

                    if (ReplyData != "")
                    {
                        string clss = CONF_IT_IDENTIFICAT[ij, 6];
                        switch (clss)
                        {
                            case "ITI":
                                IT_IDENTIFICAT[ij] = EncodingIdentificator(ReplyData);
                                break;
                            default:
                                break;
                        }

                        nrep = 0;
                        ij = ij + 1;
                        try
                        {
                            frmp.ProgressValue = stp;
                        }
                        catch
                        {
                            frmp.ProgressValue = maxProgress;
                        }
                        stp = stp + 1;
                    }
                    else
                    {
                        nrep++;
                    }

                    if (nrep >= repcnt)
                    {
                        ij = ij + 1;
                        stp = stp + 1;
                        nrep = 0;
                    }
                }
                else
                {
                    ij = ij + 1;
                    stp = stp + 1;
                }
            }

            // The list is built even if the read stopped early. In that case it holds only the
            // entries gathered so far.
            frmp.Close();

            CloseSerialPort();

            FormationListConfiguration();
        }

        /// <summary>
        /// Rebuilds the configuration grid and the list from the arrays in memory, numbering rows
        /// from 1 in this order: detector slots, then slots of the second presence array, then IT
        /// entries. The result replaces arrayConfig. If any row exists, the list is written to a
        /// text file and the label turns green; otherwise the label shows a red error.
        /// </summary>
        private void FormationListConfiguration()
        {
            int datagroup = 0;
            int zone = 0;
            int index = indexElverel + 1;

            ClearTableConfig();

            this.ListConfig.Clear();

            int nn = 0;
            // Конфигурируем из тех данных, что есть в памяти.
            //Охранная информация
            for (int k = 0; k < APIPRESENT.Length; k++)
            {
                // "0" marks an empty slot. Each non-empty slot becomes one grid row and one list
                // entry.
                if (APIPRESENT[k] != "0")
                {
                    nn++;
                    // Example: slot 132 gives zone 2, written "02".
                    datagroup = k / 127 + 1;
                    string ndevice = index.ToString("D2");
                    string nzone = datagroup.ToString("D2");
                    string adr = APIPRESENT[k];
                    string identif = DET_IDENTIFICAT[k];
                    dataGridView_Config.Rows.Add(nn.ToString(), ndevice, nzone, adr, identif);
                    ListConfig.Add(ndevice + "|" + nzone + "|" + adr + "|" + identif);
                }
            }

            //Пожарная информация
            for (int k = 0; k < BVVPRESENT.Length; k++)
            {
                if (BVVPRESENT[k] != "0")
                {
                    nn++;
                    // Example: slot 45 gives zone 2, written "02".
                    datagroup = k / 40 + 1;
                    string ndevice = index.ToString("D2");
                    string nzone = datagroup.ToString("D2");
                    string adr = BVVPRESENT[k];
                    string identif = BVVCH_IDENTIFICAT[k];
                    dataGridView_Config.Rows.Add(nn.ToString(), ndevice, nzone, adr, identif);
                    ListConfig.Add(ndevice + "|" + nzone + "|" + adr + "|" + identif);
                }
            }

            //Информация от ИТ
            for (int k = 0; k < IT_STATE.Length; k++)
            {
                if (IT_STATE[k] != "00")
                {
                    nn++;
                    // IT entries get zones from 22 upward by index. Their address is "XXX", which
                    // the lookup helpers match on the zone field alone.
                    zone = 22 + k;
                    string ndevice = index.ToString("D2");
                    string nzone = zone.ToString("D2");
                    string adr = "XXX";
                    string identit = IT_IDENTIFICAT[k];
                    dataGridView_Config.Rows.Add(nn.ToString(), ndevice, nzone, adr, identit);
                    ListConfig.Add(ndevice + "|" + nzone + "|" + adr + "|" + identit);
                }
            }

            // ListConfig.ToArray(typeof(string)) returns an array of strings. arrayConfig is what
            // every lookup helper below reads.
            arrayConfig = ListConfig.ToArray(typeof(string)) as string[];

            label_ConfigurationInfo.Visible = true;

            // An empty list shows the error label and writes no file.
            if (arrayConfig.Length > 0)
            {
                // The radio buttons are checked in order, so the last checked one sets the model
                // name in the message.
                string devicename = "";
                if (radioButton1.Checked)
                {
                    devicename = "CV1500";
                }
                if (radioButton2.Checked)
                {
                    devicename = "Cysalin-Адрес";
                }
                if (radioButton3.Checked)
                {
                    devicename = "Cysalin-1/832";
                }
                if (radioButton4.Checked)
                {
                    devicename = "Cysalin-1/832-У8";
                }
                if (radioButton5.Checked)
                {
                    devicename = "Cysalin-1/8-У1";
                }
                if (radioButton6.Checked)
                {
                    devicename = "Cysalin-1/8";
                }
                if (radioButton7.Checked)
                {
                    devicename = "Cysalin-1/4";
                }
                if (radioButton8.Checked)
                {
                    devicename = "Cysalin-1/2GSM";
                }
                if (radioButton9.Checked)
                {
                    devicename = "Cysalin-1/2";
                }
                if (radioButton10.Checked)
                {
                    devicename = "Cysalin-1/816";
                }

                label_ConfigurationInfo.Text = "Конфигурация прибора " + devicename + " загружена успешно";
                label_ConfigurationInfo.BackColor = Color.Lime;

                // The file is named after ObjectNumber, which the text box updates only when it
                // holds exactly four characters.
                string fn = pathConfDevice + "\\" + ObjectNumber + ".txt";
                WriteTextFile(fn, arrayConfig);
            }
            else
            {
                label_ConfigurationInfo.Text = "Ошибка загрузки конфигурации прибора";
                label_ConfigurationInfo.BackColor = Color.Red;
            }

        }

        #endregion

        #region Функции

        /// <summary>
        /// Turns a hex string into text in code page 1251, two digits per byte. Input must have an
        /// even length of at most 60 digits. An odd length fails in Substring, and more than 30
        /// bytes do not fit in the buffer. The result is always 30 characters long.
        /// </summary>
        private string EncodingIdentificator(string ident)
        {
            Byte[] bytes = new byte[30];
            int i = 0;
            int j = 0;

            bool zero = false;

            while (i < ident.Length)
            {
                string pair = ident.Substring(i, 2);

                try
                {
                    bytes[j] = Convert.ToByte(pair, 16);
                }
                catch
                {
                    // A pair that is not hex becomes 0x10.
                    bytes[j] = 0x10;
                }

                // The first 0x00 byte and every byte after it become spaces. Bytes past the end of
                // the input stay 0x00. Example: "41420043" gives "AB", two spaces and then 26 zero
                // characters.
                if (bytes[j] == 0x00)
                {
                    zero = true;
                }

                if (zero)
                {
                    bytes[j] = 0x20;
                }
                i = i + 2;
                j = j + 1;

            }

            return Encoding.GetEncoding(1251).GetString(bytes);
        }

        /// <summary>
        /// Returns the trimmed identifier of the first entry that matches, or "" if none matches.
        /// An "XXX" entry matches when group equals its second field. Any other entry also needs
        /// zone to equal its third field.
        /// </summary>
        private string SelectIdentificator(string group, string zone)
        {
            string ans = "";
            bool isfn = false;
            for (int l = 0; l < (arrayConfig.Length); l++)
            {
                string tmp = arrayConfig[l];

                string[] ts = tmp.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                string c2 = ts[1];
                string c3 = ts[2];

                if (c3 == "XXX")
                {
                    if (group == c2)
                    {
                        ans = ts[3].Trim();
                        isfn = true;
                    }
                }
                else
                {
                    if (group == c2 & zone == c3)
                    {
                        ans = ts[3].Trim();
                        isfn = true;
                    }
                }

                if (isfn)
                {
                    break;
                }
            }

            return ans;
        }

        /// <summary>
        /// Uses the same match as SelectIdentificator but returns the first four fields, with the
        /// identifier trimmed. The fifth element is always "", and all are "" when nothing matches.
        /// </summary>
        private string[] SelectStringConfig(string group, string zone)
        {
            string[] str = { "", "", "", "", "" };
            bool isfn = false;
            for (int i = 0; i < (arrayConfig.Length); i++)
            {
                string tmp = arrayConfig[i];
                string[] ts = tmp.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                string c2 = ts[1];
                string c3 = ts[2];

                if (c3 == "XXX")
                {
                    if (group == c2)
                    {
                        str[0] = ts[0];
                        str[1] = ts[1];
                        str[2] = ts[2];
                        str[3] = ts[3].Trim();
                        isfn = true;
                    }
                }
                else
                {
                    if (group == c2 & zone == c3)
                    {
                        str[0] = ts[0];
                        str[1] = ts[1];
                        str[2] = ts[2];
                        str[3] = ts[3].Trim();
                        isfn = true;
                    }
                }

                if (isfn)
                {
                    break;
                }
            }

            return str;
        }

        /// <summary>
        /// True if any entry's second field equals group. The search stops at the first match.
        /// </summary>
        private bool SearchGroup(string group)
        {
            bool ret = false;
            for (int i = 0; i < (arrayConfig.Length); i++)
            {
                string tmpS = arrayConfig[i];
                string[] ts = tmpS.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                
                string c1 = ts[1];
                if (group == c1)
                {
                    ret = true;
                }

                if (ret)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// True if any entry has group in its second field and zone in its third. Unlike the
        /// lookups above, "XXX" entries get no special case.
        /// </summary>
        private bool SearchZone(string group, string zone)
        {
            bool ret = false;
            for (int i = 0; i < (arrayConfig.Length); i++)
            {
                string tmpS = arrayConfig[i];
                string[] ts = tmpS.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                string c1 = ts[1];
                string c2 = ts[2];

                if (group == c1 & zone == c2)
                {
                    ret = true;
                }

                if (ret)
                {
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns true when the port was closed here or was already closed. For "Ethernet" it
        /// returns false and touches nothing. If closing throws, it shows a message and returns
        /// false.
        /// </summary>
        private bool CloseSerialPort()
        {
            bool result = false;
            if (serialPort1.PortName != "Ethernet")
            {
                try
                {
                    if (serialPort1.IsOpen)
                    {
                        serialPort1.Close();
                        // The port is disposed after the short pause that follows Close.
                        Thread.Sleep(10);
                        serialPort1.Dispose();
                        result = true;
                    }
                    else
                    {
                        result = true;
                    }

                }
                catch
                {
                    MessageBox.Show("Порт " + serialPort1.PortName + " не доступен!!!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false only when opening throws, after showing a message. An open port or the
        /// "Ethernet" name gives true.
        /// </summary>
        private bool OpenSerialPort()
        {
            bool result = true;
            if (serialPort1.PortName != "Ethernet")
            {
                try
                {
                    if (serialPort1.IsOpen == false)
                    {
                        serialPort1.Open();
                    }

                }
                catch
                {
                    MessageBox.Show("Порт " + serialPort1.PortName + " не доступен!!!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    result = false;
                    return result;
                }
            }
            return result;
        }

        private void comboBox_BaundRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item must be numeric text, because Convert.ToInt32 parses it.
            serialPort1.BaudRate = Convert.ToInt32(comboBox_BaundRate.SelectedItem);
        }

        private void comboBox_Port_SelectedIndexChanged(object sender, EventArgs e)
        {
            serialPort1.PortName = comboBox_Port.SelectedItem.ToString();
        }

        private void deviceAddresscomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The zero-based index is stored here; the loader adds 1 to get the device address.
            indexElverel = deviceAddresscomboBox.SelectedIndex;
        }

        private void button_LoadConfigElverelAddress_Click(object sender, EventArgs e)
        {
            LoadConfigFromElverelAddress();
        }

        #endregion

        #region toolStripButton

        private void toolStripButton_Close_Click(object sender, EventArgs e)
        {
            frmClose();
        }

        void frmClose()
        {
            // The port is released before the form closes.
            CloseSerialPort();

            string sForm = this.Name;
            this.Close(); //close current form  
            bool isforma = false;
            foreach (Form fc in Application.OpenForms)
            {
                if (fc.Name == sForm)
                {
                    isforma = true;
                    return;
                }
            }
            if (isforma)
            {
                this.Close();
            }
        }
        #endregion

        #region Работа с диалогами

        /// <summary>
        /// Creates a new save dialog on every call. The default name is built from a dictionary
        /// word, the two-digit device address and the year, month and day without padding. Example:
        /// index 0 gives "-01". fileNameConf changes only when the user confirms with a non-empty
        /// name.
        /// </summary>
        private void InitializesaveFileDialog()
        {
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            DateTime Current = DateTime.Now;

            saveFileDialog1.InitialDirectory = path + @"\" + folderNameConfiguration;
            saveFileDialog1.Filter = FindDictionaryString("File",il) + " (*.xml;.xml;*xml)|*.xml;*xml;*.xml";
            saveFileDialog1.Title = FindDictionaryString("Save of a magazine of events in a file",il);
            saveFileDialog1.FileName = FindDictionaryString("Magazine", il) + "_Elverel-Address-" + (indexElverel + 1).ToString("D2") + "__" + Current.Year + "_" + Current.Month + "_" + Current.Day;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK && saveFileDialog1.FileName != "")
            {
                fileNameConf = saveFileDialog1.FileName;
            }
        }

        #endregion

        private void textBox_NumberObject_TextChanged(object sender, EventArgs e)
        {
            // Any length other than four keeps the previous ObjectNumber.
            if (textBox_NumberObject.Text.Length == 4)
            {
                ObjectNumber = textBox_NumberObject.Text;
            }
        }

        /// <summary>
        /// For each checked radio button, resets the status label, clears the device arrays and
        /// runs the loader for that model. Buttons 1 and 2 use the address loader, and buttons 5
        /// and 10 only clear.
        /// </summary>
        private void toolStripButton_Read_Click(object sender, EventArgs e)
        {
            if (radioButton1.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfigFromElverelAddress();
            }
            if (radioButton2.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfigFromElverelAddress();
            }
            if (radioButton3.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfig832FromDevice();
            }
            if (radioButton4.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfig832FromDevice();
            }
            if (radioButton5.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
            }
            if (radioButton6.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfig8FromFile();
            }
            if (radioButton7.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfig4FromFile();
            }
            if (radioButton8.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfig2FromFile();
            }
            if (radioButton9.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
                LoadConfig2FromFile();
            }
            if (radioButton10.Checked)
            {
                label_ConfigurationInfo.Visible = false;
                label_ConfigurationInfo.Text = "";
                label_ConfigurationInfo.BackColor = Color.Gray;
                ClarArrayDevice();
            }
        }

        #region Работа с текстовфми файлами

        // записать массив в текстовый файл
        private void WriteTextFile(string fn, string[] MyArray)
        {
            // если файл существует, удалить его
            if (File.Exists(fn))
                File.Delete(fn);

            // The temp path joins every part except the last with "\\" and appends "tmp.txt".
            // Example: "C:\conf\1234.txt" becomes "C:\conf\1234tmp.txt".
            string[] parts = fn.Split('\\', '.');

            int tmpl = parts.Length - 1;
            // сформируем путь для временного файла
            string nfFn = string.Join("\\", parts, 0, tmpl) + "tmp.txt";

            // если временный файл существует, удалить его
            if (File.Exists(nfFn))
                File.Delete(nfFn);
            // подготовим файл для записи с кодировкой UTF8
            StreamWriter sw = File.CreateText(nfFn);

            // запишем массив MyArray во временный файл
            for (int i = 0; i < MyArray.Length; i++)
            {
                // File.CreateText writes UTF-8, which is why the text is read back as UTF-8 before
                // it is converted.
                sw.WriteLine(MyArray[i]);
            }
            sw.Close();

            // прочитать содержимое временного файла в кодировке UTF8
            string text = File.ReadAllText(nfFn, Encoding.UTF8);

            // записать текст с требуемой кодировкой
            File.WriteAllText(fn, text, Encoding.GetEncoding("windows-1251"));
            // удалить временный файл
            if (File.Exists(nfFn))
                File.Delete(nfFn);
        }

        #endregion

    }
}
