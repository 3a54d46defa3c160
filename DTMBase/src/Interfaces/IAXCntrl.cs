using System.Windows.Forms;

namespace DTMBase.Interfaces
{
    /// <summary>
    ///  Defines the functions that must be
    ///  implemented by the Active X Control.
    /// </summary>
    public interface IAXCntrl
    {
        /// <summary>
        /// Indicates to the Active X Control that no user data needs to be saved by the Active X Control
        /// and that the Active X Control can be safely disposed.
        /// </summary>
        /// <param name="invokeId">Invokeid so the receiver can determine which control made the frame request.</param>
        /// <param name="userControl">The new or the same user control receiving the data.</param>
        void OnApplicationReadyToClose(string invokeId, UserControl userControl);

        /// <summary>
        /// Asks the Active X Control if it is Ok to close it.
        /// </summary>
        /// <param name="invokeId">Invoke id.</param>
        void RequestApplicationClose(string invokeId);

        /// <summary>
        /// Call the FDT dialog to display message. 
        /// </summary>
        /// <param name="Message">Message to display.</param>
        /// <returns>Yes, No or Cancel</returns>
        string CallFDTDialog(string Message);

        /// <summary>
        /// Determines if the requested application close has been accomplished.
        /// </summary>
        /// <param name="invokeId">The tied message request id.</param>
        void CallApplicationClosed(string invokeId);
    }
}
