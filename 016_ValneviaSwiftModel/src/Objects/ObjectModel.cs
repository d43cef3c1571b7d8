/*
 * Holds a tariff calendar persisted as bytes in its source object, plus typed wrappers that cache
 * a converted copy of a parameter's or property's value. The calendar setter validates by
 * conversion, serializes back and raises Changed; the wrappers refresh their caches through
 * LoadValue.
 */
using System;
using System.Diagnostics;
using System.IO;
using Grid;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Strings;
using NLog;
using Valnevia.Services.Space.Logic;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects
{
	public class TariffCalendar : BaseObject
	{
		private Valnevia.Data.Tariffs.TariffCalendar _data;

		internal TariffCalendar(IObjectBase calendarObject) : base(calendarObject)
		{
			byte[] data = calendarObject.Get<byte[]>();
			// Decoding happens only for non-empty bytes, and only a decoded calendar takes the
			// source object's name; a fresh empty calendar keeps its default name.
			if (data == null || data.Length == 0)
				_data = new Valnevia.Data.Tariffs.TariffCalendar();
			else
			{
				_data = Valnevia.Data.Tariffs.TariffCalendar.LoadFrom(data);
				_data.Name = Name;
			}
		}
		public Valnevia.Data.Tariffs.TariffCalendar Data
		{
			get => _data;
			set
			{
				if (value == null)
					throw new System.ArgumentNullException(nameof(value));
				// Validation runs before _data is replaced, so a value the DLMS conversion rejects
				// by throwing leaves the stored calendar unchanged.
				CheckTariffData(value);
				_data = value;
				using (var ms = new MemoryStream())
				{
					_data.SaveTo(ms);
					// ToArray returns exactly the written bytes, not the whole internal buffer,
					// which can be longer than the written data.
					SourceObject.Set(ms.ToArray());
					SourceObject.Name = _data.Name;
				}
				if (Changed != null)
					EventArgExtensions.Raise(new TypedEventArgs<TariffCalendar>(this), this, ref Changed);
			}
		}

		private void CheckTariffData(Valnevia.Data.Tariffs.TariffCalendar value)
		{
			// The conversion outputs are discarded; only whether the conversion completes matters.
			Devices.Tariffs.CalendarConverter.ToDlmsData(value, out _, out _, out _);
		}

		public event EventHandler<TypedEventArgs<TariffCalendar>> Changed;
	}
	/// <summary>
	/// The getter returns the cached _value, refreshed only by LoadValue; the setter writes through
	/// base.Value.
	/// </summary>
	[DebuggerDisplay("{Name} = {Value}")]
	public class TypedParameter<T> : Parameter
	{
		private T _value;
		public new T Value
		{
			get { return _value; }
			set { base.Value = value; }
		}

		internal TypedParameter(Device device, IPropertyBase sourceProperty) : base(device, sourceProperty)
		{
			LoadValue();
		}

		protected override void LoadValue()
		{
			var type = typeof(T);
			// Enums go through Convert.ToInt64 and Enum.ToObject, so a stored integer 2 becomes
			// the enum value whose underlying value is 2; other types use Convert.ChangeType,
			// which throws when it cannot convert.
			if (type.IsEnum)
				_value = (T)Enum.ToObject(type, Convert.ToInt64(base.Value));
			else
				_value = (T)Convert.ChangeType(base.Value, typeof(T));
		}
	}

	public class TypedProperty<T> : Property
	{
		private T _value;
		public new T Value
		{
			get { return _value; }
			set
			{
				// Skips writing when the value is equal; a null cached value compares safely.
				if (!object.Equals(_value, value))
					base.Value = value;
			}
		}

		internal TypedProperty(BaseObject obj, IPropertyBase sourceProperty) : base(obj, sourceProperty)
		{
			LoadValue(sourceProperty);
		}

		protected override void OnSourcePropertyValueChanged(object sender, PropertyBaseChangedEventArg e)
		{
			// The cache is reloaded only when the value itself changed, and before the base
			// handler runs, so the cache is already current by then.
			if (e.ValueChanged)
				LoadValue(e.Property);

			base.OnSourcePropertyValueChanged(sender, e);
		}

		private void LoadValue(IPropertyBase sourceProperty)
		{
			_value = sourceProperty.Get<T>();
		}
	}
}
