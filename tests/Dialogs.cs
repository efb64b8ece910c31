/*
 * Lets a test drive a modal WinForms dialog from inside the dialog's own message loop. Show runs
 * the test's actions once the dialog is on screen, and Type feeds keystrokes through the text
 * box's message handling. ClickOk presses OK, and Error reads the validation message set on a
 * control. Controls are looked up only among the form's direct children.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELLELOR.Applications.MonitoringFolder.GUI.Tests
{
    /// <summary>
    /// Shows a dialog modally, as its caller does, and acts on it once it is on screen.
    /// </summary>
    static class Dialogs
    {
        private const int WM_CHAR = 0x0102;

        public static DialogResult Show(Form dlg, Action act)
        {
            Exception failure = null;
            // The actions run on the dialog's own loop. If they throw or leave no result, the
            // dialog is closed so that ShowDialog returns instead of blocking, and the failure is
            // rethrown after it returns.
            dlg.Shown += delegate
            {
                try { act(); }
                catch (Exception e) { failure = e; }
                if (failure != null || dlg.DialogResult == DialogResult.None) dlg.Close();
            };
            DialogResult result = dlg.ShowDialog();
            if (failure != null) throw new Exception("failed in the dialog", failure);
            return result;
        }

        /// <summary>Clears the box and types the text into it key by key.</summary>
        public static void Type(Form dlg, string name, string text)
        {
            TextBox box = (TextBox)dlg.Controls[name];
            box.Clear();
            // WndProc is protected, so it is called through reflection. Sending WM_CHAR for each
            // character runs the box's key handling, including any filtering a subclass adds,
            // which setting Text would bypass.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char c in text)
                wndProc.Invoke(box, new object[] { Message.Create(box.Handle, WM_CHAR, (IntPtr)c, IntPtr.Zero) });
        }

        public static void ClickOk(Form dlg)
        {
            ((Button)dlg.Controls["buttonOk"]).PerformClick();
        }

        public static string Error(Form dlg, Type owner, string provider, string control)
        {
            var errorProvider = (ErrorProvider)owner.GetField(provider, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
            return errorProvider.GetError(dlg.Controls[control]);
        }
    }
}
