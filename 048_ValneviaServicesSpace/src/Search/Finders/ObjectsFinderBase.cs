using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;
using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Search.Finders
{
	/// <summary>
	/// Базовый класс для классов поиска объектов.
	/// </summary>
	public abstract class ObjectsFinderBase : IFinder<SpaceObject>
	{
		/// <summary>
		/// Тег для поиска.
		/// </summary>
		public abstract string Tag { get; }

		/// <summary>
		/// Регэксп для проверки аргументов поиска.
		/// </summary>
		public abstract string ArgumentRegexp { get; }

		/// <summary>
		/// Пространство адресаций, в котором производится поиск.
		/// </summary>
		protected ISpace _space;

		/// <summary>
		/// Получить пустой массив объектов - 
		/// в тех случаях, когда нужно подтвердить отсутствие результатов поиска в одном из источников данных.
		/// </summary>
		private static readonly SpaceObject[] EmptyObjects = new SpaceObject[0];

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="space">Пространство адресаций, в котором нужно готовить сведения.</param>
		protected ObjectsFinderBase(ISpace space)
		{
			_space = space ?? throw new ArgumentNullException(nameof(space));
		}

		/// <summary>
		/// Вызвать поиск объекта по заданному выражению.
		/// </summary>
		/// <param name="request">Строка поиска</param>
		/// <param name="prevFound">Объекты, среди которых следует вести поиск.</param>
		/// <param name="cancellationToken">Маркер, сигнализирующий об истечении времени поиска.</param>
		/// <returns>Объекты, подпадающие под условие поиска</returns>
		public virtual async Task<IReadOnlyList<SpaceObject>> FindAsync(string request, IReadOnlyList<SpaceObject> prevFound, CancellationToken cancellationToken)
		{
			// The argument is checked against the finder's own pattern; a non-matching argument
			// yields no results rather than an error.
			var matchRequest = Regex.Match(request, ArgumentRegexp);
			if (matchRequest.Success)
			{
				//не отрицательный если значит не первый поиск
				if (prevFound?.Count > 0)
					return await SearchInPrevFound(request, matchRequest, prevFound, cancellationToken);
				else
					return await Search(request, matchRequest, cancellationToken);
			}

			// A shared static empty array is returned so no allocation happens on each failed
			// match.
			return await Task.FromResult(EmptyObjects);
		}

		protected abstract Task<IReadOnlyList<SpaceObject>> SearchInPrevFound(string request, Match matchRequest, IReadOnlyList<SpaceObject> prevFound, CancellationToken cancellationToken);
		protected abstract Task<IReadOnlyList<SpaceObject>> Search(string request, Match matchRequest, CancellationToken cancellationToken);
	}
}
