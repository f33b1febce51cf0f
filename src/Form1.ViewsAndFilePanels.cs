/*
 * Handles the form's model radio buttons and toolbar buttons, and parses the text files that hold
 * device configuration and event codes. Model buttons reset the status labels and refill the code
 * grid from one of the Elverel code lists. Toolbar buttons switch between the code grid, the
 * configuration grid and the help picture. ReadFile loads four-field '|' lines into ArrayTxt, and
 * a FormationListConfiguration method then turns ArrayTxt into grid rows and ListConfig, so
 * ReadFile must run first, as each LoadConfigNFromFile method does. ReadCodeElverel2/4 fill a code
 * list, the code grid and a struct array, and ReadConfiguration832 fills the CONFIG*832 tables
 * from a comma-separated file; every file read here uses code page 1251.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
namespace NorvaRix
{
public partial class Form1 : System.Windows.Forms.Form
{
/// <summary>
/// CheckedChanged is raised for the button being cleared as well as the one being set, so the code
/// table is cleared and refilled on both. Buttons 5 and 6 share the Elverel8 list.
/// </summary>
private void radioButton5_CheckedChanged(object sender, System.EventArgs e)
{
// Both status labels are emptied, greyed and hidden so that a message from the previously selected
// model is not left on screen for the new one.
label_ConfigurationInfo.Text = "";
label_ConfigurationInfo.BackColor = Color.Gray;
label_ConfigurationInfo.Visible = false;
label_BuildInfo.Text = "";
label_BuildInfo.BackColor = Color.Gray;
label_BuildInfo.Visible = false;
// Clearing comes first because FillingTableCode only appends rows.
ClearTableCode();
FillingTableCode(ListCodeElverel8);
}
private void radioButton6_CheckedChanged(object sender, System.EventArgs e)
{
label_ConfigurationInfo.Text = "";
label_ConfigurationInfo.BackColor = Color.Gray;
label_ConfigurationInfo.Visible = false;
label_BuildInfo.Text = "";
label_BuildInfo.BackColor = Color.Gray;
label_BuildInfo.Visible = false;
ClearTableCode();
FillingTableCode(ListCodeElverel8);
}
private void radioButton7_CheckedChanged(object sender, System.EventArgs e)
{
// Same reset as the other model buttons, but this button shows the Elverel4 list.
label_ConfigurationInfo.Text = "";
label_ConfigurationInfo.BackColor = Color.Gray;
label_ConfigurationInfo.Visible = false;
label_BuildInfo.Text = "";
label_BuildInfo.BackColor = Color.Gray;
label_BuildInfo.Visible = false;
ClearTableCode();
FillingTableCode(ListCodeElverel4);
}
/// <summary>
/// Buttons 8 and 9 both show the Elverel2 list.
/// </summary>
private void radioButton8_CheckedChanged(object sender, System.EventArgs e)
{
label_ConfigurationInfo.Text = "";
label_ConfigurationInfo.BackColor = Color.Gray;
label_ConfigurationInfo.Visible = false;
label_BuildInfo.Text = "";
label_BuildInfo.BackColor = Color.Gray;
label_BuildInfo.Visible = false;
ClearTableCode();
FillingTableCode(ListCodeElverel2);
}
private void radioButton9_CheckedChanged(object sender, System.EventArgs e)
{
label_ConfigurationInfo.Text = "";
label_ConfigurationInfo.BackColor = Color.Gray;
label_ConfigurationInfo.Visible = false;
label_BuildInfo.Text = "";
label_BuildInfo.BackColor = Color.Gray;
label_BuildInfo.Visible = false;
ClearTableCode();
FillingTableCode(ListCodeElverel2);
}
private void InitializeFolderBrowserDialog1()
{
// The prompt is looked up through FindDictionaryString with the language index il, so it follows
// the current interface language.
folderBrowserDialog1.Description = FindDictionaryString("Reserve Copy of data",il);
folderBrowserDialog1.ShowNewFolderButton = true;
// On Cancel, pathBackup and the destination text box keep their previous values.
if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
{
pathBackup = folderBrowserDialog1.SelectedPath;
textBox_Destination.Text = pathBackup;
}
}
private void toolStripButton_FolderBackup_Click(object sender, System.EventArgs e)
{
InitializeFolderBrowserDialog1();
}
private void toolStripButton_Debug_Click(object sender, System.EventArgs e)
{
// Selecting the configuration grid hides the other two views, and a second click hides it again,
// so at most one view is visible after this handler.
dataGridView_Code.Visible = false;
PictureBox_Help.Visible = false;
if (dataGridView_Config.Visible == true)
{
dataGridView_Config.Visible = false;
}
else
{
dataGridView_Config.Visible = true;
}
}
private void toolStripButton1_Click(object sender, System.EventArgs e)
{
// Mirror of the debug button: hides the configuration grid and help picture and toggles the code
// grid.
dataGridView_Config.Visible = false;
PictureBox_Help.Visible = false;
if (dataGridView_Code.Visible == true)
{
dataGridView_Code.Visible = false;
}
else
{
dataGridView_Code.Visible = true;
}
}
private void toolStripButton_Help_Click(object sender, System.EventArgs e)
{
// Unlike the toggles, help always ends with the picture visible and both grids hidden.
dataGridView_Code.Visible = false;
dataGridView_Config.Visible = false;
PictureBox_Help.Visible = true;
// The image is loaded from the program folder held in path; Image.FromFile throws if the file is
// missing, and that exception is not caught here.
string s = Path.Combine(path, "_Help.JPG");
PictureBox_Help.Image = Image.FromFile(s);
s = path + "\\";
// Only il values 0, 1 and 3 add a file name; for any other value s stays the folder path ending in
// a backslash.
switch (il){
case 0:
s += "ConfigurationElverel_en.pdf";
break;
case 1:
s += "ConfigurationElverel_ru.pdf";
break;
case 3:
s += "ConfigurationElverel_uk.pdf";
break;
}
// Errors from opening the help document are shown to the user instead of being thrown out of the
// click handler.
try
{
Help.ShowHelp(this, s);
}catch(Exception ex)
{
MessageBox.Show(ex.Message);
}
}
private void toolStripButton_Info_Click(object sender, System.EventArgs e)
{
dataGridView_Code.Visible = false;
dataGridView_Config.Visible = false;
PictureBox_Help.Visible = true;
string s = Path.Combine(path, "_Help.JPG");
PictureBox_Help.Image = Image.FromFile(s);
// The about form gets the translation dictionary, the language index and the window name, and is
// shown modeless with Show.
AboutProgrammForm a = new AboutProgrammForm(Dictionary);
a._il = il;
a.WindowsName = WindowsName;
a.Show();
// DoEvents lets pending window messages, such as painting the new form, run before the handler
// returns.
Application.DoEvents();
}
private void toolStripButton_Site_Click(object sender, System.EventArgs e)
{
try
{
// The web address is passed to Help.ShowHelp, and any exception it throws is reported in a message
// box.
Help.ShowHelp(this, "https://www.synotro.com.ua/");
}catch(Exception ex)
{
MessageBox.Show(ex.Message);
}
}
private void ReadConfiguration832()
{
int j,i;
// Every table is blanked before reading, so entries from an earlier file do not survive when the
// new file has fewer lines or is missing.
for (j=0;j<CONFIGLOOP832.GetLength(0);j++)
{
for (i=0;i<CONFIGLOOP832.GetLength(1);i++)
{
CONFIGLOOP832[j,i] = "";
CONFIGILOOP832[j,i] = "";
}
}
for (j=0;j<CONFIGBKN832.GetLength(0);j++)
{
for (i=0;i<CONFIGBKN832.GetLength(1);i++)
{
CONFIGBKN832[j,i] = "";
CONFIGIBKN832[j,i] = "";
}
}
for (j=0;j<CONFIGOUT832.GetLength(0);j++)
{
for (i=0;i<CONFIGOUT832.GetLength(1);i++)
{
CONFIGOUT832[j,i] = "";
CONFIGIOUT832[j,i] = "";
}
}
// State arrays reset to "00" and identifier arrays to empty.
for (i=0;i<BKNSTATE.Length;i++){BKNSTATE[i] = "00";}
for (i=0;i<LOOPSTATE.Length;i++){LOOPSTATE[i] = "00";}
for (i=0;i<OUTSTATE.Length;i++){OUTSTATE[i] = "00";}
for (i=0;i<BKNIDENTIFICAT.Length;i++){BKNIDENTIFICAT[i] = "";}
for (i=0;i<LOOPIDENTIFICAT.Length;i++){LOOPIDENTIFICAT[i] = "";}
for (i=0;i<OUTIDENTIFICAT.Length;i++){OUTIDENTIFICAT[i] = "";}
string pach_file = path + "\\" + fileNameElverel832Configuration;
// Read a configuration
if (File.Exists(pach_file) == true)
{
string kindLOOP = "BVSH";
string kindBKN = "BKN";
string kindOUT = "BVK8";
// The reader is closed only after the loop; an exception while reading skips the Close call.
StreamReader objReader = new StreamReader(pach_file, System.Text.Encoding.GetEncoding(1251));
string sLine = "";
int iLOOP = 0;
int iBKN = 0;
int iLOOPI = 0;
int iBKNI = 0;
int iOUT = 0;
int iOUTI = 0;
// Reading stops at end of file, when ReadLine returns null, or at a line that is exactly "#end
// configuration".
while (sLine != null && sLine!="#end configuration")
{
sLine = objReader.ReadLine();
// Empty lines are skipped before Substring, which would throw on a zero-length string.
if (sLine == null || sLine == "") continue;
// Only lines ending in ';' are parsed; the semicolon is removed before splitting on commas.
string st = sLine.Substring(sLine.Length-1,1);
if (st==";")
{
sLine = sLine.Substring(0,sLine.Length-1);
// A line must have exactly ten comma-separated fields; field 0 is the kind and field 7 the subtype
// that picks the target table.
string[] stroka = sLine.Split(',');
if (stroka.Length==10)
{
string code = stroka[0].Trim().ToUpper();
if (code==kindLOOP)
{
code = stroka[7].Trim().ToUpper();
switch (code)
{
case "TS":
{
// Fields 1 to 7 go to columns 0 to 6 of the next free row; e.g. "BVSH,a,b,c,d,e,f,TS,x,y;" fills
// CONFIGLOOP832[iLOOP,0..6] with a..f and "TS", then iLOOP grows by one.
for (int n=1; n<stroka.Length-2; n++){CONFIGLOOP832[iLOOP,n-1] = stroka[n].Trim();}
iLOOP++;
}
break;
case "I":
{
for (int n=1; n<stroka.Length-2; n++){CONFIGILOOP832[iLOOPI,n-1] = stroka[n].Trim();}
iLOOPI++;
}
break;
}
}
if (code==kindBKN)
{
// BKN lines use subtypes "TS" and "IB"; any other subtype is ignored.
code = stroka[7].Trim().ToUpper();
switch (code)
{
case "TS":
{
for (int n=1; n<stroka.Length-2; n++){CONFIGBKN832[iBKN,n-1] = stroka[n].Trim();}
iBKN++;
}
break;
case "IB":
{
for (int n=1; n<stroka.Length-2; n++){CONFIGIBKN832[iBKNI,n-1] = stroka[n].Trim();}
iBKNI++;
}
break;
}
}
if (code==kindOUT)
{
// Output lines use subtypes "BS" and "I", each with its own row counter.
code = stroka[7].Trim().ToUpper();
switch (code)
{
case "BS":
{
for (int n=1; n<stroka.Length-2; n++){CONFIGOUT832[iOUT,n-1] = stroka[n].Trim();}
iOUT++;
}
break;
case "I":
{
for (int n=1; n<stroka.Length-2; n++){CONFIGIOUT832[iOUTI,n-1] = stroka[n].Trim();}
iOUTI++;
}
break;
}
}
}
}
}
objReader.Close();
}
else
{
// When the file is missing the tables stay blank from the reset above and a translated message is
// shown.
string mes = "Mistake of reading of a file of a configuration";
MessageBox.Show(FindDictionaryString(mes,il));
}
}
private void ReadFile(string fn)
{
// A null, empty or missing name leaves arrayFileTxt and ArrayTxt holding whatever the last
// successful read put there.
if ((fn!=null)&&(fn!="")&& (File.Exists(fn)==true))
{
arrayFileTxt.Clear();
StreamReader objReader = new StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
string sLine = "";
while (sLine != null && sLine!="#end configuration")
{
sLine = objReader.ReadLine();
if (sLine != null)
{
// RemoveEmptyEntries drops empty fields, so "a||b" yields two fields, not three.
string[] stroka = sLine.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
if (stroka.Length==0) continue;
string tmp=stroka[0].Trim();
string st=tmp.Length>0 ? tmp.Substring(0,1) : "";
// Kept lines need exactly four fields and a first field that does not start with '#', so comment
// lines are skipped.
if ((stroka.Length==4)&&(st!="#"))
{
arrayFileTxt.Add(stroka[0]+"|"+stroka[1]+"|"+stroka[2]+"|"+stroka[3]);
}
// sLine is replaced by the trimmed, lower-cased first field, so the loop ends when that field
// reads "#end configuration".
sLine = stroka[0].Trim().ToLower();
}
}
objReader.Close();
// ArrayTxt is the hand-off to the FormationListConfiguration methods.
ArrayTxt = arrayFileTxt.ToArray(typeof(string)) as string[];
}
}
private void ClearTableCode()
{
// The count is taken once and row 0 is removed on each pass, because indices shift after every
// removal.
int xCount = dataGridView_Code.Rows.Count;
bool Error = false;
if(xCount>0)
{
for(int i=0; i<xCount; i++ )
{
try
{
// If a removal throws, the loop stops and any remaining rows are left in place.
dataGridView_Code.Rows.Remove( dataGridView_Code.Rows[0]);
}catch
{
Error=true;
}
if(Error==true){break;}
}
}
}
private void ClearTableConfig()
{
int xCount = dataGridView_Config.Rows.Count;
bool Error = false;
if(xCount>0)
{
for(int i=0; i<xCount; i++ )
{
try
{
dataGridView_Config.Rows.Remove( dataGridView_Config.Rows[0]);
}catch
{
Error=true;
}
if(Error==true){break;}
}
}
}
private void FillingTableCode(ArrayList Code)
{
for (int i=0;i<Code.Count;i++)
{
// Each list entry is a '|'-separated string of seven fields built by ReadCodeElverel2/4.
string[] stroka = Code[i].ToString().Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
string tmp=stroka[0].Trim();
string st=tmp.Substring(0,1);
// Entries without seven fields or starting with '#' add no row.
if((stroka.Length==7)&&(st!="#"))
{
int ctype = -1;
dataGridView_Code.Rows.Add((i+1).ToString(),"","","","","","","");
dataGridView_Code.Rows[i].Cells[0].Value = (i+1).ToString();
dataGridView_Code.Rows[i].Cells[1].Value = stroka[0].Trim();
dataGridView_Code.Rows[i].Cells[2].Value = stroka[1].Trim();
dataGridView_Code.Rows[i].Cells[3].Value = stroka[2].Trim();
dataGridView_Code.Rows[i].Cells[4].Value = stroka[3].Trim();
dataGridView_Code.Rows[i].Cells[5].Value = stroka[4].Trim();
dataGridView_Code.Rows[i].Cells[6].Value = stroka[5].Trim();
string tmpCode=stroka[6].Trim();
// ctype becomes the index of the first TypeCodeGriphon entry equal to field 6, or stays -1 if none
// matches.
for (int j=0; j<TypeCodeGriphon.Length; j++)
{
if (tmpCode==TypeCodeGriphon[j])
{
ctype = j;
}
if (ctype>=0)
{
break;
}
}
try
{
// Combo items are text of the form name, two spaces, code, built from the TypeNameGriphon and
// TypeCodeGriphon arrays at the same index.
DataGridViewComboBoxCell cmb = (DataGridViewComboBoxCell)dataGridView_Code.Rows[0].Cells[7];
for (int j=0; j<TypeNameGriphon.Length; j++)
{
cmb.Items.Add(TypeNameGriphon[j]+ "  " +TypeCodeGriphon[j]);
}
if (ctype>=0)
{
// With no matching code, the type cell is left without a value.
dataGridView_Code.Rows[i].Cells[7].Value = cmb.Items[ctype];
}
}catch(Exception ex)
{
MessageBox.Show(ex.Message);
}
}
}
}
private void dataGridView_Code_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
{
// Runs whenever rows are added; it fills the type combo of the row at e.RowIndex with the same
// name-and-code items.
int xCount = dataGridView_Code.RowCount;
int NumStrok = e.RowIndex;
if(xCount>0)
{
DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)dataGridView_Code.Rows[NumStrok].Cells[7];
for (int j=0; j<TypeNameGriphon.Length; j++)
{
cell.Items.Add(TypeNameGriphon[j]+ "  " +TypeCodeGriphon[j]);
}
}
}
private void LoadConfig2FromFile()
{
// ReadFile must run before FormationListConfiguration2 because the latter reads only ArrayTxt.
string fn = fileNameElverel2Identuficat;
ReadFile(fn);
FormationListConfiguration2();
}
private void FormationListConfiguration2()
{
// Filling in of table of a configuration
int zone=0;
int shleif=0;
int number_obj=0;
// The grid and ListConfig are rebuilt from scratch on every call.
ClearTableConfig();
ListConfig.Clear();
int NN = 0;
// NN counts only non-empty entries, so grid numbering stays contiguous from 1.
for (int i=0;i<ArrayTxt.Length;i++)
{
if (ArrayTxt[i]!="")
{
NN++;
string[] stroka = ArrayTxt[i].Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
zone = 0;
try
{
// A field that does not parse as an integer becomes 0 instead of stopping the load.
zone = Convert.ToInt32(stroka[0]);
}catch{}
// Fields are zero-padded: zone "7" gives "07", object "5" gives "005", and an unparseable zone
// gives "00".
string tmp_zone = zone.ToString("D2");
shleif = 0;
try
{
shleif = Convert.ToInt32(stroka[1]);
}catch{}
string tmp_shleif = shleif.ToString("D2");
number_obj = 0;
try
{
number_obj = Convert.ToInt32(stroka[2]);
}catch{}
string tmp_number_obj = number_obj.ToString("D3");
string tmp_dev_type = stroka[3];
dataGridView_Config.Rows.Add(NN.ToString(),tmp_zone,tmp_shleif,tmp_number_obj,tmp_dev_type);
ListConfig.Add(tmp_zone+"|"+tmp_shleif+"|"+tmp_number_obj+"|"+tmp_dev_type);
}
}
// arrayConfig holds the normalised lines in the same order as the grid rows.
arrayConfig = ListConfig.ToArray(typeof(string)) as string[];
label_ConfigurationInfo.Visible = true;
// Success means at least one entry was read; an empty result shows the red error text instead.
if (arrayConfig.Length>0)
{
string str1 = "";
// The checks run in order, so if several buttons were checked the last one checked in this list
// sets the model name.
if (radioButton1.Checked==true){str1="CV1500";}
if (radioButton2.Checked==true){str1="Варта-Адрес";}
if (radioButton3.Checked==true){str1="Варта-1/832";}
if (radioButton4.Checked==true){str1="Варта-1/832-У8";}
if (radioButton5.Checked==true){str1="Варта-1/8-У1";}
if (radioButton6.Checked==true){str1="Варта-1/8";}
if (radioButton7.Checked==true){str1="Варта-1/4";}
if (radioButton8.Checked==true){str1="Варта-1/2GSM";}
if (radioButton9.Checked==true){str1="Варта-1/2";}
if (radioButton10.Checked==true){str1="Варта-1/816";}
label_ConfigurationInfo.Text = "Конфигурация прибора " + str1 + " загружена успешно";
label_ConfigurationInfo.BackColor = Color.Lime;
// This local path shadows the path field; the result is written to a file named after ObjectNumber
// in pathConfDevice.
string path = pathConfDevice + "\\" + ObjectNumber + ".txt";
WriteTextFile(path,arrayConfig);
}
else
{
label_ConfigurationInfo.Text = "Ошибка загрузки конфигурации прибора";
label_ConfigurationInfo.BackColor = Color.Red;
}
}
private void ReadCodeElverel2(string fn)
{
// As in ReadFile, nothing changes when the name is null, empty or missing.
if ((fn!=null)&&(fn!="")&& (File.Exists(fn)==true))
{
//Read looping
ListCodeElverel2.Clear();
StreamReader objReader = new StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
string sLine = "";
// The code grid is cleared before reading, and refilled from the new list after the reader is
// closed.
ClearTableCode();
while (sLine != null && sLine!="#end configuration")
{
sLine = objReader.ReadLine();
if (sLine != null)
{
string[] stroka = sLine.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
if (stroka.Length==0) continue;
string tmp=stroka[0].Trim();
string st=tmp.Length>0 ? tmp.Substring(0,1) : "";
// Only seven-field lines not starting with '#' enter ListCodeElverel2.
if ((stroka.Length==7)&&(st!="#"))
{
ListCodeElverel2.Add(stroka[0]+"|"+stroka[1]+"|"+stroka[2]+"|"+stroka[3]+"|"+stroka[4]+"|"+stroka[5]+"|"+stroka[6]);
}
sLine = stroka[0].Trim().ToLower();
}
}
objReader.Close();
// Filling in of table of Code by default
FillingTableCode(ListCodeElverel2);
// Gathering a set of the codes of events of control unit Griphon
int count = ListCodeElverel2.Count;
// One struct per list entry, with n equal to its index in the list.
Elverel2Conf = new structConfigElverelAddress[count];
for (int i=0;i<count;i++)
{
Elverel2Conf[i].n = i;
string tmp = ListCodeElverel2[i].ToString();
string[] stroka = tmp.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
Elverel2Conf[i].ER = stroka[0].Trim();
Elverel2Conf[i].code = stroka[1].Trim();
Elverel2Conf[i].name = stroka[2].Trim();
int group = -1;
try
{
// A group field that is not an integer is stored as -1.
group = Convert.ToInt32(stroka[3]);
}catch
{
group = -1;
}
Elverel2Conf[i].namberGroup = group;
Elverel2Conf[i].groupSD = stroka[4].Trim();
Elverel2Conf[i].zone = stroka[5].Trim();
Elverel2Conf[i].EventType = stroka[6].Trim();
}
}
}
private void LoadConfig4FromFile()
{
// Same load sequence as LoadConfig2FromFile, using the Elverel4 file name.
string fn = fileNameElverel4Identuficat;
ReadFile(fn);
FormationListConfiguration4();
}
/// <summary>
/// Same steps as FormationListConfiguration2: it rebuilds the configuration grid and ListConfig
/// from ArrayTxt and writes the result out on success.
/// </summary>
private void FormationListConfiguration4()
{
// Filling in of table of a configuration
int zone=0;
int shleif=0;
int number_obj=0;
ClearTableConfig();
ListConfig.Clear();
int NN = 0;
for (int i=0;i<ArrayTxt.Length;i++)
{
if (ArrayTxt[i]!="")
{
NN++;
string[] stroka = ArrayTxt[i].Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
zone = 0;
try
{
zone = Convert.ToInt32(stroka[0]);
}catch{}
string tmp_zone = zone.ToString("D2");
shleif = 0;
try
{
shleif = Convert.ToInt32(stroka[1]);
}catch{}
string tmp_shleif = shleif.ToString("D2");
number_obj = 0;
try
{
number_obj = Convert.ToInt32(stroka[2]);
}catch{}
string tmp_number_obj = number_obj.ToString("D3");
string tmp_dev_type = stroka[3];
dataGridView_Config.Rows.Add(NN.ToString(),tmp_zone,tmp_shleif,tmp_number_obj,tmp_dev_type);
ListConfig.Add(tmp_zone+"|"+tmp_shleif+"|"+tmp_number_obj+"|"+tmp_dev_type);
}
}
// On success the same file name is written as in the other FormationListConfiguration methods, so
// the last load overwrites it.
arrayConfig = ListConfig.ToArray(typeof(string)) as string[];
label_ConfigurationInfo.Visible = true;
if (arrayConfig.Length>0)
{
string str1 = "";
if (radioButton1.Checked==true){str1="CV1500";}
if (radioButton2.Checked==true){str1="Варта-Адрес";}
if (radioButton3.Checked==true){str1="Варта-1/832";}
if (radioButton4.Checked==true){str1="Варта-1/832-У8";}
if (radioButton5.Checked==true){str1="Варта-1/8-У1";}
if (radioButton6.Checked==true){str1="Варта-1/8";}
if (radioButton7.Checked==true){str1="Варта-1/4";}
if (radioButton8.Checked==true){str1="Варта-1/2GSM";}
if (radioButton9.Checked==true){str1="Варта-1/2";}
if (radioButton10.Checked==true){str1="Варта-1/816";}
label_ConfigurationInfo.Text = "Конфигурация прибора " + str1 + " загружена успешно";
label_ConfigurationInfo.BackColor = Color.Lime;
string path = pathConfDevice + "\\" + ObjectNumber + ".txt";
WriteTextFile(path,arrayConfig);
}
else
{
label_ConfigurationInfo.Text = "Ошибка загрузки конфигурации прибора";
label_ConfigurationInfo.BackColor = Color.Red;
}
}
private void ReadCodeElverel4(string fn)
{
// Same parsing as ReadCodeElverel2, but it fills ListCodeElverel4 and Elverel4Conf.
if ((fn!=null)&&(fn!="")&& (File.Exists(fn)==true))
{
//Read looping
ListCodeElverel4.Clear();
StreamReader objReader = new StreamReader(fn, System.Text.Encoding.GetEncoding(1251));
string sLine = "";
ClearTableCode();
while (sLine != null && sLine!="#end configuration")
{
sLine = objReader.ReadLine();
if (sLine != null)
{
string[] stroka = sLine.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
if (stroka.Length==0) continue;
string tmp=stroka[0].Trim();
string st=tmp.Length>0 ? tmp.Substring(0,1) : "";
if ((stroka.Length==7)&&(st!="#"))
{
ListCodeElverel4.Add(stroka[0]+"|"+stroka[1]+"|"+stroka[2]+"|"+stroka[3]+"|"+stroka[4]+"|"+stroka[5]+"|"+stroka[6]);
}
sLine = stroka[0].Trim().ToLower();
}
}
objReader.Close();
// Filling in of table of Code by default
FillingTableCode(ListCodeElverel4);
// Gathering a set of the codes of events of control unit Griphon
int count = ListCodeElverel4.Count;
// The array is reallocated on each read, so its length always matches the current list count.
Elverel4Conf = new structConfigElverelAddress[count];
for (int i=0;i<count;i++)
{
Elverel4Conf[i].n = i;
string tmp = ListCodeElverel4[i].ToString();
string[] stroka = tmp.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
Elverel4Conf[i].ER = stroka[0].Trim();
Elverel4Conf[i].code = stroka[1].Trim();
Elverel4Conf[i].name = stroka[2].Trim();
int group = -1;
try
{
group = Convert.ToInt32(stroka[3]);
}catch
{
group = -1;
}
Elverel4Conf[i].namberGroup = group;
Elverel4Conf[i].groupSD = stroka[4].Trim();
Elverel4Conf[i].zone = stroka[5].Trim();
Elverel4Conf[i].EventType = stroka[6].Trim();
}
}
}
private void LoadConfig8FromFile()
{
// Same load sequence, using the Elverel8 file name.
string fn = fileNameElverel8Identuficat;
ReadFile(fn);
FormationListConfiguration8();
}
/// <summary>
/// Same steps as the other FormationListConfiguration methods: it rebuilds the configuration grid
/// and ListConfig from ArrayTxt.
/// </summary>
private void FormationListConfiguration8()
{
// Filling in of table of a configuration
int zone=0;
int shleif=0;
int number_obj=0;
ClearTableConfig();
ListConfig.Clear();
int NN = 0;
for (int i=0;i<ArrayTxt.Length;i++)
{
if (ArrayTxt[i]!="")
{
NN++;
string[] stroka = ArrayTxt[i].Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
zone = 0;
try
{
zone = Convert.ToInt32(stroka[0]);
}catch{}
string tmp_zone = zone.ToString("D2");
shleif = 0;
try
{
shleif = Convert.ToInt32(stroka[1]);
}catch{}
string tmp_shleif = shleif.ToString("D2");
number_obj = 0;
try
{
number_obj = Convert.ToInt32(stroka[2]);
}catch{}
string tmp_number_obj = number_obj.ToString("D3");
string tmp_dev_type = stroka[3];
dataGridView_Config.Rows.Add(NN.ToString(),tmp_zone,tmp_shleif,tmp_number_obj,tmp_dev_type);
ListConfig.Add(tmp_zone+"|"+tmp_shleif+"|"+tmp_number_obj+"|"+tmp_dev_type);
}
}
arrayConfig = ListConfig.ToArray(typeof(string)) as string[];
label_ConfigurationInfo.Visible = true;
if (arrayConfig.Length>0)
{
string str1 = "";
if (radioButton1.Checked==true){str1="CV1500";}
if (radioButton2.Checked==true){str1="Варта-Адрес";}
if (radioButton3.Checked==true){str1="Варта-1/832";}
if (radioButton4.Checked==true){str1="Варта-1/832-У8";}
if (radioButton5.Checked==true){str1="Варта-1/8-У1";}
if (radioButton6.Checked==true){str1="Варта-1/8";}
if (radioButton7.Checked==true){str1="Варта-1/4";}
if (radioButton8.Checked==true){str1="Варта-1/2GSM";}
if (radioButton9.Checked==true){str1="Варта-1/2";}
if (radioButton10.Checked==true){str1="Варта-1/816";}
label_ConfigurationInfo.Text = "Конфигурация прибора " + str1 + " загружена успешно";
label_ConfigurationInfo.BackColor = Color.Lime;
string path = pathConfDevice + "\\" + ObjectNumber + ".txt";
WriteTextFile(path,arrayConfig);
}
else
{
label_ConfigurationInfo.Text = "Ошибка загрузки конфигурации прибора";
label_ConfigurationInfo.BackColor = Color.Red;
}
}
}
}
