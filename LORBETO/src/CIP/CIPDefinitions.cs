/*
 * Static helpers for comma-separated route strings of the form IP address, port, link, port, link
 * and so on. They turn such a string into padded EPath port segments and back, split off the
 * leading IP address, check that a route string is well formed, and look up vendor names from the
 * Description attributes of the VendorID enum. RemainingEPathFromPath passes the text after the
 * first comma to GetPortEPath. PathStringFromEPath goes the other way, decoding port segments
 * until DecodePortSegment reports false.
 */
using System;

namespace LORBETO.CIP {
    public static class CIPDefinitions {

        public static EPath GetPortEPath(string remainingPath) {

            if (remainingPath == null) return null;
            if (remainingPath.Length == 0) return null;

            // A single leading comma is stripped, so ",1,0" and "1,0" give the same path. A lone
            // "," becomes empty, which splits into one element and yields an EPath with no
            // segments.
            if (remainingPath.Substring(0, 1) == ",") {
                if (remainingPath.Length > 1) {
                    remainingPath = remainingPath.Substring(1, remainingPath.Length - 1);
                } else {
                    remainingPath = "";
                }
            }

            EPath ePath = new EPath();
            ePath.PackingType = LORBETO.CIP.EPath.EPathPackingType.Padded;

            // Now decode the path. I should have a port number, then the path value
            // i.e. 1,1 for back plane in LGX 
            string[] pathValue = remainingPath.Split(',');

            for (int i = 0; i < pathValue.GetUpperBound(0) + 1; i++) {
                if (i % 2 > 0) {
                    string portNumberString = pathValue[i - 1].Trim();
                    uint portNumber = 0;
                    if (portNumberString.Length > 0) portNumber = Convert.ToUInt32(portNumberString);

                    string pathValueString = pathValue[i].Trim();
                    // A dot after the first character marks a textual address, which is appended
                    // as its ASCII bytes. Otherwise the value must fit a byte (0-255), or
                    // Convert.ToByte throws.
                    if (pathValueString.IndexOf(".") > 0) {
                        byte[] addressBytes = System.Text.Encoding.ASCII.GetBytes(pathValueString);
                        ePath.AppendPortSegment(portNumber, addressBytes);
                    } else {
                        byte singleAddressValue = 0;
                        if (pathValueString.Length > 0) singleAddressValue = Convert.ToByte(pathValueString);
                        ePath.AppendPortSegment(portNumber, singleAddressValue);
                    }

                }
            }

            return ePath;

        }

        /// <summary>
        /// For an ID with no matching member, ToString gives the bare number and GetField returns
        /// null. The resulting exception lands in the catch, so the method returns an empty string
        /// instead of failing.
        /// </summary>
        public static string GetVendorName(ushort vendorID) {

            try {

                VendorID vendor = (VendorID)vendorID;
                System.ComponentModel.DescriptionAttribute[] attributes =
                    (System.ComponentModel.DescriptionAttribute[])vendor.GetType().
                    GetField(vendor.ToString()).
                    GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute),
                                        false);
                // Falls back to the member name when the member has no Description attribute.
                return attributes.Length > 0 ? attributes[0].Description : vendor.ToString();

            } catch {
                return "";
            }

        }

        public static string RemainingPathFromPath(string path) {
            int commaPos = path.IndexOf(',');
            if (commaPos < 0) return "";
            if (path.Length < commaPos + 2) return "";
            return path.Substring(commaPos + 1, path.Length - (commaPos + 1));
        }

        /// <summary>
        /// Returns the text before the first comma, or the whole string when there is none.
        /// </summary>
        public static string IPAddressStringFromPath(string path) {
            int commaPos = path.IndexOf(',');
            if (commaPos < 0) return path;
            return path.Substring(0, commaPos);
        }

        public static byte[] IPAddressArrayFromPath(string path) {
            string ipAddress = IPAddressStringFromPath(path);
            string[] ipAddressElements = ipAddress.Split('.');
            // Anything other than exactly four dot-separated parts yields a zeroed 4-byte array
            // rather than an error. Each part is passed through StringHelper.ToByte with 0 as its
            // second argument.
            if (ipAddressElements.GetUpperBound(0) != 3) return new byte[4];
            byte[] ipBytes = new byte[4];
            for (int i = 0; i < 4; i++) ipBytes[i] = Utilities.StringHelper.ToByte(ipAddressElements[i], 0);
            return ipBytes;
        }

        /// <summary>
        /// With no comma, IndexOf returns -1, so Substring(0) hands the whole string, IP address
        /// included, to GetPortEPath.
        /// </summary>
        public static EPath RemainingEPathFromPath(string path) {
            int commaPos = path.IndexOf(',');
            string remainingPath = path.Substring(commaPos + 1);
            return GetPortEPath(remainingPath);
        }

        /// <summary>
        /// DecodePortSegment advances pos through the segments, and the loop ends at its first
        /// false. A 4-byte link address is printed as dotted decimal; any other length is printed
        /// by its first byte only. Two single-byte segments therefore give "1,0,2,5". An EPath with
        /// no decodable segment gives "".
        /// </summary>
        public static string PathStringFromEPath(EPath ePath) {

            bool ok = true;
            int pos = 0;
            uint portNumber = 0;
            byte[] linkAddressByte = new byte[1];

            string path = "";

            while (ok) {
                ok = ePath.DecodePortSegment(ref pos, ref portNumber, ref linkAddressByte);
                if (ok) {
                    if (path.Length > 0) path = path + ",";
                    path = path + portNumber.ToString() + ",";
                    if (linkAddressByte.Length == 4) {
                        path = path + linkAddressByte[0].ToString() + "." + linkAddressByte[1].ToString() + "." + linkAddressByte[2].ToString() + "." + linkAddressByte[3].ToString();
                    } else {
                        path = path + linkAddressByte[0].ToString();
                    }
                }

            }
            
            return path;


        }

        public static bool CheckValidIPAddress(string ipAddress) {
            
            if (string.IsNullOrEmpty(ipAddress)) return false;

            // The four-part check comes first because IPAddress.TryParse also accepts shorter
            // forms such as "10.1".
            string[] ipAddressBytes = ipAddress.Split('.');
            if (ipAddressBytes.Length != 4) return false;

            System.Net.IPAddress validationIPAddress;
            if (!System.Net.IPAddress.TryParse(ipAddress, out validationIPAddress)) return false;

            return true;
        }

        public static bool CheckValidEtherNetIPPath(string path) {
            string reason = "";
            return CheckValidEtherNetIPPath(path, ref reason);
        }

        public static bool CheckValidEtherNetIPPath(string path, ref string reason) {

            // A null path fails without setting reason.
            if (path == null) return false;

            string[] pathElements = path.Split(',');

            if (!CheckValidIPAddress(pathElements[0])) {
                reason = "Path does not start with a valid IP Address";
                return false;
            }

            if (pathElements.Length % 2 == 0) {
                reason = "A valid Run Path has an odd number of elements. For example - IP Address,1,1,IP Address etc.";
                return false;
            }

            // Element 0 is checked again here. Elements containing a dot must be full IPv4
            // addresses, and every other element must pass StringHelper.IsValidByte.
            for (int i = 0; i < pathElements.Length; i++) {
                string element = pathElements[i];
                if (element.IndexOf('.') < 0) {
                    if (!Utilities.StringHelper.IsValidByte(element)) {
                        reason = "Path element " + i.ToString() + ": \"" + element + "\" is not a valid 'byte' value";
                        return false;
                    }
                } else {
                    if (!CheckValidIPAddress(element)) {
                        reason = "Path element " + i.ToString() + ": \"" + element + "\" is not a valid IP Address";
                        return false;
                    }
                }
            }

            reason = "";
            return true;
        }


    }
}
