using System;

namespace DTMBase.Interfaces
{
    /// <summary>
    /// Used for the [attributed protocol DTMname]ActiveXCntrl\ParamClass class
    /// Clarifies the description provided in that interface.
    /// Defaults are set in the interface.
    /// </summary>
    public interface IParamClass
    {
        /// <summary>
        /// Id is the parameter REF
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Start is the byte index when the parameter data starts
        /// </summary>
        int Start { get; set; }

        /// <summary>
        /// Length is the length of the data in bytes
        /// </summary>
        int Length { get; set; }

        /// <summary>
        /// Parameter has a special function when its stored in a 1 bit wide location
        /// BitPos is its position in that single byte wide location.
        /// </summary>
        int BitPos { get; set; }

        /// <summary>
        /// if true this parameter is derived from other parameters and is not a real parameter. 
        /// </summary>
        bool Local { get; }

        /// <summary>
        /// if true this parameter will only be read during a bulk read process (i.e. it is not readable through a standard read)
        /// </summary>
        bool BulkReadOnly { get; }        

        /// <summary>
        /// READ, READWRITE 
        /// </summary>
        string Access { get; set; }

        /// <summary>
        /// Function used in embedded systems
        /// </summary>
        string Func { get; set; }

        /// <summary>
        /// Parameter this this parameter is derived from (embedded systems only)
        /// </summary>
        int Param { get; set; }

        /// <summary>
        /// STRING, INTEGER, CONSTRAINT 
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// Min value, used during input validation (attributed protocol only)
        /// </summary>
        int Min { get; set; }
        
        /// <summary>
        /// Max value, used during input validation (attributed protocol only)
        /// </summary>
        int Max { get; set; }

        /// <summary>
        /// Default value, used for input/view operations
        /// </summary>
        string Default { get; set; }

        /// <summary>
        /// Number of digits after a decimal point for view operations
        /// </summary>
        int Precission { get; set; }
    
        /// <summary>
        /// if true this parameter has been requested by the user to be read from the device
        /// </summary>
        bool ReadRequest { get; set; }

        /// <summary>
        /// if true this parameter has been requested by the user to be wrriten to the device
        /// </summary>
        bool WriteRequest { get; set; }

        /// <summary>
        /// Clears the write request variable
        /// </summary>
        void ClearWriteRequest();

        /// <summary>
        /// Sets ReadRequest to true.
        /// </summary>
        void SetReadRequest();

        /// <summary>
        /// Online value string
        /// </summary>
        string OnlineValue { get; set; }

        /// <summary>
        /// Offline value string
        /// </summary>
        string OffLineValue { get; set; }

        /// <summary>
        /// The last time that the parameter was updated
        /// </summary>
        DateTime LastUpdate { get; set; }
        
        /// <summary>
        /// Returns the data within an array of bytes
        /// </summary>
        /// <returns>Array of bytes</returns>
        byte[] GetOffLineBytes();

        /// <summary>
        /// Processes an array of bytes, results is OnlineValue
        /// </summary>
        /// <param name="Data">The bytes from the device.</param>
        /// <returns>True if good data, false if bad</returns>
        bool ProcessBytes(byte[] Data);
    }
}
