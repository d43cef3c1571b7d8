using System.Collections.Generic;

using Grid;

using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Детектор проблем.
    /// </summary>
    interface IProblemDetector
    {
        /// <summary>
        /// Получить список проблем в объекте.
        /// </summary>
        /// <param name="object">Объект.</param>
        IEnumerable<IProblem> DetectProblems(BaseObject @object);
    }
}
