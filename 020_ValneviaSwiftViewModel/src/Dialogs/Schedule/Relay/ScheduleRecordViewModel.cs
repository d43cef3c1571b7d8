using System;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.ViewModel.Dialogs.Schedule.Relay
{
	/// <summary>
	/// One row of the raw relay schedule view: the entry as the device holds it, read-only.
	/// </summary>
	public class ScheduleRecordViewModel
	{
		private readonly RelayScheduleRecord _record;

		public ScheduleRecordViewModel(RelayScheduleRecord record)
		{
			_record = record ?? throw new ArgumentNullException(nameof(record));
		}

		public int Number => _record.Number;

		public bool IsEnabled => _record.IsEnabled;

		public bool IsEveryDay => _record.IsEveryDay;

		public ScriptSelectorTypes ScriptSelector => _record.ScriptSelector;

		public DateTime SwitchTime => _record.SwitchTime;

		public int ValidityWindow => _record.ValidityWindow;

		public byte ExecWeekDays => _record.ExecWeekDays;

		public DateTime BeginDate => _record.BeginDate;

		public DateTime EndDate => _record.EndDate;
	}
}
