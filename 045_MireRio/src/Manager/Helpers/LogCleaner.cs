/*
 * Deletes old log files on a schedule: a timer runs Clean 30 seconds after construction and then
 * daily, passing FilesCleaner the log root, the age test and the cancellation token. Failures are
 * logged and later runs still happen. Dispose stops the timer and cancels any pass in progress.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace MireRio.Manager.Helpers;

using Valnevia.Utils;

internal class LogCleaner : IDisposable
{
	private bool _disposed;
	private DateTime _time;
	private readonly Timer _timer;
	private readonly CancellationTokenSource _cancellation;
	
	private readonly string _logRootPath;
	private readonly ILogger _logger;

	public LogCleaner(string logRootPath, ILogger logger)
	{
		_logger = logger;
		_logRootPath = logRootPath;
		_timer = new Timer(Clean, null, TimeSpan.FromSeconds(30), TimeSpan.FromDays(1));
		_cancellation = new CancellationTokenSource();
	}
	
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				_timer.Dispose();
				_cancellation.Cancel();
				_cancellation.Dispose();
			}

			_disposed = true;
		}
	}

	private void Clean(object? state)
	{
		// Stamped once per pass so every file is measured against the same moment.
		_time = DateTime.UtcNow;
		
		try
		{
			FilesCleaner.Clean(_logRootPath, IsNeedDeleteFile, _cancellation.Token);
		}
		catch (Exception ex)
		{
			_logger.LogError(ex,"Cбой в очистке отладки.");
		}
	}

	private bool IsNeedDeleteFile(string filePath)
	{
		// Abs counts future write times as age too; for example, 4.5 days gives false and the file
		// is kept.
		var dif = Math.Abs((_time - File.GetLastWriteTimeUtc(filePath)).TotalDays);

		return dif >= 5;
	}
}
