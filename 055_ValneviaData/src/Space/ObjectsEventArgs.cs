/*
 * Event argument and value types for changes in the object space: object and link lists, property
 * changes, history items and updates, and failed database writes. A property change carries the
 * old and new value, quality and timestamp. The generic forms narrow the property to a concrete
 * type P by casting the stored base reference. History items share PropertyHistoryItemId, which
 * rejects a null property. PropertyValue either stores a fixed value, quality and timestamp or,
 * when built from the property alone, reads them from the property on every access.
 */
using System;
using System.Collections.Generic;
using Valnevia.Data.DateTimes;

namespace Valnevia.Data.Space
{
	public class LinksEventArgs<L> : EventArgs where L : IReadOnlyLink
	{
		public LinksEventArgs(IReadOnlyList<L> links)
		{
			this.Links = links;
		}

		public IReadOnlyList<L> Links { get; }
	}
	public class PropertiesChangedEventArgs<P> : EventArgs where P: class, IReadOnlyProperty
	{
		public PropertiesChangedEventArgs( IReadOnlyList<PropertyChangedEventArgs<P>> changes)
		{
			this.Changes = changes;
		}

		public IReadOnlyList<PropertyChangedEventArgs<P>> Changes { get; }
	}

	public class PropertyChangedEventArgs : EventArgs
	{
		public PropertyChangedEventArgs(IReadOnlyProperty property, object oldValue, Quality oldQuality,
			DateTimeOffset oldTimestamp, object newValue, Quality newQuality, DateTimeOffset newTimestamp)
		{
			this.Property = property;
			this.OldValue = oldValue;
			this.OldQuality = oldQuality;
			this.OldTimestamp = oldTimestamp;
			this.NewValue = newValue;
			this.NewQuality = newQuality;
			this.NewTimestamp = newTimestamp;
		}
		/// <summary>
		/// Names only what differs. For example, if the value and timestamp are unchanged but the
		/// quality changed, the text is the owner and property name followed by the quality part
		/// alone.
		/// </summary>
		public override string ToString()
		{
			var text = new System.Text.StringBuilder();
			text.Append("Изменение свойства " + this.Property.Owner + "." + this.Property.Definition.Name);
			// object.Equals compares nulls and boxed numbers by value, whereas == on object would
			// compare references.
			if (!object.Equals(this.NewValue,this.OldValue))
				text.Append(", значение " + this.OldValue + " -> " + this.NewValue);
			if (this.NewQuality != this.OldQuality)
				text.Append(", качество " + this.OldQuality.ToString() + " -> " + this.NewQuality.ToString());
			if (this.NewTimestamp != this.OldTimestamp)
				text.Append(", метка времени " + this.OldTimestamp.ToString() + " -> " + this.NewTimestamp.ToString());
			return text.ToString();
		}
		public IReadOnlyProperty Property { get; }
		public object OldValue { get; }
		public Quality OldQuality { get; }
		public DateTimeOffset OldTimestamp { get; }
		public object NewValue { get; }
		public Quality NewQuality { get; }
		public DateTimeOffset NewTimestamp { get; }
	}

	public class PropertyChangedEventArgs<P> : PropertyChangedEventArgs where P : class, IReadOnlyProperty
	{
		public PropertyChangedEventArgs(P property, object oldValue, Quality oldQuality, DateTimeOffset oldTimestamp, object newValue,
			Quality newQuality, DateTimeOffset newTimestamp) : base(property, oldValue, oldQuality, oldTimestamp, newValue, newQuality,
			newTimestamp)
		{
		}

		/// <summary>
		/// Hides the base property with new. The cast holds for instances built through this
		/// class's constructor, which accepts only P.
		/// </summary>
		public new P Property
		{
			get
			{
				return (P) base.Property;
			}
		}
	}

	/// <summary>
	/// Each update is a full history item with value and quality; PropertyHistoryItemEventArgs
	/// below carries only property and timestamp.
	/// </summary>
	public class PropertyHistoryEventArgs<P> : EventArgs where P: class, IReadOnlyProperty
	{
		public readonly PropertyHistoryItem<P>[] Updates;

		public PropertyHistoryEventArgs(params PropertyHistoryItem<P>[] updates)
		{
		    Updates = updates;
		}
	}
	/// <summary>
	/// P- Свойство
	/// </summary>
	public class PropertyHistoryItem<P> : PropertyHistoryItemId<P> where P: class, IReadOnlyProperty
	{
		public readonly object Value;
		public readonly Quality Quality;

		public PropertyHistoryItem(P property, object value, Quality quality, DateTimeOffset timestamp) : base(property, timestamp)
		{
			Value = value;
			Quality = quality;
		}
	}

	public class PropertyHistoryItemEventArgs<P> : EventArgs where P : class, IReadOnlyProperty
	{
		public readonly PropertyHistoryItemId<P>[] Updates;
		public PropertyHistoryItemEventArgs(params PropertyHistoryItemId<P>[] updates)
		{
			Updates = updates;
		}
	}

	public class PropertyHistoryItemId<P>
	where P: class, IReadOnlyProperty
	{
		public readonly P Property;
		public readonly DateTimeOffset Timestamp;

		public PropertyHistoryItemId(P property, DateTimeOffset timestamp)
		{
			// Null is rejected here, so every history item and history update has a property.
			Property = property ?? throw new ArgumentNullException(nameof(property));
			Timestamp = timestamp;
		}
	}

	public class PropertyHistoryItemUpdate<P> : PropertyHistoryItemId<P> where P: class ,IReadOnlyProperty
	{
		public readonly object NewValue;
		public readonly Quality NewQuality;
		public readonly DateTimeOffset NewTimestamp;

		/// <summary>
		/// Keeps two timestamps: the base Timestamp and a separate NewTimestamp, alongside the new
		/// value and quality.
		/// </summary>
		public PropertyHistoryItemUpdate(P property, DateTimeOffset timestamp, object newValue, Quality newQuality,
			DateTimeOffset newTimestamp) : base(property, timestamp)
		{
			NewValue = newValue;
			NewQuality = newQuality;
			NewTimestamp = newTimestamp;
		}
	}

	public class PropertyHistoryUpdatedEventArgs<P> : EventArgs where P : class, IReadOnlyProperty
	{
		public readonly PropertyHistoryItemUpdate<P>[] Updates;

		public PropertyHistoryUpdatedEventArgs(params PropertyHistoryItemUpdate<P>[] updates)
		{
			Updates = updates;
		}
	}

	/// <summary>
	/// GetFromProperty chooses between stored fields and reading from Property.
	/// default(PropertyValue) has it false and a null Property, so it returns a null value, the
	/// default quality and the default timestamp.
	/// </summary>
	public struct PropertyValue
	{
		public readonly IReadOnlyProperty Property;
		public readonly bool GetFromProperty;
		private readonly object _value;
		private readonly Quality _quality;
		private readonly DateTimeOffset _timestamp;

		public object Value
		{
			get
			{
				return GetValue();
			}
		}
		public Quality Quality
		{
			get
			{
				return GetQuality();
			}
		}
		public DateTimeOffset Timestamp
		{
			get
			{
				return GetTimestamp();
			}
		}

		/// <summary>
		/// Value, Quality and Timestamp are read from the property on each access, so they follow
		/// the property's later changes.
		/// </summary>
		public PropertyValue(IReadOnlyProperty property)
		{
			GetFromProperty = true;
			this.Property = property ?? throw new ArgumentNullException(nameof(property));
			_quality = this.Property.Quality;
			_timestamp = DateTimeOffset.MinValue;
			_value = null;
		}

		public PropertyValue(IReadOnlyProperty property, object value, Quality quality, DateTimeOffset timestamp)
		{
			this.Property = property ?? throw new ArgumentNullException(nameof(property));
			GetFromProperty = false;
			_value = value;
			_quality = quality;
			_timestamp = timestamp;
		}

		/// <summary>
		/// ToDateTimeOffsetUtc turns the DateTime into a DateTimeOffset before the four-argument
		/// constructor stores it.
		/// </summary>
		public PropertyValue(IReadOnlyProperty property, object value, Quality quality, DateTime timestamp) : this(
			property, value, quality, timestamp.ToDateTimeOffsetUtc())
		{
		}

		private object GetValue()
		{
			return GetFromProperty ? Property.Value : _value;
		}

		private Quality GetQuality()
		{
			return GetFromProperty ? Property.Quality : _quality;
		}

		private DateTimeOffset GetTimestamp()
		{
			return GetFromProperty ? Property.Timestamp : _timestamp;
		}
	}

	public class PropertyWriteToDbFailedEventArgs<P> : EventArgs where P : class, IReadOnlyProperty
	{
		public readonly P[] Properties;
		public readonly Exception Exception;

		/// <summary>
		/// The exception comes first so the failed properties can follow as a params list.
		/// </summary>
		public PropertyWriteToDbFailedEventArgs(Exception exception, params P[] properties)
		{
			Properties = properties;
			Exception = exception;
		}
	}

	/// <summary>
	/// A value paired with its property type, without quality or timestamp.
	/// </summary>
	public class SimplePropertyValue
	{
		public readonly PropertyType Type;
		public readonly object Value;

		public SimplePropertyValue(PropertyType type, object value)
		{
			Type = type;
			Value = value;
		}
	}

	public class ObjectChangedEventArgs : EventArgs
	{
		public ObjectChangedEventArgs(IReadOnlyObject @object)
		{
			this.Object = @object;
		}

		public IReadOnlyObject Object { get; }
	}
	public class ObjectsEventArgs<O> : EventArgs where O : IReadOnlyObject
	{
		public ObjectsEventArgs(IReadOnlyList<O> objects)
		{
			this.Objects = objects;
		}

		public IReadOnlyList<O> Objects { get; }
	}
}
