/*
 * Holds one event reported for a sandbox object: its id, event code, occurrence and receipt times,
 * and a numeric value, kept in public fields that can be changed after construction.
 */
using System;

namespace MireRio.Manager.Events
{
    public class SandboxObjectEvent
    {
        public SandboxObjectEvent(Guid objectId, int eventCode, DateTime timeEvent, DateTime timeReceipt, double value)
        {
            Value = value;
            TimeReceipt = timeReceipt;
            ObjectId = objectId;
            EventCode = eventCode;
            TimeEvent = timeEvent;
        }

        public Guid ObjectId;
        public int EventCode;
        public DateTime TimeEvent;
        public DateTime TimeReceipt;
        public double Value;
    }
}
