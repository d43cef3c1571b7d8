using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Valnevia.Swift.Wpf.Converters
{
    [ValueConversion(typeof(object), typeof(object))]
    public class ReturnParamTwoWayConverter : IValueConverter
    {
        /// <summary>
        /// При двустороннем конвертировании применяется конвертер возвращающий объект по параметру
        /// Для конвертирования в сторону View необходимо в параметре отдать в 0 индекс объект возвращаемый из модели, а в 1 в индексе - возвращаемый по условию
        /// Для конвертирования в сторону ViewModel необходимо в параметре отдать в 0 индекс объект возвращаемый из View, а в 1 в индексе - возвращаемый по условию
        /// </summary>
        /// <param name="value">Не важный параметр</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">Параметр, внутри которого лежат сравниваемые объекты и возвращаемые в случае совпадений</param>
        /// <param name="culture">Не важный параметр</param>
        /// <returns>Возвращает объект по параметру или исключение, что такой объект не существует</returns>
        /// <exception cref="NotSupportedException">Видимо, не указан параметр</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a list of exactly two non-null items. Only the first item is
            // returned, and the bound value plays no part.
            if (parameter is IList list && list is not null && list.Count == 2)
            {
                var firstobject = list[0];
                var secondObject = list[1];

                if (firstobject is not null && secondObject is not null)
                {
                    return firstobject;
                }
            }

            // Throws on a missing or malformed parameter instead of returning a fallback value.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Mirrors Convert: with two items and a non-null first item, the second item is returned
        /// and the bound value is ignored.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is IList list && list is not null && list.Count == 2 && list[0] is not null)
            {
                var secondObject = list[1];

                if (secondObject is not null)
                {
                    return secondObject;
                }
            }

            throw new NotSupportedException();
        }
    }
}
