/*
 * Covers start-up and the toolbar without a device. It tests Load filling the configuration
 * tables, code grid and dictionary from the shipped files, and model switching. It also tests the
 * view toggles, object number and port settings, the backup folder dialog, the About and help
 * windows, and closing. Each test opens Form1 on its own fresh copy of the data files.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static NorvaRix.Tests.Helpers;

namespace NorvaRix.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadFillsTablesAndCodeGridOfModel1()
        {
            Form1 form = Open(NewFolder());
            DataGridView code = Control<DataGridView>(form, "dataGridView_Code");
            Assert.True(Control<RadioButton>(form, "radioButton1").Checked);
            // radioButton1 is checked at start, so the code grid shows the 11 rows of its table.
            // The type cell holds the event name, two spaces and the code letter.
            Assert.Equal(11, code.Rows.Count);
            Assert.Equal("Тревога датчика", code.Rows[3].Cells[3].Value);
            Assert.Equal("Тревога  A", code.Rows[3].Cells[7].Value);
            // These are the last cells of each table: row 14 of 15, row 1904 of 15 × 127, row 3 of
            // 4, and row 31 of 4 × 8.
            Assert.Equal("SBS", ((string[,])Get(form, "CONF_BSHA_STATE"))[14, 6]);
            Assert.Equal("7F", ((string[,])Get(form, "CONF_DET_IDENTIFICAT"))[1904, 4]);
            Assert.Equal("ITI", ((string[,])Get(form, "CONF_IT_IDENTIFICAT"))[3, 6]);
            Assert.Equal("2504", ((string[,])Get(form, "CONFIGIOUT832"))[31, 3]);
            Assert.Equal("IB", ((string[,])Get(form, "CONFIGIBKN832"))[3, 6]);
            // Language 1 gives the Russian column and 0 the English one; an unknown key comes back
            // unchanged.
            Assert.Equal("Шлейф", Call(form, "FindDictionaryString", "Loop", 1));
            Assert.Equal("Loop", Call(form, "FindDictionaryString", "Loop", 0));
            Assert.Equal("Unknown key", Call(form, "FindDictionaryString", "Unknown key", 1));
            form.Close();
        }

        [Fact]
        public void BlankLinesInCodeTablesAreSkipped()
        {
            string dir = NewFolder();
            string[] tables = { "CodeCV1500.txt", "CodeElverelAddress.txt", "CodeElverel832.txt", "CodeElverel8.txt", "CodeElverel4.txt", "CodeElverel2.txt" };
            int[] rows = new int[tables.Length];
            for (int i = 0; i < tables.Length; i++)
            {
                string[] lines = ReadCp1251(Path.Combine(dir, tables[i]));
                // The expected row count is the number of table lines that do not start with #.
                rows[i] = lines.Count(l => !l.StartsWith("#"));
                // A blank line, a spaces-only line and an all-empty "||" row are inserted right
                // after the header; none of them may add a grid row.
                File.WriteAllLines(Path.Combine(dir, tables[i]), new[] { lines[0], "", "   ", "||" }.Concat(lines.Skip(1)), System.Text.Encoding.GetEncoding(1251));
            }
            Form1 form = Open(dir);
            DataGridView code = Control<DataGridView>(form, "dataGridView_Code");
            // The order matches tables: radioButton1 with CodeCV1500, 2 with ElverelAddress, 3
            // with 832, 6 with 8, 7 with 4, and 8 with 2.
            string[] models = { "radioButton1", "radioButton2", "radioButton3", "radioButton6", "radioButton7", "radioButton8" };
            for (int i = 0; i < models.Length; i++)
            {
                Control<RadioButton>(form, models[i]).Checked = true;
                Assert.Equal(rows[i], code.Rows.Count);
            }
            form.Close();
        }

        [Fact]
        public void ModelSwitchShowsItsCodesAndResetsLabels()
        {
            Form1 form = Open(NewFolder());
            Label info = Control<Label>(form, "label_ConfigurationInfo");
            // The label is first made visible and green, so the switch below has something to
            // reset.
            info.Visible = true;
            info.BackColor = Color.Lime;
            Control<RadioButton>(form, "radioButton3").Checked = true;
            DataGridView code = Control<DataGridView>(form, "dataGridView_Code");
            Assert.Equal(9, code.Rows.Count);
            Assert.Equal("Ручной пуск", code.Rows[6].Cells[3].Value);
            Assert.Equal("Пожар  F", code.Rows[6].Cells[7].Value);
            // The type cell is a drop-down whose value joins the event name and the code letter.
            Assert.IsType<DataGridViewComboBoxCell>(code.Rows[6].Cells[7]);
            Assert.False(info.Visible);
            Assert.Equal(Color.Gray, info.BackColor);
            // Switching again refills the same grid with that model's table.
            Control<RadioButton>(form, "radioButton7").Checked = true;
            Assert.Equal("Вскрытие корпуса прибора 1/4", code.Rows[1].Cells[3].Value);
            form.Close();
        }

        [Fact]
        public void ViewButtonsToggleTheGrids()
        {
            Form1 form = Open(NewFolder());
            DataGridView config = Control<DataGridView>(form, "dataGridView_Config");
            DataGridView code = Control<DataGridView>(form, "dataGridView_Code");
            // The debug button toggles the configuration grid and hides the code grid;
            // toolStripButton1 toggles the code grid.
            Click(form, "toolStripButton_Debug_Click");
            Assert.True(config.Visible);
            Assert.False(code.Visible);
            Click(form, "toolStripButton_Debug_Click");
            Assert.False(config.Visible);
            Click(form, "toolStripButton1_Click");
            Assert.True(code.Visible);
            Click(form, "toolStripButton1_Click");
            Assert.False(code.Visible);
            form.Close();
        }

        [Fact]
        public void ObjectNumberNeedsFourCharactersAndListsSetThePort()
        {
            Form1 form = Open(NewFolder());
            TextBox number = Control<TextBox>(form, "textBox_NumberObject");
            // Fewer than four characters leave ObjectNumber at its previous value.
            number.Text = "123";
            Assert.Equal("0001", Get(form, "ObjectNumber"));
            number.Text = "1234";
            Assert.Equal("1234", Get(form, "ObjectNumber"));
            // Index 7 is the last baud rate in the list, 115200, and the choice reaches the port
            // at once.
            Control<ComboBox>(form, "comboBox_BaundRate").SelectedIndex = 7;
            Assert.Equal(115200, ((SerialPort)Get(form, "serialPort1")).BaudRate);
            Control<ComboBox>(form, "deviceAddresscomboBox").SelectedIndex = 4;
            // indexElverel takes the list index (4), not the address the list shows (5).
            Assert.Equal(4, Get(form, "indexElverel"));
            form.Close();
        }

        [Fact]
        public void BackupFolderChosenInDialogGetsTheCopies()
        {
            string dir = NewFolder();
            string backup = NewFolder();
            Form1 form = Open(dir);
            FolderBrowserDialog dialog = Control<FolderBrowserDialog>(form, "folderBrowserDialog1");
            // Preset so that pressing OK in the folder dialog returns this path.
            dialog.SelectedPath = backup;
            System.Windows.Forms.Timer ok = Answer("OK");
            Click(form, "toolStripButton_FolderBackup_Click");
            ok.Stop();
            Assert.Equal(backup, Control<TextBox>(form, "textBox_Destination").Text);
            Set(form, "arrayConfig", new[] { "01|01|001|Датчик" });
            Call(form, "BuildFileConfigurationsCV1500", "Заголовок");
            // With the default object number 0001, the group 00 file in ConfPCN and its copy in
            // the chosen backup folder must match byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "ConfPCN", "0001", "000100.elverel")), File.ReadAllBytes(Path.Combine(backup, "0001", "000100.elverel")));
            form.Close();
        }

        [Fact]
        public void InfoOpensAboutWindow()
        {
            Form1 form = Open(NewFolder());
            Click(form, "toolStripButton_Info_Click");
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is AboutProgrammForm && f.Visible);
            Assert.NotNull(Control<PictureBox>(form, "PictureBox_Help").Image);
            // Closes every open form, including the About window, so that none outlives the test.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Close();
        }
        [Fact]
        public void HelpShowsPictureAndHandsLanguageDocumentToViewer()
        {
            string dir = NewFolder();
            Form1 form = Open(dir);
            // Help hands the document to the program named in MONO_HELP_VIEWER. With rm there, the
            // Russian PDF vanishing while the English one stays shows that only the current
            // language's document was passed.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", "rm");
            Click(form, "toolStripButton_Help_Click");
            // Waits up to 30 × 100 ms = 3 s for the viewer to run.
            for (int i = 0; i < 30 && File.Exists(Path.Combine(dir, "ConfigurationElverel_ru.pdf")); i++) Thread.Sleep(100);
            Assert.False(File.Exists(Path.Combine(dir, "ConfigurationElverel_ru.pdf")));
            Assert.True(File.Exists(Path.Combine(dir, "ConfigurationElverel_en.pdf")));
            Assert.True(Control<PictureBox>(form, "PictureBox_Help").Visible);
            Assert.False(Control<DataGridView>(form, "dataGridView_Code").Visible);
            form.Close();
        }

        [Fact]
        public void CloseClosesTheWindow()
        {
            Form1 form = Open(NewFolder());
            Click(form, "toolStripButton_Close_Click");
            // Lets the close be processed before checking that the form was disposed and has left
            // OpenForms.
            Application.DoEvents();
            Assert.True(form.IsDisposed);
            Assert.DoesNotContain(form, Application.OpenForms.Cast<Form>());
        }
    }
}
