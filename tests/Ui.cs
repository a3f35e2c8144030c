/*
 * Reflection and message-loop helpers that let the tests reach private fields and methods, answer
 * modal dialogs, host bare controls on a form and wait on conditions while the UI keeps running.
 * Answer relies on the action running its own modal loop, since its timer ticks only while
 * messages are processed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Concerto.Tests
{
    /// <summary>Helpers that drive the program's forms and controls as a user would.</summary>
    static class Ui
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Walks up the base types so inherited private fields are found too; passing a Type reads
        /// a static field.
        /// </summary>
        public static T Get<T>(object o, string name)
        {
            for (Type t = o as Type ?? o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null) return (T)f.GetValue(o is Type ? null : o);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Finds the first method with the name on the type or a base type, without choosing
        /// between overloads.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, All);
                if (m != null) return m.Invoke(o, args);
            }
            throw new MissingMethodException(name);
        }

        /// <summary>Runs the action and answers each modal dialog it opens; returns their messages.</summary>
        public static List<string> Answer(Action action, DialogResult answer = DialogResult.OK, Action<Form> act = null)
        {
            var seen = new List<string>();
            Exception failure = null;
            var answered = new HashSet<Form>();
            // A forms timer ticks on the UI thread, so it fires inside the modal loop that the
            // action opens.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // A dialog is handled only once, and only one per tick, so nested dialogs
                    // opened by the act are handled on later ticks.
                    if (!f.Modal || !answered.Add(f)) continue;
                    // Message boxes keep their text in this field; any other form is recorded by
                    // its title.
                    FieldInfo msg = f.GetType().GetField("msgbox_text", All);
                    seen.Add(msg != null ? (string)msg.GetValue(f) : f.Text);
                    // Posted, so that dialogs the act opens in turn get their ticks too.
                    if (msg != null || act == null) f.DialogResult = answer;
                    else if (!f.IsDisposed)
                        f.BeginInvoke(new Action(() =>
                        {
                            try { act(f); }
                            catch (Exception ex) { failure = ex; f.Close(); }
                        }));
                    break;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            if (failure != null) throw failure;
            return seen;
        }

        /// <summary>Types the file name into a file dialog and presses its Save or Open button.</summary>
        public static Action<Form> FileDialog(string fileName)
        {
            return f =>
            {
                Control label = f.Controls.Cast<Control>().First(c => c.Text == "File name:");
                // The combo box nearest the file name label in height is taken as the name box.
                f.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First().Text = fileName;
                f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
        }

        /// <summary>Shows the control on a form, as a program hosts it.</summary>
        public static Form Host(Control c)
        {
            // The host form is at least 200 px each way and leaves a 10 px margin around the
            // control.
            var form = new Form { ClientSize = new Size(Math.Max(200, c.Right + 10), Math.Max(200, c.Bottom + 10)) };
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            form.Controls.Add(c);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs the message loop until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until, int milliseconds = 5000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!until())
            {
                // Returns false on timeout instead of throwing, so callers can use it simply to
                // let time pass.
                if (clock.ElapsedMilliseconds > milliseconds) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        public static Color Pixel(Image image)
        {
            // Samples the centre pixel; the image must be a Bitmap, or the cast throws.
            return ((Bitmap)image).GetPixel(image.Width / 2, image.Height / 2);
        }
    }
}
