/*
 * An ErrorProvider that the dialogs create through their component container, which then disposes
 * it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SELLELOR.Applications.MainDialog
{
    public class CustomErrorProvider : ErrorProvider
    {
        public CustomErrorProvider(IContainer container) : base(container)
        {
        }
    }
}
