using System.Collections.ObjectModel;

namespace VELRENIA.RCD.Model.IntergrationWithHope
{
    /// <summary>
    /// The configured pairs, newest first. Deleting an entry or taking off its sent mark is
    /// saved here; the other changes are saved by the caller.
    /// </summary>
    public class History
    {
        public ObservableCollection<SerialsBundle> Items { get; } = new ObservableCollection<SerialsBundle>();

        public void Add(SerialsBundle bundle) => Items.Insert(0, bundle);

        public void Clear() => Items.Clear();

        public void DeleteItem(SerialsBundle bundle)
        {
            Items.Remove(bundle);
            Loader.Save(Items);
        }

        public void TakeOffHopeStatus(SerialsBundle bundle)
        {
            bundle.IsSendedToHope = false;
            // Replaced in place so a bound list shows the change.
            var index = Items.IndexOf(bundle);
            if (index >= 0)
                Items[index] = bundle;
            Loader.Save(Items);
        }

        public void MarkAllAsSendedToHope()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                var bundle = Items[i];
                bundle.IsSendedToHope = true;
                Items[i] = bundle;
            }
        }
    }
}
