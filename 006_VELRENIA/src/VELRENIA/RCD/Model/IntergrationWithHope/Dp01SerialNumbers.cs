using System.Linq;
using Valnevia.Swift.HopeToDevice;

namespace VELRENIA.RCD.Model.IntergrationWithHope
{
    public static class Dp01SerialNumbers
    {
        /// <summary>
        /// A display serial is 14 digits that are not a valid meter serial (011's
        /// Utils.IsDpSerialNumberValid makes the same check).
        /// </summary>
        public static bool IsSerialNumberValid(string serialNumber) =>
            serialNumber != null && serialNumber.Length == 14 && serialNumber.All(char.IsDigit) &&
            !HopeToDeviceXml.Instance.IsSerialNumberValid(serialNumber);
    }
}
