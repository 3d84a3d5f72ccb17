/*
 * Reaches into WinForms windows by reflection: private control fields by name, menu clicks, and
 * the modal dialogs a click opens. A modal dialog blocks the click that shows it, so OnDialog and
 * its helpers must be armed before that click. Their timer fires inside the dialog's message loop
 * and acts there. Until pumps messages so that work the window posts back can finish.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace eInventory.Tests
{
    /// <summary>Drives the program's own windows: their controls, menus and dialogs.</summary>
    static class Window
    {
        public static T Get<T>(object form, string name)
        {
            // Walks up the base types until a private instance field with that name is found. If
            // the name is found nowhere, t becomes null and the loop throws a
            // NullReferenceException.
            for (Type t = form.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                {
                    return (T)f.GetValue(form);
                }
            }
        }

        public static void Click(object form, string name)
        {
            // The named field must hold a ToolStripItem, such as a menu item.
            Get<ToolStripItem>(form, name).PerformClick();
        }

        /// <summary>Keeps the window's messages flowing until done() holds or 20 s pass.</summary>
        public static void Until(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // done() is asserted one last time, so a timeout fails the test.
            Assert.True(done());
        }

        /// <summary>Runs act on the next dialog of type T once it is open (it must close it).</summary>
        public static void OnDialog<T>(Action<T> act, Func<T, bool> which = null) where T : Form
        {
            // A WinForms timer ticks on the UI thread, even while a modal dialog runs its own
            // loop, so act runs on the dialog's thread.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // which narrows the match when T alone is too broad, as with Form for message
                    // boxes.
                    if (f is T && f.Visible && (which == null || which((T)f)))
                    {
                        // The timer stops before act, so a second tick can't act again while act
                        // is running.
                        timer.Stop();
                        act((T)f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Answers the next message box; the result gives the text it showed.</summary>
        public static Func<string> OnMessageBox(DialogResult answer)
        {
            string text = null;
            OnDialog<Form>(f =>
            {
                // The text is read from the message box's private msgbox_text field, and setting
                // DialogResult closes the box with the given answer.
                text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                f.DialogResult = answer;
            }, f => f.GetType().Name == "MessageBoxForm");
            return () => text;
        }

        /// <summary>Picks path in the next showing of a file dialog.</summary>
        public static void OnFileDialog(FileDialog dialog, string path)
        {
            // The dialog's private form field is the window it shows, so the filter matches this
            // dialog and no other open form.
            Form form = (Form)typeof(CommonDialog).GetField("form", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            OnDialog<Form>(f =>
            {
                // Setting the path and pressing the open or save button completes the dialog the
                // way a user would.
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Get<Button>(dialog, "openSaveButton").PerformClick();
            }, f => f == form);
        }

        public static void ColumnClick(ListView lv, int column)
        {
            // Invokes the protected OnColumnClick, raising ColumnClick as a header click would.
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(lv, new object[] { new ColumnClickEventArgs(column) });
        }

        public static string[] Column(ListView lv, int column)
        {
            string[] texts = new string[lv.Items.Count];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = lv.Items[i].SubItems[column].Text;
            }
            return texts;
        }
    }
}
