/*
 * Acts as one binding converter that passes a value through an ordered list of converters, each
 * output feeding the next, and through them in reverse for ConvertBack. Each converter's
 * ValueConversionAttribute is read by reflection when it joins the collection and is cached, so
 * each step gets its declared target or source type instead of object. Either direction stops
 * early on Binding.DoNothing or DependencyProperty.UnsetValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.Converters
{
    /// <summary>
    /// Цепочка конвертеров
    /// </summary>
    [ContentProperty("Converters")]
    public class ChainConverter : IValueConverter
    {
        /// <summary>
        /// This is the converter's XAML content property, and each change to it updates the
        /// attribute cache through OnConvertersCollectionChanged.
        /// </summary>
        public ObservableCollection<IValueConverter> Converters { get; } = new ObservableCollection<IValueConverter>();

        // cache of converters' target and source types
        private readonly Dictionary<IValueConverter, ValueConversionAttribute> _targetTypes =
            new Dictionary<IValueConverter, ValueConversionAttribute>();

        public ChainConverter()
        {
            Converters.CollectionChanged += OnConvertersCollectionChanged;
        }

        public object Convert(object value, Type finalTargetType, object parameter, CultureInfo culture)
        {
            object returnValue = value;

            var enumParams = GetParameters(parameter);

            for (int i = 0; i < Converters.Count; i++)
            {
                // Advances one parameter per converter: with the parameter list [a, b] and three
                // converters, the converters get a, b and the appended null.
                enumParams.MoveNext();

                IValueConverter converter = Converters[i];
                _targetTypes.TryGetValue(converter, out var attribute);

                returnValue = converter.Convert(returnValue, attribute?.TargetType ?? typeof(object), enumParams.Current, culture);

                // Returning the sentinel at once keeps later converters from receiving it as an
                // ordinary value and hands it to the binding.
                if ((returnValue == Binding.DoNothing) || (returnValue == DependencyProperty.UnsetValue))
                    break;
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type finalTargetType, object parameter, CultureInfo culture)
        {
            object returnValue = value;

            var enumParams = GetParameters(parameter);

            // Converters run last to first, but parameters are still taken from the front of the
            // list, so the first parameter goes to the last converter.
            for (int i = Converters.Count - 1; i >= 0; i--)
            {
                enumParams.MoveNext();

                IValueConverter converter = Converters[i];
                _targetTypes.TryGetValue(converter, out var attribute);

                returnValue = converter.ConvertBack(returnValue, attribute?.SourceType ?? typeof(object), enumParams.Current, culture);

                if ((returnValue == Binding.DoNothing) || (returnValue == DependencyProperty.UnsetValue))
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Generates enumerator that's used to pass converter parameters. If parameters is not enumerable,
        /// generated enumerator generates only one parameter.
        /// </summary>
        /// <param name="parameters">Parameters object</param>
        /// <returns>Enumerator</returns>
        private IEnumerator<object> GetParameters(object parameters)
        {
            // Only an IEnumerable<object> is spread; a single object or a string becomes an empty
            // sequence, so the first converter gets null instead of it.
            IEnumerable<object> paramsEnumerable = parameters as IEnumerable<object> ?? Enumerable.Empty<object>();
            return AddExtraParameterToSequence(paramsEnumerable).GetEnumerator();
        }

        #region Наполнение коллекции конвертеров

        /// <summary>
        /// Converters collection changed
        /// </summary>
        private void OnConvertersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                _targetTypes.Clear();

            // Reset rebuilds the cache from the whole collection; Add and Replace only scan the
            // incoming items.
            var collection = e.Action == NotifyCollectionChangedAction.Reset
                             ? Converters // нужно пройти по всем конвертерам
                             : e.NewItems; // только по новым

            if (collection is not null)
            {
                foreach (IValueConverter converter in collection)
                {
                    object[] attributes = converter.GetType().GetCustomAttributes(typeof(ValueConversionAttribute), false); // получаем ValueConversionAttribute

                    // A converter type marked with two attributes, such as KeyConverter, is left
                    // out of the cache.
                    if (attributes is not null && attributes.Length == 1)
                    {
                        var attr = attributes[0] as ValueConversionAttribute;

                        if (attr is not null)
                        {
                            _targetTypes[converter] = attr;
                        }
                    }
                }
            }

            if (e.OldItems is not null)
            {
                foreach (IValueConverter converterr in e.OldItems)
                {
                    // A removed instance that still appears elsewhere in the list keeps its cache
                    // entry.
                    if (!Converters.Contains(converterr))
                        _targetTypes.Remove(converterr);
                }
            }
        }

        /// <summary>
        /// Appends one additional value to the collection of converter parameters.
        /// This extra value is null value.
        /// </summary>
        /// <param name="paramsEnumerable"></param>
        /// <returns></returns>
        internal static IEnumerable<object> AddExtraParameterToSequence(IEnumerable<object> paramsEnumerable)
        {
            foreach (object param in paramsEnumerable)
                yield return param;
            yield return null;
        }

        #endregion

    }
}
