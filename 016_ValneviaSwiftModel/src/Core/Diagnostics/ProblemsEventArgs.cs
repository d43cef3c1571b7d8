/*
 * Carries the problems passed with a detected or solved event; the list must not be null.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
	public class ProblemsEventArgs : EventArgs
	{
		public ProblemsEventArgs(IEnumerable<IProblem> problems)
		{
			Problems = problems ?? throw new ArgumentNullException(nameof(problems));
		}

		public IEnumerable<IProblem> Problems { get; }
	}
}
