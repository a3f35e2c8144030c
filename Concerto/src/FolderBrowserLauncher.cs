/*
 * Shows the given folder dialog modally over owner and returns the user's choice.
 */
using System.Windows.Forms;

namespace Concerto
{
    public static class FolderBrowserLauncher
    {
        public static DialogResult ShowFolderBrowser(FolderBrowserDialog dialog, IWin32Window owner)
        {
            return dialog.ShowDialog(owner);
        }
    }
}
