/*
 * Holds one fixed lookup table that maps Russian option labels to English text. The table is built
 * once, when the class is first used, and is exposed through a single public static field.
 */
using System.Collections.Generic;

namespace Valnevia.Controls.Smart.ViewModel;
public static class ComboBoxLanguageDictionary
{
    /// <summary>
    /// Keys are matched exactly with the default string comparer, so spelling, case and spacing
    /// must agree. The indexer throws KeyNotFoundException for a label that is not in the table,
    /// and TryGetValue returns false for it. The collection initializer adds each pair with Add, so
    /// a repeated key would throw while the type initializes and leave the class unusable. The keys
    /// "Авто" and "Aвто" differ in their first letter (Cyrillic against Latin A), so both are kept
    /// and both map to "Auto". The field is not readonly, so the whole table can be replaced from
    /// outside.
    /// </summary>
    public static Dictionary<string, string> ComboBoxLangDictionary = new ()
    {
        { "Да" , "Yes" },
        { "Нет" , "No" },
        { "Администратор" , "Administrator" },
        { "Пользователь" , "User" },
        { "Гость" , "Guest" },
        { "1 Байт" , "1 Byte" },
        { "2 Байта" , "2 Bytes" },
        { "4 Байта" , "4 Bytes" },
        { "Выкл." , "Off" },
        { "Вкл." , "On" },
        { "Администратор МИР" , "VALNEVIA administrator" },
        { "Конфигуратор СПОДЭС" , "SPODES configurator" },
        { "Считыватель СПОДЭС" , "SPODES reader" },
        { "Удаленная станция" , "Remote station" },
        { "Базовая станция" , "Base station" },
        { "Авто" , "Auto" },
        { "Схема 3 ВаттМ" , "Scheme 3 WattM" },
        { "Схема 2 ВаттМ" , "Scheme 2 WattM" },
        { "Отключено" , "Disabled" },
        { "Фаза ABC" , "Phase ABC" },
        { "Фаза A" , "Phase A" },
        { "Фаза B" , "Phase B" },
        { "Фаза C" , "Phase C" },
        { "Активная энергия" , "Active energy" },
        { "Реактивная энергия" , "Reactive energy" },
        { "Запрещено" , "Forbidden" },
        { "Разрешено" , "Permitted" },
        { "По расписанию" , "On schedule" },
        { "По звонку" , "On call" },
        { "Не задан" , "Not set" },
        { "Aвто" , "Auto" },
        { "0*CSD 5*Сервер 4*Клиент" , "0*CSD 5*Server 4*Client" },
        { "1*CSD 1*Сервер 4*Клиент" , "1*CSD 1*Server 4*Client" },
        { "Ethernet порт 1" , "Ethernet port 1" },
        { "Ethernet порт 2" , "Ethernet port 2" },
        { "Ethernet порт 3" , "Ethernet port 3" },
        { "Ethernet порт 4" , "Ethernet port 4" },
        { "GSM клиент 1" , "GSM client 1" },
        { "GSM клиент 2" , "GSM client 2" },
        { "GSM клиент 3" , "GSM client 3" },
        { "GSM клиент 4" , "GSM client 4" },
        { "GSM сервер 1" , "GSM server 1" },
        { "GSM сервер 2" , "GSM server 2" },
        { "GSM сервер 3" , "GSM server 3" },
        { "GSM сервер 4" , "GSM server 4" },
        { "Клиент" , "Client" },
        { "Сервер" , "Server" },
        { "Публичный клиент СПОДЭС" , "SPODES public client" },
        { "Считыватель показаний СПОДЭС" , "SPODES readout reader" },
        { "COM-порт" , "COM-port" },
        { "МБ-02" , "MB-02" },
        { "Включение нагрузки" , "Turn on load" },
        { "Разблокировка для включения с кнопок" , "Unlock for switching on with buttons" },
    };
}
