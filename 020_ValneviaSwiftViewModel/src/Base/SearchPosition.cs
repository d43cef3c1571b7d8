/*
 * Chooses where a search term matches: at the start of the text or anywhere in it.
 */
using System.ComponentModel;

namespace Valnevia.Swift.ViewModel.Base {
	public enum SearchPosition {

		/// <summary>
		/// nameof stores the Strings member's name in the Description, not the text it holds.
		/// </summary>
		[Description(nameof(Strings.StartWith))]
		StartWith,

		[Description(nameof(Strings.Contains))]
		Contains
	}
}
