/*
 * Builds per-group text configuration files from one of three device-configuration arrays
 * (Elverel8Conf, Elverel4Conf or Elverel2Conf) and shows the outcome on label_BuildInfo. Each
 * builder walks groups 00 to 99 and refills the shared ListTmp for each group with four header
 * lines and one event line per matching entry. An entry whose zone is "XXX" becomes one line for
 * each zone that SearchZone reports. The group and identificator names come from SearchGroup and
 * SelectIdentificator. The first group that yields an event line prepares the main folder under
 * pathConfPCN and the backup folder under pathBackup, creating each folder or passing it to
 * DeleteFiles. Every group with event lines is then written to both folders through WriteTextFile
 * under the same name, so whichever builder runs last decides what those files hold.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;

namespace NorvaRix
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds one file per group 00 to 99 from Elverel8Conf and writes each to the main and the
        /// backup folder, then sets label_BuildInfo. Hgriphon becomes the first line of every file.
        /// </summary>
        private void BuildFileConfigurationsElverel8(string Hgriphon)
        {
            // Both paths stay empty until a group yields its first event line; the emptiness test
            // further down uses this to run folder setup once per call.
            string pathFull = "";
            string pathFullBack = "";
            // objectCount is read only at the end, to pick the label colour and text.
            int objectCount = 0;
            // Groups run from 0 to 99 only, so an entry whose namberGroup lies outside that range
            // never reaches any file.
            for (int i = 0; i < 100; i++)
            {
                int lineCount = 0;
                // D2 pads to two digits: group 7 gives "07", which is used in the second header
                // line and in the file name.
                string Group = i.ToString("D2");
                // ListTmp is a shared field reused for every group, so clearing it keeps the
                // previous group's lines out of this file.
                ListTmp.Clear();
                // Four header lines come before the event lines. lineCount counts only event
                // lines, so a group with nothing but the header gets no file.
                ListTmp.Add(Hgriphon);
                // The second header line joins ObjectNumber and the padded group: ObjectNumber
                // "1234" and group 7 give "123407", the same stem as the file name below.
                ListTmp.Add(ObjectNumber + Group);
                ListTmp.Add("3600");
                ListTmp.Add("0");
                // The whole array is scanned once per group, so event lines keep the order of the
                // entries in Elverel8Conf.
                for (int j = 0; j < Elverel8Conf.Length; j++)
                {
                    if (Elverel8Conf[j].namberGroup == i)
                    {
                        // Only an ER value of exactly "R" yields state "3"; any other value, null
                        // included, keeps "1".
                        string Event_State = "1";
                        if (Elverel8Conf[j].ER == "R")
                        {
                            Event_State = "3";
                        }
                        string Code_Event = Elverel8Conf[j].code;
                        string Source_Event = Elverel8Conf[j].zone;
                        string Event_Type = Elverel8Conf[j].EventType;
                        string Name_Event = Elverel8Conf[j].name;
                        // Entries marked "GD" produce lines only when SearchGroup confirms the
                        // group. All other entries skip that check and go straight to the zone
                        // handling.
                        if (Elverel8Conf[j].groupSD == "GD")
                        {
                            bool groupExist = SearchGroup(Group);
                            if (groupExist)
                            {
                                // "XXX" stands for all zones: the loop tries 000 to 255 and adds
                                // one line per zone that SearchZone accepts, in ascending order.
                                if (Source_Event == "XXX")
                                {
                                    for (int tmpZone = 0; tmpZone < 256; tmpZone++)
                                    {
                                        // D3 pads to three digits, so zone 5 becomes "005".
                                        string tmpStrZone = tmpZone.ToString("D3");
                                        bool tmpZoneExist = SearchZone(Group, tmpStrZone);
                                        if (tmpZoneExist)
                                        {
                                            string name = SelectIdentificator(Group, tmpStrZone);
                                                // Fields are joined with no separators beyond their
                                                // tags: code "130", state "3", zone "005", type "A",
                                                // name "Fire" and identificator "Hall" give
                                                // "#C:130Q:3I:005T:AM:Fire Hall" followed by a
                                                // backslash and an n.
                                                string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + tmpStrZone + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                                // The Replace acts only on real line-feed
                                                // characters, such as any inside the event or
                                                // identificator names. The backslash-n typed in the
                                                // literal is two ordinary characters and stays as it
                                                // is.
                                                string Str = Str0.Replace("\n", Environment.NewLine);
                                                ListTmp.Add(Str);
                                                lineCount += 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // A single named zone under "GD" still takes its identificator
                                    // from SelectIdentificator, with no SearchZone check.
                                    string name = SelectIdentificator(Group, Source_Event);
                                    string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + Source_Event + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                    string Str = Str0.Replace("\n", Environment.NewLine);
                                    ListTmp.Add(Str);
                                    lineCount += 1;
                                }
                            }
                        }
                        else
                        {
                            // Outside "GD" the "XXX" expansion still filters through SearchZone,
                            // but SearchGroup is never consulted.
                            if (Source_Event == "XXX")
                            {
                                for (int tmpZone = 0; tmpZone < 256; tmpZone++)
                                {
                                    string tmpStrZone = tmpZone.ToString("D3");
                                    bool tmpZoneExist = SearchZone(Group, tmpStrZone);
                                    if (tmpZoneExist)
                                    {
                                        string name = SelectIdentificator(Group, tmpStrZone);
                                            string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + tmpStrZone + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                            string Str = Str0.Replace("\n", Environment.NewLine);
                                            ListTmp.Add(Str);
                                            lineCount += 1;
                                    }
                                }
                            }
                            else
                            {
                                // A fixed zone outside "GD" gets no identificator, so its line
                                // ends with the event name, a space and the backslash-n.
                                string name = "";
                                string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + Source_Event + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                string Str = Str0.Replace("\n", Environment.NewLine);
                                ListTmp.Add(Str);
                                // Each added event line counts once, so an "XXX" entry adds as
                                // many as SearchZone accepted, possibly none.
                                lineCount += 1;
                            }
                        }
                    }
                }
                // A group with nothing but its four header lines gets no file and does not trigger
                // the folder setup.
                if (lineCount > 0)
                {
                    // Folders are prepared once, at the first group that produced an event line.
                    if (pathFull == "")
                    {
                        // The object's folder is ObjectNumber under pathConfPCN, joined with a
                        // backslash: "C:\Conf" and "1234" give "C:\Conf\1234".
                        pathFull = pathConfPCN + "\\" + ObjectNumber;
                        if (!Directory.Exists(pathFull))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathFull);
                            }
                            catch (Exception ex)
                            {
                                // A failed creation only shows the exception message. Setup and
                                // writing continue with the same path, and what WriteTextFile does
                                // with it is up to that method.
                                MessageBox.Show(ex.Message);
                            } 
                        }
                        else
                        {
                            // An existing folder is passed to DeleteFiles only once, at that group,
                            // before any WriteTextFile call of this run.
                            DeleteFiles(pathFull);
                        }
                        // The backup folder mirrors the main one, with ObjectNumber under
                        // pathBackup, and gets the same create-or-DeleteFiles step.
                        pathFullBack = pathBackup + "\\" + ObjectNumber;
                        if (!Directory.Exists(pathFullBack))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathFullBack);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        else
                        {
                            DeleteFiles(pathFullBack);
                        }
                        // Only that first group's lines are counted, so the result label is green
                        // when any group file is written.
                        objectCount += lineCount;
                    }
                    // pathFull is non-empty once the first written group set it, so this check
                    // also governs the later groups in the same run.
                    if (pathFull != "")
                    {
                        // ToArray(typeof(string)) copies the list into a typed array, and the as
                        // cast turns it into string[]. That array is handed to both WriteTextFile
                        // calls.
                        string[] StrArray = ListTmp.ToArray(typeof(string)) as string[];
                        // The file name reuses the header stem: ObjectNumber "1234" and group "07"
                        // give "123407.elverel" inside the object folder.
                        string fileName = pathFull + @"\" + ObjectNumber + Group + ".elverel";
                        WriteTextFile(fileName, StrArray);
                        if (pathFullBack != "")
                        {
                            fileName = pathFullBack + @"\" + ObjectNumber + Group + ".elverel";
                            // The backup copy receives the same array, so both folders get
                            // identical content for each group.
                            WriteTextFile(fileName, StrArray);
                        } 
                    }
                }
            }
            // Green when any group produced an event line, red otherwise. A failed folder
            // creation does not change the colour.
            if (objectCount > 0)
            {
                label_BuildInfo.BackColor = Color.Lime;
                // The text reports that the PCN configuration files were created successfully.
                label_BuildInfo.Text = "Файлы конфигурации ПЦН созданы успешно.";
            }
            else
            {
                label_BuildInfo.BackColor = Color.Red;
                // The text reports an error creating the PCN configuration files. It is shown when
                // no group out of the hundred produced an event line.
                label_BuildInfo.Text = "Ошибка создания файлов конфигурации ПЦН.";
            }
        }
        /// <summary>
        /// Same steps as BuildFileConfigurationsElverel8, driven by Elverel4Conf. It uses the same
        /// folders and file names, so both methods target the same files for a given ObjectNumber.
        /// </summary>
        private void BuildFileConfigurationsElverel4(string Hgriphon)
        {
            // Same one-time setup marker as in the 8 builder: empty until the first group that
            // yields an event line.
            string pathFull = "";
            string pathFullBack = "";
            int objectCount = 0;
            for (int i = 0; i < 100; i++)
            {
                int lineCount = 0;
                string Group = i.ToString("D2");
                // Reset per group so this group's file holds only its own header and events.
                ListTmp.Clear();
                ListTmp.Add(Hgriphon);
                // Same header stem as the file name, for example "123407" for object "1234" and
                // group 7.
                ListTmp.Add(ObjectNumber + Group);
                ListTmp.Add("3600");
                ListTmp.Add("0");
                // Entries from Elverel4Conf are matched by namberGroup against the loop counter,
                // so their order in the array is kept in the file.
                for (int j = 0; j < Elverel4Conf.Length; j++)
                {
                    if (Elverel4Conf[j].namberGroup == i)
                    {
                        string Event_State = "1";
                        // State "3" only for an ER of exactly "R", otherwise "1".
                        if (Elverel4Conf[j].ER == "R")
                        {
                            Event_State = "3";
                        }
                        string Code_Event = Elverel4Conf[j].code;
                        string Source_Event = Elverel4Conf[j].zone;
                        string Event_Type = Elverel4Conf[j].EventType;
                        string Name_Event = Elverel4Conf[j].name;
                        // The SearchGroup gate applies only to "GD" entries; the else branch below
                        // writes without it.
                        if (Elverel4Conf[j].groupSD == "GD")
                        {
                            bool groupExist = SearchGroup(Group);
                            if (groupExist)
                            {
                                if (Source_Event == "XXX")
                                {
                                    // Expands "XXX" over zones 000 to 255, keeping only those
                                    // SearchZone accepts for this group.
                                    for (int tmpZone = 0; tmpZone < 256; tmpZone++)
                                    {
                                        string tmpStrZone = tmpZone.ToString("D3");
                                        bool tmpZoneExist = SearchZone(Group, tmpStrZone);
                                        if (tmpZoneExist)
                                        {
                                            string name = SelectIdentificator(Group, tmpStrZone);
                                                string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + tmpStrZone + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                                string Str = Str0.Replace("\n", Environment.NewLine);
                                                ListTmp.Add(Str);
                                                lineCount += 1;
                                        }
                                    }
                                }
                                else
                                {
                                    string name = SelectIdentificator(Group, Source_Event);
                                    string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + Source_Event + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                    string Str = Str0.Replace("\n", Environment.NewLine);
                                    ListTmp.Add(Str);
                                    lineCount += 1;
                                }
                            }
                        }
                        else
                        {
                            if (Source_Event == "XXX")
                            {
                                // This expansion checks each zone with SearchZone, without the
                                // group check used in the "GD" branch.
                                for (int tmpZone = 0; tmpZone < 256; tmpZone++)
                                {
                                    string tmpStrZone = tmpZone.ToString("D3");
                                    bool tmpZoneExist = SearchZone(Group, tmpStrZone);
                                    if (tmpZoneExist)
                                    {
                                        string name = SelectIdentificator(Group, tmpStrZone);
                                            string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + tmpStrZone + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                            string Str = Str0.Replace("\n", Environment.NewLine);
                                            ListTmp.Add(Str);
                                            lineCount += 1;
                                    }
                                }
                            }
                            else
                            {
                                // No identificator is looked up for a fixed zone here, leaving a
                                // trailing space after the event name.
                                string name = "";
                                string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + Source_Event + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                string Str = Str0.Replace("\n", Environment.NewLine);
                                ListTmp.Add(Str);
                                lineCount += 1;
                            }
                        }
                    }
                }
                // Groups with no event lines are skipped: no folder work, no file.
                if (lineCount > 0)
                {
                    // As in the other builders, folders are set up once, at the first group with
                    // event lines.
                    if (pathFull == "")
                    {
                        pathFull = pathConfPCN + "\\" + ObjectNumber;
                        if (!Directory.Exists(pathFull))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathFull);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        else
                        {
                            // An existing folder goes to DeleteFiles once, before any group file
                            // of this call is written.
                            DeleteFiles(pathFull);
                        }
                        pathFullBack = pathBackup + "\\" + ObjectNumber;
                        if (!Directory.Exists(pathFullBack))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathFullBack);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        else
                        {
                            DeleteFiles(pathFullBack);
                        }
                        // Only the first written group's lines are added, which is still enough to
                        // make the count positive.
                        objectCount += lineCount;
                    }
                    if (pathFull != "")
                    {
                        // Copies the list into the string array passed to both writes.
                        string[] StrArray = ListTmp.ToArray(typeof(string)) as string[];
                        // Same name scheme as the other builders, so this output takes the place
                        // of theirs for the same object and group.
                        string fileName = pathFull + @"\" + ObjectNumber + Group + ".elverel";
                        WriteTextFile(fileName, StrArray);
                        if (pathFullBack != "")
                        {
                            fileName = pathFullBack + @"\" + ObjectNumber + Group + ".elverel";
                            WriteTextFile(fileName, StrArray);
                        } 
                    }
                }
            }
            // Green when any group produced event lines.
            if (objectCount > 0)
            {
                // Lime and the success text when objectCount is positive; folder errors reported
                // earlier do not affect this.
                label_BuildInfo.BackColor = Color.Lime;
                label_BuildInfo.Text = "Файлы конфигурации ПЦН созданы успешно.";
            }
            else
            {
                label_BuildInfo.BackColor = Color.Red;
                label_BuildInfo.Text = "Ошибка создания файлов конфигурации ПЦН.";
            }
        }
        /// <summary>
        /// Same steps as BuildFileConfigurationsElverel8, driven by Elverel2Conf. It writes to the
        /// same folders and file names as the other two builders.
        /// </summary>
        private void BuildFileConfigurationsElverel2(string Hgriphon)
        {
            // Stay empty until the first group with an event line triggers folder setup.
            string pathFull = "";
            string pathFullBack = "";
            int objectCount = 0;
            // Covers groups 00 to 99, the same range as the other two builders.
            for (int i = 0; i < 100; i++)
            {
                int lineCount = 0;
                string Group = i.ToString("D2");
                // The shared list is emptied so only this group's lines are collected.
                ListTmp.Clear();
                ListTmp.Add(Hgriphon);
                ListTmp.Add(ObjectNumber + Group);
                // The third and fourth header lines are the fixed values "3600" and "0" for every
                // group.
                ListTmp.Add("3600");
                ListTmp.Add("0");
                // Entries come from Elverel2Conf; each one is tested against the current group
                // number on every pass.
                for (int j = 0; j < Elverel2Conf.Length; j++)
                {
                    if (Elverel2Conf[j].namberGroup == i)
                    {
                        string Event_State = "1";
                        // ER "R" selects state "3"; everything else selects "1".
                        if (Elverel2Conf[j].ER == "R")
                        {
                            Event_State = "3";
                        }
                        string Code_Event = Elverel2Conf[j].code;
                        string Source_Event = Elverel2Conf[j].zone;
                        string Event_Type = Elverel2Conf[j].EventType;
                        string Name_Event = Elverel2Conf[j].name;
                        // "GD" entries are written only when SearchGroup finds this group.
                        if (Elverel2Conf[j].groupSD == "GD")
                        {
                            bool groupExist = SearchGroup(Group);
                            if (groupExist)
                            {
                                if (Source_Event == "XXX")
                                {
                                    // Up to 256 zone lines from one "XXX" entry, one for each zone
                                    // SearchZone accepts.
                                    for (int tmpZone = 0; tmpZone < 256; tmpZone++)
                                    {
                                        string tmpStrZone = tmpZone.ToString("D3");
                                        bool tmpZoneExist = SearchZone(Group, tmpStrZone);
                                        if (tmpZoneExist)
                                        {
                                            string name = SelectIdentificator(Group, tmpStrZone);
                                                string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + tmpStrZone + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                                string Str = Str0.Replace("\n", Environment.NewLine);
                                                ListTmp.Add(Str);
                                                lineCount += 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // The named zone's identificator is appended after the event
                                    // name.
                                    string name = SelectIdentificator(Group, Source_Event);
                                    string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + Source_Event + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                    string Str = Str0.Replace("\n", Environment.NewLine);
                                    ListTmp.Add(Str);
                                    lineCount += 1;
                                }
                            }
                        }
                        else
                        {
                            // Outside "GD" an "XXX" entry is still limited to zones that
                            // SearchZone accepts.
                            if (Source_Event == "XXX")
                            {
                                for (int tmpZone = 0; tmpZone < 256; tmpZone++)
                                {
                                    string tmpStrZone = tmpZone.ToString("D3");
                                    bool tmpZoneExist = SearchZone(Group, tmpStrZone);
                                    if (tmpZoneExist)
                                    {
                                        string name = SelectIdentificator(Group, tmpStrZone);
                                            string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + tmpStrZone + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                            string Str = Str0.Replace("\n", Environment.NewLine);
                                            ListTmp.Add(Str);
                                            lineCount += 1;
                                    }
                                }
                            }
                            else
                            {
                                // An empty identificator here, so the line carries only the event
                                // name and a trailing space.
                                string name = "";
                                string Str0 = '#' + "C:" + Code_Event + "Q:" + Event_State + "I:" + Source_Event + "T:" + Event_Type + "M:" + Name_Event + " " + name + "\\n";
                                string Str = Str0.Replace("\n", Environment.NewLine);
                                ListTmp.Add(Str);
                                lineCount += 1;
                            }
                        }
                    }
                }
                // Only groups with at least one event line lead to folder setup and a file.
                if (lineCount > 0)
                {
                    // As in the other builders, folders are set up once, at the first group with
                    // event lines.
                    if (pathFull == "")
                    {
                        // Main folder: ObjectNumber under pathConfPCN, the same folder the other
                        // builders use.
                        pathFull = pathConfPCN + "\\" + ObjectNumber;
                        if (!Directory.Exists(pathFull))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathFull);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        else
                        {
                            DeleteFiles(pathFull);
                        }
                        // Backup folder: ObjectNumber under pathBackup, prepared with the same
                        // create-or-DeleteFiles rule.
                        pathFullBack = pathBackup + "\\" + ObjectNumber;
                        if (!Directory.Exists(pathFullBack))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathFullBack);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        else
                        {
                            DeleteFiles(pathFullBack);
                        }
                        // The first written group's line count is the one that makes the final
                        // label green.
                        objectCount += lineCount;
                    }
                    if (pathFull != "")
                    {
                        string[] StrArray = ListTmp.ToArray(typeof(string)) as string[];
                        // For object "1234" and group "42" this gives "123442.elverel".
                        string fileName = pathFull + @"\" + ObjectNumber + Group + ".elverel";
                        WriteTextFile(fileName, StrArray);
                        if (pathFullBack != "")
                        {
                            fileName = pathFullBack + @"\" + ObjectNumber + Group + ".elverel";
                            // The backup receives the same lines under the same file name.
                            WriteTextFile(fileName, StrArray);
                        }
                    }
                }
            }
            // Green when any group produced event lines.
            if (objectCount > 0)
            {
                // Success colour and text when any group produced event lines.
                label_BuildInfo.BackColor = Color.Lime;
                label_BuildInfo.Text = "Файлы конфигурации ПЦН созданы успешно.";
            }
            else
            {
                // Red with the error text when all 100 groups produced no event lines.
                label_BuildInfo.BackColor = Color.Red;
                label_BuildInfo.Text = "Ошибка создания файлов конфигурации ПЦН.";
            }
        }

    }
}
