/*
 * Invokes a method on an object by reflection, found either by plain method name or by the
 * ContractMethod tag it carries. Each lookup is memoized in the process-wide MemoryCache under a
 * key from the entry point, the type's full name and the requested name, with a one-day sliding
 * expiry. A generic method definition is closed with type arguments inferred from the runtime
 * argument types, then invoked with the same array.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using Valnevia.Data.Storage.Interfaces.Reflection.Attributes;

namespace Valnevia.Data.Storage.Interfaces.Reflection.Executors
{
    public static class Executor
    {
        private static readonly ObjectCache _cacheForMethods = MemoryCache.Default;
        private static readonly CacheItemPolicy _cacheItemPolicy = new CacheItemPolicy {SlidingExpiration = TimeSpan.FromDays(1)};

        public static object ExecByContractMethodName(Type classType, object obj, string contractMethodName, object[] parameters)
        {
            if (classType == null)
            {
                throw new ArgumentNullException(nameof(classType));
            }
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (string.IsNullOrWhiteSpace(contractMethodName))
            {
                throw new ArgumentNullException(nameof(contractMethodName));
            }
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // The entry-point prefix keeps a contract name such as "Add" from sharing an entry
            // with the same string looked up as a plain method name.
            var cachingItemKey = GetCachingItemKey(nameof(ExecByContractMethodName), classType, contractMethodName);
            var methodInfo = GetOrAddCache(cachingItemKey, () => FindMethodByContractMethodName(classType, contractMethodName));
            // A failed lookup is cached as null too, so the scan runs once per key and later calls
            // throw here at once until the entry expires.
            if (methodInfo == null)
            {
                throw new MissingMethodException($"Не найден метод помеченный [ContractMethodAttribute(ContractMethodName = {contractMethodName})] в классе classType = '{classType.Name}'");
            }

            // Exceptions from the target arrive wrapped in TargetInvocationException.
            return CloseGenericMethod(methodInfo, parameters).Invoke(obj, parameters);
        }

        public static object ExecByMethodName(Type classType, object obj, string methodName, object[] parameters)
        {
            if (classType == null)
            {
                throw new ArgumentNullException(nameof(classType));
            }
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            if (string.IsNullOrWhiteSpace(methodName))
            {
                throw new ArgumentNullException(nameof(methodName));
            }
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            var cachingItemKey = GetCachingItemKey(nameof(ExecByMethodName), classType, methodName);
            // Type.GetMethod(string) sees only public methods and throws AmbiguousMatchException
            // when overloads share the name, as Add does in RepositoryBase; contract names avoid
            // that.
            var methodInfo = GetOrAddCache(cachingItemKey, () => classType.GetMethod(methodName));
            if (methodInfo == null)
            {
                throw new MissingMethodException(classType.Name, methodName);
            }

            return CloseGenericMethod(methodInfo, parameters).Invoke(obj, parameters);
        }

        private static MethodInfo FindMethodByContractMethodName(Type classType, string contractMethodName)
        {
            return classType
                .GetMethods()
                .Where(m => m.GetCustomAttributes(typeof(ContractMethodAttribute), true)
                             .Any(cma => ((ContractMethodAttribute)cma).ContractMethodName == contractMethodName))
                .FirstOrDefault();
        }

        /// <summary>
        /// A generic method, such as the UpdateTargetField overload, is closed with the type
        /// arguments its parameters take from the given arguments, as a direct call infers them;
        /// the cache keeps the open definition.
        /// </summary>
        private static MethodInfo CloseGenericMethod(MethodInfo methodInfo, object[] parameters)
        {
            if (!methodInfo.IsGenericMethodDefinition)
            {
                return methodInfo;
            }
            var typeArguments = methodInfo.GetGenericArguments();
            var methodParameters = methodInfo.GetParameters();
            for (var i = 0; i < methodParameters.Length && i < parameters.Length; i++)
            {
                // A null argument has no runtime type and fixes nothing.
                BindTypeArguments(methodParameters[i].ParameterType, parameters[i]?.GetType(), typeArguments);
            }
            return methodInfo.MakeGenericMethod(typeArguments);
        }

        /// <summary>
        /// Matches a declared parameter type against an argument's type (or one of its base types)
        /// and fills each still open type parameter it meets; the first argument that fixes one wins.
        /// </summary>
        private static void BindTypeArguments(Type declared, Type actual, Type[] typeArguments)
        {
            if (actual == null || !declared.ContainsGenericParameters)
            {
                return;
            }
            if (declared.IsGenericParameter)
            {
                if (typeArguments[declared.GenericParameterPosition].IsGenericParameter)
                {
                    typeArguments[declared.GenericParameterPosition] = actual;
                }
                return;
            }
            if (!declared.IsGenericType)
            {
                return;
            }
            var definition = declared.GetGenericTypeDefinition();
            // Only the BaseType chain is walked, so an argument type that merely implements a
            // generic interface never matches it. Example: Update<TMember> on RepositoryBase<Foo>
            // with setSelector x => x.Name (string) finds Expression<Func<Foo,string>>; recursing,
            // Foo against Foo binds nothing, TMember against string binds TMember = string, and
            // value leaves it unchanged.
            for (var type = actual; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
                {
                    var declaredArguments = declared.GetGenericArguments();
                    var actualArguments = type.GetGenericArguments();
                    for (var i = 0; i < declaredArguments.Length; i++)
                    {
                        BindTypeArguments(declaredArguments[i], actualArguments[i], typeArguments);
                    }
                    return;
                }
            }
        }

        private static string GetCachingItemKey(string execInFunctionName, Type type, string methodName)
        {
            // FullName of a closed generic type includes its type arguments, so
            // RepositoryBase<Foo> and RepositoryBase<Bar> get separate entries.
            return execInFunctionName + "." + type.FullName + "." + methodName;
        }

        private static T GetOrAddCache<T>(string key, Func<T> valueFactory)
        {
            // Lazy lets callers that lose the AddOrGetExisting race share the winner's result
            // without running their own factory; an exception from the factory is kept by the Lazy
            // and rethrown for that key.
            var newValue = new Lazy<T>(valueFactory);
            var cachedValueLazy = (Lazy<T>)_cacheForMethods.AddOrGetExisting(key, newValue, _cacheItemPolicy);
            // AddOrGetExisting returns null when this call inserted the entry, so the new Lazy is
            // read; otherwise the stored one is.
            var val = (cachedValueLazy ?? newValue).Value;

            return val;
        }
    }
}
