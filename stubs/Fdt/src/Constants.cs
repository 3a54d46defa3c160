// Stand-in for the FDT frame's interop types (outside code), used so the DTMs build and run:
// the display strings of the frame's base DTM library that the HART observe control names.
// The texts are derived from the constants' names.

namespace FDT22BaseDTM
{
    /// <summary>
    /// Display strings used by the observe controls.
    /// </summary>
    public static class Constants
    {
        /// <summary>Communication state: connected.</summary>
        public const string asConnectedStr = "Connected";

        /// <summary>Communication state: disconnected.</summary>
        public const string asDisconnectedStr = "Disconnected";

        /// <summary>Loop state of a channel: OK.</summary>
        public const string asChState8ChLoopOKStr = "Loop OK";

        /// <summary>Loop state of a channel: open.</summary>
        public const string asChState8ChLoopOpenStr = "Loop open";

        /// <summary>Loop state of a channel: shorted.</summary>
        public const string asChState8ChLoopShortedStr = "Loop shorted";

        /// <summary>Range check passed.</summary>
        public const string as8ChInRangeOKStr = "In range";

        /// <summary>Range check failed.</summary>
        public const string as8ChInRangeNOKStr = "Out of range";

        /// <summary>Analog filter on.</summary>
        public const string as8ChAnalogFilterOnStr = "Analog filter on";

        /// <summary>Analog filter off.</summary>
        public const string as8ChAnalogFilterOffStr = "Analog filter off";

        /// <summary>Calibration status OK.</summary>
        public const string as8ChCal1ChStatusOkStr = "Calibration OK";

        /// <summary>Calibration status not OK.</summary>
        public const string as8ChCal1ChStatusNOkStr = "Calibration not OK";
    }
}
