/*
 * Immutable description of one device's registration. Each state method returns a new Record that
 * copies the Id, creation time, MAC and both serials and fills in the fields of the target state.
 * ChangeStateToPinObtained clears the later timestamps, while ChangeStateToError and ResetState
 * keep the PIN and timestamps and change only State and ErrorMessage. All instances pass through
 * the one constructor, so none holds a Mac outside the checked format.
 */
using System;

namespace Valnevia.Swift.RCD.BLE.Model.FactoryMode;


public class Record
{
    internal Record(long id, DateTime timeOfCreation, string mac, string dpSerial, string meterSerial, uint? pin, DateTime? timeOfGetPin, DateTime? timeOfWrittenToDevice, DateTime? timeOfRegisterInHope, State state, string errorMessage)
    {
        // Example: "A1:0F" passes; "A10F" fails on length and "A1-0F" fails on the third
        // character, and both throw ArgumentException.
        if (IsExpectedFormat(mac) is false)
        {
            throw new ArgumentException(mac, nameof(mac));
        }

        Id = id;
        TimeOfCreation = timeOfCreation;
        Mac = mac;
        DpSerial = dpSerial;
        MeterSerial = meterSerial;
        Pin = pin;
        TimeOfPinObtained = timeOfGetPin;
        TimeOfWrittenToDevice = timeOfWrittenToDevice;
        TimeOfRegisterInHope = timeOfRegisterInHope;
        State = state;
        ErrorMessage = errorMessage;
    }

    public static Record CreateNew(long id, string mac, string dpSerial, string meterSerial)
    {
        // Creation time is local DateTime.Now; the PIN, later timestamps and error start empty in
        // state Added.
        return new Record(id, DateTime.Now, mac, dpSerial, meterSerial, null, null, null, null, State.Added, null);
    }

    public Record ChangeStateToPinObtained(uint pin)
    {
        return new Record(Id, TimeOfCreation, Mac, DpSerial, MeterSerial, pin, DateTime.Now, null, null, State.PinCodeObtained, null);
    }

    public Record ChangeStateToPinWritten()
    {
        return new Record(Id, TimeOfCreation, Mac, DpSerial, MeterSerial, Pin, TimeOfPinObtained, DateTime.Now, null, State.PinCodeWritten, null);
    }

    public Record ChangeStateToRegitered()
    {
        // Stamps the registration time; ErrorMessage is null in every state except Error.
        return new Record(Id, TimeOfCreation, Mac, DpSerial, MeterSerial, Pin, TimeOfPinObtained, TimeOfWrittenToDevice, DateTime.Now, State.Success, null);
    }

    public Record ChangeStateToError(string message)
    {
        return new Record(Id, TimeOfCreation, Mac, DpSerial, MeterSerial, Pin, TimeOfPinObtained, TimeOfWrittenToDevice, TimeOfRegisterInHope, State.Error, message);
    }

    public Record ResetState()
    {
        return new Record(Id, TimeOfCreation, Mac, DpSerial, MeterSerial, Pin, TimeOfPinObtained, TimeOfWrittenToDevice, TimeOfRegisterInHope, State.Added, null);
    }

    public long Id { get; }

    public DateTime TimeOfCreation { get; }

    public string Mac { get; }
    
    public string DpSerial { get; }

    public string MeterSerial { get; }

    public uint? Pin { get; }

    public DateTime? TimeOfPinObtained { get; }

    public DateTime? TimeOfWrittenToDevice { get; }

    public DateTime? TimeOfRegisterInHope { get; }

    public State State { get; }

    public string ErrorMessage { get; }

    private static bool IsExpectedFormat(string mac)
    {
        // Any length other than 5 fails before the characters are checked; a null mac throws
        // NullReferenceException on this access.
        if (mac.Length != 5)
        {
            return false;
        }

        return Utils.IsHexDigit(mac[0]) &&
               Utils.IsHexDigit(mac[1]) &&
               mac[2] == ':' &&
               Utils.IsHexDigit(mac[3]) &&
               Utils.IsHexDigit(mac[4]);
    }
}
