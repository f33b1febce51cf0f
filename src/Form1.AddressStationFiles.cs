/*
 * Turns a device's event-code list into per-group configuration files and keeps the on-screen code
 * table in step with the selected device. A ReadCode method parses a '|'-separated text file into
 * a list, shows that list in the table through FillingTableCode, then converts it into an array of
 * structConfigElverelAddress records. The matching BuildFileConfigurations method later scans that
 * array once per group number and expands records through SearchGroup, SearchZone and
 * SelectIdentificator. It writes one file per group into a folder under pathConfPCN and a copy
 * under pathBackup. The read has to run before the build, because the build looks only at the
 * array.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace NorvaRix {
	public partial class Form1 : Form {
		/// <summary>
		/// Sets pathConf to path\MyFolderConf\ObjectNumber (for example 'C:\Data', 'conf' and
		/// '1234' give 'C:\Data\conf\1234') and readies that folder. A new folder is created; an
		/// existing one only has its top-level files deleted, so subfolders stay. A failed
		/// CreateDirectory is reported in a message box and not rethrown, and pathConf keeps the
		/// new path either way.
		/// </summary>
		private void BuildPathFileConfiguration() {
			pathConf = path + "\\" + MyFolderConf + "\\" + ObjectNumber;
			// проверяем папку на наличие, если нет, то создаем, иначе очищаем
			if (Directory.Exists(pathConf) == false) {
				try {
					Directory.CreateDirectory(pathConf);
				} catch (Exception e1) {
					MessageBox.Show(e1.Message);
				}
			} else 
				DeleteFiles(pathConf);
		}
		/// <summary>
		/// Deletes only the files directly inside the folder; subdirectories and their contents are
		/// left alone. Exceptions from GetFiles or Delete, such as a locked file, are not caught
		/// here and reach the caller.
		/// </summary>
		private void DeleteFiles(string path) {
			DirectoryInfo di = new DirectoryInfo(path);
			foreach (FileInfo File in di.GetFiles()) {
				File.Delete();
			}
		}
		/// <summary>
		/// Loads CV1500 event codes from fn, decoded with Windows code page 1251. A null, empty or
		/// nonexistent path returns at once and leaves ListCodeCV1500, the table and CV1500Conf as
		/// they were, so earlier data stays in use. Reading ends at the end-marker line or at end
		/// of file, whichever comes first.
		/// </summary>
		private void ReadCodeCV1500(string fn) {
			if (fn != null && fn != "" && File.Exists(fn))
			{
				ListCodeCV1500.Clear();
				StreamReader sr;
				string txt_buf="";
				sr = new StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
				// The table is cleared before reading and refilled from the list after the file is
				// closed, so it shows exactly the lines that were kept.
				ClearTableCode();
				while (txt_buf != null && txt_buf != "#end configuration")
				{
					txt_buf = sr.ReadLine();
					if (txt_buf != null)
					{
						string[] buf = txt_buf.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						// An empty or separator-only line leaves txt_buf holding the raw line,
						// which is neither null nor the end marker, so the loop simply reads the
						// next line.
						if (buf.Length == 0) continue;
						string test = buf[0].Trim();
						string first = test.Length > 0 ? test.Substring(0, 1) : "";
						// The split drops empty fields, so a line with a blank field comes out
						// short of seven and is dropped. Example: ' E | 130 | Fire | 07 | GD | XXX
						// | A ' has seven fields and is stored as is, spaces included; a six-field
						// line or one whose first field starts with '#' is not stored. The
						// end-marker line itself starts with '#', so it is never stored.
						if ((buf.Length == 7) && (first != "#"))
						{
							ListCodeCV1500.Add(buf[0] + '|' + buf[1] + '|' + buf[2] + '|' + buf[3] + '|' + buf[4] + '|' + buf[5] + '|' + buf[6]);
						}
						// txt_buf is replaced by the lower-cased first field so the loop test
						// matches "#END CONFIGURATION" in any case and with surrounding spaces.
						// Blank and separator-only lines are skipped.
						txt_buf = buf[0].Trim().ToLower();
					}
				}
				sr.Close();
				FillingTableCode(ListCodeCV1500);
				// Each stored line is split again. Its fields contain no '|' and none are empty,
				// so the split returns the same seven fields and indexes 0 to 6 are safe. n
				// records the line's position in the list.
				int nrecord = ListCodeCV1500.Count;
				CV1500Conf = new structConfigElverelAddress[nrecord];
				for (int j = 0; j < nrecord; j++) {
					CV1500Conf[j].n = j;
					string cnf_code_cv1500 = ListCodeCV1500[j].ToString();
					var conf_code_cv1500 = cnf_code_cv1500.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					CV1500Conf[j].ER = conf_code_cv1500[0].Trim();
					CV1500Conf[j].code = conf_code_cv1500[1].Trim();
					CV1500Conf[j].name = conf_code_cv1500[2].Trim();
					int group;
					try {
						// Convert.ToInt32 accepts spaces around the digits, so ' 07 ' gives 7.
						// Non-numeric or out-of-range text becomes -1, which matches no group from
						// 0 to 99, so that record never appears in a built file.
						group = Convert.ToInt32(conf_code_cv1500[3]);
					} catch {
						group = -1;
					}
					CV1500Conf[j].namberGroup = group;
					CV1500Conf[j].groupSD = conf_code_cv1500[4].Trim();
					CV1500Conf[j].zone = conf_code_cv1500[5].Trim();
					CV1500Conf[j].EventType = conf_code_cv1500[6].Trim();
				}
			}	
		}
		/// <summary>
		/// Writes one file for each group from 0 to 99 that yields at least one record, using the
		/// CV1500Conf array filled by ReadCodeCV1500. Each file starts with four header lines:
		/// Hgriphon, the object number joined with the two-digit group, "3600" and "0". Record
		/// lines follow. The whole array is scanned once per group, so records inside a file keep
		/// their order from the source file.
		/// </summary>
		private void BuildFileConfigurationsCV1500(string Hgriphon) {
			string pathCFSPO = "";
			string pathBack = "";
			int nrecord = 0;
			// One file per group 00..99. For example, object "1234" and group 7 give gs "07", the
			// second header line "123407", and the file "123407.elverel".
			for (int g = 0; g < 100; g++) {
				int i = 0;
				string gs = g.ToString("D2");
				ListTmp.Clear();
				ListTmp.Add(Hgriphon);
				ListTmp.Add(ObjectNumber + gs);
				ListTmp.Add("3600");
				ListTmp.Add("0");
				for (int j = 0; j < CV1500Conf.Length; j++) {
					if (CV1500Conf[j].namberGroup == g) {
						// Q is '3' only when ER is exactly 'R' (case-sensitive) and '1' for any
						// other value.
						string Q = "1";
						if (CV1500Conf[j].ER == "R")
							Q = "3";
						var code = CV1500Conf[j].code;
						var zona = CV1500Conf[j].zone;
						var tip = CV1500Conf[j].EventType;
						var text = CV1500Conf[j].name;
						// A 'GD' record is emitted only when SearchGroup finds this group; records
						// with any other groupSD skip that check.
						if (CV1500Conf[j].groupSD == "GD") {
							bool flag = SearchGroup(gs);
							if (flag == true) {
								// Zone 'XXX' expands to one line for each zone from '000' to '255'
								// that SearchZone reports for this group, each tagged with that
								// zone's SelectIdentificator result. If only zones '005' and '017'
								// are found, one source line yields two records and adds 2 to i.
								if (zona == "XXX") {
									for (int k = 0; k < 256; k++) {
										string ks = k.ToString("D3");
										bool fl = SearchZone(gs, ks);
										if (fl == true) {
											var s = SelectIdentificator(gs, ks);
											// Tags and fields are joined with no separators. With
											// code 'E130', Q '1', zone '005', type 'A', name
											// 'Fire' and identifier 'X1', the text is
											// '#C:E130Q:1I:005T:AM:Fire X1', followed by a
											// backslash and the letter n.
											string txt = "#C:" + code + "Q:" +
												Q + "I:" + ks + "T:" +
												tip + "M:" + text + " " + s + "\\n";
											string res = txt.Replace("\n", Environment.NewLine);
											ListTmp.Add(res);
											i++;
										}
									}
								} else {
									// A fixed zone in a 'GD' record is written as given, without a
									// SearchZone check, but still gets its identifier from
									// SelectIdentificator.
									var s = SelectIdentificator(gs, zona);
									string txt = "#C:" + code + "Q:" +
												Q + "I:" + zona + "T:" +
												tip + "M:" + text + " " + s + "\\n";
									string res = txt.Replace("\n", Environment.NewLine);
									ListTmp.Add(res);
									i++;
								}
							}
						} else {
							// Outside 'GD', 'XXX' expands through SearchZone just as in the 'GD'
							// branch, with no SearchGroup check first.
							if (zona == "XXX") {
								for (int k = 0; k < 256; k++) {
									string ks = k.ToString("D3");
									bool fl = SearchZone(gs, ks);
									if (fl == true) {
										var s = SelectIdentificator(gs, ks);
										string txt = "#C:" + code + "Q:" +
											Q + "I:" + ks + "T:" +
											tip + "M:" + text + " " + s + "\\n";
										string res = txt.Replace("\n", Environment.NewLine);
										ListTmp.Add(res);
										i++;
									}
								}
							} else { 
								// A fixed zone outside 'GD' gets no identifier: s is empty, so the
								// message ends with the name and one space.
								string s = "";
								string txt = "#C:" + code + "Q:" +
										Q + "I:" + zona + "T:" +
										tip + "M:" + text + " " + s + "\\n";
								string res = txt.Replace("\n", Environment.NewLine);
								ListTmp.Add(res);
								i++;
							}
						}
					}
				}
				// A group with no records writes no file. If no group yields any records, neither
				// folder is created or emptied, old files there remain, and the label turns red.
				if (i > 0) {
					// Both output folders are set up once, at the first group that yields a record.
					if (pathCFSPO == "") {
						// The folders are emptied rather than recreated, so files for groups that
						// have no records in this build don't survive from an earlier build
						// alongside the new ones.
						pathCFSPO = pathConfPCN + "\\" + ObjectNumber;
						if (Directory.Exists(pathCFSPO) == false) {
							try {
								Directory.CreateDirectory(pathCFSPO);
							} catch (Exception e1) {
								MessageBox.Show(e1.Message);
							}
						} else
							DeleteFiles(pathCFSPO);
						pathBack = pathBackup + "\\" + ObjectNumber;
						if (Directory.Exists(pathBack) == false) {
							try {
								Directory.CreateDirectory(pathBack);
							} catch (Exception e2) {
								MessageBox.Show(e2.Message);
							}
						} else
							DeleteFiles(pathBack);
						// nrecord counts that first group's records, so the status is green when
						// any group file is written.
						nrecord = nrecord + i;
					}
					if (pathCFSPO != "") {
						// The array holds the four header lines followed by this group's records,
						// in the order they were added.
						var buffer = ListTmp.ToArray(typeof(string)) as string[];
						string fileName = pathCFSPO + "\\" + ObjectNumber + gs + ".elverel";
						// The same lines are written under one file name to both the output folder
						// and the backup folder, for example '123407.elverel' in each.
						WriteTextFile(fileName, buffer);
						if (pathBack != "") {
							fileName = pathBack + "\\" + ObjectNumber + gs + ".elverel";
							WriteTextFile(fileName, buffer);
						}
					}
				}
			}
			// Lime means at least one group file was written; red means no group had a record.
			if (nrecord > 0) {
				label_BuildInfo.BackColor = Color.Lime;
				label_BuildInfo.Text = "Файлы конфигурации ПЦН созданы успешно.";
			} else {
				label_BuildInfo.BackColor = Color.Red;
				label_BuildInfo.Text = "Ошибка создания файлов конфигурации ПЦН.";
			}
		}
		/// <summary>
		/// Same parsing and end-marker rules as ReadCodeCV1500, filling the Elverel-Address list and
		/// array instead.
		/// </summary>
		private void ReadCodeElverelAddress(string fn) {
			if (fn != null && fn != "" && File.Exists(fn))
			{
				ListCodeElverelAddress.Clear();
				StreamReader sr;
				string txt_buf = "";
				sr = new StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
				ClearTableCode();
				while (txt_buf != null && txt_buf != "#end configuration")
				{
					txt_buf = sr.ReadLine();
					if (txt_buf != null)
					{
						string[] buf = txt_buf.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						if (buf.Length == 0) continue;
						string test = buf[0].Trim();
						string first = test.Length > 0 ? test.Substring(0, 1) : "";
						if ((buf.Length == 7) && (first != "#"))
						{
							ListCodeElverelAddress.Add(buf[0] + '|' + buf[1] + '|' + buf[2] + '|' + buf[3] + '|' + buf[4] + '|' + buf[5] + '|' + buf[6]);
						}
						txt_buf = buf[0].Trim().ToLower();
					}
				}
				sr.Close();
				FillingTableCode(ListCodeElverelAddress);
				int nrecord = ListCodeElverelAddress.Count;
				// The array is replaced by a new one sized to the kept lines. An end marker on the
				// first line therefore leaves it empty, and the builder then writes no file and
				// shows red.
				ElverelAddressConf = new structConfigElverelAddress[nrecord];
				for (int j = 0; j < nrecord; j++) {
					ElverelAddressConf[j].n = j;
					string cnf_code_v1 = ListCodeElverelAddress[j].ToString();
					var conf_code_v1 = cnf_code_v1.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
					ElverelAddressConf[j].ER = conf_code_v1[0].Trim();
					ElverelAddressConf[j].code = conf_code_v1[1].Trim();
					ElverelAddressConf[j].name = conf_code_v1[2].Trim();
					int group;
					try {
						group = Convert.ToInt32(conf_code_v1[3]);
					} catch {
						group = -1;
					}
					ElverelAddressConf[j].namberGroup = group;
					ElverelAddressConf[j].groupSD = conf_code_v1[4].Trim();
					ElverelAddressConf[j].zone = conf_code_v1[5].Trim();
					ElverelAddressConf[j].EventType = conf_code_v1[6].Trim();
				}
			}	
		}
		/// <summary>
		/// Same grouping, record format and folder rules as BuildFileConfigurationsCV1500, reading
		/// ElverelAddressConf and needing ReadCodeElverelAddress to have run.
		/// </summary>
		private void BuildFileConfigurationsElverelAddress(string Hgriphon) {
			string pathCFSPO = "";
			string pathBack = "";
			int nrecord = 0;
			for (int g = 0; g < 100; g++) {
				int i = 0;
				string gs = g.ToString("D2");
				ListTmp.Clear();
				// The header string comes from the toolbar handler for radioButton2 and becomes
				// the first line of every file this builder writes.
				ListTmp.Add(Hgriphon);
				ListTmp.Add(ObjectNumber + gs);
				ListTmp.Add("3600");
				ListTmp.Add("0");
				// Only ElverelAddressConf is scanned here; whatever CV1500Conf holds plays no part
				// in these files.
				for (int j = 0; j < ElverelAddressConf.Length; j++) {
					if (ElverelAddressConf[j].namberGroup == g) {
						string Q = "1";
						if (ElverelAddressConf[j].ER == "R")
							Q = "3";
						var code = ElverelAddressConf[j].code;
						var zona = ElverelAddressConf[j].zone;
						var tip = ElverelAddressConf[j].EventType;
						var text = ElverelAddressConf[j].name;
						if (ElverelAddressConf[j].groupSD == "GD") {
							bool flag = SearchGroup(gs);
							if (flag == true) {
								if (zona == "XXX") {
									for (int k = 0; k < 256; k++) {
										string ks = k.ToString("D3");
										bool fl = SearchZone(gs, ks);
										if (fl == true) {
											var s = SelectIdentificator(gs, ks);
											string txt = "#C:" + code + "Q:" +
												Q + "I:" + ks + "T:" +
												tip + "M:" + text + " " + s + "\\n";
											string res = txt.Replace("\n", Environment.NewLine);
											ListTmp.Add(res);
											i++;
										}
									}
								} else {
									var s = SelectIdentificator(gs, zona);
									string txt = "#C:" + code + "Q:" +
												Q + "I:" + zona + "T:" +
												tip + "M:" + text + " " + s + "\\n";
									string res = txt.Replace("\n", Environment.NewLine);
									ListTmp.Add(res);
									i++;
								}
							}
						} else {
							if (zona == "XXX") {
								for (int k = 0; k < 256; k++) {
									string ks = k.ToString("D3");
									bool fl = SearchZone(gs, ks);
									if (fl == true) {
										var s = SelectIdentificator(gs, ks);
										string txt = "#C:" + code + "Q:" +
											Q + "I:" + ks + "T:" +
											tip + "M:" + text + " " + s + "\\n";
										string res = txt.Replace("\n", Environment.NewLine);
										ListTmp.Add(res);
										i++;
									}
								}
							} else { 
								string s = "";
								string txt = "#C:" + code + "Q:" +
										Q + "I:" + zona + "T:" +
										tip + "M:" + text + " " + s + "\\n";
								string res = txt.Replace("\n", Environment.NewLine);
								ListTmp.Add(res);
								i++;
							}
						}
					}
				}
				if (i > 0) {
					if (pathCFSPO == "") {
						pathCFSPO = pathConfPCN + "\\" + ObjectNumber;
						if (Directory.Exists(pathCFSPO) == false) {
							try {
								Directory.CreateDirectory(pathCFSPO);
							} catch (Exception e1) {
								MessageBox.Show(e1.Message);
							}
						} else
							DeleteFiles(pathCFSPO);
						pathBack = pathBackup + "\\" + ObjectNumber;
						if (Directory.Exists(pathBack) == false) {
							try {
								Directory.CreateDirectory(pathBack);
							} catch (Exception e2) {
								MessageBox.Show(e2.Message);
							}
						} else
							DeleteFiles(pathBack);
						nrecord = nrecord + i;
					}
					if (pathCFSPO != "") {
						var buffer = ListTmp.ToArray(typeof(string)) as string[];
						string fileName = pathCFSPO + "\\" + ObjectNumber + gs + ".elverel";
						WriteTextFile(fileName, buffer);
						if (pathBack != "") {
							fileName = pathBack + "\\" + ObjectNumber + gs + ".elverel";
							WriteTextFile(fileName, buffer);
						}
					}
				}
			}
			if (nrecord > 0) {
				label_BuildInfo.BackColor = Color.Lime;
				label_BuildInfo.Text = "Файлы конфигурации ПЦН созданы успешно.";
			} else {
				label_BuildInfo.BackColor = Color.Red;
				label_BuildInfo.Text = "Ошибка создания файлов конфигурации ПЦН.";
			}
		}
		/// <summary>
		/// Tests radio buttons 1, 2, 3, 4, 6, 7, 8 and 9, each in its own if. Each branch needs a
		/// non-empty arrayConfig, asks Yes/No, and on Yes runs that device's builder with its own
		/// header string. When none of these buttons is checked, the click only leaves the label
		/// visible and blank.
		/// </summary>
		private void toolStripButton_BuildFileConfiguration_Click(object sender, EventArgs e) {
			label_BuildInfo.Visible = true;
			label_BuildInfo.Text = " ";
			if (radioButton1.Checked == true) {
				// Without a loaded arrayConfig, an error box names the device and asks for its
				// configuration to be loaded first; nothing is built and the label stays blank.
				if (arrayConfig.Length > 0) {
					// The yellow wait text is set before the prompt. Yes lets the builder replace
					// it with its lime or red result; No hides the label and turns it grey.
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								// This string becomes the first header line of every CV1500 group
								// file.
								string Hgriphon = "Варта-CV1500";
								BuildFileConfigurationsCV1500(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора CV1500!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			if (radioButton2.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-Адрес";
								BuildFileConfigurationsElverelAddress(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-Адрес!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (radioButton3.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-1/832";
								// Elverel-1/832 and Elverel-1/832-U8 share one builder; only the
								// header line differs.
								BuildFileConfigurationsElverel832(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-1/832!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (radioButton4.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-1/832-У8";
								BuildFileConfigurationsElverel832(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-1/832-У8!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (radioButton6.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-1/8";
								// The Elverel-1/8 builder gets its own header string; the files it
								// writes are not produced in this file.
								BuildFileConfigurationsElverel8(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-1/8!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (radioButton7.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-1/4";
								// The Elverel-1/4 builder is called the same way, with its own
								// header string.
								BuildFileConfigurationsElverel4(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-1/4!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (radioButton8.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-1/2GSM";
								// Elverel-1/2GSM and Elverel-1/2 share one builder; only the header
								// line differs.
								BuildFileConfigurationsElverel2(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-1/2GSM!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			if (radioButton9.Checked == true) {
				if (arrayConfig.Length > 0) {
					label_BuildInfo.BackColor = Color.Yellow;
					label_BuildInfo.Text = "Подождите пожайлуста. Идет создание файлов конфигурации ПЦН.";
					DialogResult des_result = MessageBox.Show("Создать файлы конфигурации ПЦН?", "Создание файлов конфигурации ПЦН",
						MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					switch (des_result) {
						case DialogResult.Yes: {
								string Hgriphon = "Варта-1/2";
								BuildFileConfigurationsElverel2(Hgriphon);
								break;
							}
						case DialogResult.No: {
								label_BuildInfo.Visible = false;
								label_BuildInfo.BackColor = Color.Gray;
								label_BuildInfo.Text = "";
								break;
							}
					}
				} else {
					MessageBox.Show("Сначала загрузите конфигурацию с прибора Варта-1/2!", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// CheckedChanged fires both when the button becomes checked and when it becomes unchecked.
		/// Either way, both status labels are reset and the code table is rebuilt from
		/// ListCodeCV1500 as it was last read.
		/// </summary>
		private void radioButton1_CheckedChanged(object sender, EventArgs e) {
			label_ConfigurationInfo.Text = "";
			label_ConfigurationInfo.BackColor = Color.Gray;
			label_ConfigurationInfo.Visible = false;

			label_BuildInfo.Text = "";
			label_BuildInfo.BackColor = Color.Gray;
			label_BuildInfo.Visible = false;

			ClearTableCode();
			FillingTableCode(ListCodeCV1500);
		}
		/// <summary>
		/// Same reset as for radioButton1, with the table rebuilt from ListCodeElverelAddress.
		/// </summary>
		private void radioButton2_CheckedChanged(object sender, EventArgs e) {
			label_ConfigurationInfo.Text = "";
			label_ConfigurationInfo.BackColor = Color.Gray;
			label_ConfigurationInfo.Visible = false;

			label_BuildInfo.Text = "";
			label_BuildInfo.BackColor = Color.Gray;
			label_BuildInfo.Visible = false;

			ClearTableCode();
			FillingTableCode(ListCodeElverelAddress);
		}
		/// <summary>
		/// Same reset, with the table showing ListCodeElverel832.
		/// </summary>
		private void radioButton3_CheckedChanged(object sender, EventArgs e) {
			label_ConfigurationInfo.Text = "";
			label_ConfigurationInfo.BackColor = Color.Gray;
			label_ConfigurationInfo.Visible = false;

			label_BuildInfo.Text = "";
			label_BuildInfo.BackColor = Color.Gray;
			label_BuildInfo.Visible = false;

			ClearTableCode();
			FillingTableCode(ListCodeElverel832);
		}
		/// <summary>
		/// Radio buttons 3, 4 and 10 all show the same Elverel-1/832 table.
		/// </summary>
		private void radioButton4_CheckedChanged(object sender, EventArgs e) {
			label_ConfigurationInfo.Text = "";
			label_ConfigurationInfo.BackColor = Color.Gray;
			label_ConfigurationInfo.Visible = false;

			label_BuildInfo.Text = "";
			label_BuildInfo.BackColor = Color.Gray;
			label_BuildInfo.Visible = false;

			ClearTableCode();
			FillingTableCode(ListCodeElverel832);
		}
		private void radioButton10_CheckedChanged(object sender, EventArgs e) {
			label_ConfigurationInfo.Text = "";
			label_ConfigurationInfo.BackColor = Color.Gray;
			label_ConfigurationInfo.Visible = false;

			label_BuildInfo.Text = "";
			label_BuildInfo.BackColor = Color.Gray;
			label_BuildInfo.Visible = false;

			ClearTableCode();
			FillingTableCode(ListCodeElverel832);
		}
	}
}
