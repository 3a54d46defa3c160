using Jigfdt.Fdt100;

namespace DTMBase.Interfaces
{
    /// <summary>
    /// This interface defines the functions the DTM can call on itself.
    /// </summary>
    public interface IAPLocalChan
    {
        /// <summary>
        /// Retrieves the name of the channel.
        /// </summary>
        string ChannelName { get; }

        /// <summary>
        /// Gets the system tag of the local / mdvo channel.
        /// </summary>
        string SystemTag { get; set; }

        /// <summary>
        /// Gets the protocol that needs to be opened at the lower layer.
        /// </summary>
        string DownStreamProtocolId { get; set; }

        /// <summary>
        /// If successful on disconnect, then the connection will be terminated.
        /// </summary>
        void DisconnectOrder();

        /// <summary>
        /// Passes the FDT Activex to the channel.
        /// </summary>
        /// <param name="FdtActiveX">The communication reference for the entire protocol stack.</param>
        void SetEnvironment(IFdtActiveX FdtActiveX);

        /// <summary>
        /// Requests the channel be released from the communication stack.
        /// </summary>
        void ProcessDisconnect();

        /// <summary>
        /// Requests that the channel object shutdown (as when the hosting application is closing.
        /// </summary>
        void ProcessRelease();

        /// <summary>
        /// Tells the channel it's ok to create the MDVO child.
        /// </summary>
        /// <returns>True if the child was created OK.</returns>
        bool GoOnline();

        /// <summary>
        /// On Removal of the Local Channel and associated device.
        /// </summary>
        void RemoveChild();

        /// <summary>
        /// Request the LocalChannel Object to set the Communication Notification
        /// </summary>
        void SetCommunicationNotification();

        /// <summary>
        /// Gets the current child objects systemtag.
        /// </summary>
        /// <param name="childSystemTag">Child systemtag.</param>
        void GetCurrentChildSystemTag(out string childSystemTag);
    }
}
