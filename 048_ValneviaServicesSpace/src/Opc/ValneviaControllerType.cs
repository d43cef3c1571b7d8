namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// VALNEVIA controller type
    /// </summary>
    public enum ValneviaControllerType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// ARK
        /// </summary>
        Ark = 0,

        /// <summary>
        /// АРК-2
        /// </summary>
        Ark2 = 1,

        /// <summary>
        /// АРК-2 УСО
        /// </summary>
        Ark2Uso = 2,

        /// <summary>
        /// АРК-2 Оптим
        /// </summary>
        Ark2Optim = 3,

        /// <summary>
        /// ЦП-2 (Ога)
        /// </summary>
        CP2OldStructure = 4,

        /// <summary>
        /// ЦП-2 (RPack)
        /// </summary>
        CP2NewStructure = 5,

        /// <summary>
        /// МП-2 (4 очереди)
        /// </summary>
        Mp2_4 = 6,

        /// <summary>
        /// МП-1 (3 очереди)
        /// </summary>
        Mp1_3 = 7,

        /// <summary>
        /// КПР
        /// </summary>
        Kpr = 10
    }
}
