using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valnevia.Swift.ViewModel.Base
{
    public class SearchViewModel: ViewModelBase
    {
        IDictionary<char, ICollection<SearchField>> _dictonary;
        HashSet<char> _keys;
        ObservableCollection<string> _tipsDefault;

        internal SearchViewModel()
        {
            _dictonary = new Dictionary<char, ICollection<SearchField>>();
            _tipsDefault = new ObservableCollection<string>();
            _keys = new HashSet<char>();
        }

        public IEnumerable<string> SearchStrings => _tipsDefault;

        /// <summary>
        /// Карта, реализует иерархии поиска
        /// </summary>
        /// <param name="key">ключ</param>
        /// <param name="values">поля поиска</param>
        /// <param name="isBase">установить ключ как базовый, доступны все ключи</param>
        internal void Init(char key, IEnumerable<SearchField> values, bool isBase = false)
        {
            _keys.Add(key);
            if (isBase)
            {
                var list = new List<string>();
                // Default tips are the key followed by the field, e.g. key '#' and field "12" give
                // "#12"; duplicates are dropped.
                list.AddRange(values.Select(x => $"{key}{x.Field}").Distinct());
                // Replaces the collection instead of filling it, so callers holding the old
                // SearchStrings reference keep the previous tips.
                _tipsDefault = new ObservableCollection<string>(list);
            }
            // A later Init with the same key overwrites that key's fields, but the key stays in
            // _keys either way.
            _dictonary[key] = values.ToArray();
        }

        /// <summary>
        /// Поиск подстрок 
        /// </summary>
        /// <param name="searchText">входные значения</param>
        /// <param name="isUserInput">входные данные от пользователя</param>
        /// <returns>список найденных 
        /// последовательностей</returns>
        internal ObservableCollection<string> Search(string searchText, bool isUserInput)
        {
            if (searchText == null)
            {
                searchText = string.Empty;
            }
            #region V2
            // Для каждого ключа определяем видимость связанных объектов
            foreach (var item in _dictonary)
            {
                // A key only counts when its character appears somewhere in the text, not just at
                // the start; keys that don't appear show all their items.
                var enumerable = searchText as IEnumerable<char>;
                //проверяем, можно ли осуществлять поиск
                var ok = enumerable.Contains(item.Key);
                // не осуществляем
                if (!ok)
                {
                    //отображаем все объекты ключа
                    foreach (var field in item.Value)
                    {
                        // Any non-empty text containing the key hides all of that key's items
                        // first; GetTips then shows the ones that match.
                        field.Target.Show();
                    }
                    continue;
                }
                // осуществляем поиск
                foreach (var field in item.Value)
                {
                    //если не пустая строка
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        //скрываем
                        field.Target.Hide();
                    }
                    else
                    {
                        //иначе всегда показываем
                        field.Target.Show();
                    }
                }
            }
            #endregion
            // разбиваем на части
            var searchParameters = searchText.Split(',').Where(x => !string.IsNullOrEmpty(x.Trim())).Select(x => x.Trim()).ToArray();

            // Empty pieces are dropped, so input such as " , " falls back to the default tips.
            if (searchParameters.Length == 0)
                return _tipsDefault;

            // CreateTips runs even for programmatic input because GetTips makes matching items
            // visible as a side effect.
            var tips = CreateTips(searchParameters).ToList(); // формируем выходную строку
            if (!isUserInput) // если ввод осуществялется программно, то вывсоды поиска не отображаем
            {
                return _tipsDefault;
            }
            if (tips == null || !tips.Any()) // мусор
            {
                return _tipsDefault;
            }
            return new ObservableCollection<string>(tips);
        }

        /// <summary>
        /// Поиск определенного совпадения из поисковой строки
        /// </summary>
        /// <param name="searchString"></param>
        /// <returns></returns>
        internal bool ContainsSearchString(string searchString)
        {
            // Comparison ignores case and surrounding spaces; a null argument throws.
            searchString = searchString.ToLower().Trim();
            foreach (var item in _tipsDefault.Select(s => s.ToLower().Trim()))
            {
                if (item == searchString)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Создаем подсказки для пользователя
        /// </summary>
        /// <param name="searchParameters">входные параметры поиска</param>
        /// <param name="oldItem">удаляемый префикс</param>
        /// <returns></returns>
        IEnumerable<string> CreateTips(string[] searchParameters,
            IEnumerable<string> oldItem = null)
        {
            List<string> prefixs = null; // префиксы пока отсутствуют
            foreach (var item in searchParameters)
            {
                // формируем префиксы
                prefixs = GetTips(item, prefixs).Distinct().ToList();
            }

            // Если префикс не найден выходим
            if (prefixs == null)
                return null;

            // Removes the trailing ", " that GetTips adds to every tip, e.g. "#12, " becomes
            // "#12".
            return prefixs.Select(x => x.Remove(x.Length - 2, 2));
        }

        /// <summary>
        /// Формируем префиксы
        /// </summary>
        /// <param name="item">входная строка поиска</param>
        /// <param name="prefixs">префиксы</param>
        /// <returns></returns>
        IEnumerable<string> GetTips(string item,
            IEnumerable<string> prefixs)
        {
            // Each piece starts with a key character followed by the search text, e.g. "#12" is
            // key '#' and search "12"; pieces are trimmed and never empty.
            var key = item[0];
            var search = item.Remove(0, 1);

            // An unknown key yields nothing, so CreateTips returns an empty list and Search falls
            // back to the defaults.
            if (_keys.Contains(key))
            {
                var fields = _dictonary[key];
                var items = fields?
                    .Where(x => x.Position == SearchPosition.StartWith ? x.Field.ToUpper().StartsWith(search.ToUpper()) : x.Field.ToUpper().Contains(search.ToUpper()))
                    ?? new SearchField[] { };
                // Если префикс отсутствует, ключи только формируем
                if (prefixs == null)
                {
                    foreach (var field in items)
                    {
                        // With an empty search every field of the key matches, but items are only
                        // shown when there is real text to match.
                        if (!string.IsNullOrEmpty(search))
                        {
                            field.Target.Show();
                        }
                        yield return $"{key}{field.Field}, ";
                    }
                    yield break;
                }
                // иначе проверяем наличие ключей в префиксе
                foreach (var prefix in prefixs)
                {
                    // Chains this piece onto each earlier tip, skipping fields already in it, e.g.
                    // "#12, " plus "@5" gives "#12, @5, ".
                    if (!prefix.Contains(search) || string.IsNullOrEmpty(search))
                    {
                        foreach (var field in items)
                        {
                            if (!prefix.Contains(field.Field))
                            {
                                if (!string.IsNullOrEmpty(search))
                                {
                                    field.Target.Show();
                                }
                                yield return $"{prefix}{key}{field.Field}, ";
                            }
                        }
                    }
                }
            }
        }
    }
}
