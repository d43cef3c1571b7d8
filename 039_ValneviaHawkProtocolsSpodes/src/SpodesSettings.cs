using System.Diagnostics;
using System.Reflection;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Представляет настройки протокола Spodes для взаимодействия с ОИУ.
/// </summary>
public sealed record SpodesSettings
{
    /// <summary>
    /// Both constructors are private, so the factory methods are the only way to build settings. A
    /// `with` expression on this record can still set any init property directly, which skips the
    /// default address and the key normalization done here.
    /// </summary>
    private SpodesSettings(string password, short clientAddress, short serverLogicalAddress, AddressSize addressSize, short? deviceAddress, ushort maxTXRXSize, ushort maxPduSize)
    {
        // A null device address falls back to a fixed value per address size: 127 for Two and
        // 16383 for Four. Any other size gets 0. An explicit address, including 0, is kept as
        // given.
        deviceAddress ??= addressSize switch
        {
            AddressSize.Two => 127,
            AddressSize.Four => 16383,
            _ => (short)0
        };
        LogicalServerAddress = serverLogicalAddress;
        Password = password;
        PhysicalServerAddress = deviceAddress.Value;
        ClientAddress = clientAddress;
        ServerAddressSize = addressSize;
        MaxPduSize = maxPduSize;
        MaxTXRXSize = maxTXRXSize;
        // These defaults mean no security. The chained constructor changes only the algorithm
        // unless it is GMAC, so every non-GMAC instance keeps empty keys, an empty system title
        // and policy None.
        SecurityPolicy = SecurityPolicy.None;
        EncryptionAlgorithm = EncryptionAlgorithm.None;
        ClientSystemTitle = string.Empty;
        AuthenticationKey = string.Empty;
        EncryptionKey = string.Empty;
        // The counter starts at 1 even when no encryption is used.
        InvocationCounter = 1;
    }

    /// <summary>
    /// The policy, keys and invocation counter are applied only for GMAC. For any other algorithm
    /// they are ignored, even when passed, and the defaults above remain.
    /// </summary>
    private SpodesSettings(string password, short clientAddress, short serverLogicalAddress, AddressSize addressSize, short? deviceAddress, ushort maxTXRXSize, ushort maxPduSize, EncryptionAlgorithm algorithm, SecurityPolicy policy = SecurityPolicy.None, string authenticationKey = "", string encryptionKey = "", uint invocationCounter = 1)
        : this(password, clientAddress, serverLogicalAddress, addressSize, deviceAddress, maxTXRXSize, maxPduSize)
    {
        EncryptionAlgorithm = algorithm;
        if (algorithm == EncryptionAlgorithm.GMAC)
        {
            SecurityPolicy = policy;
            // Keys are measured in characters, not bytes. After removing spaces and hyphens, each
            // key is cut or right-padded with '0' to exactly 32 characters.
            int keyLength = 32;
            // The key must not be null, because Replace is called on it directly and would throw.
            AuthenticationKey = authenticationKey;
            AuthenticationKey = AuthenticationKey.Replace(" ", null);
            AuthenticationKey = AuthenticationKey.Replace("-", null);
            // Example: "00 11-22" becomes "001122", which is then padded with 26 '0' characters. A
            // 40-character input keeps only its first 32 characters.
            AuthenticationKey = StringResize(AuthenticationKey, keyLength, '0');
            EncryptionKey = encryptionKey;
            EncryptionKey = EncryptionKey.Replace(" ", null);
            EncryptionKey = EncryptionKey.Replace("-", null);
            EncryptionKey = StringResize(EncryptionKey, keyLength, '0');
            InvocationCounter = invocationCounter;
            ClientSystemTitle = "MIRP" + GetVersion();
            ClientSystemTitle = StringResize(ClientSystemTitle, 8, '0');
        }
    }

    /// <summary>
    /// Создает параметры подключения для указанного уровня доступа.
    /// </summary>
    /// <param name="password">Пароль доступа, должен совпадать с паролем в приборе учета.</param>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForReader(string password, AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        return new SpodesSettings(password, AccessLevel.Reader.ToClientAddress(), AccessLevel.Reader.ToServerAddress(), addressSize, deviceAddress, maxTXRXSize, maxPduSize);
    }

    /// <summary>
    /// Создает параметры подключения для указанного уровня доступа.
    /// </summary>
    /// <param name="password">Пароль доступа, должен совпадать с паролем в приборе учета.</param>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForConfigurator(string password, AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        return new SpodesSettings(password, AccessLevel.Configurator.ToClientAddress(), AccessLevel.Configurator.ToServerAddress(), addressSize, deviceAddress, maxTXRXSize, maxPduSize);
    }

    /// <summary>
    /// Создает параметры подключения для уровня доступа администратора.
    /// </summary>
    /// <param name="password">Пароль доступа, должен совпадать с паролем в приборе учета.</param>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForAdministrator(string password, AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        // This uses the configurator level with the flag set, unlike ForConfigurator. The client
        // address and the server address are both taken from the same level and flag, so they stay
        // paired.
        return new SpodesSettings(password, AccessLevel.Configurator.ToClientAddress(true), AccessLevel.Configurator.ToServerAddress(true), addressSize, deviceAddress, maxTXRXSize, maxPduSize);
    }

    /// <summary>
    /// Создает параметры подключения для уровня доступа пользователя сетями.
    /// </summary>
    /// <param name="password">Пароль доступа, должен совпадать с паролем в приборе учета.</param>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForUser(string password, AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        // This uses the reader level with the flag set, unlike ForReader, which passes no flag.
        return new SpodesSettings(password, AccessLevel.Reader.ToClientAddress(true), AccessLevel.Reader.ToServerAddress(true), addressSize, deviceAddress, maxTXRXSize, maxPduSize);
    }

    /// <summary>
    /// Создает параметры подключения для частного уровня доступа для чтения профиля ЛП.
    /// </summary>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForValneviaGuest(AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        // No password is sent at this level. It is the guest level with the flag set, unlike
        // ForGuest.
        return new SpodesSettings(string.Empty, AccessLevel.Guest.ToClientAddress(true), AccessLevel.Guest.ToServerAddress(true), addressSize, deviceAddress, maxTXRXSize, maxPduSize);
    }

    /// <summary>
    /// Создает параметры подключения для публичного уровня доступа для чтения мощности.
    /// </summary>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForGuest(AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        return new SpodesSettings(string.Empty, AccessLevel.Guest.ToClientAddress(), AccessLevel.Guest.ToServerAddress(), addressSize, deviceAddress, maxTXRXSize, maxPduSize);
    }

    /// <summary>
    /// Создает параметры подключения для уровня доступа поставщика с аутенфикацией AES.
    /// </summary>
    /// <param name="password">Пароль доступа, должен совпадать с паролем в приборе учета.</param>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForConfiguratorAES(string password, AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue)
    {
        // Only the algorithm changes for AES. The password is still used, and the keys and the
        // system title stay empty, because they are filled only for GMAC.
        return new SpodesSettings(password, AccessLevel.Configurator.ToClientAddress(), AccessLevel.Configurator.ToServerAddress(), addressSize, deviceAddress, maxTXRXSize, maxPduSize, EncryptionAlgorithm.AES, SecurityPolicy.None);
    }

    /// <summary>
    /// Создает параметры подключения для уровня доступа поставщика с аутенфикацией GMAC.
    /// </summary>
    /// <param name="authenticationKey">Ключ аутенфикации, должен совпадать с ключом в приборе учета.</param>
    /// <param name="encryptionKey">Ключ шифрования, должен совпадать с ключом в приборе учета.</param>
    /// <param name="addressSize">Физический тип адреса устройства.</param>
    /// <param name="deviceAddress">Физический адрес устройства, если не указан, используется широковещательный адрес.</param>
    /// <param name="maxTXRXSize">Максимальный размер пакета данных уровня HDLC.</param>
    /// <param name="maxPduSize">Максимальный размер пакета данных уровня DLMS.</param>
    /// <param name="policy">Политика безопасности.</param>
    /// <param name="invocationCounter">Счетчик безопасности.</param>
    /// <returns>Созданные параметры подключения.</returns>
    public static SpodesSettings ForConfiguratorGMAC(string authenticationKey, string encryptionKey, AddressSize addressSize, short? deviceAddress = null, ushort maxTXRXSize = 128, ushort maxPduSize = ushort.MaxValue, SecurityPolicy policy = SecurityPolicy.None, uint invocationCounter = 1)
    {
        // The password is empty here. The two keys, the policy and the counter are passed on and
        // normalized by the chained constructor.
        return new SpodesSettings(string.Empty, AccessLevel.Configurator.ToClientAddress(), AccessLevel.Configurator.ToServerAddress(), addressSize, deviceAddress, maxTXRXSize, maxPduSize, EncryptionAlgorithm.GMAC, policy, authenticationKey, encryptionKey, invocationCounter);
    }

    /// <summary>
    /// Адрес физического устройства.
    /// </summary>
    public short PhysicalServerAddress { get; init; }

    /// <summary>
    /// Адрес логического устройства.
    /// </summary>
    public short LogicalServerAddress { get; init; }

    /// <summary>
    /// Физический тип адреса устройства.
    /// </summary>
    public AddressSize ServerAddressSize { get; init; }

    /// <summary>
    /// Physical client address.
    /// </summary>
    public short ClientAddress { get; init; }

    /// <summary>
    /// Пароль доступа, должен совпадать с паролем в приборе учета.
    /// </summary>
    public string Password { get; init; }

    /// <summary>
    /// Максимальный размер пакета данных уровня DLMS.
    /// </summary>
    public ushort MaxPduSize { get; init; }

    /// <summary>
    /// Максимальный размер пакета данных уровня HDLC.
    /// </summary>
    public ushort MaxTXRXSize { get; init; }

    /// <summary>
    /// Политика безопасности.
    /// </summary>
    public SecurityPolicy SecurityPolicy { get; init; }

    /// <summary>
    /// Алгоритм шифрования.
    /// </summary>
    public EncryptionAlgorithm EncryptionAlgorithm { get; init; }

    /// <summary>
    /// Ключ аутентификации.
    /// </summary>
    public string AuthenticationKey { get; init; }

    /// <summary>
    /// Ключ шифрования.
    /// </summary>
    public string EncryptionKey { get; init; }

    /// <summary>
    /// System title.
    /// </summary>
    public string ClientSystemTitle { get; init; }

    /// <summary>
    /// Счетчик.
    /// </summary>
    public uint InvocationCounter { get; init; }

    /// <summary>
    /// The result is always exactly the requested length. Longer input is cut from the right,
    /// shorter input is padded on the right, and input of equal length is returned unchanged.
    /// Example: ("ABC", 5, '0') gives "ABC00".
    /// </summary>
    private static string StringResize(string s, int length, char pad)
    {
        if (s.Length > length)
        {
            return s[..length];
        }
        else
        {
            return s.PadRight(length, pad);
        }
    }

    private static string GetVersion()
    {
        // A missing file version gives an empty string, so the caller still gets a usable prefix.
        return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion?.ToString() ?? "";
    }
}
