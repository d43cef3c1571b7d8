/*
 * Converts between SaslMechanism values and their SASL mechanism names; the four known values
 * convert both ways, and any other input maps to null.
 */
namespace Valnevia.Data
{
    public static class SaslMechanismUtils
    {
        public static string GetMechanism(SaslMechanism m)
        {
            switch (m)
            {
                case SaslMechanism.Login: return "LOGIN";
                case SaslMechanism.Plain: return "PLAIN";
                case SaslMechanism.NTLM: return "NTLM";
                case SaslMechanism.CRAM_MD5: return "CRAM-MD5";
                default: return null;
            }
        }

        public static SaslMechanism? ParseMechanism(string m)
        {
            // Matching is exact and case-sensitive, so "plain" yields null.
            switch (m)
            {
                case "LOGIN": return SaslMechanism.Login;
                case "PLAIN": return SaslMechanism.Plain;
                case "NTLM": return SaslMechanism.NTLM;
                case "CRAM-MD5": return SaslMechanism.CRAM_MD5;
                default: return null;
            }
        }
    }
}
