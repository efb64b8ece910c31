/*
 * Checks that the file-type dialog filters typed characters, refuses a type that is already listed
 * and accepts a new one.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace SELLELOR.Applications.MonitoringFolder.GUI.Tests
{
    public class FileTypeDlgTests
    {
        [Fact]
        public void EnterFileType_FiltersInput_RefusesListedType_AcceptsNewOne()
        {
            var dlg = new FileTypeDlg(new List<string> { "txt", "log" });
            Button ok = (Button)dlg.Controls["buttonOk"];
            DialogResult result = Dialogs.Show(dlg, () =>
            {
                Assert.False(ok.Enabled);
                // The expected value shows the filter at work: letters are lower-cased, and the
                // dot, the dash and everything past ten characters are dropped.
                Dialogs.Type(dlg, "textBoxValue", "TXT.bak-12345678");
                Assert.Equal("txtbak1234", dlg.Value);
                Dialogs.Type(dlg, "textBoxValue", " ");
                Assert.False(ok.Enabled);

                // Typing lower-cases this to log, which is listed, so it is refused.
                Dialogs.Type(dlg, "textBoxValue", "Log");
                Dialogs.ClickOk(dlg);
                // errorProvider is private to InputDlg, so reflection must look it up on that type
                // rather than on FileTypeDlg.
                Assert.NotEqual("", Dialogs.Error(dlg, typeof(SELLELOR.Applications.MainDialog.Application.InputDlg), "errorProvider", "textBoxValue"));
                Assert.Equal(DialogResult.None, dlg.DialogResult);

                Dialogs.Type(dlg, "textBoxValue", "csv");
                Dialogs.ClickOk(dlg);
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("csv", dlg.Value);
        }
    }
}
