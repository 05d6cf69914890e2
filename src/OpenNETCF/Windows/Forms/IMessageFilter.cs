using Microsoft.WindowsCE.Forms;

namespace OpenNETCF.Windows.Forms
{
    /// <summary>
    /// Defines a message filter interface.
    /// </summary>
    public interface IMessageFilter
    {
        /// <summary>
        /// Filters out a message before it is dispatched.
        /// </summary>
        /// <param name="m">The message to be dispatched.</param>
        /// <returns>true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.</returns>
        bool PreFilterMessage(ref Message m);
    }
}
