using System;

namespace Valnevia.Hawk.Protocols.Spodes
{
#pragma warning disable 1591
    /// <summary>
    /// The byte values are the DLMS type tags written on the wire, so they must not be renumbered.
    /// Declaration order is not numeric order: BinaryCodedDecimal (0x0D) comes before StringUTF8
    /// (0x0C).
    /// </summary>
    public enum DataType : byte
    {
        // значения типов данных
        None = 0, // нет значения
        Boolean = 0x03, // булевский тип. 1-истина, 0-нет.
        BitString = 0x04, // биты. Длинна может быть указана, а может быть неопределенной и выделится 
        //необходимая память
        Int32 = 0x05, // 32-битное целое со знаком
        UInt32 = 0x06, // 32-битное целое без знака
        OctetString = 0x09, // массив байт. Длинна может быть указана, а может быть неопределенной и выделится 
        //необходимая память
        String = 0x0A, // строки / массив символов
        BinaryCodedDecimal = 0x0D,
        StringUTF8 = 0x0C, // UTF8 строки
        Int8 = 0x0F, // 8-битное целое со знаком
        Int16 = 0x10, // 16-битное целое со знаком
        UInt8 = 0x11, // 8-битное целое без знака
        UInt16 = 0x12, // 16-битное целое без знака
        Int64 = 0x14, // 64-битное целое со знаком
        UInt64 = 0x15, // 64-битное целое без знака
        Enum = 0x16, // енумератор значения
        Float32 = 0x17, // 32-битное вещественное, согласно стандарту IEEE-754
        Float64 = 0x18, // 64-битное вещественное, согласно стандарту IEEE-754
        DateTime = 0x19, // структура, содержащая дату/время подобно типу char[12] библиотеки "CANSPEC"
        Date = 0x1A, // структура, содержащая дату подобно типу char[5] библиотеки "CANSPEC"
        Time = 0x1B, // структура, содержащая время подобно типу char[5] библиотеки "CANSPEC"
        // это компизитные типы данных
        Array = 0x01, // массив данных. Все элементы одного типа
        Structure = 0x02, // структура данных. Все элементы могут иметь разный тип.
        CompactArray = 0x13, // сжатый массив данных. Все элементы одного типа.
    }
#pragma warning restore 1591

	/// <summary>
	/// Алгоритмы шифрования
	/// </summary>
	public enum EncryptionAlgorithm : byte
	{
		/// <summary>
		/// Без шифрования
		/// </summary>
		None = 0x00,

		GMAC = 0x01,
		AES = 0x03,
		NoEncryption = None,
	}
}
