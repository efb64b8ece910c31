using System.Resources;

namespace SELLELOR.Applications.MonitoringFolder.GUI
{
    /// <summary>
    /// The strings of the monitoring folder window that opens UserDlg and FileTypeDlg. The window
    /// itself is not part of this library.
    /// </summary>
    public class MonitoringFolderDlg
    {
        public static ResourceManager resmgr = new ResourceManager(typeof(MonitoringFolderDlg));
    }
}
