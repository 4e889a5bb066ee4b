/*
 * Drives the WhereIsMyData window from a test on a single thread. Run invokes the program's
 * non-public static Main through reflection, so the call blocks in the program's message loop
 * until every window has closed. Two WinForms timers tick on that same loop. One closes message
 * boxes and fills file dialogs, and the other starts the test's action once the main window is
 * visible. The wait helpers pump the loop with Application.DoEvents so that the program keeps
 * working while a test waits. Field, Call and Rows reach non-public members by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WhereIsMyData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs WhereIsMyData's Program.Main on this thread, as the program starts. A timer reads and
    /// closes message boxes and fills file dialogs with fileName; once the main window shows, act
    /// runs and the window is closed. Without act the program must close by itself.
    /// </summary>
    static class Gui
    {
        /// <summary>
        /// Message texts are gathered in the order the boxes appear. The answered set makes each
        /// form handled only once, because the timer ticks every 100 ms while a posted Close or
        /// click has not yet taken effect.
        /// </summary>
        public static List<string> Run(string[] args, Action<Form1> act = null, string fileName = null)
        {
            List<string> messages = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            // Once 30 seconds have passed, any form that is not a box or dialog is closed with
            // "Timed out" noted, which ends Main.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer(), steps = new System.Windows.Forms.Timer();
            dialogs.Interval = steps.Interval = 100;
            dialogs.Tick += delegate
            {
                // The open forms are copied to a list first because closing a form changes
                // Application.OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm" && answered.Add(f))
                    {
                        // The box's text is read from its non-public field msgbox_text, and the
                        // Close is posted to run after this tick handler has returned.
                        messages.Add((string)Field(f, "msgbox_text"));
                        f.BeginInvoke((Action)f.Close);
                    }
                    else if (f.GetType().Name == "DialogForm" && answered.Add(f))
                    {
                        List<Control> controls = All(f);
                        // The name goes into the editable ComboBox of exactly that type and
                        // DropDown style. The Save or Open button is then clicked by a posted
                        // call; with no fileName the text is set to null.
                        controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
                        Button ok = controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open");
                        f.BeginInvoke((Action)ok.PerformClick);
                    }
                    else if (DateTime.Now > deadline)
                    {
                        messages.Add("Timed out");
                        f.Close();
                    }
                }
            };
            steps.Tick += delegate
            {
                Form1 form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
                // The timer is stopped before act runs. act's own waits call DoEvents, which would
                // otherwise fire this tick again and run act a second time. Closing the window
                // afterwards lets Main return.
                if (act == null || form == null || !form.Visible) return;
                steps.Stop();
                act(form);
                form.Close();
            };
            dialogs.Start();
            steps.Start();
            try
            {
                // The arguments go in as one object[] holding the string[]. An exception thrown by
                // Main reaches the test wrapped in a TargetInvocationException.
                typeof(Form1).Assembly.GetType("WhereIsMyData.Program")
                    .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
            }
            finally
            {
                dialogs.Dispose();
                steps.Dispose();
                // Forms still open are disposed so that the next Run starts with none left over
                // from this one.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            }
            return messages;
        }

        /// <summary>
        /// Collects controls depth-first, each parent before its children, at every nesting level.
        /// </summary>
        private static List<Control> All(Control parent)
        {
            List<Control> all = new List<Control>();
            foreach (Control c in parent.Controls)
            {
                all.Add(c);
                all.AddRange(All(c));
            }
            return all;
        }

        /// <summary>
        /// Lets the program run until done() holds, at most 20 seconds.
        /// </summary>
        public static void WaitFor(Func<bool> done)
        {
            // After 20 seconds the loop stops and the final assert fails the test, unless done()
            // has just come true.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        public static void Wait(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // The pause uses WaitFor so that the program's events keep being handled while the
            // test waits.
            WaitFor(() => DateTime.Now >= end);
        }

        public static void WaitForScan(Form1 form)
        {
            // The scan has started, ended, and its completion has run.
            WaitFor(() => Field(form, "rootFolder") != null && !Field<System.ComponentModel.BackgroundWorker>(form, "scanBgWorker").IsBusy
                && !Field<LinkLabel>(form, "cancelScanLink").Visible);
        }

        public static object Field(object o, string name)
        {
            // Type.GetField does not return a private field declared in a base class, so each type
            // up the chain is searched in turn, starting with the most derived.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            // If no type in the chain declares the name, the exception names the object's runtime
            // type.
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)Field(o, name);
        }

        /// <summary>
        /// Calls a protected or private method, such as a control's OnKeyDown.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                // With DeclaredOnly each level is searched by itself, so the most derived
                // declaration wins. Only non-public methods are found, and two overloads with the
                // same name at one level make GetMethod throw.
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(o, args);
            }
            throw new MissingMethodException(o.GetType().Name, name);
        }

        /// <summary>
        /// The rows that a list shows, each its cells' texts joined with " | ".
        /// </summary>
        public static List<string> Rows(Form1 form, string listName)
        {
            ListView list = Field<ListView>(form, listName);
            List<string> rows = new List<string>();
            // SubItems starts with the item's own text, so the first cell is the first column.
            for (int i = 0; i < list.Items.Count; i++)
                rows.Add(string.Join(" | ", list.Items[i].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text)));
            return rows;
        }
    }
}
