using Valnevia.Services.Space.Search.Finders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valnevia.Services.Space.Search
{
	/// <summary>
	/// Класс - процессор для поиска объеков в пространстве.
	/// </summary>
	public class SearchProcessor<TResult>
	{
		/// <summary>
		/// Таймаут поиска по умолчанию в <c>мс</c>. Равен 10 секундам.
		/// </summary>
		public const int DefaultSearchTimeout = 10000;

		/// <summary>
		/// Таймаут, означающий не истекание периода ожидания. Для передачи его в параметр таймаута.
		/// </summary>
		public const int SearchInfinite = -1;

		private readonly Dictionary<string, IFinder<TResult>> _finders = new Dictionary<string, IFinder<TResult>>();
		private readonly object _findersGuard = new object();

		/// <summary>
		/// Вызвать поиск объекта по заданному выражению.
		/// </summary>
		/// <param name="expression">Строка поиска.</param>
		/// <param name="searchTimeout">Таймаут ожидания исполнения запроса.</param>
		/// <returns>Объекты, подпадающие под условие поиска</returns>
		public IReadOnlyList<TResult> SearchObjects(string expression, int searchTimeout = DefaultSearchTimeout)
		{
			if (string.IsNullOrWhiteSpace(expression))
				throw new ArgumentNullException(nameof(expression));

			// The expression has the form "tag:argument"; with no colon, parsed has one element
			// and reading parsed[1] below throws IndexOutOfRangeException.
			var parsed = expression.Split(':');
			var tag = parsed[0].Trim();

			// Lookup is done under the lock, so it does not race with RegisterFinder on another
			// thread.
			IFinder<TResult> finder;
			lock (_findersGuard)
			{
				if (!_finders.TryGetValue(tag, out finder))
					return Empty;
			}

			try
			{
				using (var cancellationTokenSource = new CancellationTokenSource())
				{
					// A null prevFound makes every finder run a full search instead of narrowing
					// earlier results.
					var findTask = finder.FindAsync(parsed[1].Trim(), null, cancellationTokenSource.Token);
					// SearchInfinite (-1) waits without limit; on timeout the task is cancelled
					// and whatever it collected so far is returned.
					if (!SpinWait.SpinUntil(() => findTask.IsCompleted, searchTimeout))
					{
						cancellationTokenSource.Cancel();
						// Waiting here keeps the token alive until the finder stops checking it,
						// before the using block disposes the source.
						findTask.Wait(); // Обязательно дождемся, чтобы токен уже не использовался
					}

					return findTask.Result;
				}
			}
			catch (AggregateException ex)
			{
				// Rethrowing the inner exception hides the AggregateException wrapper from
				// callers, though the original stack trace is lost.
				throw ex.InnerException!;
			}
		}

		/// <summary>
		/// Получить теги поиска, поддерживаемые зарегистрированными поисками.
		/// </summary>
		/// <returns>Теги поиска и регэкспы их аргументов</returns>
		public IReadOnlyList<SearchTag> GetSupportedSearchTags()
		{
			// The array is a snapshot, so callers can enumerate it while finders are being
			// registered.
			lock (_findersGuard)
				return _finders.Values.Select(f => new SearchTag(f.Tag, f.ArgumentRegexp)).ToArray();
		}

		/// <summary>
		/// Зарегистрировать поиск объектов.
		/// </summary>
		public void RegisterFinder(IFinder<TResult> finder)
		{
			// A finder with an already registered tag replaces the previous one.
			lock (_findersGuard)
				_finders[finder.Tag] = finder;
		}

		private static readonly TResult[] Empty = new TResult[0];
	}
}
