using System;

using Grid;

using Valnevia.Swift.Model.Objects;

namespace Valnevia.Swift.Model.Core.Diagnostics
{
    /// <summary>
    /// Проблема и свойством.
    /// </summary>
    public interface IPropertyProblem : IProblem, IEquatable<IProblem>
    {
        /// <summary>
        /// Свойство с проблемой.
        /// </summary>
        Property AffectedProperty { get; }
    }
}
