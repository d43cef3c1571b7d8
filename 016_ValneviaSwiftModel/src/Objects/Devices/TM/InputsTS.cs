/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
namespace Valnevia.Swift.Model.Objects.Devices.TM
{
    public class InputsTS
    {
        public InputsTS() { }
    }
}
