using Valnevia.Utils.Helpers;

namespace Valnevia.Swift.Utils.Helpers
{
    public static class IpAddressExtensions
    {
        /// <summary>
        /// Four dot-separated bytes; the number has the first octet in the high byte (127.0.0.1 is
        /// 2130706433).
        /// </summary>
        public static bool IsIPAddressValid(this string ip, out uint ipAsUInt32)
        {
            ipAsUInt32 = 0;
            if (!IpAddressHelper.IsIPAddressValid(ip))
                return false;
            ipAsUInt32 = IpAddressHelper.IPv4FromStringToUInt32Direct(ip);
            return true;
        }
    }
}
