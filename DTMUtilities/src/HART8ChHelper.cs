/*
 * Turns a raw scan response into a HART long address, preamble count and universal command
 * revision. PSH8ExplicitScanResponse parses the bytes, and this code then validates and indexes
 * into its PacketData. The checks run in a fixed order, and the first one to fail returns false
 * with errorMsg set.
 */
namespace DTMUtilities
{
    public static class HART8ChHelper
    {
        // return success
        // errMsg is 0 length string on success
        public static bool DecodeHART8Command0(byte[] byteArray, out HARTLongAddress longAddress, out byte preambleCount, out byte universalCommandRevision, out string errorMsg)
        {
            longAddress = new HARTLongAddress();
            // The outputs are set before any check, so on failure the caller still gets an empty
            // address, a preamble count of 1 and revision 0.
            preambleCount = 1;
            universalCommandRevision = 0;
            errorMsg = "";

            PSH8ExplicitScanResponse response = new PSH8ExplicitScanResponse();

            response.RawData = byteArray;

            if (!response.Decode())
            {
                errorMsg = "Error in PSH8ExplicitScanResponse.Decode with byteArrayLength: " + byteArray.Length.ToString();
                return (false);
            }

            if (response.Status != 0)
            {
                errorMsg = "Error in PSH8ExplicitScanResponse status: " + response.StatusString;
                return (false);
            }

            // At least 12 bytes are required because index 11 is the highest one read below.
            if (response.PacketData.Length < 12)
            {
                errorMsg = "Error in PSH8ExplicitScanResponse packet data size: " + response.PacketData.Length.ToString();
                return (false);
            }

            if (response.PacketData[0] != 254)
            {
                errorMsg = "Error in PSH8ExplicitScanResponse, expected packet data[0] = 0xFE (254)";
                return (false);
            }

            // Byte layout: [1] manufacturer, [2] device type, [3] preamble count, [4] revision,
            // and [9]–[11] the three address bytes; bytes [5]–[8] are skipped.
            longAddress.ManufacturerId = response.PacketData[1];
            longAddress.DeviceTypeId = response.PacketData[2];
            longAddress.Address1 = response.PacketData[9];
            longAddress.Address2 = response.PacketData[10];
            longAddress.Address3 = response.PacketData[11];
            preambleCount = response.PacketData[3];
            universalCommandRevision = response.PacketData[4];

            return (true);
        }
    }
}
