/*
 * Maps each access level value to a fixed text label, which here is the member's own name, through
 * a single shared helper instance.
 */
using System;
using Valnevia.Swift.Model.Helpers;
using Valnevia.Swift.Model.Objects.Devices.Uspd.Parameters.AuthLists;

namespace Valnevia.Swift.Model.Reports.Impls.Repos.AuthLists;

public class AccessLevelDlmsEnumHelper : EnumDescriptionHolder<AccessLevelDlmsEnum>
{
    #region Static

    public static AccessLevelDlmsEnumHelper Instance => _instance.Value;
    /// <summary>
    /// Lazy with only a factory is thread-safe by default, so concurrent first reads of Instance
    /// build exactly one helper.
    /// </summary>
    private static readonly Lazy<AccessLevelDlmsEnumHelper> _instance =
        new(() => new AccessLevelDlmsEnumHelper());

    #endregion

    /// <summary>
    /// The five named members each return a literal spelled like the member, e.g. SPODES_READER
    /// yields "SPODES_READER".
    /// </summary>
    public override string GetDescription(AccessLevelDlmsEnum value)
    {
        switch (value)
        {
            case AccessLevelDlmsEnum.VALNEVIA_ADMIN:
                {
                    return "VALNEVIA_ADMIN";
                }
            case AccessLevelDlmsEnum.VALNEVIA_USER:
                {
                    return "VALNEVIA_USER";
                }
            case AccessLevelDlmsEnum.SPODES_READER:
                {
                    return "SPODES_READER";
                }
            case AccessLevelDlmsEnum.SPODES_CONFIG:
                {
                    return "SPODES_CONFIG";
                }
            case AccessLevelDlmsEnum.SPODES_PUBLIC:
                {
                    return "SPODES_PUBLIC";
                }
            default:
                {
                    // Any other value, such as an integer cast to the enum outside the five
                    // members, throws instead of returning a description.
                    throw new NotImplementedException();
                }
        }
    }
}
