using System;

using Grid;

using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Информация о проблеме.
    /// </summary>
    public interface IProblem: IEquatable<IProblem>
    {
        /// <summary>
        /// Получить сообщение для описания проблемы.
        /// </summary>
        /// <returns></returns>
        string GetMessage();
        /// <summary>
        /// Объект с проблемой.
        /// </summary>
        BaseObject AffectedObject { get; }
        /// <summary>
        /// Тип проблемы.
        /// </summary>
        ProblemType Type { get; }
        /// <summary>
        /// Степень критичности ошибки для работы.
        /// </summary>
        Severity Severity { get; }
    }
}
