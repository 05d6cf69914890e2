namespace OpenNETCF.Windows.Forms
{
    /// <summary>
    /// Represents the method that will handle the DocumentCompleted event of a WebBrowser control.
    /// </summary>
    public delegate void WebBrowserDocumentCompletedEventHandler(object sender, WebBrowserDocumentCompletedEventArgs e);
}
