using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Internals;

namespace Valnevia.Services.Space.Readers
{
	/// <summary>
	///     Контекст чтения пространства.
	/// </summary>
	/// <typeparam name="O">Тип объектов.</typeparam>
	/// <typeparam name="P">Тип свойств объектов.</typeparam>
	/// <typeparam name="L">Тип связей между объектами.</typeparam>
	internal class ReaderContext<O, P, L>
		where O : SpaceObject where P : Property where L : Link
	{
		/// <summary>
		///     Конструктор контекста чтения.
		/// </summary>
		/// <param name="context">Контекст чтения пространства.</param>
		/// <param name="cache">Кэш загруженных объектов.</param>
		/// <param name="logger">Логгер.</param>
		/// <param name="spaceReader">Читатель пространства.</param>
		public ReaderContext(ReadContext<O, P, L> context, ICache<O, P, L> cache, ISpaceReader<O, P, L> spaceReader, ILogger logger)
		{
			Context = context ?? throw new ArgumentNullException(nameof(context));
			Cache = cache ?? throw new ArgumentNullException(nameof(cache));
			// Utils is built from the dictionary of the context, so known-type checks follow the
			// same dictionary used for cleanup.
			Utils = new Internals.Utils(context.Dictionary);
			// The logger is not null-checked, but readers call it unconditionally on errors, so a
			// null logger would fail at the first creation error.
			Logger = logger;
			Reader = spaceReader ?? throw new ArgumentNullException(nameof(spaceReader));
		}

		/// <summary>
		///     Контекст чтения пространства.
		/// </summary>
		public ReadContext<O, P, L> Context { get; }

		/// <summary>
		///     Кэш загруженных объектов.
		/// </summary>
		public ICache<O, P, L> Cache { get; }

		/// <summary>
		///     Вспомогательные метода.
		/// </summary>
		public Internals.Utils Utils { get; }

		/// <summary>
		///     Логгер.
		/// </summary>
		public ILogger Logger { get; }
		
		/// <summary>
		///     Связывающий читатель.
		/// </summary>
		public ISpaceReader<O, P, L> Reader { get; }
	}
}
