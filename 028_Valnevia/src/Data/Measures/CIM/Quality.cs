/*
 * Stores a measurement's quality as an integer bit mask of QualityInternal flags plus a source
 * code, both serialized as ints, and derives a three-level Validity from the mask. Each boolean
 * flag property reads one bit, but setting a flag to true replaces the whole mask, keeping only an
 * existing Aggregated bit, while setting it to false clears just that bit; OperatorBlocked is
 * always written together with OldData. QualityAggregator ORs the qualities of several inputs into
 * one union mask, turns NoData into NotAllData once any input was Ok, and reduces the union to the
 * single most severe flag by a fixed priority list.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Valnevia.Utils;

namespace Valnevia.Data.Measures.CIM
{
    /// <summary>
    /// Достоверность измерения
    /// </summary>
    [DataContract]
    public class Quality
    {
        #region Internal fields
        /// <summary>
        /// Raw QualityInternal bits; written only through SetQualityInternal, except by the int
        /// constructor, which stores its argument unchanged.
        /// </summary>
        [DataMember] private int _quality;
        /// <summary>
        /// SourceScada value kept as an int so both fields serialize as plain numbers; the Source
        /// property casts it in both directions.
        /// </summary>
        [DataMember] private int _sourceScada;

        /// <summary>
        /// Any one of these bits makes GetValidity return INVALID, whatever else is set, because
        /// this mask is checked first.
        /// </summary>
        private const QualityInternal MaskForINVALIDValidity = QualityInternal.BadReference 
                                                       | QualityInternal.Failure 
                                                       | QualityInternal.Oscillatory 
                                                       | QualityInternal.OutOfRange
                                                       | QualityInternal.Overflow
                                                       | QualityInternal.Damaged 
                                                       | QualityInternal.NoData 
                                                       | QualityInternal.Substituted 
                                                       | QualityInternal.Default;
        
        /// <summary>
        /// Checked only after the INVALID mask matches nothing, so Suspect|Failure is INVALID while
        /// Suspect|Test is QUESTIONABLE.
        /// </summary>
        private const QualityInternal MaskForQUESTIONABLEValidity = QualityInternal.EstimatorReplaced 
                                                             | QualityInternal.OldData 
                                                             | QualityInternal.OperatorBlocked 
                                                             | QualityInternal.Suspect 
                                                             | QualityInternal.Partial 
                                                             | QualityInternal.NotAllData;
        
        /// <summary>
        /// GOOD needs a Test or Aggregated bit, or a mask exactly equal to Ok, with no bit from
        /// either mask above.
        /// </summary>
        private const QualityInternal MaskForGOODValidity = QualityInternal.Test | QualityInternal.Aggregated;
        
#endregion
        /// <summary>
        /// Конструктор
        /// </summary>
        public Quality()
        { 
            // Goes through the InternalQuality setter; the fresh _quality holds no Aggregated bit
            // to carry over, so the mask becomes exactly Ok.
            InternalQuality = QualityInternal.Ok;
            Source = SourceScada.Process;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="quality">Признаки достоверности</param>
        /// <param name="source">Источник измерения</param>
        public Quality(QualityInternal quality, SourceScada source)
        { 
            // The setter replaces the whole mask; a lone OperatorBlocked is stored as
            // OperatorBlocked|OldData, but a combination containing it is stored as given.
            InternalQuality = quality;
            Source = source;
        }

        /// <summary>
        /// Copies the raw integers through the int constructor, so the clone holds the same bits
        /// without passing through SetQualityInternal.
        /// </summary>
        public Quality Clone()
        {
            return new Quality(this._quality, _sourceScada);
        }
        
        /// <summary>
        /// Restores a quality from integers such as those returned by GetInternalValues; no flag
        /// adjustment is applied to them.
        /// </summary>
        public Quality(int qual, int source)
        {
            _quality = qual;
            _sourceScada = source;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Quality))
                return false;
            var other = obj as Quality;
            // Reading Validity runs GetValidity on both objects, so a mask it cannot classify
            // throws here as well.
            return other.InternalQuality == InternalQuality && other.Validity == Validity && other.Source == Source;
        }

        public override int GetHashCode() 
        {
            // Combines the same three values that Equals compares, so equal qualities hash alike.
            return InternalQuality.GetHashCode() ^ Validity.GetHashCode() ^ Source.GetHashCode();
        }

        /// <summary>
        /// Emits the name of every set flag in this fixed order, then Source and Validity; a mask
        /// of Suspect from Process gives "[Suspect, Source=Process, Validity=QUESTIONABLE]".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            
            if (BadReference)
                AddToString(sb, nameof(BadReference));

            if (EstimatorReplaced)
                AddToString(sb, nameof(EstimatorReplaced));

            if (Failure)
                AddToString(sb, nameof(Failure));

            if (OldData)
                AddToString(sb, nameof(OldData));

            if (OperatorBlocked)
                AddToString(sb, nameof(OperatorBlocked));

            if (Oscillatory)
                AddToString(sb, nameof(Oscillatory));

            if (OutOfRange)
                AddToString(sb, nameof(OutOfRange));

            if (Overflow)
                AddToString(sb, nameof(Overflow));

            if (Suspect)
                AddToString(sb, nameof(Suspect));

            if (Test)
                AddToString(sb, nameof(Test));

            if (Aggregated)
                AddToString(sb, nameof(Aggregated));

            // Ok is listed only when the whole mask equals Ok or Aggregated, so an Aggregated-only
            // quality prints both Aggregated and Ok.
            if (Ok)
                AddToString(sb, nameof(Ok));

            if (Partial)
                AddToString(sb, nameof(Partial));

            if (NotAllData)
                AddToString(sb, nameof(NotAllData));

            if (Damaged)
                AddToString(sb, nameof(Damaged));

            if (NoData)
                AddToString(sb, nameof(NoData));

            if (Default)
                AddToString(sb, nameof(Default));

            if (Substituted)
                AddToString(sb, nameof(Substituted));
            
            // Source and Validity are always appended, so the text always has at least these two
            // entries inside the brackets.
            AddToString(sb, nameof(Source), Source);
            AddToString(sb, nameof(Validity), Validity);
            
            return string.Concat("[", sb.ToString(), "]");
        }

        /// <summary>
        /// Puts ", " before every item but the first and adds "=value" only when a value is passed,
        /// so flags print as bare names and the source as Source=Process.
        /// </summary>
        private void AddToString(StringBuilder builder, string propertyName, object value = null)
        {
            if (builder.Length > 0)
                builder.Append(", ");

            builder.Append(propertyName);

            if (value != null)
            {
                builder.Append("=");
                builder.Append(value);
            }
        }

        /// <summary>
        /// Returns the raw integers, which the int constructor accepts back for an exact round
        /// trip.
        /// </summary>
        public void GetInternalValues(out int q, out int s)
        {
            q = _quality;
            s = _sourceScada;
        }

        /// <summary>
        /// Значение параметра является недействительным из-за плохого ссылочного значения
        /// </summary>
        public bool BadReference
        {
            // Each flag getter here and below is true when its bit is set; each setter passes the
            // flag to SetQualityInternal, so setting true replaces all other bits and setting
            // false clears only this one.
            get => HasAnyFlag(InternalQuality, QualityInternal.BadReference);
            set => SetQualityInternal(QualityInternal.BadReference, value);
        }

        /// <summary>
        /// Значение, полученное с использованием функции состояний может быть некорректным, так как один или больше входных сигналов использовали недостоверные или "выбитые" значения
        /// </summary>
        public bool EstimatorReplaced
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.EstimatorReplaced);
            set => SetQualityInternal(QualityInternal.EstimatorReplaced, value);
        }

        /// <summary>
        /// Значение является недействительным из-за аппаратной неисправность каналов данных, модуля или устройства
        /// </summary>
        public bool Failure
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Failure);
            set => SetQualityInternal(QualityInternal.Failure, value);
        }

        /// <summary>
        /// Значение старше, чем отведено для того, чтобы быть определенным достоверным
        /// </summary>
        public bool OldData
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.OldData);
            // Clearing OldData leaves OperatorBlocked set, whereas clearing OperatorBlocked also
            // clears OldData.
            set => SetQualityInternal(QualityInternal.OldData, value);
        }

        /// <summary>
        /// Значение недействительное из-за ручной блокировки
        /// </summary>
        public bool OperatorBlocked
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.OperatorBlocked);
            // SetQualityInternal widens OperatorBlocked to OperatorBlocked|OldData, so setting it
            // true stores both bits and setting it false clears both.
            set => SetQualityInternal(QualityInternal.OperatorBlocked, value);
        }

        /// <summary>
        /// Значение является недействительным, так как оно получено с помощью осциллографических датчиков, установка которых не предусматривает аналого-цифровое преобразование 
        /// </summary>
        public bool Oscillatory
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Oscillatory);
            set => SetQualityInternal(QualityInternal.Oscillatory, value);
        }

        /// <summary>
        /// Значение недостоверно, так как оно выходит за значения с максимально-минимальными границами
        /// </summary>
        public bool OutOfRange
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.OutOfRange);
            set => SetQualityInternal(QualityInternal.OutOfRange, value);
        }

        /// <summary>
        /// Значение параметра является недействительным из-за переполнения
        /// </summary>
        public bool Overflow
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Overflow);
            set => SetQualityInternal(QualityInternal.Overflow, value);
        }

        /// <summary>
        /// Значение является недостоверным из-за условий некорректной работы 
        /// </summary>
        public bool Suspect
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Suspect);
            set => SetQualityInternal(QualityInternal.Suspect, value);
        }

        /// <summary>
        /// Выключение канала - значения отличается от нуля. Не определено количество - часов, минут, секунд
        /// </summary>
        public bool Test
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Test);
            set => SetQualityInternal(QualityInternal.Test, value);
        }

        /// <summary>
        /// Значение является "суммой" по более чем одной точке измерения
        /// </summary>
        public bool Aggregated
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Aggregated);
            // Aggregated is the only flag ORed into the existing bits instead of replacing them;
            // once set, every later replacing set keeps it.
            set => SetQualityInternal(QualityInternal.Aggregated, value);
        }
        
        /// <summary>
        /// Значение измерения является нормальным. Отсутствуют флаги Invalid, Questionable и Good
        /// </summary>
        public bool Ok
        {
            // True only for a mask exactly equal to Ok or to Aggregated; Ok combined with any
            // other bit reads as false.
            get => InternalQuality == QualityInternal.Ok || InternalQuality == QualityInternal.Aggregated;
            // Setting true replaces the mask with Ok, keeping a present Aggregated; setting false
            // clears only the Ok bits.
            set => SetQualityInternal(QualityInternal.Ok, value);
        }

        /// <summary>
        /// Частичный вычисленный - PEPV классификация
        /// </summary>
        public bool Partial
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Partial);
            set => SetQualityInternal(QualityInternal.Partial, value);
        }

        /// <summary>
        /// Не все источники показали, что произошла потеря целостности данных
        /// </summary>
        public bool NotAllData
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.NotAllData);
            set => SetQualityInternal(QualityInternal.NotAllData, value);
        }

        /// <summary>
        /// Значение параметра недействительно из-за неверных данных 
        /// </summary>
        public bool Damaged
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Damaged);
            set => SetQualityInternal(QualityInternal.Damaged, value);
        }
        
        /// <summary>
        /// Значение указывает на то, что отсутствует защита
        /// </summary>
        public bool NoData
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.NoData);
            set => SetQualityInternal(QualityInternal.NoData, value);
        }
        
        /// <summary>
        /// Значение является замещающим, например, ручным вводом, проверочным значением, расчетным значением и пр. 
        /// </summary>
        public bool Substituted
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Substituted);
            set => SetQualityInternal(QualityInternal.Substituted, value);
        }
        
        /// <summary>
        /// Определенное по умолчанию значение 
        /// </summary>
        public bool Default
        {
            get => HasAnyFlag(InternalQuality, QualityInternal.Default);
            set => SetQualityInternal(QualityInternal.Default, value);
        }

        public QualityInternal InternalQuality
        {
            get => (QualityInternal) _quality;
            // Assigns the whole mask: the value replaces the current bits, with a present
            // Aggregated bit carried over.
            set => SetQualityInternal(value, true);
        }
        
        /// <summary>
        /// Computed from the current mask on each read; not stored or serialized.
        /// </summary>
        public Validity Validity => GetValidity();

        public SourceScada Source
        {
            get => (SourceScada) _sourceScada;
            set => _sourceScada = (int) value;
        }

        /// <summary>
        /// Single write path for the mask. With Suspect|Aggregated stored, Failure = true stores
        /// Failure|Aggregated and drops Suspect; Aggregated = true on Suspect stores
        /// Suspect|Aggregated; Suspect = false on Suspect|Aggregated leaves Aggregated.
        /// </summary>
        private void SetQualityInternal(QualityInternal qualityInternal, bool isSet)
        {
            // An equality test, so only a lone OperatorBlocked is widened; this widening also
            // makes clearing OperatorBlocked clear OldData.
            if (qualityInternal == QualityInternal.OperatorBlocked)
                qualityInternal |= QualityInternal.OldData;
            
            if (isSet)
            {
                // Decided before Aggregated may be ORed in below, so only a request for exactly
                // Aggregated merges into the existing bits.
                var addOnly = qualityInternal == QualityInternal.Aggregated;

                // An Aggregated bit already present survives any replacing set.
                if (HasAnyFlag(_quality, QualityInternal.Aggregated))
                    qualityInternal |= QualityInternal.Aggregated;

                if (addOnly)
                    _quality |= (int) qualityInternal;
                else _quality = (int) qualityInternal;
                
                return;
            }

            // Removes every bit of the given value and leaves all other bits untouched.
            _quality &= ~(int)qualityInternal;
        }

        /// <summary>
        /// Checks the masks from worst to best; the first one with any matching bit decides.
        /// </summary>
        private Validity GetValidity()
        {
            if (HasAnyFlag(InternalQuality, MaskForINVALIDValidity))
                return Validity.INVALID;
            
            if (HasAnyFlag(InternalQuality, MaskForQUESTIONABLEValidity))
                return Validity.QUESTIONABLE;
            
            if (HasAnyFlag(InternalQuality, MaskForGOODValidity) || InternalQuality == QualityInternal.Ok)
                return Validity.GOOD;
            
            // Reached when no bit of the three masks is set and the mask is not exactly Ok.
            throw new ArgumentOutOfRangeException("Неизвестный тип InternalQuality");
        }

        /// <summary>
        /// Both overloads return true when any bit of flags is set, not all of them; they differ
        /// only in taking the mask as an enum or as a raw int.
        /// </summary>
        private bool HasAnyFlag(QualityInternal quality, QualityInternal flags)
        {
            return (quality & flags) != 0;
        }

        private bool HasAnyFlag(int quality, QualityInternal flags)
        {
            return (quality & (int) flags) != 0;
        }
    }

    /// <summary>
    /// AddToAggregation is called once per input, then GetResult or GetResultAsQualityInternal
    /// reduces the collected union to one flag plus a fixed extra.
    /// </summary>
    public class QualityAggregator
    {
        /// <summary>
        /// Flags from most to least severe; the reduced result is the first entry whose bit is in
        /// the union, so NoData outranks every other flag and Ok comes last.
        /// </summary>
        private static readonly QualityInternal[] QualityPriorities = new[]
        {
            QualityInternal.NoData,
            QualityInternal.Damaged,
            QualityInternal.Failure,     
            QualityInternal.BadReference, 
            QualityInternal.Overflow,     
            QualityInternal.OutOfRange,   
            QualityInternal.Oscillatory, 
            QualityInternal.Substituted,  
            QualityInternal.Default,     
            QualityInternal.OldData,       
            QualityInternal.NotAllData, 
            QualityInternal.Partial,       
            QualityInternal.Suspect,   
            QualityInternal.EstimatorReplaced,
            QualityInternal.OperatorBlocked, 
            QualityInternal.Test,         
            QualityInternal.Aggregated,
            QualityInternal.Ok
        };

        /// <summary>
        /// Set once any Ok input has arrived; from then on NoData inputs are counted as NotAllData.
        /// </summary>
        private bool _wasOk;
        /// <summary>
        /// ORed onto every result after reduction, so these bits never take part in the priority
        /// choice.
        /// </summary>
        private readonly QualityInternal _qualityForAddAfterAggregation;
        /// <summary>
        /// Union of all input masks, starting at Ok.
        /// </summary>
        private QualityInternal _currentQuality;

        public QualityAggregator(QualityInternal qualityForAddAfterAggregation)
        {
            _currentQuality = QualityInternal.Ok;
            _qualityForAddAfterAggregation = qualityForAddAfterAggregation;
        }

        public void AddToAggregation(Quality quality)
        {
            // NoData becomes NotAllData whether it arrives before or after an Ok input: earlier
            // NoData is rewritten here, later NoData in the branch below. For example, NoData then
            // Ok leaves a union without NoData but with NotAllData, which reduces to NotAllData.
            if (quality.Ok)
            {
                _wasOk = true;
                if ((_currentQuality & QualityInternal.NoData) > 0)
                {
                    _currentQuality &= ~QualityInternal.NoData;
                    _currentQuality |= QualityInternal.NotAllData;
                }
            }
            else if (quality.NoData && _wasOk)
            {
                // Keeps the input's other bits but swaps its NoData for NotAllData, and returns
                // early so the raw NoData is not ORed in below.
                QualityInternal newQuality = (quality.InternalQuality & ~QualityInternal.NoData) | QualityInternal.NotAllData;
                _currentQuality = (_currentQuality | newQuality);
                return;
            }
            
            // Ok inputs and all remaining inputs are merged by plain OR.
            _currentQuality = (_currentQuality | quality.InternalQuality);
        }

        public Quality GetResult()
        {
            // The result's source is always Process, whatever the inputs' sources were.
            return new Quality(GetResultAsQualityInternal(), SourceScada.Process);
        }
        
        public QualityInternal GetResultAsQualityInternal()
        {
            QualityInternal getAggregatedQuality = GetAggregatedQualityInternal(_currentQuality);

            // OldData ranks above OperatorBlocked, and Quality writes a lone OperatorBlocked
            // together with OldData, so a blocked input would reduce to plain OldData; the bit is
            // restored here. For example, a union of OperatorBlocked|OldData reduces to OldData
            // and comes out as OldData|OperatorBlocked.
            if (getAggregatedQuality == QualityInternal.OldData && (_currentQuality & QualityInternal.OperatorBlocked) != 0)
            {
                getAggregatedQuality |= QualityInternal.OperatorBlocked;
            }
            
            return getAggregatedQuality | _qualityForAddAfterAggregation;
        }


        private QualityInternal GetAggregatedQualityInternal(QualityInternal quality)
        {
            // A union exactly equal to Ok is returned as is, before the priority scan.
            if (quality == QualityInternal.Ok)
                return QualityInternal.Ok;
            
            foreach (QualityInternal qualityFlag in QualityPriorities)
            {
                if ((quality & qualityFlag) != 0)
                {
                    return qualityFlag;
                }
            }

            // Reached when none of the listed flags is set in the union.
            return QualityInternal.NoData;
        }
    }
}
