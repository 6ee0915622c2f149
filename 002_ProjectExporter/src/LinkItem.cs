namespace ProjectExporter
{
    /// <summary>
    /// One piece of a log entry: its text, and the path it opens when clicked. An empty Link
    /// shows the text as plain text.
    /// </summary>
    public class LinkItem
    {
        public string Text = "";
        public string Link = "";
        public LinkItem(string text, string link)
        {
            Text = text;
            Link = link;
        }
    }
}
