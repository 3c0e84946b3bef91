using System.Windows.Forms;

internal static class Win
{
    public static string BrowseDialog(Control owner, string description)
    {
        using (var dlg = new FolderBrowserDialog())
        {
            dlg.Description = description;

            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                var path = dlg.SelectedPath;
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
            }
        }

        return null;
    }
}
