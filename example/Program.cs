/*
 * Runs the add-user, edit-user and file-type dialogs in turn on one STA thread and writes each
 * dialog's result and confirmed values to the console.
 */
using SELLELOR.Applications.MonitoringFolder.GUI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// Opens the dialogs one after another as the monitoring folder window does, and prints what
    /// was confirmed in each.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The two lists are filled in step: each listed account name has a domain entry, here
            // always the local machine name.
            List<string> users = new List<string> { "Users" };
            List<string> domains = new List<string> { Environment.MachineName };

            using (UserDlg addDlg = new UserDlg(users, domains))
            {
                addDlg.Mode = UserDlg.mode.ADD_USER;
                addDlg.DialogTitle = MonitoringFolderDlg.resmgr.GetString("ADD_USER_TITLE");
                DialogResult result = addDlg.ShowDialog();
                Console.WriteLine("Add user: {0} {1} {2}", result, addDlg.Username, addDlg.Domain);
            }

            using (UserDlg editDlg = new UserDlg(users, domains))
            {
                // Username and Domain are filled in before Mode is set, so the dialog opens on the
                // existing entry. Afterwards, ValueChanged tells whether the confirmed account
                // differs from that entry.
                editDlg.Username = "Users";
                editDlg.Domain = Environment.MachineName;
                editDlg.Mode = UserDlg.mode.EDIT_USER;
                editDlg.DialogTitle = MonitoringFolderDlg.resmgr.GetString("EDIT_USER_TITLE");
                DialogResult result = editDlg.ShowDialog();
                Console.WriteLine("Edit user: {0} {1} {2} ValueChanged={3}", result, editDlg.Username, editDlg.Domain, editDlg.ValueChanged);
            }

            // The listed types are the ones the dialog refuses as duplicates, and Value holds the
            // type that was confirmed.
            using (FileTypeDlg fileTypeDlg = new FileTypeDlg(new List<string> { "txt", "log" }))
            {
                DialogResult result = fileTypeDlg.ShowDialog();
                Console.WriteLine("File type: {0} {1}", result, fileTypeDlg.Value);
            }
        }
    }
}
