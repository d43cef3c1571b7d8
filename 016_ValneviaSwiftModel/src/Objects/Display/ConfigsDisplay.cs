/*
 * Wraps a stored display configuration by decoding the source object's bytes into a data object
 * and deriving from it a ConfigDisplay of name and parameter addresses. Assigning Data serializes
 * it back into the source object, rebuilds the derived config and raises Changed. Assigning Config
 * only replaces the derived object, without writing back or raising Changed.
 */
using System;
using System.Linq;
using Grid;
using Valnevia.Data.Display;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Display
{
    public class ConfigsDisplay : BaseObject
    {
        private ConfigDisplay _config;
        private Valnevia.Data.Display.ConfigDisplay _data;

        internal ConfigsDisplay(IObjectBase indicatorsObject)
            :
            base(indicatorsObject)
        {
            byte[] data = indicatorsObject.Get<byte[]>();
            // Null or empty stored bytes start a fresh default configuration instead of being
            // decoded.
            if (data == null || data.Length == 0)
                _data = new Valnevia.Data.Display.ConfigDisplay();
            else
                _data = Valnevia.Data.Display.ConfigDisplay.LoadFrom(data);

            // The source object's name overrides whatever name was decoded from the bytes.
            _data.Name = Name;

            _config = new ConfigDisplay(_data.Name, _data.Ids.Select(m => m.ToParameterAddress()));
        }

        public ConfigDisplay Config
        {
            get => _config;
            set { this._config = value; }
        }

        public Valnevia.Data.Display.ConfigDisplay Data
        {
            get => _data;
            set
            {
                _data = value ?? throw new ArgumentNullException(nameof(value));

                using (var ms = new System.IO.MemoryStream())
                {
                    _data.SaveTo(ms);
                    // ToArray copies only the saved length, without unused trailing bytes.
                    SourceObject.Set(ms.ToArray());
                    SourceObject.Name = _data.Name;
                }
                _config = new ConfigDisplay(_data.Name, _data.Ids.Select(m => m.ToParameterAddress()));
                // The null check skips building event arguments when nobody is subscribed.
                if (Changed != null)
                    EventArgExtensions.Raise(new TypedEventArgs<ConfigsDisplay>(this), this, ref Changed);
            }
        }
        public event EventHandler<TypedEventArgs<ConfigsDisplay>> Changed;
    }
}
