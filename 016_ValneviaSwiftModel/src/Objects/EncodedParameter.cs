/*
 * Exposes a parameter's stored value through a decoder, with an optional encoder for writes.
 * LoadValue caches the decoded value in _value.
 */
using System;
using Grid;
using Thread;

namespace Valnevia.Swift.Model.Objects
{
    public class EncodedParameter<TEncodedType, TDecodedType> : Parameter
    {
        private Func<TDecodedType, TEncodedType> EncodeValue;
        private Func<TEncodedType, TDecodedType> DecodeValue;

        private TDecodedType _value;
        public TDecodedType Value
        {
            get
            {
                return _value;
            }

            // Without an encoder the setter does nothing. Otherwise it writes the encoded value to
            // base.Value unless it equals the cached one; _value itself is assigned only in
            // LoadValue.
            set
            {
                if (EncodeValue != null)
                {
                    if (_value == null || !_value.Equals(value))
                    {
                        base.Value = EncodeValue(value);
                    }
                }
            }
        }

        internal EncodedParameter(Device device, IPropertyBase sourceProperty, Func<TEncodedType, TDecodedType> decoder, Func<TDecodedType, TEncodedType> encoder = null)
            : base(device, sourceProperty)
        {
            DecodeValue = decoder ?? throw new ArgumentNullException("decoder");

            EncodeValue = encoder;

            LoadValue();
        }

        protected override void LoadValue()
        {
            var type = typeof(TEncodedType);
            TEncodedType rawValue;

            // Builds enums from the stored value via Int64, and converts other types with
            // ChangeType. For example, a stored long 5 becomes int 5 before decoding.
            if (type.IsEnum)
                rawValue = (TEncodedType)Enum.ToObject(type, Convert.ToInt64(base.Value));
            else
                rawValue = (TEncodedType)System.Convert.ChangeType(base.Value, typeof(TEncodedType));

            _value = DecodeValue(rawValue);
        }

    }

}
