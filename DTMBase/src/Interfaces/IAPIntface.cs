using System.Windows.Forms;

namespace DTMBase.Interfaces
{
    /// <summary>
    /// Defines the callable functions from the Attributed Protocol Active X Control
    /// into the FDT DTM application object model.
    /// </summary>
    public interface IAPIntface
    {
        /// <summary>
        /// Switches to another active X
        /// </summary>
        /// <param name="FunctionCallXml">XML for the open</param>
        bool OpenActiveX(string FunctionCallXml);

        /// <summary>
        /// Used to write a consolidation of error messages to the FDT frame message.
        /// </summary>
        /// <param name="message">The message to display.</param>
        void LogErrorMessageToFrame(string message);

        /// <summary>
        /// Allows the DTM to specify whether or not it is ok for the DTM to go offline 
        /// without persisting the data first.
        /// </summary>
        /// <param name="persist">True if data needs to be persisted, False if not</param>
        void SetPersistenceFlag(bool persist);

    }
}
