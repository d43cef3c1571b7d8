using Valnevia.Data.Space;
using System.ComponentModel.Design;

namespace Valnevia.Data.Space.Opc
{
	/// <summary>
	/// Интерфейс объекта-ссылки.
	/// <br/>Служит для упрощения организации логических связей объектов.
	/// </summary>
	public interface IOpcRefObject : IOpcObject
	{
		/// <summary>
		/// Устанавливает объект-ссылки
		/// </summary>
		void SetReference(IOpcObject refObject);

		/// <summary>
		/// Объект ссылки.
		/// </summary>
		IOpcObject RealObject { get; } 
	}
}
