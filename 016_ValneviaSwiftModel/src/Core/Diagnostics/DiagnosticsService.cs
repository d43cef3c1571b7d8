/*
 * Runs configuration diagnostics on a background task. Start queues every channel and device.
 * ScanLoop then subscribes to the core's change events, pops objects one by one, runs every
 * registered detector on each, stores the results in the shared context and raises ProblemsSolved
 * and ProblemsDetected with the differences. Add and change events re-queue the whole affected
 * channel, while removal events clear the removed object's problems at once. Stop unsubscribes,
 * cancels, wakes the loop and then discards all stored results.
 */
using Valnevia.Swift.Model.Objects;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thread.Utils;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
	class DiagnosticsService : IDiagnosticsService
	{

		#region Поля

		private readonly DiagnosticsContext _context = new DiagnosticsContext();

		private readonly List<IProblemDetector> _detectors = new List<IProblemDetector>();
		private readonly List<IProblemSolution> _solutions = new List<IProblemSolution>();
		private readonly object _guard = new object();

		private readonly Logger _logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Replaced on each Start; the running loop keeps the token it was given.
		/// </summary>
		private CancellationTokenSource _scanningStopTokenSource;
		/// <summary>
		/// Null means stopped, which is all IsStopped checks.
		/// </summary>
		private Task _scanningTask;

		private readonly ISwiftCore _core;

		#endregion
		public DiagnosticsService(ISwiftCore core)
		{
			_core = core ?? throw new ArgumentNullException(nameof(core));
		}

		#region Методы
		/// <summary>
		/// Returns this so registrations can be chained.
		/// </summary>
		public DiagnosticsService AddDetector(IProblemDetector detector)
		{
			if (detector == null)
			{
				throw new ArgumentNullException(nameof(detector));
			}

			_detectors.Add(detector);
			return this;
		}

		public DiagnosticsService AddSolution(IProblemSolution solution)
		{
			if (solution == null)
			{
				throw new ArgumentNullException(nameof(solution));
			}

			_solutions.Add(solution);
			return this;
		}

		/// <summary>
		/// A call while running returns early. Objects are queued before the task starts, so the
		/// loop's first pass finds them without waiting on the event.
		/// </summary>
		public void Start()
		{
			lock (_guard)
			{
				if (_scanningTask != null)
				{
					return;
				}

				_logger.Info("Запуск сервиса диагностики конфигурации...");

				PushAll();

				_scanningStopTokenSource = new CancellationTokenSource();
				_scanningTask = Task.Factory.StartNew(() => ScanLoop(_scanningStopTokenSource.Token), _scanningStopTokenSource.Token);
			}
		}

		public void Stop()
		{
			lock (_guard)
			{
				if (IsStopped())
				{
					return;
				}

				_logger.Info("Остановка сервиса диагностики конфигурации...");

				Unsubscribe();

				_scanningStopTokenSource.Cancel();
				// Cancelling alone would leave the loop blocked in WaitOne; the Set wakes it so it
				// sees the cancellation and returns.
				_context.HasChangesEvent.Set();

				_scanningTask = null;
			}

			// Runs outside the lock, and its returned list is discarded, so no ProblemsSolved
			// event is raised for these problems.
			_context.CleanProblems();
		}

		/// <summary>
		/// Lazy: each solution's CanSolve runs only as the caller enumerates.
		/// </summary>
		public IEnumerable<IProblemSolution> SolutionsFor(IProblem problem)
		{
			foreach (IProblemSolution solution in _solutions)
			{
				if (solution.CanSolve(problem))
				{
					yield return solution;
				}
			}
		}

		public event EventHandler<ProblemsEventArgs> ProblemsDetected;
		public event EventHandler<ProblemsEventArgs> ProblemsSolved;

		#endregion
		private bool IsStopped()
		{
			return _scanningTask == null;
		}

		#region Подписка на изменения

		private void Subscribe()
		{
			_core.ParameterChanged += OnParameterChanged;
			_core.PropertyChanged += OnPropertyChanged;
			_core.ChannelAdded += OnChannelAdded;
			_core.ChannelRemoved += OnChannelRemoved;
			_core.DeviceAdded += OnDeviceAdded;
			_core.DeviceRemoved += OnDeviceRemoved;
		}

		private void OnDeviceRemoved(object sender, TypedEventArgs<Device> e)
		{
			// Only the stopped check holds the service lock; the work after it relies on the
			// context's own lock.
			lock (_guard)
			{
				if (IsStopped())
				{
					return;
				}
			}

			// Passing null removes the device's entry, so all of its stored problems come back as
			// resolved and none as new.
			_context.SetProblems(e.Source, null, out IReadOnlyList<IProblem> newProblems, out IReadOnlyList<IProblem> resolvedProblems);
			RaiseEvents(resolvedProblems, newProblems);
		}

		/// <summary>
		/// Solved problems are raised before detected ones; null or empty lists raise nothing.
		/// </summary>
		private void RaiseEvents(IReadOnlyList<IProblem> solved, IReadOnlyList<IProblem> detected)
		{
			if (solved != null && solved.Count > 0 && ProblemsSolved != null)
			{
				new ProblemsEventArgs(solved).Raise(this, ref ProblemsSolved);
			}

			if (detected != null && detected.Count > 0 && ProblemsDetected != null)
			{
				new ProblemsEventArgs(detected).Raise(this, ref ProblemsDetected);
			}
		}

		private void OnDeviceAdded(object sender, TypedEventArgs<Device> e)
		{
			PushForScan(e.Source);
		}

		/// <summary>
		/// A device is redirected to its channel, so any change rescans the channel and every
		/// device in it. PushRescan clears the scanned mark first, because plain Push skips objects
		/// already scanned.
		/// </summary>
		private void PushForScan(BaseObject @object)
		{
			try
			{
				lock (_guard)
				{
					if (IsStopped())
					{
						return;
					}
				}

				if (@object is Device)
				{
					Device device = (Device)@object;
					PushForScan(device.Channel);
				}
				else
				{
					// Anything that is not a Device is cast to Channel; another type throws
					// InvalidCastException, which the general catch logs.
					Channel channel = (Channel)@object;

					_context.PushRescan(channel);

					foreach (Device device in channel.Devices)
					{
						_context.PushRescan(device);
					}
				}
			}
			catch (InvalidOperationException)
			{
				// A collection changing during the loop triggers a retry.
				PushForScan(@object);
			}
			catch (Exception e)
			{
				_logger.Warn(e, "Сбой при постановке объекта в очередь сканирования");
			}
		}

		private void OnChannelRemoved(object sender, ChannelEventArgs e)
		{
			lock (_guard)
			{
				if (IsStopped())
				{
					return;
				}
			}

			_context.SetProblems(e.Channel, null, out var newProblems, out var resolvedProblems);
			RaiseEvents(resolvedProblems, newProblems);
		}

		private void OnChannelAdded(object sender, ChannelEventArgs e)
		{
			PushForScan(e.Channel);
		}

		private void OnPropertyChanged(object sender, TypedEventArgs<Property> e)
		{
			PushForScan(e.Source.Object);
		}

		private void OnParameterChanged(object sender, TypedEventArgs<Parameter> e)
		{
			PushForScan(e.Source.Device);
		}

		private void Unsubscribe()
		{
			_core.ParameterChanged -= OnParameterChanged;
			_core.PropertyChanged -= OnPropertyChanged;
			_core.ChannelAdded -= OnChannelAdded;
			_core.ChannelRemoved -= OnChannelRemoved;
			_core.DeviceAdded -= OnDeviceAdded;
			_core.DeviceRemoved -= OnDeviceRemoved;
		}

		#endregion

		#region Цикл сканирования

		private void PushAll()
		{
			foreach (Channel channel in _core.Channels)
			{
				_context.Push(channel);

				foreach (Device device in channel.Devices)
				{
					_context.Push(device);
				}
			}
		}

		private void ScanLoop(CancellationToken cancelationToken)
		{
			System.Threading.Thread.CurrentThread.Name = "DiagnosticsService";
			// Subscribing here, on the scan thread, means change events are handled only once the
			// loop has started.
			Subscribe();
			while (!cancelationToken.IsCancellationRequested)
			{
				BaseObject @object;

				// Drains the queue before waiting. When a detector failed, the object is pushed
				// again. Pop has already taken it out of the queue set, and it has no scanned
				// mark, so it goes to the tail and is retried.
				while ((@object = _context.Pop()) != null)
				{
					if (ScanObject(@object))
					{
						_context.MarkAsScanned(@object);
					}
					else
					{
						_context.Push(@object);
					}

					if (cancelationToken.IsCancellationRequested)
					{
						return;
					}
				}

				// Blocks until Push or Stop sets the event; a Set made while draining is kept, so
				// work queued meanwhile is not missed.
				_context.HasChangesEvent.WaitOne();
			}
		}

		/// <summary>
		/// Returns false if any detector threw, yet the results of the detectors that succeeded are
		/// still stored. When no detector returns a list, problems stays null, which SetProblems
		/// treats as removal and resolves every stored problem.
		/// </summary>
		private bool ScanObject(BaseObject @object)
		{
			bool result = true;
			List<IProblem> problems = null;

			foreach (IProblemDetector detector in _detectors)
			{
				IEnumerable<IProblem> problemsFromDetector = null;
				try
				{
					problemsFromDetector = detector.DetectProblems(@object);

					if (problemsFromDetector == null)
					{
						continue;
					}

					if (problems == null)
					{
						problems = new List<IProblem>();
					}

					problems.AddRange(problemsFromDetector);
				}
				catch (Exception e)
				{
					result = false;
					_logger.Warn(e, $"Сбой при вызове детектора для объекта {@object.Name}");
				}
			}

			_context.SetProblems(@object, problems, out var newProblems, out var resolvedProblems);
			RaiseEvents(resolvedProblems, newProblems);

			return result;
		}

		#endregion
	}
}
