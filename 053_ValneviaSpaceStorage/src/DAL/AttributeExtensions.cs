using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Valnevia.Utils.Extensions;

namespace Valnevia.Space.Storage.DAL;

#if COMMON
public
#endif
static class AttributeExtensions
{
    /// <summary>
    /// Получает аттрибут <see cref="MyTableAttribute"/> из объекта
    /// </summary>
    public static MyTableAttribute? GetTableAttribute<T>()
    {
        return typeof(T).GetAttributeValue<MyTableAttribute, MyTableAttribute>(t => t);
    }

    public static MyColumnAttribute? GetMyColumnAttribute(this PropertyInfo p)
    {
        return p.GetAttributeValue<MyColumnAttribute, MyColumnAttribute>(c => c);
    }

    public static MyColumnAttribute? GetColumnAttribute<TObject, TProperty>(this Expression<Func<TObject, TProperty>> selector)
    {
        var body = selector as Expression;
        if (body is LambdaExpression e)
        {
            body = e.Body;
        }

        var prop = (PropertyInfo)((MemberExpression)body).Member;
        return prop.GetMyColumnAttribute();
    }
}
