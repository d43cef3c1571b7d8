namespace RCD.Model
{
    /// <summary>
    /// Builds the DP-01 configuration queries and reads their replies. Every reply is 13 bytes
    /// with the value at offset 8.
    /// </summary>
    public interface IDisplayProtocol
    {
        byte[] WriteConfig(ConfigParameter parameter, byte[] value, bool usbRf);
        byte[] SaveConfig(bool usbRf);
        byte[] ReadConfigQuery(ConfigParameter parameter, bool usbRf, MemoryPlace place);
        bool IsAnswerOk(byte[] reply);
        bool CheckDisplayAddress(byte[] reply, byte[] address);
        bool CheckCounterAddress(byte[] reply, byte[] address);
        bool CheckParamValue(byte[] reply, int value);
        int GetParamValue(byte[] reply, int size);
        byte[] ReadSoftwareVersionQuery();
        string GetSoftwareVersion(byte[] reply);
        byte[] ReadRSSIQuery();
        sbyte GetRSSI(byte[] reply);
        byte[] Restart();
    }
}
