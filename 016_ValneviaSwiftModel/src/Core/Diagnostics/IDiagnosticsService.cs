using System;
using System.Collections.Generic;

using Grid;

using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Сервис диагностики.
    /// </summary>
    public interface IDiagnosticsService
    {
        /// <summary>
        /// Запустить проверку.
        /// </summary>
        void Start();
        /// <summary>
        /// Остановить проверку.
        /// </summary>
        void Stop();
        /// <summary>
        /// Найти возможные решения для проблемы.
        /// </summary>
        /// <param name="problem">Проблема.</param>
        IEnumerable<IProblemSolution> SolutionsFor(IProblem problem);

        /// <summary>
        /// Event "ProblemsDetected".
        /// </summary>
        event EventHandler<ProblemsEventArgs> ProblemsDetected;
        /// <summary>
        /// Event "ProblemsSolved".
        /// </summary>
        event EventHandler<ProblemsEventArgs> ProblemsSolved;

    }
}
