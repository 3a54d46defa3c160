namespace DTMBase.Interfaces
{
    /// <summary>
    /// Defines the callable functions from the channel communication.
    /// </summary>
    public interface IAPChIntface
    {
        /// <summary>
        /// While the attributed protocol is "setting communication"
        /// the active comm ref is stored on the DTM channel.  DTM uses
        /// this active comm ref to know which channel is waiting for origination 
        /// response.  Retrieves the zero-based channel number
        /// </summary>
        int ChannelNumber { get; }

        /// <summary>
        /// Used to retrieve the child COM object after the downstream 
        /// protocol has responded to the create router message.
        /// </summary>
        /// <param name="key">Channel reference number.</param>
        /// <returns>COM objects associated with the channel key.</returns>
        object GetComObj(string key);

        /// <summary>
        /// Used to indicate the master off line status to the DTM
        /// </summary>
        /// <param name="ChildCommRef">CommRef of the failed master</param>
        void ChildOffLineDetected(string ChildCommRef);
    }
}
