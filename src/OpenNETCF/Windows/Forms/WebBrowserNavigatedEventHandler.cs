namespace OpenNETCF.Windows.Forms
{
    /// <summary>
    /// Represents the method that will handle the Navigated event of a WebBrowser control.
    /// </summary>
    public delegate void WebBrowserNavigatedEventHandler(object sender, WebBrowserNavigatedEventArgs e);
}
