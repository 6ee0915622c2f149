using System.Windows.Forms;

namespace ProjectExporter
{
    /// <summary>
    /// Lets the user pick a folder. Path is the folder the dialog starts in, and after OK the
    /// folder chosen.
    /// </summary>
    public class OpenFileOrFolderDialog
    {
        public string Path = "";

        public DialogResult ShowDialog()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.SelectedPath = Path;
                DialogResult result = folderBrowserDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Path = folderBrowserDialog.SelectedPath;
                }
                return result;
            }
        }
    }
}
