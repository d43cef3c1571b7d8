using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Readers;
using Valnevia.Services.Space.Writers;
using Valnevia.Space.Storage;
using Valnevia.Utils.Extensions;
using System.Diagnostics;
using System.Threading;

namespace Valnevia.Services.Space;

/// <summary> Объект адресного пространства </summary>
public class SpaceObject : IObject
{
    private string _name;
    private volatile Property[] _properties;
    private volatile Link[] _links;
    private volatile Link[] _incomingLinks;
    private EventHandler<ObjectChangedEventArgs> _baseSubscribers;

    /// <summary> ctor </summary>
    public SpaceObject(ObjectInfo info, IObjectDefinition definition, ISpaceReader<SpaceObject, Property, Link> reader, ISpaceWriter<SpaceObject, Property, Link> writer)
    {
        Definition = definition ?? throw new ArgumentNullException(nameof(definition));
        if (info == null)
        {
            throw new ArgumentNullException(nameof(info));
        }
        Reader = reader ?? throw new ArgumentNullException(nameof(reader));

        Id = info.Id;
        GlobalId = info.GlobalId;
        _name = info.Name;
        Writer = writer ?? throw new ArgumentNullException(nameof(writer));
    }

    /// <summary> Наименование объекта </summary>
    public string Name { get => _name; set => Rename(value); }

    /// <inheritdoc/>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Property this[PropertyType property] => GetProperty(property);

    /// <inheritdoc/>
    IReadOnlyList<ILink> IObject.AllLinks => AllLinks;

    /// <inheritdoc/>
    IReadOnlyList<ILink> IObject.AllIncomingLinks => AllIncomingLinks;

    /// <inheritdoc/>
    public override string ToString()
    {
        return $"{Name} id={Id} (def: {Definition})";
    }

    #region IReadOnlyObject<SpaceObject, Property, Link>
    /// <inheritdoc/>
    public int Id { get; }

    /// <inheritdoc/>
    public Guid GlobalId { get; }

    /// <inheritdoc/>
    public IObjectDefinition Definition { get; }

    /// <summary> Атрибуты </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IReadOnlyList<Link> AllLinks => GetAllLinks();

    /// <summary> Входящие атрибутивные ссылки </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IReadOnlyList<Link> AllIncomingLinks => GetAllIncomingLinks();

    /// <summary> Свойства </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IReadOnlyList<Property> Properties => GetProperties();

    IReadOnlyList<IReadOnlyLink> IReadOnlyObject.AllLinks => AllLinks;

    IReadOnlyList<IReadOnlyLink> IReadOnlyObject.AllIncomingLinks => AllIncomingLinks;

    IReadOnlyList<IReadOnlyProperty> IReadOnlyObject.Properties => Properties;

    IReadOnlyProperty IReadOnlyObject.this[PropertyType property] => this[property];
    #endregion IReadOnlyObject<SpaceObject, Property, Link>

    /// <summary> Загружены ли ссылки </summary>
    public bool IsLinksLoaded
    {
        get
        {
            // CompareExchange with null as both value and comparand never changes the field; it
            // serves as an atomic read of the current array.
            var value = Interlocked.CompareExchange(ref _links, null, null);
            return value != null;
        }
    }

    /// <summary> Загружены ли входящие ссылки </summary>
    public bool IsIncomingLinksLoaded
    {
        get
        {
            var value = Interlocked.CompareExchange(ref _incomingLinks, null, null);
            return value != null;
        }
    }

    /// <summary> Загружены ли свойства </summary>
    public bool IsPropertiesLoaded
    {
        get
        {
            var value = Interlocked.CompareExchange(ref _properties, null, null);
            return value != null;
        }
    }

    /// <summary> Признак того, что данные объекта потеряли актуальность. 
    /// Такой объект можно удалить из кэша и создать заново при следующем обращении </summary>
    public bool IsZombi { get; internal set; }

    public event EventHandler<ObjectChangedEventArgs<SpaceObject>> Changed;

    /// <inheritdoc/>
    event EventHandler<ObjectChangedEventArgs> IReadOnlyObject.Changed
    {
        add => _baseSubscribers += value;
        remove => _baseSubscribers -= value;
    }

    /// <summary> Уведомляет пользователей об изменениях </summary>
    internal void RaiseChanged<O>(object sender, ObjectChangedEventArgs<O> args) where O : SpaceObject
    {
        // Subscribers to the typed event receive the args only when they are already
        // ObjectChangedEventArgs<SpaceObject>; otherwise they get fresh args built for this
        // object, while untyped subscribers always get the original args.
        Changed?.Invoke(sender, args as ObjectChangedEventArgs<SpaceObject> ?? new ObjectChangedEventArgs<SpaceObject>(this));
        _baseSubscribers?.Invoke(sender, args);
    }

    /// <summary> Устанавливает свойства объекта </summary>
    internal void Assign(Property[] properties)
    {
        // The comparand is the value read just before, so this usually replaces the array, but a
        // concurrent write landing between the read and the exchange makes it silently do nothing.
        _ = Interlocked.CompareExchange(ref _properties, properties, _properties);
    }

    /// <summary> Устанавливает локальные ссылки объекта </summary>
    internal void Assign(Link[] links, bool outLinks, bool force = false)
    {
        if (links == null)
        {
            throw new ArgumentNullException(nameof(links));
        }
        Check(links);

        if (outLinks)
        {
            // Without force the array is set only while the field is still null, so the first
            // loaded list wins and later loads are dropped; force replaces whatever is current.
            _ = Interlocked.CompareExchange(ref _links, links, force ? _links : null);
        }
        else
        {
            _ = Interlocked.CompareExchange(ref _incomingLinks, links, force ? _incomingLinks : null);
        }
    }

    /// <summary> Добавляет свойства объекта </summary>
    internal void AddProperties(Property[] properties)
    {
        // The result must stay ordered by type, because GetProperty finds properties by binary
        // search on Type; Union also drops duplicates of properties already present.
        var newProperties = GetProperties()
            .Union(properties)
            .OrderBy(p => p.Type())
            .ToArray();
        Assign(newProperties);
    }

    /// <summary> Добавляет исходящие атрибуты </summary>
    internal void AddLinksInstances(IReadOnlyList<Link> newLinks)
    {
        if (newLinks == null)
        {
            throw new ArgumentNullException(nameof(newLinks));
        }

        // Force is needed because the field is already non-null after GetAllLinks has loaded it,
        // and a plain Assign would then be ignored.
        Assign([.. GetAllLinks().Concat(newLinks)], true, true);
    }

    /// <summary> Добавляет входящие атрибуты </summary>
    internal void AddIncomingLinksInstances(IReadOnlyList<Link> newLinks)
    {
        if (newLinks == null)
        {
            throw new ArgumentNullException(nameof(newLinks));
        }

        Assign([.. GetAllIncomingLinks().Concat(newLinks)], false, true);
    }

    /// <summary> Задает наименование объекта </summary>
    internal void SetName(string name)
    {
        _name = name;
    }

    internal ISpaceReader<SpaceObject, Property, Link> Reader { get; private set; }

    internal ISpaceWriter<SpaceObject, Property, Link> Writer { get; private set; }

    // ===========================================
    protected Property[] GetProperties()
    {
        var value = Interlocked.CompareExchange(ref _properties, null, null);
        // A null field means nothing is loaded yet; an empty array counts as loaded and is
        // returned without asking the Reader.
        if (value != null) return value;

        // здесь можем попасть в другой поток, когда он уже заполнил _properties
        // это происходит, например, при формировании списка объектов (вычисляемые свойства)
        Reader.LoadProperties(this);
        // This can still be null if the Reader assigned nothing.
        return Interlocked.CompareExchange(ref _properties, null, null);
    }

    protected IReadOnlyList<Link> GetAllLinks()
    {
        var value = Interlocked.CompareExchange(ref _links, null, null);
        if (value != null) return value;

        Reader.LoadLinks(this);
        return Interlocked.CompareExchange(ref _links, null, null);
    }

    protected IReadOnlyList<Link> GetAllIncomingLinks()
    {
        var value = Interlocked.CompareExchange(ref _incomingLinks, null, null);
        if (value != null) return value;

        Reader.LoadIncomingLinks(this);
        return Interlocked.CompareExchange(ref _incomingLinks, null, null);
    }

    /// <inheritdoc/>
    private Property GetProperty(PropertyType type)
    {
        // как только заполняется свойство PropertyMainType в объекте, тут может поменяться _properties
        var list = GetProperties();
        // Binary search relies on the properties being sorted by type, which AddProperties keeps;
        // the shown code does not sort the array passed straight to Assign.
        return list.BinarySearch(type, PropertyExtensions.Type, Comparer<PropertyType>.Default.Compare, out _);
    }

    void Rename(string value)
    {
        // Setting the same name does nothing, so no write or change event is produced; otherwise
        // the Writer performs the rename.
        if (Name == value) return;
        Writer.Rename(this, this, value);
    }

    private void Check(Link[] links)
    {
        // Any link whose Times are out of order rejects the whole array, so nothing is assigned.
        foreach (var link in links)
        {
            if (!IsSorted(link.Times))
            {
                throw new ObjectLinkException(string.Format(Valnevia.Services.Space.Properties.Resources.LinkTimesDoesNotSorted, link.Id, link.From.Id, link.From.Name, link.To.Id, link.To.Name), link.From, link.To);
            }
        }
    }
    private bool IsSorted(TimeIntervalWithK[] times)
    {
        for (int i = 1; i < times.Length; i++)
        {
            // The check passes only when each From is not greater than the one before it, i.e. the
            // intervals run from latest to earliest; for example From values 5, 3, 3 pass, and 3,
            // 5 fail.
            if (times[i - 1].From < times[i].From)
            {
                return false;
            }
        }
        return true;
    }
}
