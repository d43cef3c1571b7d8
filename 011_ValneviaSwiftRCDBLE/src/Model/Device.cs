namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// A display in the tree with the parameters the user reads and edits: the meter serial and PIN
/// come from the display's config, the device code and interfaces from HopeToDevice, the display's
/// own serial from the user.
/// </summary>
public class Device
{
    public Device(DeviceIdenity identity)
    {
        Identity = identity;
    }

    public DeviceIdenity Identity { get; }

    public Parameter<string> SerialNumber { get; } = new("Серийный номер ОМД", false, Utils.IsMeterSerialNumberValid);

    public Parameter<uint?> PinCode { get; } = new("PIN-код", false, pin => pin is <= 999999);

    public Parameter<string> DeviceCode { get; } = new("Код устройства", true);

    public Parameter<string> DeviceInterfaces { get; } = new("Интерфейсы", true);

    public Parameter<string> DpSerialNumber { get; } = new("Серийный номер ДП", false, Utils.IsDpSerialNumberValid);

    /// <summary>Shows a config read from the display.</summary>
    public void Update(Dp01Config config)
    {
        SerialNumber.UpdateValueByModel(config.GetSerialNumber());
        PinCode.UpdateValueByModel(config.Pin);
        DeviceCode.UpdateValueByModel(config.GetDeviceCode());
        DeviceInterfaces.UpdateValueByModel(config.GetDeviceInterfaces());
    }

    /// <summary>The config to write: the meter serial and PIN the user set.</summary>
    public Dp01Config GetConfigToWrite()
    {
        if (!SerialNumber.IsValid || SerialNumber.Value == null || !PinCode.IsValid)
            throw new ValidationException("Серийный номер ОМД или PIN-код не валидны");
        return Dp01ConfigFactory.Create(SerialNumber.Value, PinCode.Value ?? 0);
    }
}
