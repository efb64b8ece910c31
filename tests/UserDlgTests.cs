/*
 * Checks how the user dialog accepts or refuses accounts in add and edit mode, and how its fields
 * react to typing. Open builds a dialog whose listed accounts all belong to the local machine.
 * AssertRefused checks that a refusal shows one message on both fields and keeps the dialog open.
 * Each test then types names and presses OK inside Dialogs.Show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace SELLELOR.Applications.MonitoringFolder.GUI.Tests
{
    /// <summary>
    /// Accounts resolve only with the host name BUILTIN (see README): then Users, Guests and
    /// Administrators are local accounts and other names are unknown.
    /// </summary>
    public class UserDlgTests
    {
        private static UserDlg Open(UserDlg.mode mode, string user, params string[] listed)
        {
            var domains = new List<string>();
            // Adds the machine name once for each listed account, so both lists have the same
            // length.
            foreach (string item in listed) domains.Add(Environment.MachineName);
            var dlg = new UserDlg(new List<string>(listed), domains);
            if (user != null)
            {
                dlg.Username = user;
                dlg.Domain = Environment.MachineName;
            }
            dlg.Mode = mode;
            // The title key comes from the enum member's name: mode.ADD_USER gives ADD_USER_TITLE.
            dlg.DialogTitle = MonitoringFolderDlg.resmgr.GetString(mode + "_TITLE");
            return dlg;
        }

        private static void AssertRefused(UserDlg dlg, string resource)
        {
            string text = MonitoringFolderDlg.resmgr.GetString(resource);
            // A missing resource would let the check pass against an empty error, so the text must
            // be non-empty first.
            Assert.False(string.IsNullOrEmpty(text));
            Assert.Equal(text, Dialogs.Error(dlg, typeof(UserDlg), "errorProvider1", "labelUsername"));
            Assert.Equal(text, Dialogs.Error(dlg, typeof(UserDlg), "errorProvider2", "labelDomain"));
            Assert.Equal(DialogResult.None, dlg.DialogResult);
        }

        [Fact]
        public void AddUser_RefusesUnknownAndListedAccounts_AcceptsNewOne()
        {
            UserDlg dlg = Open(UserDlg.mode.ADD_USER, null, "Users");
            DialogResult result = Dialogs.Show(dlg, () =>
            {
                Assert.Equal("Add user", dlg.Text);
                Dialogs.Type(dlg, "textBoxUsername", "nobody");
                Dialogs.ClickOk(dlg);
                AssertRefused(dlg, "exc_unknown_user");

                // Users resolves but is already listed, so it is refused with a different message
                // than an unknown name.
                Dialogs.Type(dlg, "textBoxUsername", "Users");
                Dialogs.ClickOk(dlg);
                AssertRefused(dlg, "exc_list_overwrite_combination");

                Dialogs.Type(dlg, "textBoxUsername", "Guests");
                Dialogs.ClickOk(dlg);
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Guests", dlg.Username);
            // No domain was typed, and the accepted account leaves Domain empty rather than
            // filling it in.
            Assert.Equal("", dlg.Domain);
        }

        [Fact]
        public void AddUser_ListedAccountThatNoLongerResolves_RefusesEveryAccount()
        {
            // The listed Gone no longer resolves, and the test expects that to make even the known
            // Guests count as overwriting a listed combination.
            UserDlg dlg = Open(UserDlg.mode.ADD_USER, null, "Gone");
            Dialogs.Show(dlg, () =>
            {
                Dialogs.Type(dlg, "textBoxUsername", "Guests");
                Dialogs.ClickOk(dlg);
                AssertRefused(dlg, "exc_list_overwrite_combination");
            });
        }

        [Fact]
        public void EditUser_UnchangedAndNewAccountsClose_ListedOneIsRefused()
        {
            UserDlg unchanged = Open(UserDlg.mode.EDIT_USER, "Users", "Users", "Guests");
            // Confirming the entry being edited is not refused as a duplicate of itself, and
            // ValueChanged stays false.
            Assert.Equal(DialogResult.OK, Dialogs.Show(unchanged, () => Dialogs.ClickOk(unchanged)));
            Assert.False(unchanged.ValueChanged);

            UserDlg changed = Open(UserDlg.mode.EDIT_USER, "Users", "Users", "Guests");
            DialogResult result = Dialogs.Show(changed, () =>
            {
                Dialogs.Type(changed, "textBoxUsername", "Guests");
                Dialogs.ClickOk(changed);
                AssertRefused(changed, "exc_list_overwrite_combination");

                Dialogs.Type(changed, "textBoxUsername", "Administrators");
                Dialogs.ClickOk(changed);
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.True(changed.ValueChanged);
            Assert.Equal("Administrators", changed.Username);
        }

        [Fact]
        public void Fields_OkNeedsUserName_DomainIsUpperCased()
        {
            UserDlg dlg = Open(UserDlg.mode.ADD_USER, null);
            Button ok = (Button)dlg.Controls["buttonOk"];
            Dialogs.Show(dlg, () =>
            {
                // Only the user name gates OK: one character enables it, and whitespace alone
                // disables it again.
                Dialogs.Type(dlg, "textBoxUsername", "a");
                Assert.True(ok.Enabled);
                Dialogs.Type(dlg, "textBoxUsername", "  ");
                Assert.False(ok.Enabled);

                // Typing in lower case still yields an upper-case Domain.
                Dialogs.Type(dlg, "textBoxDomain", "builtin");
                Assert.Equal("BUILTIN", dlg.Domain);
            });
        }
    }
}
