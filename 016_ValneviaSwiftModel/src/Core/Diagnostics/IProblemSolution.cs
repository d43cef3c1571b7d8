using System;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Решение для проблемы.
    /// </summary>
    public interface IProblemSolution
    {
        /// <summary>
        /// Выполнить решение.
        /// </summary>
        bool Execute(IProblem problem);
        /// <summary>
        /// Возможно ли выполнить решение?
        /// </summary>
        bool CanSolve(IProblem problem);
        /// <summary>
        /// Рейтинг решения.
        /// </summary>
        /// <returns>Значение от 0 до 100.</returns>
        int GetScore(IProblem problem);
        /// <summary>
        /// Получить краткое описания для решения.
        /// </summary>
        /// <returns>Описание.</returns>
        String GetTitle(IProblem problem);
        /// <summary>
        /// Получить подробное описания для решения.
        /// </summary>
        /// <returns>Описание.</returns>
        String GetDescription(IProblem problem);
    }
}
