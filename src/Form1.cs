/*
 * Resets the form's device tables and loads per-block configuration rows into them from a
 * comma-separated text file. It also builds ASCII read commands, sends them over serialPort1, and
 * cuts typed fields out of the replies. LoadFileConfigurationElverelAddress fills the CONF_ tables
 * and default names, and ClarArrayDevice later resets only the live arrays. A read goes from
 * FormationCommandRead or FormationCommandRead832 to ReadFlow and then FormationStringTypeData,
 * with ReadComRepeat0 and ReadComRepeat as recovery paths. ReadFlow, the two recovery readers and
 * FormationCommandRead832 all write the shared ErrorReadCOM flag, so it describes only the latest
 * read.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;
using Microsoft.Win32;


namespace NorvaRix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Resets the live arrays and most CONF_ tables, fills default names, and then, only if the
        /// file exists, reads it in two passes: BSHA rows first, IT rows second. CONF_BSHA_STATE,
        /// CONF_IT_STATE and CONF_IT_IDENTIFICAT are not cleared here, so their rows from an
        /// earlier load stay unless the file overwrites them.
        /// </summary>
        private void LoadFileConfigurationElverelAddress()
        {
            int i;

            // The live state and presence arrays start from the same values that ClarArrayDevice
            // sets.
            for (i = 0; i < BSHA_STATE.GetLength(0); i++)
            {
                BSHA_STATE[i] = "00";
            }

            for (i = 0; i < IT_STATE.GetLength(0); i++)
            {
                IT_STATE[i] = "00";
            }

            for (i = 0; i < IT_IDENTIFICAT.GetLength(0); i++)
            {
                IT_IDENTIFICAT[i] = "";
            }

            for (i = 0; i < APIPRESENT.GetLength(0); i++)
            {
                APIPRESENT[i] = "0";

            }

            for (i = 0; i < BVVPRESENT.GetLength(0); i++)
            {
                BVVPRESENT[i] = "0";
            }

            // The CONF_ tables are cleared to empty strings, so any row the file does not supply
            // reads as empty.
            for (i = 0; i < CONF_DET_IDENTIFICAT.GetLength(0); i++)
            {
                for (int j = 0; j < CONF_DET_IDENTIFICAT.GetLength(1); j++)
                {
                    CONF_DET_IDENTIFICAT[i, j] = "";
                }
            }

            // Default detector names count 1 to 127 within each block of 127 entries. Index 0
            // gives 1, 126 gives 127, and 127 gives 1 again.
            int ii = 1;
            int j2;
            for (i = 0; i < DET_IDENTIFICAT.GetLength(0); i++)
            {
                j2 = i % 127;
                if (j2 == 0) { ii = 1; } else { ii = ii + 1; }
                DET_IDENTIFICAT[i] = "Текст извещателя-" + ii.ToString();
            }

            for (i = 0; i < CONF_DET_STATE_PRESENT.GetLength(0); i++)
            {
                for (int j = 0; j < CONF_DET_STATE_PRESENT.GetLength(1); j++)
                {
                    CONF_DET_STATE_PRESENT[i, j] = "";
                }
            }

            for (i = 0; i < DET_STATE_PRESENT.GetLength(0); i++)
            {
                DET_STATE_PRESENT[i] = "000000000000000000000000000000000000";
            }


            for (i = 0; i < CONF_BVV_STATE_PRESENT.GetLength(0); i++)
            {
                for (int j = 0; j < CONF_BVV_STATE_PRESENT.GetLength(1); j++)
                {
                    CONF_BVV_STATE_PRESENT[i, j] = "";
                }
            }

            for (i = 0; i < BVV_STATE_PRESENT.GetLength(0); i++)
            {
                BVV_STATE_PRESENT[i] = "000000000000000000000000000000000000";
            }


            for (i = 0; i < CONF_BVV_IDENTIFICAT.GetLength(0); i++)
            {
                for (int j = 0; j < CONF_BVV_IDENTIFICAT.GetLength(1); j++)
                {
                    CONF_BVV_IDENTIFICAT[i, j] = "";
                }
            }

            // Default BVV names run from 129 to 168 inside each block of 40 entries. Index 0 gives
            // 129, 39 gives 168, and 40 gives 129 again.
            ii = 129;
            int j1;
            for (i = 0; i < BVV_IDENTIFICAT.GetLength(0); i++)
            {
                j1 = i % 40;
                if (j1 == 0) { ii = 129; } else { ii = ii + 1; }
                BVV_IDENTIFICAT[i] = "Текст блока БВВ-" + ii.ToString();
            }



            for (i = 0; i < CONF_BVVCH_IDENTIFICAT.GetLength(0); i++)
            {
                for (int j = 0; j < CONF_BVVCH_IDENTIFICAT.GetLength(1); j++)
                {
                    CONF_BVVCH_IDENTIFICAT[i, j] = "";
                }
            }

            // Channel identifiers use the same 129-based numbering per block of 40 as
            // BVV_IDENTIFICAT.
            ii = 129;
            for (i = 0; i < BVVCH_IDENTIFICAT.GetLength(0); i++)
            {
                j1 = i % 40;
                if (j1 == 0) { ii = 129; } else { ii = ii + 1; }
                BVVCH_IDENTIFICAT[i] = "идентификатор каналов БВВ-" + ii.ToString();
            }


            // The path and file name are joined with a backslash, so a path that already ends in
            // one gives a doubled backslash.
            string PathfileName = path + @"\" + fileNameElverelAddressConfiguration;

            // Without the file, only the defaults set above apply.
            if (File.Exists(PathfileName))
            {
                string s1 = "BSHA";
                string s2 = "IT";


                // The file is decoded as Windows code page 1251 text.
                StreamReader sr = new StreamReader(PathfileName, Encoding.GetEncoding(1251));
                string line = "";

                // The loop stops at end of file (null) or just after the exact, case-sensitive
                // line "#end configuration". That line does not end in ';', so it is skipped
                // before the loop stops.
                while ((line != null) && (line != "#end configuration"))
                {
                    line = sr.ReadLine();
                    // Empty lines are skipped here, because the Substring below would get a start
                    // of -1 on them and throw.
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }
                    string s = "";
                    s = line.Substring(line.Length - 1, 1);
                    // Only lines ending in ';' are used. The ';' is cut off before splitting, and
                    // any other line is ignored.
                    if (s == ";")
                    {
                        line = line.Substring(0, line.Length - 1);

                        string[] split_line = line.Split(new[] { ',' });

                        // A data row needs exactly 10 comma fields, for example
                        // "BSHA,a,3,b,c,d,e,ITD,f,g;". Fields 1 to 7 are the ones copied below;
                        // fields 8 and 9 are never stored.
                        if (split_line.Length != 10)
                        {
                            continue;
                        }
                        // Field 0 is trimmed and upper-cased before comparing, so " bsha " matches
                        // too.
                        s = split_line[0].Trim().ToUpper();
                        if (s == s1)
                        {
                            // Field 7 picks the target table and field 2 gives the block number
                            // ik. Every case below accepts only ik from 1 to 15.
                            s = split_line[7].Trim().ToUpper();
                            int ik, ikmax;

                            ik = 0;
                            ikmax = 0;

                            try
                            {
                                // Convert.ToInt16 accepts surrounding spaces. Text that is not a
                                // number, or that lies outside the 16-bit range, throws and leaves
                                // ik at 0, so the row is ignored.
                                ik = Convert.ToInt16(split_line[2]);
                            }
                            catch
                            {
                                ik = 0;
                            }


                            switch (s)
                            {
                                // One ITD row fills all 127 detector rows of its block. Row
                                // (ik-1)*127+j gets fields 1 to 7 in columns 0 to 6, with field 5
                                // replaced by the 1-based position in hex. For ik = 2, j = 0 gives
                                // row 127 with "1", and j = 126 gives row 253 with "7F"; block 15
                                // reaches row 1904.
                                case "ITD":
                                    ikmax = 127;
                                    if ((ik > 0) && (ik < 16) && (ikmax > 0))
                                    {
                                        for (int j = 0; j < ikmax; j++)
                                        {

                                            int i_det = (ik - 1) * ikmax + j;
                                            split_line[5] = (j + 1).ToString("X");

                                            // This loop reuses i, since the outer loops that used
                                            // it have finished. split_line.Length - 2 is 8, so i
                                            // runs from 1 to 7.
                                            for (i = 1; i < (split_line.Length - 2); i++)
                                            {
                                                CONF_DET_IDENTIFICAT[i_det, i - 1] = split_line[i].Trim();
                                            }
                                        }
                                    }
                                    break;
                                // ITB uses the same expansion with 40 rows per block. ik = 3
                                // covers rows 80 to 119, and field 5 runs from "1" to "28".
                                case "ITB":
                                    ikmax = 40;
                                    if ((ik > 0) && (ik < 16) && (ikmax > 0))
                                    {
                                        for (int j = 0; j < ikmax; j++)
                                        {

                                            int i_bvv = (ik - 1) * ikmax + j;
                                            split_line[5] = (j + 1).ToString("X");

                                            for (i = 1; i < (split_line.Length - 2); i++)
                                            {
                                                CONF_BVV_IDENTIFICAT[i_bvv, i - 1] = split_line[i].Trim();
                                            }
                                        }
                                    }
                                    break;
                                // IBC fills CONF_BVVCH_IDENTIFICAT with the same 40-row layout as
                                // ITB.
                                case "IBC":
                                    ikmax = 40;
                                    if ((ik > 0) && (ik < 16) && (ikmax > 0))
                                    {
                                        for (int j = 0; j < ikmax; j++)
                                        {

                                            int i_bvv = (ik - 1) * ikmax + j;
                                            split_line[5] = (j + 1).ToString("X");

                                            for (i = 1; i < (split_line.Length - 2); i++)
                                            {
                                                CONF_BVVCH_IDENTIFICAT[i_bvv, i - 1] = split_line[i].Trim();
                                            }
                                        }
                                    }
                                    break;
                                // These three cases copy fields 1 to 7 unchanged into the single
                                // row ik - 1 of their table, with no expansion and no rewrite of
                                // field 5.
                                case "SBS":
                                    if ((ik > 0) && (ik < 16))
                                    {
                                        for (i = 1; i < (split_line.Length - 2); i++)
                                        {
                                            CONF_BSHA_STATE[(ik - 1), i - 1] = split_line[i].Trim();
                                        }
                                    }
                                    break;
                                case "SPD":
                                    if ((ik > 0) && (ik < 16))
                                    {

                                        for (i = 1; i < (split_line.Length - 2); i++)
                                        {
                                            CONF_DET_STATE_PRESENT[(ik - 1), i - 1] = split_line[i].Trim();
                                        }
                                    }
                                    break;
                                case "SPB":
                                    if ((ik > 0) && (ik < 16))
                                    {
                                        for (i = 1; i < (split_line.Length - 2); i++)
                                        {
                                            CONF_BVV_STATE_PRESENT[(ik - 1), i - 1] = split_line[i].Trim();
                                        }
                                    }
                                    break;

                            }

                        }
                    }
                }
                sr.Close();

                // The second pass reopens the file from the start and handles IT rows, which carry
                // no block number.
                sr = new StreamReader(PathfileName, Encoding.GetEncoding(1251));
                line = "";

                // iik and iiks count the ITI and ITS rows seen so far. Each such row goes to the
                // next row of its table in file order, whatever its own fields hold.
                int iik = 0;
                int iiks = 0;

                while ((line != null) && (line != "#end configuration"))
                {
                    line = sr.ReadLine();
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }
                    string s = "";
                    s = line.Substring(line.Length - 1, 1);
                    if (s == ";")
                    {
                        line = line.Substring(0, line.Length - 1);

                        string[] split_line = line.Split(new[] { ',' });

                        if (split_line.Length != 10)
                        {
                            continue;
                        }
                        s = split_line[0].Trim().ToUpper();
                        if (s == s2)
                        {
                            s = split_line[7].Trim().ToUpper();

                            switch (s)
                            {

                                case "ITS":
                                    for (i = 1; i < split_line.Length - 2; i++)
                                    {
                                        CONF_IT_STATE[iiks, (i - 1)] = split_line[i].Trim();
                                    }
                                    iiks = iiks + 1;
                                    break;
                                case "ITI":
                                    for (i = 1; i < split_line.Length - 2; i++)
                                    {
                                        CONF_IT_IDENTIFICAT[iik, (i - 1)] = split_line[i].Trim();
                                    }
                                    iik = iik + 1;
                                    break;


                            }

                        }
                    }
                }
                sr.Close();
            }
        }

        /// <summary>
        /// Resets the live state and presence arrays and IT_IDENTIFICAT to the values set at the
        /// start of LoadFileConfigurationElverelAddress. The CONF_ tables and the default detector
        /// and BVV names are left as they are.
        /// </summary>
        private void ClarArrayDevice()
        {
            int i;

            for (i = 0; i < BSHA_STATE.GetLength(0); i++)
            {
                BSHA_STATE[i] = "00";
            }

            for (i = 0; i < IT_STATE.GetLength(0); i++)
            {
                IT_STATE[i] = "00";
            }

            for (i = 0; i < IT_IDENTIFICAT.GetLength(0); i++)
            {
                IT_IDENTIFICAT[i] = "";
            }

            for (i = 0; i < APIPRESENT.GetLength(0); i++)
            {
                APIPRESENT[i] = "0";

            }

            for (i = 0; i < BVVPRESENT.GetLength(0); i++)
            {
                BVVPRESENT[i] = "0";
            }

            for (i = 0; i < DET_STATE_PRESENT.GetLength(0); i++)
            {
                DET_STATE_PRESENT[i] = "000000000000000000000000000000000000";
            }
            for (i = 0; i < BVV_STATE_PRESENT.GetLength(0); i++)
            {
                BVV_STATE_PRESENT[i] = "000000000000000000000000000000000000";
            }
        }

        /// <summary>
        /// Builds a frame of byte 1, then the ASCII text "01" + the address in hex (at least two
        /// digits) + Index + SubIndex padded to two characters + dlina + "00", then byte 5. For
        /// address 10, Index "2000", SubIndex "3" and dlina "04", the text is "010A2000030400" and
        /// the frame has 16 bytes. CommandLenght must be at least the text length plus 2; any bytes
        /// after the 5 stay 0.
        /// </summary>
        byte[] FormationCommandRead(int AdrDevice, string Index, string SubIndex, string dlina, int CommandLenght)
        {
            byte[] ComRead = new byte[CommandLenght];
            string Obj = "01";
            byte RS232BYTE = 1;
            byte End = 5;
            string Adr = "";
            string str = "";
            string SnDevice = "00";

            Adr = AdrDevice.ToString("X2");
            if (SubIndex.Length < 2) { SubIndex = "0" + SubIndex; }
            str = Obj + Adr + Index + SubIndex + dlina + SnDevice;
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            byte[] byteArray = asciiEncoding.GetBytes(str);
            ComRead[0] = RS232BYTE;
            for (int i = 0; i < byteArray.Length; i++)
            {
                ComRead[i + 1] = byteArray[i];
            }
            ComRead[byteArray.Length + 1] = End;
            return ComRead;

        }

        /// <summary>
        /// Builds the same kind of frame but with a negated length byte and a checksum, and clears
        /// ErrorReadCOM. The address is written in decimal, not hex, padded to two digits, and any
        /// address of three or more digits becomes "01".
        /// </summary>
        byte[] FormationCommandRead832(int AdrDevice, string Index, string SubIndex, string dlina, int CommandLenght)
        {
            byte[] ComRead = new byte[CommandLenght];
            string Obj = "01";
            byte RS232BYTE = 1;
            byte End = 5;

            ErrorReadCOM = false;
            int len = Convert.ToInt32(dlina);
            // dlina is parsed as a decimal number and negated in two's complement, and only the
            // last two hex digits are kept. dlina "4" gives -4, which is "FFFFFFFC", so LenByte is
            // "FC"; dlina "0" gives "00".
            int negLen = ~len + 1;

            string negLenHex = negLen.ToString("X");
            string LenByte = "FF";
            if (negLenHex.Length == 1) { LenByte = "0" + negLenHex; }
            if (negLenHex.Length == 2) { LenByte = negLenHex; }
            if (negLenHex.Length > 2) { LenByte = negLenHex.Substring(negLenHex.Length - 2, 2); }

            string AdrDev = "";

            AdrDev = AdrDevice.ToString();
            if (AdrDev.Length == 1) { AdrDev = "0" + AdrDevice.ToString(); } else if (AdrDev.Length > 2) { AdrDev = "01"; }



            if (SubIndex.Length < 2) { SubIndex = "0" + SubIndex; }

            string str = Obj + AdrDev + Index + SubIndex + LenByte;



            // The checksum is the sum of str's two-digit hex pairs, kept as its last two hex
            // digits (modulo 256). For address 7, Index "2000", SubIndex "3" and dlina "4", str is
            // "0107200003FC", and 1+7+32+0+3+252 = 295 = 0x127, so "27" is appended. str must hold
            // an even number of hex digits, or Substring or Convert.ToInt32 throws.
            int sum = 0;
            int pos = 0;

            int value = 0;
            string checksum = "00";
            while (pos < str.Length)
            {
                string pair = str.Substring(pos, 2);
                pos = pos + 2;
                value = Convert.ToInt32(pair, 16);
                sum = sum + value;
            }

            string sumHex = sum.ToString("X");
            if (sumHex.Length == 1) { checksum = "0" + sumHex; }
            if (sumHex.Length == 2) { checksum = sumHex; }
            if (sumHex.Length > 2) { checksum = sumHex.Substring(sumHex.Length - 2, 2); }
            str = str + checksum;


            // In that example the text is 14 characters long, the same span that ReadFlow takes as
            // the request header.
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            byte[] byteArray = asciiEncoding.GetBytes(str);
            ComRead[0] = RS232BYTE;
            for (int i = 0; i < byteArray.Length; i++)
            {
                ComRead[i + 1] = byteArray[i];
            }
            ComRead[byteArray.Length + 1] = End;
            return ComRead;

        }

        /// <summary>
        /// Returns a buffer filled with init. The readers use '|', so positions never written split
        /// away from the received text.
        /// </summary>
        private char[] NewCharArray(int length, char init)
        {

            char[] temp = new char[length];
            for (int i = 0; i < temp.Length; i++) temp[i] = init;
            return temp;

        }

        /// <summary>
        /// Sends Command and reads one reply ending in byte 5 into a 128-character '|' buffer. If
        /// the reply echoes the request header, returns the field selected by TypeData through
        /// FormationStringTypeData. A failure returns "" with ErrorReadCOM true, while a matching
        /// but short reply can also return "" with ErrorReadCOM false.
        /// </summary>
        string ReadFlow(byte[] Command, string TypeData)
        {
            string str1 = "";
            ErrorReadCOM = false;
            // This runs outside the try, so Command needs at least 15 bytes or the method throws.
            // The header is the 14 characters after the start byte.
            string RequestHeader = Encoding.ASCII.GetString(Command, 1, 14);
            string ReplyHeader = "";

            try
            {
                try
                {
                    // With the port closed nothing is sent, and write exceptions are ignored; the
                    // read below decides the result.
                    if (serialPort1.IsOpen)
                    {
                        serialPort1.Write(Command, 0, Command.Length);
                    }
                }

                catch { }

                char[] valsl = NewCharArray(128, '|');

                byte Byte_Val = 0;
                int i = 0;

                try
                {
                    // Reads one character at a time. A 0 character does not advance i, so the next
                    // read overwrites it. Byte 5 is kept in the buffer and ends the loop, and
                    // DoEvents lets the form process messages between reads.
                    while ((i < valsl.Length))
                    {
                        if (serialPort1.IsOpen)
                        {
                            serialPort1.Read(valsl, i, 1);

                        }
                        System.Windows.Forms.Application.DoEvents();
                        // Convert.ToByte throws on a character above 255, which sends control to
                        // the recovery branch.
                        Byte_Val = Convert.ToByte(valsl[i]);

                        if (Byte_Val != 0) { i = i + 1; }


                        if (Byte_Val == 5) { break; }
                        // When 128 characters arrive without byte 5, index 129 lies outside the
                        // buffer and throws, so control moves to the catch below. A closed port
                        // takes this path too: Read is skipped, each '|' counts as a received
                        // character, and i reaches 128.
                        if (i == 128) { Byte_Val = Convert.ToByte(valsl[i + 1]); }

                    }
                }
                catch
                {
                    // Recovery keeps listening without resending, into a fresh buffer. If its
                    // first chunk has 15 or more characters it is used as is. Otherwise up to
                    // three resends follow through ReadComRepeat, stopping at the first that
                    // clears ErrorReadCOM.
                    valsl = ReadComRepeat0();

                    string str = new string(valsl);
                    string[] str_split;


                    str_split = str.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                    bool resend = true;
                    if (str_split.Length > 0)
                    {
                        if (str_split[0].Length > 14)
                        {
                            resend = false;
                        }
                    }
                    if (resend)
                    {
                        for (int k = 0; k < 3; k++)
                        {

                            valsl = ReadComRepeat(Command, k);
                            if (ErrorReadCOM == false) { break; }
                        }
                    }


                }

                // ErrorReadCOM is false here only if the first read loop finished without an
                // exception, or if the recovery read cleared it.
                if (ErrorReadCOM == false)
                {


                    // str is always 128 characters long, so the fixed slices below stay inside it.
                    // Positions that were never received read as '|', which makes the header
                    // compare fail. With no chunk at all, dlii stays -1 and ReplyHeader stays "",
                    // which never equals the 14-character RequestHeader.
                    string str = new string(valsl);
                    string[] str_split;
                    str_split = str.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    // The first chunk starts at buffer position 0. dlii counts it minus that first
                    // character, so body holds dlii characters from position 1 and ends with byte
                    // 5 when one arrived. For example, a 22-character chunk gives dlii 21.
                    int dlii = -1;
                    if (str_split.Length > 0)
                    {
                        ReplyHeader = str.Substring(1, 14);

                        dlii = str_split[0].Length - 1;


                    }

                    // The reply must repeat the request's 14 header characters at the same
                    // positions; otherwise the read counts as failed.
                    if (RequestHeader == ReplyHeader)
                    {
                        string body = str.Substring(1, dlii);
                        str1 = FormationStringTypeData(TypeData, body, dlii);
                    }
                    else
                    {
                        str1 = "";
                        ErrorReadCOM = true;

                    }
                }
            }

            catch
            {

                // Exceptions from any step above end here as a failed read with an empty result.
                str1 = "";
                ErrorReadCOM = true;
            }

            return str1;
        }

        /// <summary>
        /// Reads a reply into a fresh buffer without sending anything, like the first loop in
        /// ReadFlow but without its overrun step: after 128 characters without byte 5 the loop
        /// simply ends. ErrorReadCOM is true only if an exception was thrown, and the buffer is
        /// returned as far as it was filled.
        /// </summary>
        char[] ReadComRepeat0()
        {
            ErrorReadCOM = false;
            char[] Val_sl1 = NewCharArray(128, '|');
            try
            {

                byte Byte_Val = 0;

                int i = 0;
                while ((i < Val_sl1.Length))
                {

                    if (serialPort1.IsOpen)
                    {
                        serialPort1.Read(Val_sl1, i, 1);
                    }

                    System.Windows.Forms.Application.DoEvents();
                    Byte_Val = Convert.ToByte(Val_sl1[i]);
                    if (Byte_Val != 0) { i = i + 1; }

                    if (Byte_Val == 5) { break; }


                }
            }
            catch
            {
                ErrorReadCOM = true;
            }
            return Val_sl1;

        }


        /// <summary>
        /// Resends Command and reads one reply into a fresh '|' buffer. Exceptions from reading
        /// are swallowed, and the buffer is returned as far as it was filled. ErrorReadCOM stays
        /// true unless the first chunk of the reply is longer than 14 characters.
        /// </summary>
        char[] ReadComRepeat(byte[] Command, int k)
        {
            ErrorReadCOM = true;
            try
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.Write(Command, 0, Command.Length);
                }
            }
            catch { }

            char[] Val_sl1 = NewCharArray(128, '|');


            try
            {

                // Each pass restarts at position 0, so a pass that fills 128 characters without
                // byte 5 is read over by the next, for up to 128 passes. Unlike ReadFlow, nothing
                // lets the form process messages between reads.
                for (k = 0; k < Val_sl1.Length; k++)
                {
                    int j = 0;
                    byte Byte_Val = 0;
                    while ((j < Val_sl1.Length))
                    {
                        if (serialPort1.IsOpen)
                        {
                            serialPort1.Read(Val_sl1, j, 1);
                        }

                        Byte_Val = Convert.ToByte(Val_sl1[j]);
                        if (Byte_Val != 0) { j = j + 1; }
                        if (Byte_Val == 5) { break; }

                    }
                    if (Byte_Val == 5) { break; }
                }
            }
            catch
            {
            }
            string str = new string(Val_sl1);
            string[] str_split;
            str_split = str.Split(new Char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (str_split.Length > 0)
            {
                if (str_split[0].Length > 14)
                {
                    ErrorReadCOM = false;
                }
            }
            return Val_sl1;

        }

        /// <summary>
        /// Cuts the field for TypeData out of a reply body whose first 14 characters echo the
        /// request header; most fields start at position 16. dlii is the body length, and each
        /// case's threshold is at least the end of its slice, so Substring stays in range. A short
        /// body gives "", except for BV, and unknown types give "".
        /// </summary>
        string FormationStringTypeData(string TypeData, string str, int dlii)
        {
            string str1 = "";
            switch (TypeData)
            {
                // WC returns the whole body, including its last character, once the body is at
                // least 18 characters long.
                case "WC":
                    if (dlii >= 18)
                    {
                        str1 = str.Substring(0);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "R":
                case "SN":
                    if (dlii >= 19)
                    {
                        str1 = str.Substring(16, 2);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                // RA takes the same two characters as R but needs a body of 21 or more.
                case "RA":
                    if (dlii >= 21)
                    {
                        str1 = str.Substring(16, 2);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "CV":
                    if (dlii >= 27)
                    {
                        str1 = str.Substring(16, 8);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "Q":
                    if (dlii >= 20)
                    {
                        str1 = str.Substring(16, 4);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                // PW takes 8 characters from a body of 35 or more, and falls back to 4 characters
                // for lengths 27 to 34.
                case "PW":
                    if (dlii >= 35)
                    {
                        str1 = str.Substring(16, 8);
                    }
                    else if (dlii >= 27)
                    {
                        str1 = str.Substring(16, 4);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;

                // All these state types take the 36 characters at positions 16 to 51 from a body
                // of at least 55.
                case "SBS":
                case "SRD":
                case "SCD":
                case "SAD":
                case "SAB":
                case "SFD":
                case "STD":
                case "SLD":
                    if (dlii >= 55)
                    {
                        str1 = str.Substring(16, 36);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "SPD":
                    if (dlii >= 55)
                    {
                        str1 = str.Substring(16, 36);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "SPB":
                case "SFB":
                case "SFB1":
                case "SRB":
                case "SRB1":
                case "SCB":
                case "SCB1":
                case "SOB":
                case "SOB1":
                case "SLB":
                    if (dlii >= 55)
                    {
                        str1 = str.Substring(16, 36);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                // Identifier types take 60 characters, positions 16 to 75.
                case "ITA":
                case "ITD":
                case "ITB":
                case "IBC":
                    if (dlii >= 83)
                    {
                        str1 = str.Substring(16, 60);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                // TLD and TLB take 64 characters, positions 16 to 79, with the same threshold of
                // 83.
                case "TLD":
                case "TLB":
                    if (dlii >= 83)
                    {
                        str1 = str.Substring(16, 64);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "I":
                case "IB":
                    if (dlii >= 57)
                    {
                        str1 = str.Substring(16, 40);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "TS":  //модуль БСК
                    if (dlii >= 51)
                    {
                        str1 = str.Substring(16, 34);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;


                case "BS": //битовые сигналы БСК
                    if (dlii >= 43)
                    {
                        str1 = str.Substring(16, 26);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                // A short BV body gives a string of zeros instead of "", so this case never
                // returns an empty string.
                case "BV":  //битовые сигналы БВВ
                    if (dlii >= 48)
                    {
                        str1 = str.Substring(16, 32);
                    }
                    else
                    {
                        str1 = "0000000000000000000000000000000000";
                    }
                    break;
                // MW starts at position 1, not 16, and needs a dlii of 19 or more.
                case "MW":
                    if (dlii > 18)
                    {
                        str1 = str.Substring(1, 18);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;

                // MH starts at position 0, so the echoed header is part of its result.
                case "MH":
                    if (dlii >= 51)
                    {
                        str1 = str.Substring(0, 50);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "MI":
                    if (dlii >= 51)
                    {
                        str1 = str.Substring(16, 34);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;
                case "ME":
                    if (dlii >= 51)
                    {
                        str1 = str.Substring(16, 34);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;

                // ITS uses the same slice and threshold as CV, and ITI the same as the identifier
                // types.
                case "ITS":
                    if (dlii >= 27)
                    {
                        str1 = str.Substring(16, 8);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;

                case "ITI":
                    if (dlii >= 83)
                    {
                        str1 = str.Substring(16, 60);
                    }
                    else
                    {
                        str1 = "";
                    }
                    break;


                default:
                    str1 = "";
                    break;
            }

            return str1;
        }

        /// <summary>
        /// Decodes with ASCII; bytes above 127 come out as '?' under the encoding's default
        /// replacement fallback.
        /// </summary>
        string ByteToStringASCII(byte[] bytes)
        {
            string chars = "";
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            chars = asciiEncoding.GetString(bytes);
            return chars;
        }
    }
}
