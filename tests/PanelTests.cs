/*
 * Exercises the serial read path against a Python panel program. The constructor starts the panel
 * and waits for its device link, OpenOnPanel points the form's port, address and object number at
 * it, and Dispose stops it. xUnit builds a new class instance for every test, so each test gets
 * its own panel process and link.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static NorvaRix.Tests.Helpers;

namespace NorvaRix.Tests
{
    /// <summary>
    /// Reads over the serial port from the stand-in panel in stubs/, which the test starts on a
    /// pty linked as /dev/ttyUSB57 before the form lists its ports.
    /// </summary>
    public class PanelTests : IDisposable
    {
        const string Link = "/dev/ttyUSB57";
        Process panel;

        public PanelTests()
        {
            // Walks up from the test binaries until it reaches a folder that contains stubs.
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs"))) stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            stubs = Path.Combine(stubs, "stubs");
            // The panel answers as address 1, which the address choices in the tests below are
            // measured against.
            panel = Process.Start(new ProcessStartInfo("python3", "panel.py --link " + Link + " --address 1 address.mem 832.mem")
            {
                WorkingDirectory = stubs,
                UseShellExecute = false
            });
            // Waits up to 50 × 100 ms = 5 s for the link to appear, and continues either way.
            for (int i = 0; i < 50 && !File.Exists(Link); i++) Thread.Sleep(100);
        }

        public void Dispose()
        {
            panel.Kill();
            panel.WaitForExit();
            // The link is removed only if it is still present after the panel exits.
            if (File.Exists(Link)) File.Delete(Link);
        }

        Form1 OpenOnPanel(string dir, int address)
        {
            Form1 form = Open(dir);
            ComboBox port = Control<ComboBox>(form, "comboBox_Port");
            // IndexOf gives -1 when the link is not listed, which leaves no port selected.
            port.SelectedIndex = port.Items.IndexOf(Link);
            // The combo box lists addresses from 1, so address n is at index n - 1.
            Control<ComboBox>(form, "deviceAddresscomboBox").SelectedIndex = address - 1;
            // Object number 4321 names the file that the reads write, ConfDevice/4321.txt.
            Control<TextBox>(form, "textBox_NumberObject").Text = "4321";
            return form;
        }

        [Fact]
        public void AddressPanelReadFillsGridAndWritesFile()
        {
            string dir = NewFolder();
            Form1 form = OpenOnPanel(dir, 1);
            Control<RadioButton>(form, "radioButton2").Checked = true;
            Click(form, "toolStripButton_Read_Click");
            string[] expected = {
                "01|01|001|Датчик движения холл", "01|01|002|Геркон входной двери", "01|01|005|Датчик разбития стекла",
                "01|02|003|Дымовой извещатель", "01|02|127|Ручной извещатель", "01|03|004|Датчик движения склад",
                "01|01|129|Канал БВВ насосная", "01|02|164|Канал БВВ котельная",
                "01|22|XXX|ИТ вход", "01|23|XXX|ИТ склад", "01|24|XXX|ИТ офис", "01|25|XXX|ИТ гараж" };
            string[] config = (string[])Get(form, "arrayConfig");
            // Entries are compared with trailing spaces trimmed, both for the in-memory lines and
            // for the file.
            Assert.Equal(expected, Array.ConvertAll(config, s => s.TrimEnd()));
            DataGridView grid = Control<DataGridView>(form, "dataGridView_Config");
            Assert.Equal(12, grid.Rows.Count);
            Assert.Equal("127", grid.Rows[4].Cells[3].Value);
            Label info = Control<Label>(form, "label_ConfigurationInfo");
            Assert.Equal(Color.Lime, info.BackColor);
            Assert.Equal(Array.ConvertAll(config, s => s.TrimEnd()), Array.ConvertAll(ReadCp1251(Path.Combine(dir, "ConfDevice", "4321.txt")), s => s.TrimEnd()));
            form.Close();
        }

        [Fact]
        public void Panel832ReadFillsGridAndWritesFile()
        {
            string dir = NewFolder();
            Form1 form = OpenOnPanel(dir, 1);
            Control<RadioButton>(form, "radioButton3").Checked = true;
            Click(form, "toolStripButton_Read_Click");
            string[] config = Array.ConvertAll((string[])Get(form, "arrayConfig"), s => s.TrimEnd());
            // There are 40 entries, checked at the first line (0), across the boundary at 23/24
            // and at the last line (39).
            Assert.Equal(3 * 8 + 8 + 8, config.Length);
            Assert.Equal("01|01|001|Шлейф 1 извещатель 1", config[0]);
            Assert.Equal("01|07|008|Шлейф 7 извещатель 8", config[23]);
            Assert.Equal("01|35|001|Шлейф-1 - Насосная", config[24]);
            Assert.Equal("01|35|003|Ручной пуск-Насосная", config[26]);
            Assert.Equal("01|20|008|Выход 8", config[39]);
            Assert.Equal(Color.Lime, Control<Label>(form, "label_ConfigurationInfo").BackColor);
            Assert.Equal(config, Array.ConvertAll(ReadCp1251(Path.Combine(dir, "ConfDevice", "4321.txt")), s => s.TrimEnd()));
            form.Close();
        }

        [Fact]
        public void RepeatedRequestReportsSilenceAndEndsAtTheReply()
        {
            Form1 form = OpenOnPanel(NewFolder(), 1);
            Assert.True((bool)Call(form, "OpenSerialPort"));
            // Aimed at device 2, which the panel does not answer, the repeated request ends with
            // ErrorReadCOM set.
            Call(form, "ReadComRepeat", Call(form, "FormationCommandRead", 2, "1001", "00", "12", 20), 0);
            Assert.True((bool)Get(form, "ErrorReadCOM"));
            Stopwatch watch = Stopwatch.StartNew();
            // Aimed at address 1, the request gets a reply. The 250 ms bound shows that the read
            // returns as soon as the reply arrives instead of waiting out further repeats.
            string reply = new string((char[])Call(form, "ReadComRepeat", Call(form, "FormationCommandRead", 1, "1001", "00", "12", 20), 0));
            watch.Stop();
            Assert.False((bool)Get(form, "ErrorReadCOM"));
            Assert.StartsWith("\u0001010110010012000001", reply);
            Assert.True(watch.ElapsedMilliseconds < 250, watch.ElapsedMilliseconds + " ms");
            form.Close();
        }

        [Fact]
        public void PortThatDoesNotOpenStopsTheReadAndKeepsTheGrid()
        {
            string dir = NewFolder();
            Form1 form = OpenOnPanel(dir, 1);
            Control<RadioButton>(form, "radioButton6").Checked = true;
            // A read from the file-based model comes first and gives a configuration that must
            // survive the failing port reads.
            Click(form, "toolStripButton_Read_Click");
            string[] config = (string[])Get(form, "arrayConfig");
            ((System.IO.Ports.SerialPort)Get(form, "serialPort1")).PortName = "/dev/ttyUSB56";
            // The port is renamed to a device with nothing behind it, so opening fails. This timer
            // clicks OK on each error box the failing reads show, so the handlers can return.
            System.Windows.Forms.Timer ok = Answer("OK");
            foreach (string model in new[] { "radioButton2", "radioButton3" })
            {
                Control<RadioButton>(form, model).Checked = true;
                Click(form, "toolStripButton_Read_Click");
                // The check is for the same reference, not just equal content: the failed read
                // never replaced arrayConfig.
                Assert.Same(config, Get(form, "arrayConfig"));
                Assert.Equal(config.Length, Control<DataGridView>(form, "dataGridView_Config").Rows.Count);
            }
            ok.Stop();
            form.Close();
        }

        [Fact]
        public void WrongAddressGivesRedLabelAndNoFile()
        {
            string dir = NewFolder();
            Form1 form = OpenOnPanel(dir, 2);
            Control<RadioButton>(form, "radioButton2").Checked = true;
            Click(form, "toolStripButton_Read_Click");
            Label info = Control<Label>(form, "label_ConfigurationInfo");
            // With the panel at 1 and the form at 2, the read gets no answer, so the info label
            // turns red and stays shown, and no file is written.
            Assert.Equal(Color.Red, info.BackColor);
            Assert.True(info.Visible);
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "ConfDevice")));
            form.Close();
        }
    }
}
