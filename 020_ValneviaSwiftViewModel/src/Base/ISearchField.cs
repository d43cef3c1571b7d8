/*
 * A search field that can be shown, hidden and asked about its selection and visibility.
 */
namespace Valnevia.Swift.ViewModel.Base {
    public interface ISearchField {
        void Show();

        void Hide();

        bool IsSelected { get; }

        bool IsVisible { get; }
    }
}
