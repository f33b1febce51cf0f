/*
 * Shows a fixed-size About dialog, centred on screen, whose title and single label are looked up
 * in the shared dictionary when the window loads, in the language _il selects.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace NorvaRix
{
    /// <summary>
    /// The About window: the program's name and version.
    /// </summary>
    public class AboutProgrammForm : Form
    {
        public int _il = 1;
        /// <summary>
        /// The caller sets this before Show. If it is left empty, the label text starts with a bare
        /// line break.
        /// </summary>
        public string WindowsName = "";
        ArrayList Dictionary;
        Label label1 = new Label();

        public AboutProgrammForm(ArrayList dictionary)
        {
            Dictionary = dictionary;
            label1.SetBounds(10, 10, 360, 60);
            Controls.Add(label1);
            ClientSize = new System.Drawing.Size(380, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(AboutProgrammForm_Load);
        }

        private void AboutProgrammForm_Load(object sender, EventArgs e)
        {
            // The text is filled at Load, not in the constructor, so _il and WindowsName values
            // set after construction still apply.
            Text = Form1.FindDictionaryString(Dictionary, "About the program", _il);
            label1.Text = WindowsName + "\n" + Form1.FindDictionaryString(Dictionary, "Version", _il) + " " + Application.ProductVersion;
        }
    }
}
