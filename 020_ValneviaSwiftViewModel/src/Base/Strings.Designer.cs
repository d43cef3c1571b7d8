namespace Valnevia.Swift.ViewModel.Base
{
    /// <summary>
    /// Strings of the tree's search: the names of the search positions.
    /// </summary>
    internal static class Strings
    {
        private static System.Resources.ResourceManager _resourceManager;

        internal static System.Resources.ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new System.Resources.ResourceManager("Valnevia.Swift.ViewModel.Base.Strings", typeof(Strings).Assembly));

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static string StartWith => ResourceManager.GetString("StartWith", Culture);

        internal static string Contains => ResourceManager.GetString("Contains", Culture);
    }
}
