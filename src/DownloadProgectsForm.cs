/*
 * A small fixed dialog with one progress bar, titled from the shared dictionary at Load in the
 * language _il selects. Callers drive the bar through ProgressMax and ProgressValue, which read
 * and write the bar's own Maximum and Value.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace NorvaRix
{
    /// <summary>
    /// Progress window of a read from the device. A ProgressValue past ProgressMax throws, as the
    /// callers expect.
    /// </summary>
    public class DownloadProgectsForm : Form
    {
        /// <summary>
        /// This is the language column index passed to the dictionary lookup; 1 is the default
        /// here.
        /// </summary>
        public int _il = 1;
        ArrayList Dictionary;
        ProgressBar progressBar1 = new ProgressBar();

        public DownloadProgectsForm(ArrayList dictionary)
        {
            Dictionary = dictionary;
            progressBar1.SetBounds(10, 15, 360, 25);
            Controls.Add(progressBar1);
            ClientSize = new System.Drawing.Size(380, 55);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Load += new EventHandler(DownloadProgectsForm_Load);
        }

        private void DownloadProgectsForm_Load(object sender, EventArgs e)
        {
            Text = Form1.FindDictionaryString(Dictionary, "Reading of a configuration", _il);
        }

        /// <summary>
        /// Set this before ProgressValue, so that the range already covers the values that follow.
        /// </summary>
        public int ProgressMax
        {
            get { return progressBar1.Maximum; }
            set { progressBar1.Maximum = value; }
        }

        public int ProgressValue
        {
            get { return progressBar1.Value; }
            set { progressBar1.Value = value; }
        }
    }
}
