/*
 * Keeps one node of the OPC tree with its number, name, description, data, properties and
 * children. Setting Number, Name or Description marks the object Updated and passes it to the
 * store's SaveChanges. Name and Description changes also raise an event with the old value. The
 * store reaches the object through SetInternals, which passes it down to every property and child.
 * New children and properties attach themselves from their own constructors, and MoveTo changes
 * the place in the tree without saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// An object of the OPC store: its place in the tree, its properties, and changes of its name,
    /// number or description handed to the store to be saved.
    /// </summary>
    public class OpcObject : IOpcObject
    {
        /// <summary>
        /// Filled by AddChild, which is also called from each child's constructor.
        /// </summary>
        private readonly List<IOpcObject> _children = new List<IOpcObject>();
        private readonly List<IOpcProperty> _properties;
        /// <summary>
        /// Null until SetInternals runs. While it is null, changes only set Updated, and added
        /// properties are linked later by SetInternals.
        /// </summary>
        private IAddressSpaceInternals _internals;
        private string _name;
        private string _description;
        private int _number;

        public OpcObject(int id, int number, string name, string description, byte[] data,
            List<IOpcProperty> properties, IOpcObjectDefinition definition, IOpcObject parent)
        {
            ID = id;
            _number = number;
            _name = name;
            _description = description;
            Data = data;
            // A null list is replaced by an empty one, so AddProperty, Clear and PropertyByID
            // never see null.
            _properties = properties ?? new List<IOpcProperty>();
            Definition = definition;
            // An object made under a parent joins its children
            parent?.AddChild(this);
        }

        public int ID { get; }

        public virtual int RealID => ID;

        public int Number
        {
            get => _number;
            set
            {
                // An equal value returns here, so there is no save and Updated is left as it is.
                if (_number == value) return;
                _number = value;
                Save();
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;
                var old = _name;
                _name = value;
                Save();
                // The event is raised after the new name is stored and saved, and its arguments
                // carry the previous name.
                NameChanged?.Invoke(this, new OpcObjectNameChangedEventArgs(this, old, true));
            }
        }

        /// <summary> Names from below the root down to this object, joined by "." </summary>
        public string FullName => Parent?.Parent == null ? Name : Parent.FullName + "." + Name;

        public string Description
        {
            get => _description;
            set
            {
                if (_description == value) return;
                var old = _description;
                _description = value;
                Save();
                DescriptionChanged?.Invoke(this, new OpcObjectDescriptionChangedEventArgs(this, old, true));
            }
        }

        public virtual byte[] Data { get; set; }

        /// <summary>
        /// Every saved change of Number, Name or Description sets this to true; nothing in this
        /// class sets it back.
        /// </summary>
        public bool Updated { get; set; }

        public virtual IReadOnlyList<IOpcProperty> Properties => _properties;

        public IOpcObjectDefinition Definition { get; }

        public IOpcObject Parent { get; private set; }

        public virtual IReadOnlyList<IOpcObject> Children => _children;

        public object SandboxObject { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Empties both lists without clearing the children's Parent and without telling the store.
        /// </summary>
        public void Clear()
        {
            _children.Clear();
            _properties.Clear();
        }

        /// <summary>
        /// Parent is set only on OpcObject children. Nothing checks for duplicates, so adding a
        /// child twice lists it twice.
        /// </summary>
        public virtual void AddChild(IOpcObject child)
        {
            _children.Add(child);
            if (child is OpcObject opcObject)
                opcObject.Parent = this;
        }

        /// <summary> Adds the property; it saves through the same store as its object </summary>
        public virtual void AddProperty(IOpcProperty property)
        {
            _properties.Add(property);
            if (_internals != null)
                property.SetInternals(_internals);
        }

        /// <summary> Moves the object under another parent with a new number and name (already stored) </summary>
        public void MoveTo(IOpcObject parent, int number, string name)
        {
            (Parent as OpcObject)?._children.Remove(this);
            // After leaving the old parent's list, Parent is null until the new parent's AddChild
            // sets it. It stays null if that parent is not an OpcObject.
            Parent = null;
            parent.AddChild(this);
            // The fields are written directly, so no Save and no NameChanged happen.
            _number = number;
            _name = name;
        }

        /// <summary>
        /// The removed child keeps its Parent reference.
        /// </summary>
        public void DeleteChild(IOpcObject child) => _children.Remove(child);

        public void DeleteProperty(IOpcProperty property) => _properties.Remove(property);

        /// <summary> The object's property of the definition with the id </summary>
        public virtual IOpcProperty PropertyByID(int PropID) => Properties.FirstOrDefault(p => p.Definition.ID == PropID);

        /// <summary>
        /// Checks every ancestor, not just the direct parent. With Root &gt; A &gt; B,
        /// B.IsChildFor(Root) is true, and an object is never a child of itself.
        /// </summary>
        public bool IsChildFor(IOpcObject obj)
        {
            for (var node = Parent; node != null; node = node.Parent)
                if (node == obj)
                    return true;
            return false;
        }

        /// <summary>
        /// Runs recursively, so a single call on a node links its whole subtree and all their
        /// properties to the store.
        /// </summary>
        public void SetInternals(IAddressSpaceInternals internals)
        {
            _internals = internals;
            foreach (var property in _properties)
                property.SetInternals(internals);
            foreach (var child in _children)
                child.SetInternals(internals);
        }

        /// <summary>
        /// FullName leaves out the top node. With Root &gt; A &gt; B, B gives "A.B" and A gives
        /// "A".
        /// </summary>
        public override string ToString() => FullName;

        private void Save()
        {
            Updated = true;
            _internals?.SaveChanges(this);
        }

        public event EventHandler<OpcObjectNameChangedEventArgs> NameChanged;

        public event EventHandler<OpcObjectDescriptionChangedEventArgs> DescriptionChanged;
    }
}
