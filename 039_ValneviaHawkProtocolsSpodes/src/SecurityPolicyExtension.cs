/*
 * Maps each security policy value onto the Gurux Security value of the same name.
 */
using Gurux.DLMS.Enums;

namespace Valnevia.Hawk.Protocols.Spodes;

internal static class SecurityPolicyExtension
{
    public static Security ToGXDLMSSecurity(this SecurityPolicy policy)
    {
        // Any other value, such as an undefined integer cast to the enum, throws SpodesException
        // with the policy in its message.
        return policy switch
        {
            SecurityPolicy.None => Security.None,
            SecurityPolicy.Authentication => Security.Authentication,
            SecurityPolicy.Encryption => Security.Encryption,
            SecurityPolicy.AuthenticationEncryption => Security.AuthenticationEncryption,
            _ => throw new SpodesException($"Неподдерживаемый вариант политики безопасности: {policy}"),
        };
    }
}
