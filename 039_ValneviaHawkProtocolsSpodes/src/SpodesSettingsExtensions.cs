/*
 * Copies connection settings into a Gurux GXDLMSSettings: addresses, logical name referencing, PDU
 * size, HDLC frame sizes and authentication. A non-empty password gives Low authentication. An AES
 * or GMAC algorithm then overwrites this with High or HighGMAC.
 */
using Gurux.DLMS;
using Gurux.DLMS.Enums;
using System.Text;

namespace Valnevia.Hawk.Protocols.Spodes;

internal static class SpodesSettingsExtensions
{
    public static void FillGXDLMSSettings(this SpodesSettings settings, GXDLMSSettings gx)
    {
        gx.ClientAddress = settings.ClientAddress;
        gx.UseLogicalNameReferencing = true;
        gx.ServerAddressSize = (byte)settings.ServerAddressSize;
        gx.MaxPduSize = settings.MaxPduSize;
        gx.Hdlc.MaxInfoRX = settings.MaxTXRXSize;
        gx.Hdlc.MaxInfoTX = settings.MaxTXRXSize;

        if (!string.IsNullOrEmpty(settings.Password))
        {
            // Encoding.ASCII replaces characters outside ASCII with '?'.
            gx.Password = Encoding.ASCII.GetBytes(settings.Password);
            gx.Authentication = Authentication.Low;
        }

        if (settings.ServerAddressSize == AddressSize.One)
        {
            // With a one-byte server address, only the physical address is encoded and the logical
            // part is passed as 0.
            gx.ServerAddress = GXDLMSClient.GetServerAddress(0, settings.PhysicalServerAddress, 1);
        }
        else
        {
            gx.ServerAddress = GXDLMSClient.GetServerAddress(settings.LogicalServerAddress, settings.PhysicalServerAddress, gx.ServerAddressSize);
        }

        // NoEncryption keeps whatever authentication the password step set.
        if (settings.EncryptionAlgorithm == EncryptionAlgorithm.NoEncryption)
        {
            return;
        }

        if (settings.EncryptionAlgorithm == EncryptionAlgorithm.AES)
        {
            gx.Authentication = Authentication.High;
            return;
        }

        if (settings.EncryptionAlgorithm == EncryptionAlgorithm.GMAC)
        {
            gx.Authentication = Authentication.HighGMAC;
            return;
        }

        // By this point every other field has already been written into gx.
        throw new SpodesException($"Алгоритм шифрования {settings.EncryptionAlgorithm} не поддерживается");
    }
}
