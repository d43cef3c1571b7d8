using System;
using Valnevia.Swift.Utils.Helpers;

namespace Valnevia.Swift.Utils.ValueObjects
{
    /// <summary>
    /// Immutable IPv4 value. A default instance holds null text and number 0, so it reads as AnyIp
    /// and IsAny is true.
    /// </summary>
    public readonly struct ReadOnlyIpAddressV4 : IEquatable<ReadOnlyIpAddressV4>
    {
        public const string AnyIp = "0.0.0.0";

        private readonly string _value;
        private readonly uint _ipAsInt;

        /// <summary>
        /// Try parse.
        /// </summary>
        public static bool TryParse(string ip, out ReadOnlyIpAddressV4 value)
        {
            if (!ip.IsIPAddressValid(out uint ipAsUInt32))
            {
                // A failed parse leaves the any address in value, so callers must check the return
                // value rather than the result.
                value = default;
                return false;
            }

            value = new(ip, ipAsUInt32);
            return true;
        }

        /// <summary>
        /// Parses the specified ip.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public static ReadOnlyIpAddressV4 Parse(string ip)
        {
            if (!ip.IsIPAddressValid(out uint ipAsUInt32))
            {
                throw new ArgumentException(ip, nameof(ip));
            }

            return new(ip, ipAsUInt32);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyIpAddressV4"/> struct.
        ///
        /// Should only be called from with in this struct, must be private.
        /// </summary>
        private ReadOnlyIpAddressV4(string ip, uint ipAsUInt32)
        {
            _value = ip;
            _ipAsInt = ipAsUInt32;
        }

        /// <summary>
        /// Gets the ip.
        ///
        /// Defaults to <see cref="AnyIp"/> when internal _value is <c>null</c>.
        /// </summary>
        public string Ip => _value ?? AnyIp;

        /// <summary>
        /// Gets the ip as int.
        /// </summary>
        public uint IpAsInt => _ipAsInt;

        public bool IsAny => IpAsInt == 0;
        public bool IsLoopback => IpAsInt == 2130706433;
        /// <summary>
        /// This is uint.MaxValue, with all 32 bits set.
        /// </summary>
        public bool IsBroadcast => IpAsInt == 4294967295;

        public override bool Equals(object obj)
        {
            if (obj is ReadOnlyIpAddressV4 other)
            {
                return this.Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Only the number is compared, so two instances built from different text with the same
        /// number are equal, while ToString still returns each one's own text.
        /// </summary>
        public bool Equals(ReadOnlyIpAddressV4 other)
        {
            return this.IpAsInt == other.IpAsInt;
        }

        public static bool operator ==(ReadOnlyIpAddressV4 left, ReadOnlyIpAddressV4 right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ReadOnlyIpAddressV4 left, ReadOnlyIpAddressV4 right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Hashes the same number Equals compares, so equal addresses always hash alike.
        /// </summary>
        public override int GetHashCode() => IpAsInt.GetHashCode();

        public override string ToString() => this.Ip;
    }
}
