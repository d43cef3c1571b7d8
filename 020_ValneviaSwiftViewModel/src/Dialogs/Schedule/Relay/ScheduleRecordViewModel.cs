using System;
using Valnevia.Swift.Model.Objects.Devices.Relay;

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

		public DateTime SwitchTime => _record.SwitchTime;
	}
}
