/*
 * Wraps a source object as a tree node that owns typed properties, parameters and child nodes.
 * Each node keeps sets of parameters that are currently in error or currently hold a user value.
 * Derived classes register their members through AddProperty, AddParameter and AddChild during
 * construction. Parameters created by the Device/IPropertyBase overloads report their changes to
 * ParameterChanged, which updates the sets and raises events only on transitions. Each child's
 * added and removed events are mirrored into the parent's sets and raised again, so HasErrors and
 * HasUserValue at any node cover its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects
{
    public class BaseObject : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool), so a second Dispose call does nothing.
        /// </summary>
        private bool _isDisposed;

        private readonly List<Property> _properties;
        private readonly List<Parameter> _parameters;
        private readonly List<BaseObject> _children;

        /// <summary>
        /// Holds parameters of this node and of its descendants that currently report a bad value;
        /// every read and write locks the set itself.
        /// </summary>
        private readonly HashSet<Parameter> _paramsWithErrors;
        /// <summary>
        /// Holds parameters of this node and of its descendants that currently hold a user value;
        /// it is locked on every access like the error set.
        /// </summary>
        private readonly HashSet<Parameter> _paramsWithUserValues;

        private ISwiftCoreUtils _utils;

        #region Конструктор

        internal BaseObject(IObjectBase sourceObject)
        {
            // SourceObject is the only required input. Its Changed event is forwarded as
            // NameChanged, and Dispose(bool) removes this subscription.
            SourceObject = sourceObject ?? throw new ArgumentNullException("sourceObject");
            SourceObject.Changed += OnSourceObjectNameChanged;

            _properties = new List<Property>();
            _parameters = new List<Parameter>();
            _children = new List<BaseObject>();

            _paramsWithErrors = new HashSet<Parameter>();
            _paramsWithUserValues = new HashSet<Parameter>();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Returns the first registered property whose definition type matches, or null when no
        /// property of that type was added.
        /// </summary>
        public Property Get(PropertyType propertyType)
        {
            return _properties.FirstOrDefault(p => p.Definition.Type == propertyType);
        }

        /// <summary>
        /// A property type that was never registered is silently ignored rather than throwing.
        /// </summary>
        public void Set(PropertyType propertyType, object value)
        {
            var property = Get(propertyType);
            if (property != null)
            {
                property.Value = value;
            }
        }

        #endregion

        #region Свойства
        public virtual string Name
        {
            get
            {
                return SourceObject.Name;
            }

            set
            {
                // Skips the write when the name is unchanged, so the source object gets no
                // redundant assignment.
                if (SourceObject.Name == value)
                    return;

                SourceObject.Name = value;
            }
        }

        public int Number
        {
            get
            {
                return SourceObject.GetNumber(1);
            }
        }

        public IObjectDefinition Definition
        {
            get
            {
                return SourceObject.Definition;
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// True if any parameter in this node or in any descendant holds a user value, because
        /// child events also feed this set.
        /// </summary>
        public bool HasUserValue
        {
            get
            {
                lock (_paramsWithUserValues)
                {
                    return _paramsWithUserValues.Any();
                }
            }
        }

        public bool HasErrors
        {
            get
            {
                lock (_paramsWithErrors)
                {
                    return _paramsWithErrors.Any();
                }
            }
        }

        /// <summary>
        /// Все параметры объекта, по которым нужно читать значения
        /// </summary>
        public IEnumerable<ParameterAddress> AddressesOfAllParametersForRead =>
            AllParameters.Where(p => !p.IsNotForGet).Select(p => p.Address);

        public event EventHandler<TypedEventArgs<BaseObject>> NameChanged;

        public event EventHandler<TypedEventArgs<Parameter>> UserValueAdded;

        public event EventHandler<TypedEventArgs<Parameter>> UserValueRemoved;

        public event EventHandler<TypedEventArgs<Parameter>> ErrorAdded;

        public event EventHandler<TypedEventArgs<Parameter>> ErrorRemoved;

        internal IEnumerable<Property> Properties => _properties;

        /// <summary>
        /// Pushes the utilities to every parameter and, recursively, to every child, then returns
        /// this for chaining. Only members already added receive them, and properties are not given
        /// them. A null argument throws before any member is touched.
        /// </summary>
        internal BaseObject SetCoreUtils(ISwiftCoreUtils utils)
        {
            _utils = utils ?? throw new ArgumentNullException("utils");
            foreach (var param in _parameters)
            {
                param.SetCoreUtils(_utils);
            }
            foreach (var child in _children)
            {
                child.SetCoreUtils(_utils);
            }
            return this;
        }

        internal IObjectBase SourceObject { get; }

        internal IEnumerable<Parameter> Parameters => this._parameters;

        /// <summary>
        /// Enumerates lazily, so it reflects own and descendant parameters as they are at each use;
        /// see EnumerateParameters for the order.
        /// </summary>
        internal IEnumerable<Parameter> AllParameters => EnumerateParameters();

        /// <summary>
        /// Filters only this node's own parameters, not those of children.
        /// </summary>
        internal IEnumerable<Parameter> FakeParameters => Parameters.Where(p => p.IsFake);

        protected Property AddProperty(Property property)
        {
            if (property == null)
                throw new ArgumentNullException("property");

            _properties.Add(property);

            return property;
        }

        protected TypedProperty<T> AddProperty<T>(IPropertyBase sourceProperty)
        {
            if (sourceProperty == null)
                throw new ArgumentNullException("sourceProperty");

            var property = new TypedProperty<T>(this, sourceProperty);
            AddProperty(property);

            return property;
        }

        /// <summary>
        /// Wires the new parameter's Changed event to ParameterChanged, which is what makes it
        /// count toward HasErrors and HasUserValue.
        /// </summary>
        protected TypedParameter<T> AddParameter<T>(Device device, IPropertyBase sourceProperty)
        {
            if (sourceProperty == null)
                throw new ArgumentNullException("sourceProperty");

            if (device == null)
                throw new ArgumentNullException("device");

            var param = new TypedParameter<T>(device, sourceProperty);
            param.Changed += ParameterChanged;
            _parameters.Add(param);

            return param;
        }

        /// <summary>
        /// The encoder may be null, but the decoder is required. The checks run in the order
        /// sourceProperty, device, decoder, so the first null argument decides which name the
        /// exception reports.
        /// </summary>
        protected EncodedParameter<TEncodedType, TDecodedType> AddParameter<TEncodedType, TDecodedType>(Device device, IPropertyBase sourceProperty, Func<TEncodedType, TDecodedType> decoder, Func<TDecodedType, TEncodedType> encoder = null)
        {
            if (sourceProperty == null)
                throw new ArgumentNullException("sourceProperty");

            if (device == null)
                throw new ArgumentNullException("device");

            if (decoder == null)
                throw new ArgumentNullException("decoder");

            var param = new EncodedParameter<TEncodedType, TDecodedType>(device, sourceProperty, decoder, encoder);
            param.Changed += ParameterChanged;
            _parameters.Add(param);

            return param;
        }

        /// <summary>
        /// Adds a ready-made parameter without subscribing to ParameterChanged, so its bad-value
        /// and user-value changes do not reach this node's sets or events.
        /// </summary>
        protected T AddParameter<T>(T parameter) where T : Parameter
        {
            _parameters.Add(parameter);

            return parameter;
        }
        protected IEnumerable<BaseObject> Children => _children;

        private void OnSourceObjectNameChanged(object sender, NameChangedEventArgs e)
        {
            if (NameChanged != null)
                EventArgExtensions.Raise(new TypedEventArgs<BaseObject>(this), this, ref NameChanged);
        }

        /// <summary>
        /// Runs on every change of an own parameter and checks both flags independently. Each set
        /// is updated under its lock, and the matching event is raised after the lock is released,
        /// only on a transition. For example, a parameter that turns bad is added and raises
        /// ErrorAdded once. Further bad changes find it already present and raise nothing. A later
        /// good change removes it and raises ErrorRemoved.
        /// </summary>
        private void ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.Parameter.IsBadValue)
            {
                var isErrorAdded = false;
                lock (_paramsWithErrors)
                {
                    if (!_paramsWithErrors.Contains(e.Parameter))
                    {
                        isErrorAdded = true;
                        _paramsWithErrors.Add(e.Parameter);
                    }
                }

                if (isErrorAdded)
                {
                    EventArgExtensions.Raise(new TypedEventArgs<Parameter>(e.Parameter), this, ref ErrorAdded);
                }
            }
            else
            {
                var isErrorRemoved = false;

                lock (_paramsWithErrors)
                {
                    if (_paramsWithErrors.Contains(e.Parameter))
                    {
                        isErrorRemoved = true;
                        _paramsWithErrors.Remove(e.Parameter);
                    }
                }

                if (isErrorRemoved)
                {
                    EventArgExtensions.Raise(new TypedEventArgs<Parameter>(e.Parameter), this, ref ErrorRemoved);
                }
            }

            // The user-value flag is checked separately from the error flag, so a single change
            // can raise both an error event and a user-value event.
            if (e.Parameter.IsUserValue)
            {
                var isUserValueAdded = false;

                lock (_paramsWithUserValues)
                {
                    if (!_paramsWithUserValues.Contains(e.Parameter))
                    {
                        isUserValueAdded = true;
                        _paramsWithUserValues.Add(e.Parameter);
                    }
                }

                if (isUserValueAdded)
                {
                    EventArgExtensions.Raise(new TypedEventArgs<Parameter>(e.Parameter), this, ref UserValueAdded);
                }
            }
            else
            {
                var isUserValueRemoved = false;

                lock (_paramsWithUserValues)
                {
                    if (_paramsWithUserValues.Contains(e.Parameter))
                    {
                        isUserValueRemoved = true;
                        _paramsWithUserValues.Remove(e.Parameter);
                    }
                }

                if (isUserValueRemoved)
                {
                    EventArgExtensions.Raise(new TypedEventArgs<Parameter>(e.Parameter), this, ref UserValueRemoved);
                }
            }
        }

        /// <summary>
        /// Subscribes to the child's four tracking events before adding the child to the list, so
        /// its later transitions propagate upward. Flags already set on the child before this call
        /// are not copied into this node's sets.
        /// </summary>
        protected T AddChild<T>(T child) where T : BaseObject
        {
            child.UserValueAdded += ChildUserValueAdded;
            child.UserValueRemoved += ChildUserValueRemoved;

            child.ErrorAdded += ChildErrorAdded;
            child.ErrorRemoved += ChildErrorRemoved;

            _children.Add(child);

            return child;
        }

        /// <summary>
        /// Mirrors a descendant's transition: removes the parameter from this node's set and raises
        /// the same event args again with this node as sender. The child raises these only on
        /// transitions, so no Contains check is done here.
        /// </summary>
        private void ChildErrorRemoved(object sender, TypedEventArgs<Parameter> e)
        {
            lock (_paramsWithErrors)
            {
                _paramsWithErrors.Remove(e.Source);
            }
            if (ErrorRemoved != null)
                EventArgExtensions.Raise(e, this, ref ErrorRemoved);
        }

        private void ChildErrorAdded(object sender, TypedEventArgs<Parameter> e)
        {
            lock (_paramsWithErrors)
            {
                _paramsWithErrors.Add(e.Source);
            }
            if (ErrorAdded != null)
                EventArgExtensions.Raise(e, this, ref ErrorAdded);
        }

        private void ChildUserValueRemoved(object sender, TypedEventArgs<Parameter> e)
        {
            lock (_paramsWithUserValues)
            {
                _paramsWithUserValues.Remove(e.Source);
            }
            if (UserValueRemoved != null)
                EventArgExtensions.Raise(e, this, ref UserValueRemoved);
        }

        private void ChildUserValueAdded(object sender, TypedEventArgs<Parameter> e)
        {
            lock (_paramsWithUserValues)
            {
                _paramsWithUserValues.Add(e.Source);
            }
            if (UserValueAdded != null)
                EventArgExtensions.Raise(e, this, ref UserValueAdded);
        }

        /// <summary>
        /// Hook for derived classes, called at the end of Dispose(bool) after properties,
        /// parameters and children have been disposed.
        /// </summary>
        protected virtual void Dispose()
        {
        }

        /// <summary>
        /// Unsubscribes from the source object first, then disposes properties, parameters and
        /// children in that order, and calls the derived hook last. Each member is cast to
        /// IDisposable, so a member type that does not implement it throws InvalidCastException.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    SourceObject.Changed -= OnSourceObjectNameChanged;

                    _properties.ForEach(DisposeProperty);
                    _parameters.ForEach(DisposeParameter);
                    _children.ForEach(DisposeChild);

                    Dispose();
                }
                _isDisposed = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so an object can be disposed only through an IDisposable
        /// reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private void DisposeProperty(Property property)
        {
            ((IDisposable)property).Dispose();
        }

        private void DisposeParameter(Parameter parameter)
        {
            ((IDisposable)parameter).Dispose();
        }

        private void DisposeChild(BaseObject child)
        {
            ((IDisposable)child).Dispose();
        }

        /// <summary>
        /// Walks the tree depth-first: this node's parameters come first, then each child's full
        /// sequence in the order the children were added. For example, own parameters p1 and p2
        /// plus one child with q1 yield p1, p2, q1.
        /// </summary>
        private IEnumerable<Parameter> EnumerateParameters()
        {
            foreach (var p in this._parameters)
                yield return p;

            foreach (var b in _children)
            {
                foreach (var p in b.EnumerateParameters())
                    yield return p;
            }
        }
        #endregion
    }
}
