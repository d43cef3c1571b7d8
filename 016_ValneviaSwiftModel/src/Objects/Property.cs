/*
 * Wraps one property of a source object for a model object: Value reads and writes go straight to
 * the source, and each source change is passed on as this object's Changed event and, once
 * SetCoreUtils has supplied a utils object, as a NotifyPropertyChanged call. The constructor
 * subscribes to the source's Changed event and Dispose unsubscribes, so the source holds a
 * reference to this wrapper until it is disposed.
 */
using System;
using Grid;
using Valnevia.Swift.Model.Core;

namespace Valnevia.Swift.Model.Objects
{
    /// <summary>
    /// A setting of an object (channel, agent) kept in a property of its source object; Changed is
    /// raised when the source property changes.
    /// </summary>
    public class Property : IDisposable
    {
        private ISwiftCoreUtils _utils;

        internal Property(BaseObject obj, IPropertyBase sourceProperty)
        {
            Object = obj ?? throw new ArgumentNullException(nameof(obj));
            SourceProperty = sourceProperty ?? throw new ArgumentNullException(nameof(sourceProperty));
            SourceProperty.Changed += OnSourceChanged;
        }

        public BaseObject Object { get; }

        public IPropertyDefinition Definition => SourceProperty.Definition;

        /// <summary>The stored value; setting it writes the source property.</summary>
        public object Value
        {
            get => SourceProperty.Value;
            // Each write passes this wrapper as the origin, with Good quality and the current UTC
            // time.
            set => SourceProperty.Set(this, value, Quality.Good, DateTimeOffset.UtcNow);
        }

        public event EventHandler<PropertyChangedEventArgs> Changed;

        internal IPropertyBase SourceProperty { get; }

        internal void SetCoreUtils(ISwiftCoreUtils utils) => _utils = utils;

        protected virtual void OnSourcePropertyValueChanged(object sender, PropertyBaseChangedEventArg e)
        {
            // Changed handlers run first, then the utils notification, which is skipped while no
            // utils object has been set.
            Thread.Utils.EventArgExtensions.Raise(new PropertyChangedEventArgs(this), this, ref Changed);
            _utils?.NotifyPropertyChanged(this);
        }

        private void OnSourceChanged(object sender, Valnevia.Data.Space.PropertyChangedEventArgs<IPropertyBase> e) =>
            OnSourcePropertyValueChanged(sender, new PropertyBaseChangedEventArg(e));

        void IDisposable.Dispose() => SourceProperty.Changed -= OnSourceChanged;
    }

    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(Property property)
        {
            Property = property;
        }

        public Property Property { get; }
    }
}
