using System.Runtime.Serialization;

namespace Valnevia.Services.Space.Search.Finders
{
	/// <summary>
	/// Описывает тег, и регэксп для аргументов поиска конкретного типа
	/// </summary>
	[DataContract]
	public class SearchTag
	{
		/// <summary>
		/// Both values must be non-blank; the setters throw ArgumentNullException for null, empty
		/// or whitespace.
		/// </summary>
		private string _tag;
		private string _argumentRegexp;

		public SearchTag(string tag, string argumentRegexp)
		{
			Tag = tag;
			ArgumentRegexp = argumentRegexp;
		}

		/// <summary>
		/// Тег для поиска
		/// </summary>
		[DataMember]
		public string Tag
		{
			get => _tag;
			// Even whitespace-only strings are rejected with ArgumentNullException, not
			// ArgumentException.
			set => _tag = string.IsNullOrWhiteSpace(value) ? throw new System.ArgumentNullException(nameof(Tag)) : value;
		}

		/// <summary>
		/// Регэксп для проверки аргументов поиска
		/// </summary>
		[DataMember]
		public string ArgumentRegexp
		{
			get => _argumentRegexp;
			set => _argumentRegexp = string.IsNullOrWhiteSpace(value) ? throw new System.ArgumentNullException(nameof(ArgumentRegexp)) : value;
		}
	}
}
