/*
 * A removed meter. ComposeMeter prints OffTime in the time column in place of OnTime.
 */
using System;
using Valnevia.Swift.Model.Reports.Protocols.DTO;

namespace Valnevia.Swift.Model.Reports.Protocols.Verifying.DTO
{
    [Serializable]
    public class FilmedCounterData : MeterData
    {
        public string OffTime { get; set; }
    }
}
