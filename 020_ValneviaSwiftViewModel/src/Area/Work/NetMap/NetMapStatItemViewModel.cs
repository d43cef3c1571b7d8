namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    /// <summary>
    /// One row of a count table: a device type (or the total) and how many devices of it were
    /// found.
    /// </summary>
    public class NetMapStatItemViewModel
    {
        internal NetMapStatItemViewModel(string name, int count)
        {
            Name = name;
            Count = count;
        }

        public string Name { get; }

        public int Count { get; }
    }
}
