/*
 * Writes the relay schedule held on the device's schedule property, together with a range of
 * entries to delete. When the source property's value converts to a schedule of the same length,
 * only the entries that changed are sent. When the reply arrives, the first action result with a
 * nonzero error code marks the schedule property as failed. Otherwise the property's current value
 * is stamped again with the current UTC time and Good quality.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Grid;
using Valnevia.Services.CommandManager;
using NLog;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Core.Commands.Results;
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Core.Commands
{
    internal class SwiftWriteRelayScheduleCommand : SwiftCommand
    {
        public SwiftWriteRelayScheduleCommand(IAddressSpace space, ICommandManager manager, Device device, Action<ISwiftCommand> commandStateHandler = null) : base(device, VELRENIA.Model.DLMS.CommandSerializer.CommandType.Action, commandStateHandler, space, manager)
        {
            FillCommandData();
        }

        protected override CommandResult? ProcessResultData(byte[] resultData, out string errorMsg)
        {
            errorMsg = string.Empty;
            
            // The error text output is discarded; the per-action codes decide the outcome.
            var actionResults = CommandSerializer.ReadAction(resultData, out string _);
            
            var schedule = Device.Get(RelaySchedule.EntriesAddress);

            // An empty result list counts as success, since no entry in it has a nonzero code.
            var scheduleResult = actionResults.FirstOrDefault(a => a.ErrorCode != 0);
            if (scheduleResult == null)
            {
                schedule.SetValue(schedule.Value, DateTime.UtcNow, Quality.Good);
            }
            else
            {
                schedule.SetError(scheduleResult.ErrorCode, scheduleResult.ErrorMessage);
            }
            return null;
        }

        private void FillCommandData()
        {
            var scheduleProperty = Device.Get(RelaySchedule.EntriesAddress);
            
            var dlmsRecords = ScheduleConverter.ToDlmsRecords(ScheduleConverter.ToRecords((byte[])scheduleProperty.Value)).ToArray();
            // The delete range is computed from the new records alone.
            ScheduleConverter.CalculateDeleteRange(dlmsRecords, out var deleteEntryFirstIndex, out var deleteEntriesCount);

            var entriesForWrite = new List<ScheduleTableEntry>();
            // An uncertain or bad current value means the whole schedule is written.
            if (scheduleProperty.IsUncertainValue || scheduleProperty.IsBadValue)
            {
                entriesForWrite.AddRange(dlmsRecords);
            }
            else
            {
                ScheduleTableEntry[] oldDlmsRecords = Array.Empty<ScheduleTableEntry>();
                try
                {
                    // If the source value can't be read or converted, the error is logged and the
                    // old list stays empty, so any non-empty new schedule is sent in full.
                    oldDlmsRecords = ScheduleConverter.ToDlmsRecords(ScheduleConverter.ToRecords((byte[])scheduleProperty.SourceProperty.Value)).ToArray();
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                }

                if (oldDlmsRecords.Length != dlmsRecords.Length)
                {
                    entriesForWrite.AddRange(dlmsRecords);
                }
                else
                {
                    // Entries are compared by position: with three entries where only index 1
                    // differs, one entry is sent.
                    for (int i = 0; i < dlmsRecords.Length; i++)
                    {
                        if (!dlmsRecords[i].Equals(oldDlmsRecords[i]))
                        {
                            entriesForWrite.Add(dlmsRecords[i]);
                        }
                    }
                }
            }

            var commandData = CommandSerializer.WriteYearSchedule(Id, entriesForWrite, deleteEntryFirstIndex, deleteEntriesCount);
            SetCommandData(commandData);
        }
    }
}
