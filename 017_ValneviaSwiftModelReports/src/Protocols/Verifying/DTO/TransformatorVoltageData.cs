/*
 * Holds the single text description printed in the voltage transformer field.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO
{
    [Serializable]
    public class TransformatorVoltageData
    {
        public string TransformatorDescription { get; set; }
    }
}
