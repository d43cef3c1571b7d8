using System.Collections.Generic;

using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Grid;

namespace Valnevia.Swift.Model.Core.Config.PowerUser
{
	/// <summary>
	/// Сервис работы с пользовательскими профилями
	/// </summary>
	public interface IProfilesManager
	{
		/// <summary>
		/// Создание профиля.
		/// </summary>
		/// <param name="name">Имя профиля</param>
		/// <param name="parametersId">Идентификаторы параметров</param>
		/// <returns>Созданный профиль</returns>
		Profile Add(string name, IEnumerable<string> parametersId);

		/// <summary>
		/// Удаление профиля.
		/// </summary>
		/// <param name="profile">Профиль для удаления</param>
		void Remove(Profile profile);

		/// <summary>
		/// Получить все профили.
		/// </summary>
		IEnumerable<Profile> Profiles { get; }
	}
}
