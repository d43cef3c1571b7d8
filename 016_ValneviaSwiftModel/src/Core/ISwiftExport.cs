using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Grid;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.NetMap;

namespace Valnevia.Swift.Model.Core
{
	/// <summary>
	/// Сервис для экспорта данных.
	/// </summary>
	public interface ISwiftExport
	{
		/// <summary>
		/// Экспорт информации о сетевом дереве в CSV формат.
		/// </summary>
		/// <remarks>
		/// Строки будут записаны в указанных <see cref="StreamWriter"/> кодировке.
		/// </remarks>
		/// <param name="writer">Объект для вывода данных.</param>
		/// <param name="communicators">Информация по сетевым деревьям.</param>
		/// <param name="netmaps">Сетевые деревья.</param>
		void ExportNetTreeToCsv(StreamWriter writer,
			IEnumerable<ValneviaMk01> communicators, NetMapType netmaps, IProgress<double> progress, CancellationToken? token);

		/// <summary>
		/// Позволяет определить, можно ли для профилей устройства сгенерировать отчет о ПКЭ.
		/// </summary>
		/// <param name="device">Устройство.</param>
		/// <returns><c>true</c> если по профилям можно сгенерировать отчет.</returns>
		bool CanGeneratePowerQualityReport(Objects.Device device);
	}
}
