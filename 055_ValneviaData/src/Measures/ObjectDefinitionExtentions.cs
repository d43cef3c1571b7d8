/*
 * Converts a Space.Quality code into the CIM quality model. GetQualityInternalFromGridQuality
 * sorts each listed numeric code into one of six QualityInternal groups and throws for anything
 * else. ToCimQuality then wraps that result, together with the SCADA source, in a CIM.Quality.
 */
using System;
using Valnevia.Data.Measures.CIM;
using Valnevia.Data.Measures.Limits;
using Valnevia.Data.Space;

namespace Valnevia.Data.Measures
{
    public static class ObjectDefinitionExtentions
    {
        /// <summary>
        /// Goes through GetQualityInternalFromGridQuality, so an unlisted quality makes this method
        /// throw ArgumentException as well.
        /// </summary>
        public static CIM.Quality ToCimQuality(this Space.Quality quality, Validity validity, SourceScada sourceScada)
        {
            QualityInternal qualityInt = quality.GetQualityInternalFromGridQuality();
            return new CIM.Quality(qualityInt, sourceScada);
        }

        /// <summary>
        /// A plain switch on exact values with no bit masking. For example, 192 and 193 both give
        /// Good, while 194 is not listed, falls to the default and throws.
        /// </summary>
        public static QualityInternal GetQualityInternalFromGridQuality(this Space.Quality quality)
        {
            switch (quality)
            {
                /* Good */
                case (Space.Quality) 192:
                case (Space.Quality) 193:
                case (Space.Quality) 206:
                case (Space.Quality) 216:
                case (Space.Quality) 220:
                case (Space.Quality) 224:
                case (Space.Quality) 228:
                case (Space.Quality) 232:
                case (Space.Quality) 240:
                case (Space.Quality) 244:
                case (Space.Quality) 248:
                case (Space.Quality) 252:
                    return QualityInternal.Good;

                /*Bad*/
                case (Space.Quality) 0:
                case (Space.Quality) 4:
                case (Space.Quality) 8:
                case (Space.Quality) 12:
                case (Space.Quality) 16:
                case (Space.Quality) 17:
                case (Space.Quality) 18:
                case (Space.Quality) 24:
                case (Space.Quality) 28:
                case (Space.Quality) 2048:
                    return QualityInternal.Bad;
                /*Invalid*/
                case (Space.Quality) 20:
                case (Space.Quality) 68:
                    return QualityInternal.Invalid;

                /* NotUpdated */
                case (Space.Quality) 80:
                case (Space.Quality) 81:
                case (Space.Quality) 82:
                    return QualityInternal.NotUpdated;

                /* Old */
                case (Space.Quality) 84:
                case (Space.Quality) 85:
                case (Space.Quality) 86:
                    return QualityInternal.Old;

                /* Held */
                case (Space.Quality) 64:
                case (Space.Quality) 65:
                case (Space.Quality) 66:
                case (Space.Quality) 88:
                    return QualityInternal.Held;

                // Every value not named in a case above ends up here. A new quality code needs its
                // own case, or the conversion fails with a message that includes the value.
                default:
                    throw new ArgumentException($"Сбой при конвертации Grid.Quality => Cim.QualityInternal. Неизвестный тип Grid.Quality = {quality}");
            }
            
        }
    }
}
