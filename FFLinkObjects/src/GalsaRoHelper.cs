using System;
using FFLinkObjects.GalsaRo_FF.Message;

namespace FFLinkObjects
{
    /// <summary>
    /// Helpers for FMS data that the FF gateway passes through from H1 devices.
    /// </summary>
    public static class GalsaRoHelper
    {
        /// <summary>
        /// Decodes an FMS Get OD confirmed response (the Data of an FFLinkFMSResponse with status
        /// OK; layout in FMSGetODConfirmedResponse). od gets the first object description, as the
        /// device sent it, and moreFollows the response's more-follows flag. The DTMs answer the
        /// child with exactly one description, so any further ones are not returned. On false,
        /// od and moreFollows are left unchanged.
        /// </summary>
        public static bool DecodeConfirmedResponseGetOD(byte[] data, ref byte[] od, ref bool moreFollows)
        {
            FMSGetODConfirmedResponse response = new FMSGetODConfirmedResponse();
            response.RawData = data;
            if (!response.Decode())
            {
                return false;
            }

            od = response.ObjectDescriptions[0].RawData;
            moreFollows = response.MoreFollows;
            return true;
        }
    }
}
