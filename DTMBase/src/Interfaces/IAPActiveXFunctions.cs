namespace DTMBase.Interfaces
{
    /// <summary>
    /// Defines the callable functions from inside attributed protocol active x. 
    /// </summary>
    public interface IAPActiveXFunctions
    {
        /// <summary>
        /// Signal DTM to close the active x window.
        /// </summary>
        void CloseActiveXControl();

        /// <summary>
        /// Update the data lock indication if data is available.
        /// </summary>
        /// <param name="locked">True to note data is available.  False otherwise.</param>
        void UpdateDataSetLockStatus(bool locked);
    }
}
