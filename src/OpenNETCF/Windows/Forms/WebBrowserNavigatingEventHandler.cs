namespace OpenNETCF.Windows.Forms
{
    /// <summary>
    /// Represents the method that will handle the Navigating event of a WebBrowser control.
    /// </summary>
    public delegate void WebBrowserNavigatingEventHandler(object sender, WebBrowserNavigatingEventArgs e);
}
