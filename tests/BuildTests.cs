/*
 * Checks the configuration builders end to end. Each test opens Form1 on a fresh folder, sets the
 * object number and configuration lines, runs a builder through reflection, and compares the group
 * files written under ConfPCN with their copies under Backup. Built checks the file shape that all
 * groups share, so each test only states the event lines per group.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static NorvaRix.Tests.Helpers;

namespace NorvaRix.Tests
{
    public class BuildTests
    {
        static void Write(string dir, string name, params string[] lines)
        {
            // Files are written in Windows-1251, the code page the form reads its text files with.
            File.WriteAllLines(Path.Combine(dir, name), lines, Encoding.GetEncoding(1251));
        }

        // The event lines of each group file written to ConfPCN/<object>, checked equal to the backup copy.
        static string[][] Built(string dir, string obj, params string[] groups)
        {
            string pcn = Path.Combine(dir, "ConfPCN", obj);
            // The folder must hold exactly one file per expected group, named object + group +
            // ".elverel". Sorting the names makes the comparison independent of directory order.
            Assert.Equal(groups.Select(g => obj + g + ".elverel"), Directory.GetFiles(pcn).Select(Path.GetFileName).OrderBy(n => n));
            return groups.Select(g =>
            {
                string[] lines = ReadCp1251(Path.Combine(pcn, obj + g + ".elverel"));
                Assert.Equal(lines, ReadCp1251(Path.Combine(dir, "Backup", obj, obj + g + ".elverel")));
                // Every group file opens with four header lines: the title passed to the builder,
                // the object and group joined together, then "3600" and "0".
                Assert.Equal(new[] { "Заголовок", obj + g, "3600", "0" }, lines.Take(4));
                return lines.Skip(4).ToArray();
            }).ToArray();
        }

        [Fact]
        public void Model6ReadLoadsIdentificationFile()
        {
            string dir = NewFolder();
            // Blank, whitespace-only and empty-field lines are skipped, and so is everything after
            // "#end configuration", which leaves two entries.
            Write(dir, "IdentificatElverel8.txt", "#Зона|Шлейф|Номер|Тип", "", "1|4|12|Датчик {объёма}", "  ", "|||", "2|x|3|Геркон", "#end configuration", "9|9|9|после конца");
            Form1 form = Open(dir);
            Control<RadioButton>(form, "radioButton6").Checked = true;
            Control<TextBox>(form, "textBox_NumberObject").Text = "7001";
            Click(form, "toolStripButton_Read_Click");
            DataGridView grid = Control<DataGridView>(form, "dataGridView_Config");
            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("012", grid.Rows[0].Cells[3].Value);
            Assert.Equal(Color.Lime, Control<Label>(form, "label_ConfigurationInfo").BackColor);
            // Fields are zero-padded to two, two and three digits, so "1|4|12" becomes
            // "01|04|012". The non-numeric "x" becomes "00", and the braces in the name pass
            // through unchanged.
            Assert.Equal(new[] { "01|04|012|Датчик {объёма}", "02|00|003|Геркон" }, ReadCp1251(Path.Combine(dir, "ConfDevice", "7001.txt")));
            form.Close();
        }

        [Fact]
        public void AddressBuilderWritesGroupFiles()
        {
            string dir = NewFolder();
            Form1 form = Open(dir);
            Control<TextBox>(form, "textBox_NumberObject").Text = "7002";
            Set(form, "arrayConfig", new[] { "01|01|001|Датчик холл", "01|01|005|Геркон", "01|22|XXX|ИТ вход" });
            Call(form, "BuildFileConfigurationsElverelAddress", "Заголовок");
            string[][] files = Built(dir, "7002", "00", "01", "02", "22");
            // The \\n in these strings is a backslash followed by an n written into the file, not
            // a line break. Groups 00 and 02 are written although no configuration line carries
            // them.
            Assert.Equal("#C:305Q:3I:000T:TM:Вскрытие корпуса прибора \\n", files[0][2]);
            Assert.Equal(new[] {
                "#C:130Q:1I:001T:AM:Тревога извещателя Датчик холл\\n", "#C:130Q:1I:005T:AM:Тревога извещателя Геркон\\n",
                "#C:110Q:1I:001T:FM:Пожар канала БВВ Датчик холл\\n", "#C:110Q:1I:005T:FM:Пожар канала БВВ Геркон\\n",
                "#C:401Q:1I:000T:CM:Снятие зоны \\n" }, files[1]);
            Assert.Equal(new[] { "#C:402Q:1I:000T:OM:Взятие зоны \\n" }, files[2]);
            Assert.Equal(new[] { "#C:140Q:1I:001T:AM:Тревога ИТ ИТ вход\\n" }, files[3]);
            Assert.Equal(Color.Lime, Control<Label>(form, "label_BuildInfo").BackColor);
            form.Close();
        }

        [Fact]
        public void Builder832WritesGroupFiles()
        {
            string dir = NewFolder();
            Form1 form = Open(dir);
            Control<TextBox>(form, "textBox_NumberObject").Text = "7003";
            Set(form, "arrayConfig", new[] { "01|35|003|Ручной пуск-Насосная", "01|20|001|Выход 1", "01|20|002|Выход 2" });
            Call(form, "BuildFileConfigurationsElverel832", "Заголовок");
            string[][] files = Built(dir, "7003", "00", "20", "35");
            Assert.Equal(new[] { "#C:170Q:1I:001T:OM:Выход включен Выход 1\\n", "#C:170Q:1I:002T:OM:Выход включен Выход 2\\n" }, files[1]);
            // The I:005 line in group 35 comes from no configuration line; the builder adds it by
            // itself.
            Assert.Equal(new[] { "#C:150Q:1I:003T:FM:Ручной пуск Ручной пуск-Насосная\\n", "#C:160Q:1I:005T:SM:Блокировка \\n" }, files[2]);
            form.Close();
        }

        [Fact]
        public void Builder8WritesGroupFilesOfLoadedFile()
        {
            string dir = NewFolder();
            Form1 form = Open(dir);
            // Reads the shipped IdentificatElverel8.txt first, so the builder works on that file's
            // entries.
            Control<RadioButton>(form, "radioButton6").Checked = true;
            Control<TextBox>(form, "textBox_NumberObject").Text = "7004";
            Click(form, "toolStripButton_Read_Click");
            Call(form, "BuildFileConfigurationsElverel8", "Заголовок");
            string[][] files = Built(dir, "7004", "00", "01", "02");
            Assert.Equal(new[] { "#C:130Q:1I:001T:AM:Тревога шлейфа Датчик движения\\n", "#C:130Q:1I:002T:AM:Тревога шлейфа Геркон входной двери\\n" }, files[1]);
            Assert.Equal("#C:402Q:1I:001T:OM:Взятие шлейфа \\n", files[2][2]);
            form.Close();
        }

        [Fact]
        public void BuildersWriteGroupsWithoutGroup00Records()
        {
            string dir = NewFolder();
            string[] tables = { "CodeCV1500.txt", "CodeElverelAddress.txt", "CodeElverel832.txt", "CodeElverel8.txt", "CodeElverel4.txt", "CodeElverel2.txt" };
            // Each table gets one usable row in group 01 and one row whose group "x" is not a
            // number. Only the first row produces output.
            foreach (string table in tables)
                Write(dir, table, "#ER|Код|Название|Группа|GD/SD|Зона|Тип", "E|130|Тревога шлейфа|01|SD|001|A", "E|131|Тревога|x|SD|001|A", "#end configuration");
            Form1 form = Open(dir);
            Set(form, "arrayConfig", new[] { "01|01|001|Датчик" });
            string[] builders = { "CV1500", "ElverelAddress", "Elverel832", "Elverel8", "Elverel4", "Elverel2" };
            for (int i = 0; i < builders.Length; i++)
            {
                // A separate object number per builder keeps each builder's ConfPCN folder apart,
                // so Built sees only that builder's files.
                string obj = "710" + i;
                Control<TextBox>(form, "textBox_NumberObject").Text = obj;
                Call(form, "BuildFileConfigurations" + builders[i], "Заголовок");
                // Only group 01 is written: the table has no group 00 rows, so no 00 file appears.
                Assert.Equal(new[] { "#C:130Q:1I:001T:AM:Тревога шлейфа \\n" }, Built(dir, obj, "01")[0]);
                Assert.Equal(Color.Lime, Control<Label>(form, "label_BuildInfo").BackColor);
            }
            form.Close();
        }
    }
}
