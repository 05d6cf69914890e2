/*
 * Carries the target URL of a pending browser navigation, and from CancelEventArgs it inherits a
 * Cancel flag that handlers can set.
 */
using System.ComponentModel;

namespace OpenNETCF.Windows.Forms
{
    /// <summary>
    /// Provides data for the Navigating event of a WebBrowser control.
    /// </summary>
    public class WebBrowserNavigatingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Only the constructor sets this field, and Url exposes it read-only, so it stays null
        /// when the constructor is given null.
        /// </summary>
        private string m_url;
        /// <summary>
        /// Initializes a new instance of the <see cref="WebBrowserNavigatingEventArgs"/> class.
        /// </summary>
        public WebBrowserNavigatingEventArgs(string url)
        {
            m_url = url;
        }

        /// <summary>
        /// Gets the URL to which the WebBrowser control is navigating to.
        /// </summary>
        /// <value>The URL.</value>
        public string Url
        {
            get { return m_url; }
        }
    }
}
