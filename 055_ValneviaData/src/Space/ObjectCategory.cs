/*
 * Serializable object category whose only member is MetersElectric with value 1.
 */
using System;
using Valnevia.Data.Space;
namespace Valnevia.Data.Space
{
    [Serializable]
    public enum ObjectCategory
    {
        /// <summary>
        /// Meter
        /// </summary>
        MetersElectric = 1,
    }
}
