/*
 * Presents a relay schedule to a dialog as a fixed title plus one record view model per schedule
 * record, building those view models on first access.
 */
using Valnevia.Swift.Model.Objects.Devices.Relay;
using Valnevia.Swift.Strings.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Swift.ViewModel.Dialogs.Schedule.Relay
{
	public class ScheduleViewModel : GalaSoft.MvvmLight.ViewModelBase
	{
		private readonly RelaySchedule _schedule;

		/// <summary>
		/// The array is built by GetRecords on the first read of Records and then reused, so it is
		/// never rebuilt.
		/// </summary>
		private Lazy<ScheduleRecordViewModel[]>		_records;


		public ScheduleViewModel(RelaySchedule schedule)
		{
			// Rejecting null here makes the failure happen at construction rather than later, on
			// first access to Records.
			_schedule = schedule ?? throw new ArgumentNullException(nameof(schedule));

			_records = new Lazy<ScheduleRecordViewModel[]>(GetRecords);
		}

		public string Title
		{
			get { return Resources.RelayScheduleRawViewTitle; }
		}

		public IEnumerable<ScheduleRecordViewModel> Records
		{
			get { return _records.Value; }
		}

		private ScheduleRecordViewModel[] GetRecords()
		{
			return _schedule.Records().Select(r => new ScheduleRecordViewModel(r)).ToArray();
		}
	}
}
