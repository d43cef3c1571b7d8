/*
 * Holds one wiring diagram's image file path and title, and its image stream once loaded.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valnevia.Swift.Model.Reports.Protocols.WiringDiagrams;

public class WiringDiagram(string path, string title) {
	public string Path { get; } = path;
	public string Title { get; } = title;
	public Stream Image { get; [param: AllowNull] internal set; }
}
