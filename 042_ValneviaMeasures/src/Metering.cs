/*
 * Represents one measured or calculated value of an object on a channel over a time span, with
 * insertion time, quality and source. Constructors fill the fields directly, copy another Metering
 * or convert a Metering2, and each gives the new instance its own Quality object. Quality is
 * created on demand when missing, and Source is stored as an int that reads back through a byte.
 * Equality and hashing cover object, times, channel, quality and value, but leave out insertion
 * time and source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Validity = Valnevia.Data.Measures.Validity;

namespace Valnevia.Measures
{
	/// <summary>
	/// Measurement or calculation.
	/// </summary>
	[DataContract]
	[Serializable]
    [Obsolete("Переходим на Measure")]
	public class Metering
	{
		/// <summary>
		/// Object identifier in metering system.
		/// </summary>
		[DataMember]
		public int IdObject;

		/// <summary>
		/// Channel, on which the metering is.
		/// </summary>
		[DataMember]
		public ChannelDescription Channel;

		/// <summary>
		/// Time beginning.
		/// </summary>
		[DataMember]
		public DateTime TimeBegin;

		/// <summary>
		/// Time of measurement.
		/// </summary>
		[DataMember]
		public DateTime TimeEnd;

		/// <summary>
		/// Time, when measurement was added to the system.
		/// </summary>
		[DataMember]
		public DateTime TimeInsert;

		/// <summary>
	    /// Value.
	    /// </summary>
		[DataMember]
		public double? Value;

        /// <summary>
        /// Can be null after deserialization or after the null-input copy constructors; the Quality
        /// getter then supplies a default instance.
        /// </summary>
        [DataMember]
	    private Quality _quality;

	    /// <summary>
	    /// Stored as an int but read back through a byte, so only the low 8 bits survive; for
	    /// example, a stored 0x105 reads as source 5.
	    /// </summary>
	    [DataMember] 
        private int _source;

        /// <summary>
		/// Creates blank measurement.
		/// </summary>
		public Metering()
		{
            // Channel stays null here, so Type, IntervalType, ValueInterpretation and ToString
            // throw until a channel is assigned.
            Quality = new Quality();
        }

		/// <summary>
		/// Creates measurement with user-defined parameters (other parameters are default).
		/// </summary>
		public Metering(int idObject, ChannelDescription channel, DateTime timeBegin, DateTime timeEnd, double? value)
		{
            Quality = new Quality();

		    // This overload always marks the value as entered by the operator.
		    this.Source = Source.Operator;

			IdObject = idObject;
			Channel = channel;
			TimeBegin = timeBegin;
			TimeEnd = timeEnd;
			Value = value;
			TimeInsert = DateTime.UtcNow;
		}

		/// <summary>
		/// Creates measurement with user-defined parameters (other parameters are default).
		/// </summary>
		public Metering(int idObject, ChannelDescription channel, DateTime timeBegin, DateTime timeEnd, Quality quality, Source source, double? value, DateTime? timeInsert = null)
		{
		    this.Quality = quality;
		    this.Source = source;
			IdObject = idObject;
			Channel = channel;
			TimeBegin = timeBegin;
			TimeEnd = timeEnd;
			Value = value;
			// When no insertion time is given, the current UTC time is stamped.
			TimeInsert = timeInsert ?? DateTime.UtcNow;
		}

		public Metering(Metering metering)
		{
			// A null source leaves every field at its default, including a null channel and
			// quality.
			if (metering == null)
				return;
			Channel = metering.Channel;
			IdObject = metering.IdObject;
			TimeBegin = metering.TimeBegin;
			TimeEnd = metering.TimeEnd;
			TimeInsert = metering.TimeInsert;
			Value = metering.Value;
		    // Builds a separate Quality from the original's internal quality and source, so
		    // changing Status on the copy leaves the original's Quality untouched.
		    Quality = new Quality(metering.Quality.InternalQuality, metering.Quality.Source);
			Source = metering.Source;
		}

		public Metering(Metering2 metering2)
		{
            if (metering2 == null)
                return;
		    // Channel and object id come from the Metering2 identity, and the times map Begin, End
		    // and InsertTime onto TimeBegin, TimeEnd and TimeInsert.
		    Channel = metering2.Identity.Channel;
		    IdObject = metering2.Identity.IdObject;
		    TimeBegin = metering2.Begin;
		    TimeEnd = metering2.End;
		    TimeInsert = metering2.InsertTime;
			Value = metering2.Value;
			Quality = new Quality(metering2.Quality.InternalQuality, metering2.Quality.Source);
		    Source = metering2.Source;
		}

        public override string ToString()
        {
            // Needs a non-null Channel. Only TimeEnd is printed, labelled UTC without any
            // conversion.
            return string.Format("oid={0} {1}, {2} {3}, value={4} {5} UTC", 
                IdObject, 
                Channel.Type, Channel.IntervalType, Channel.ValueInterpretation, 
                Value, TimeEnd);
        }

        public override bool Equals(object obj)
        {
            var that = obj as Metering;
            if (that == null)
                return false;
            // TimeInsert and Source are not compared, so two copies of the same value inserted at
            // different times are equal. Quality is read through its property, which creates a
            // default one when missing.
            return (
                this.IdObject == that.IdObject &&
                this.TimeBegin == that.TimeBegin &&
                this.TimeEnd == that.TimeEnd &&
                ((
                    this.Channel == null &&
                    that.Channel == null
                ) || (
                    this.Channel != null &&
                    this.Type == that.Type &&
                    this.ValueInterpretation == that.ValueInterpretation &&
                    this.IntervalType == that.IntervalType &&
                    EqualityComparer<ChannelDescription>.Default.Equals(this.Channel, that.Channel)
                )) &&
                ((
                    ReferenceEquals(this.Quality, null) &&
                    ReferenceEquals(that.Quality, null)
                ) || (
                    this.Quality?.Equals(that.Quality) ?? false
                )) &&
                object.Equals(this.Value, that.Value) 
            );
        }

        public override int GetHashCode()
        {
			// Multiply-add hashing over the same fields Equals compares. Type, ValueInterpretation
			// and IntervalType need a non-null Channel.
			int hashCode = 279509576;
			hashCode = hashCode * -1521134295 + Type.GetHashCode();
			hashCode = hashCode * -1521134295 + ValueInterpretation.GetHashCode();
            hashCode = hashCode * -1521134295 + IntervalType.GetHashCode();
            hashCode = hashCode * -1521134295 + IdObject.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<ChannelDescription>.Default.GetHashCode(Channel);
			hashCode = hashCode * -1521134295 + TimeBegin.GetHashCode();
			hashCode = hashCode * -1521134295 + TimeEnd.GetHashCode();
			// Reading Quality here can assign a new default instance to _quality as a side effect.
			hashCode = hashCode * -1521134295 + Quality.GetHashCode();
			// A null Value contributes 0, as Nullable.GetHashCode returns 0 when no value is
			// present.
			hashCode = hashCode * -1521134295 + Value.GetHashCode();
			return hashCode;
        }

        /// <summary>
        /// These shortcuts read straight from Channel and throw if it is null.
        /// </summary>
        public Data.Measures.MeasureType Type => Channel.Type;
        public Data.Measures.ValueInterpretation ValueInterpretation => Channel.ValueInterpretation;
        public Data.Measures.IntervalType IntervalType => Channel.IntervalType;

        public Quality Quality
	    {
	        // Never returns null. A null assigned through the setter is replaced by a fresh
	        // default Quality on the next read.
	        get { return _quality ?? (_quality = new Quality()); }
	        set { _quality = value; }
	    }

        public Source Source
	    {
	        get
	        {
	            // The intermediate byte cast discards higher bits before the enum conversion.
	            return (Source) (byte)_source;
	        }
	        set { _source = (int) value; }
	    }


        [Obsolete("Use Quality.Validity")]
	    public Validity Status
        {
            get { return MeasuresExtentions.ToStatus(Quality); }
            // Writes into the current Quality object, creating one first if none exists, rather
            // than replacing it.
            set { Quality.InternalQuality = MeasuresExtentions.GetQualityInternalFromValidity(value); }
        }

    }
}
