/*
 * Provides test support: fresh data folders, opening the main form on one, reflection access to
 * private fields and methods, and a timer that answers modal dialogs. Tests run one at a time,
 * because Answer clicks buttons in every open form of the process and the panel tests share one
 * fixed device link.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NorvaRix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorvaRix.Tests
{
    /// <summary>
    /// Opens Form1 on a copy of the shipped data in a new dot-free temp folder, and reaches its
    /// private members and handlers.
    /// </summary>
    public class Helpers
    {
        public static string NewFolder()
        {
            // The N format gives 32 hex digits with no separators.
            string dir = Path.Combine("/tmp", "norvarixtest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                string n = Path.GetFileName(f);
                // Only data files are copied, matched by case-sensitive suffix, so a ".jpg" file
                // is left behind.
                if (n.EndsWith(".txt") || n.EndsWith(".pdf") || n.EndsWith(".JPG")) File.Copy(f, Path.Combine(dir, n));
            }
            return dir;
        }

        public static Form1 Open(string dir)
        {
            Form1 form = new Form1();
            // Assigned before Show, because Show raises Load, which derives every data folder from
            // path.
            Set(form, "path", dir);
            form.Show();
            // Lets queued window messages run before the test touches the form.
            Application.DoEvents();
            return form;
        }

        public static object Get(object o, string name)
        {
            // An unknown name leaves f null, and GetValue then throws.
            FieldInfo f = o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return f.GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // Instance-only binding passes over static methods, so "FindDictionaryString" resolves
            // to the two-argument instance overload.
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        public static void Click(Form1 form, string handler)
        {
            // Handlers receive the form itself as the sender.
            Call(form, handler, form, EventArgs.Empty);
        }

        public static T Control<T>(Form1 form, string name)
        {
            return (T)Get(form, name);
        }

        // Presses the button with this text in every dialog that opens until the timer is stopped.
        public static System.Windows.Forms.Timer Answer(string button)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += delegate
            {
                // The forms are copied to an array first, because a click can close a form and
                // change OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    foreach (Button b in f.Controls.OfType<Button>()) if (b.Text == button) b.PerformClick();
            };
            timer.Start();
            return timer;
        }

        public static string[] ReadCp1251(string file)
        {
            return File.ReadAllLines(file, Encoding.GetEncoding(1251));
        }
    }
}
