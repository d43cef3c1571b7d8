using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grid;
using Valnevia.Data.Schedule.Relay;

namespace Valnevia.Swift.Model.Core
{
	/// <summary>
	/// Управление годовыми расписаниями.
	/// </summary>
	public interface IYearScheduleManager
	{
		/// <summary>
		/// Список расписаний
		/// </summary>
		IEnumerable<ScheduleObject> Schedules { get; }

		/// <summary>
		/// Создать сценарий расписания
		/// </summary>
		/// <returns></returns>
		ScheduleObject Add();

		/// <summary>
		/// Создать сценарий расписания
		/// </summary>
		/// <param name="name">Название сценария</param>
		/// <param name="schedule">Сценарий расписания</param>
		/// <returns></returns>
		ScheduleObject Add(string name, Schedule schedule);

		/// <summary>
		/// Удалить сценарий расписания
		/// </summary>
		/// <param name="schedule">сценарий расписания</param>
		/// <returns></returns>
		IYearScheduleManager Remove(ScheduleObject schedule);

		/// <summary>
		/// Найти сценарий по данным
		/// </summary>
		/// <param name="data">данные сценария</param>
		/// <param name="switchOffTimeOffset"></param>
		/// <param name="switchOnTimeOffset"></param>
		/// <returns></returns>
		ScheduleObject FindByData(byte[] data, out TimeSpan switchOffTimeOffset, out TimeSpan switchOnTimeOffset);

		/// <summary>
		/// Асинхронный поиск сценария по данным
		/// </summary>
		/// <param name="data">данные</param>
		/// <returns></returns>
		Task<ScheduleObjectWithOffset> FindByDataAsync(byte[] data);

		/// <summary>
		/// Event "ScheduleAdded" .
		/// </summary>
		event EventHandler<TypedEventArgs<ScheduleObject>> ScheduleAdded;

		/// <summary>
		/// Event "ScheduleRemoved".
		/// </summary>
		event EventHandler<TypedEventArgs<ScheduleObject>> ScheduleRemoved;
	}
}
