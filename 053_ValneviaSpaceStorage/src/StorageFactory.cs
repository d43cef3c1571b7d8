using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Valnevia.Space.Storage.BLL;
using Valnevia.Space.Storage.DAL;
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;

namespace Valnevia.Space.Storage;

#if COMMON
public
#endif
static class StorageFactory
{
    /// <summary>
    /// Создает экземпляр хранилища на основании конфигурации.
    /// </summary>
    public static ISpaceStorage GetStorageInstance(IDalFactory dalFactory, ISpaceDictionary dictionary, string pathToScripts, ILogger<DbAddressSpaceStorage> logger)
    {
        return dalFactory.Provider switch
        {
            EProvider.Sql => GetStorage(dalFactory, GetPathToCreateAddressSpaceScript(pathToScripts), logger),
            EProvider.PostgreSql => GetStorage(dalFactory, GetPathToCreateAddressSpacePsqlScript(pathToScripts), logger),
            _ => throw new NotSupportedException()
        };
    }

    /// <summary>
    /// Список скриптов для создания базы данных
    /// </summary>
    public static readonly IReadOnlyList<string> CreateAddressSpaceStringNames = new[]
    {
        "1 CreateAddressSpace.sql",
        "3 CreateMeterings.sql"
    };

    public static string[] GetPathToCreateAddressSpaceScript(string pathToScripts)
    {
        return CreateAddressSpaceStringNames.Select(script => Path.Combine(pathToScripts, script)).ToArray();
    }

    private static string GetScript(string path)
    {
        if (string.IsNullOrEmpty(path))
            throw new ArgumentException("path is null or empty");

        if (!File.Exists(path))
            throw new FileNotFoundException("File not found [" + path + "]", path);
        var res = string.Empty;

        using (var fs = File.OpenRead(path))
        using (var sr = new StreamReader(fs, Encoding.GetEncoding(1251)))
        {
            res = sr.ReadToEnd();
        }
        return res;
    }

    private static DbAddressSpaceStorage GetStorage(IDalFactory dalFactory, string[] scriptsPathes, ILogger<DbAddressSpaceStorage> logger)
    {
        if (scriptsPathes == null || scriptsPathes.Length == 0)
            return new DbAddressSpaceStorage(dalFactory, logger);

        var dbCreator = new string[scriptsPathes.Length];
        for (int i = 0; i < scriptsPathes.Length; i++)
        {
            var scriptPath = scriptsPathes[i];
            try
            {
                dbCreator[i] = GetScript(scriptPath);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Сбой при получении скрипта создания AddressSpace");
                dbCreator[i] = string.Empty;
            }
        }
        return new DbAddressSpaceStorage(dalFactory, logger) { CreateAddressSpaceScripts = dbCreator };
    }

    private static readonly string[] _createAddressSpacePsqlStringNames = new[]
    {
        Path.Combine("Postgres", "1 CreateAddressSpace.psql"),
        Path.Combine("Postgres", "3 CreateMeterings.psql")
    };

    private static string[] GetPathToCreateAddressSpacePsqlScript(string pathToScripts)
    {
        return _createAddressSpacePsqlStringNames.Select(script => Path.Combine(pathToScripts, script)).ToArray();
    }
}
