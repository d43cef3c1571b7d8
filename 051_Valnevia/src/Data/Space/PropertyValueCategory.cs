/*
 * Numeric codes for the kind of value a property holds. The values are explicit and sparse, and
 * GridStrBitMask (30) is declared before GridBitMask (31).
 */
namespace Valnevia.Data.Space
{
    public enum PropertyValueCategory
    {
        SignedInteger = 3, 
        Float = 5, 
        DateTime = 7, 
        String = 8, 
        Array = 9, 
        Flag = 11, 
        Date = 12, 
        Time = 13, 
        UnsignedInteger = 19, 
        WinFolderPath = 21, 
        WinFilePath = 22, 
        QnxFolderPath = 23, 
        QnxFilePath = 24, 
        GridBitMask = 31, 
        GridStrBitMask = 30, 
        Password = 50, 
        DateTimeUtc = 51, 
        FormulaCalculate = 100
    ,BinaryMask = 101
    ,DecimalMask = 102
} 
}
