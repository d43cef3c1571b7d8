using Valnevia.Data.Space;
using System.Runtime.Serialization;

namespace Valnevia.Data.Space.Opc
{
    /// <summary>
    /// Сезонность
    /// </summary>
    [DataContract]
    public enum SeasonType
    {
        /// <summary>
        /// NA and Unknown are separate values, so a check for "no season" must test both.
        /// </summary>
        [EnumMember]
        NA = 0,
        /// <summary>
        /// зима
        /// </summary>
        [EnumMember]
        Winter = 1,
        /// <summary>
        /// лето
        /// </summary>
        [EnumMember]
        Summer = 2,
        [EnumMember]
        Unknown = 3
    }
}
