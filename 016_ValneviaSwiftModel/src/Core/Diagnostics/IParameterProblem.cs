using System;

using Grid;

using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Проблема для параметра.
    /// </summary>
    public interface IParameterProblem : IProblem, IEquatable<IProblem>, IEquatable<IParameterProblem>
    {
        /// <summary>
        /// Параметр содержащий проблему.
        /// </summary>
        Parameter AffectedParameter { get; }
    }
}
