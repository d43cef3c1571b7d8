/*
 * Holds the shared scanning state behind one lock: a FIFO queue of channels and devices waiting
 * for a scan, the set of objects already scanned, and the last problem list stored for each
 * object. Push and PushRescan queue work and wake the scanner; the scanner calls Pop, then
 * MarkAsScanned, and reports through SetProblems, which returns the difference from the stored
 * result. CleanProblems drops all results and scan marks together.
 */
using Valnevia.Swift.Model.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
	class DiagnosticsContext
	{
		/// <summary>
		/// Auto-reset, so several Sets made before the scanner waits collapse into one wake-up.
		/// </summary>
		public readonly AutoResetEvent HasChangesEvent = new AutoResetEvent(false);

		private readonly object _guard = new object();
		private readonly Queue<BaseObject> _scanQueue = new Queue<BaseObject>();
		private readonly HashSet<BaseObject> _scannedObjects = new HashSet<BaseObject>();
		/// <summary>
		/// Mirrors the queue's contents so Push can reject an object already waiting without
		/// searching the queue; Push and Pop keep the two in step.
		/// </summary>
		private readonly HashSet<BaseObject> _inScanQueue = new HashSet<BaseObject>();

		private readonly Dictionary<BaseObject, List<IProblem>> _objectProblemMap = new Dictionary<BaseObject, List<IProblem>>();


		/// <summary>
		/// Example: with stored {A, B} and new {B, C}, newProblems is [C] and resolvedProblems is
		/// [A]. A null list removes the entry, and every stored problem counts as resolved. Either
		/// out value may come back null.
		/// </summary>
		public void SetProblems(BaseObject @object, List<IProblem> allProblems, out IReadOnlyList<IProblem> newProblems, out IReadOnlyList<IProblem> resolvedProblems)
		{
			if (allProblems != null)
			{
				// Duplicates are dropped by the problems' own equality, so two detectors reporting
				// the same problem store it once.
				allProblems = allProblems.Distinct().ToList();
			}

			resolvedProblems = null;
			newProblems = null;

			lock (_guard)
			{
				List<IProblem> oldProblems;
				if (_objectProblemMap.TryGetValue(@object, out oldProblems))
				{
					newProblems = allProblems == null ? null : allProblems.Except(oldProblems).ToList();
					resolvedProblems = allProblems == null ? oldProblems : oldProblems.Except(allProblems).ToList();

					if (allProblems == null)
					{
						_objectProblemMap.Remove(@object);
					}
					else
					{
						_objectProblemMap[@object] = allProblems;
					}
				}
				else
				{
					if (allProblems != null)
					{
						_objectProblemMap[@object] = allProblems;

						newProblems = allProblems;
					}
				}
			}
		}


		public void MarkAsScanned(BaseObject @object)
		{
			lock (_guard)
			{
				_scannedObjects.Add(@object);
			}
		}

		public BaseObject Pop()
		{
			lock (_guard)
			{
				if (_scanQueue.Count == 0)
				{
					return null;
				}

				BaseObject baseObject = _scanQueue.Dequeue();
				_inScanQueue.Remove(baseObject);

				return baseObject;
			}
		}

		public void Push(BaseObject @object)
		{
			lock (_guard)
			{
				if (_scannedObjects.Contains(@object))
				{
					return;
				}

				if (_inScanQueue.Contains(@object))
				{
					return;
				}

				_scanQueue.Enqueue(@object);
				_inScanQueue.Add(@object);

				HasChangesEvent.Set();
			}
		}

		public void PushRescan(BaseObject @object)
		{
			lock (_guard)
			{
				_scannedObjects.Remove(@object);

				// Taking the lock again inside Push is allowed because Monitor locks are reentrant
				// on the owning thread.
				Push(@object);
			}
		}

		internal IEnumerable<IProblem> CleanProblems()
		{
			List<IProblem> list = new List<IProblem>();

			lock (_guard)
			{
				foreach (List<IProblem> problems in _objectProblemMap.Values)
				{
					list.AddRange(problems);
				}

				_objectProblemMap.Clear();
				_scannedObjects.Clear();
			}

			return list;
		}
	}
}
