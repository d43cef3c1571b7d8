/*
 * Keeps a fixed catalogue of ten wiring diagrams, each pointing at a numbered PNG in a folder
 * under the application directory, and loads a diagram's image into memory on request. The loaded
 * image stays cached on the diagram object, so the shared instances exposed through WiringDiagrams
 * keep their images for later callers.
 */
using Valnevia.Swift.Model.Helpers;
using Valnevia.Swift.Model.Services.Environment;

namespace Valnevia.Swift.Model.Reports.Protocols.WiringDiagrams;

static public class WiringDiagramsImageService {
	/// <summary>
	/// Declared before the diagram array because static field initializers run in textual order,
	/// and the array uses this path.
	/// </summary>
	static private readonly string _diagramsFolder = Path.Combine(PathHelper.PathToAppDirectory.Value, "Report templates", "WiringDiagrams");

	static private readonly WiringDiagram[] _wiringDiagrams = [
			new WiringDiagram(Path.Combine(_diagramsFolder, "01.png"), "3 проводная схема подключ. счетчика электроэнергии с ном. входным напряжением 3_220_380 В 2ТТ_КИП_БИ4"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "02.png"), "3 проводная схема подключения счетчика электроэнергии с ном. входным напряжением 3_57_7_100 В 2ТТ_3ОТН_ КИП_БИ4"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "03.png"), "4 проводная схема подключ. счетчика электроэнергии с ном. входным напряжением 3_220_380 В 3ТТ_ КИП_ БИ4"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "04.png"), "4 проводная схема подключ. счетчика электроэнергии с ном. входным напряжением 3_57_7_100 В 2ТТ_ 3ОТН_ КИП _БИ4"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "05.png"), "6 проводная схема подключ. счетчика электроэнергии с ном. входным напряжением 3 _220_380 В 3ТТ_ КИП_ БИ4"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "06.png"), "6 проводная схема подключ. счетчика электроэнергии с ном. входным напряжением 3_57_7_100 В 3ТТ_3ОТН_КИП_БИ4"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "07.png"), "Вводная - куйбышавка"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "08.png"), "Отходящая ячейка"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "09.png"), "ТСН"),
			new WiringDiagram(Path.Combine(_diagramsFolder, "10.png"), "ТСН - на полячку")
		];

	/// <summary>
	/// Returns at once if an image is already cached. Otherwise the whole file is copied into a
	/// MemoryStream so the file handle is released right away, and a missing file makes FileStream
	/// throw.
	/// </summary>
	static public void LoadWiringDiagram(WiringDiagram diagram) {
		if (diagram.Image != null) return;
		MemoryStream memoryStream = new MemoryStream();
		using (FileStream fs = new FileStream(diagram.Path, FileMode.Open, FileAccess.Read)) {
			fs.CopyTo(memoryStream);
		}
		// Rewinds the stream so readers of Image start at the first byte rather than at the end
		// where CopyTo left it.
		memoryStream.Position = 0;
		diagram.Image = memoryStream;
	}

	static public IReadOnlyList<WiringDiagram> WiringDiagrams => _wiringDiagrams;
}
