/*
 * Declares a contract that produces an SVG stream of a given size from measures and a
 * phase-ordering flag.
 */
using System.Collections.Generic;
using System.IO;

namespace Valnevia.Swift.VectorDiagram.Abstractions
{
    public interface IVectorDiagramCreator
    {
        Stream CreateSvg(double widths, double height, IEnumerable<Diagrams.IMeasure> measures, bool isWrongPhaseOrdering);
    }
}
