using System;
using System.Text.Json.Serialization;

namespace Valnevia.Journal;

/// <summary>
/// PUT-request containing information about the journal entry
/// </summary>
public record PutRecord
{
    /// <summary>
    /// Creates a new journal record
    /// </summary>
    public PutRecord()
    {
        // System.Text.Json uses this public parameterless constructor and then fills the private
        // setters marked JsonInclude. It skips the product and module checks, so a deserialized
        // record can carry empty or null Product and Module. User and Parameter stay null here,
        // while the validating constructors set them to empty strings. Code and Timestamp keep
        // their default values.
        Product = string.Empty;
        Module = string.Empty;
        Scope = string.Empty;
        Object = string.Empty;
        Host = string.Empty;
        SourceHost = string.Empty;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    public PutRecord(string product, 
                     string module, 
                     string sourceHost,
                     Code code,
                     DateTimeOffset timestamp)
    {
        // Null, empty and whitespace-only names are all rejected, and the exception carries no
        // parameter name. Product is checked before Module, so when both are invalid only the
        // first check throws. Nothing is assigned before the check passes.
        if (string.IsNullOrWhiteSpace(product)) throw new ArgumentException();
        Product = product;

        if (string.IsNullOrWhiteSpace(module)) throw new ArgumentException();
        Module = module;

        // Scope and Object start empty. ExtendedData, Value, PreviousValue and Comment are left
        // null unless a longer overload assigns them.
        Scope = string.Empty;
        Object = string.Empty;
        // Host defaults to the source host. Only the overload that takes a separate host argument
        // replaces it. sourceHost is not validated, so a null value is stored in both properties.
        Host = sourceHost;
        SourceHost = sourceHost;
        Code = code;
        Timestamp = timestamp;

        // Overloads that take no user or parameter leave these as empty strings rather than null,
        // so they serialize as "".
        User = string.Empty;
        Parameter = string.Empty;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="data">Extended event data</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    public PutRecord(string product,
                     string module, 
                     string sourceHost,
                     Code code, 
                     string data,
                     DateTimeOffset timestamp) : this(product, module, sourceHost, code, timestamp)
    {
        // The chained constructor runs first, so the product and module checks throw before
        // ExtendedData is assigned.
        ExtendedData = data;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    public PutRecord(string product,
                     string module, 
                     string sourceHost,
                     Code code,
                     DateTimeOffset timestamp,
                     string user) : this(product, module, sourceHost, code, timestamp) 
    {
        // The user value is not checked, and a null argument replaces the empty default.
        User = user;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="data">Extended event data</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    public PutRecord(string product, 
                     string module,
                     string sourceHost, 
                     Code code, 
                     string data, 
                     DateTimeOffset timestamp,
                     string user) : this(product, module, sourceHost, code, timestamp, user) 
    {
        ExtendedData = data;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    /// <param name="parameter">Property name, which was changed</param>
    /// <param name="value">New value of property</param>
    public PutRecord(string product, 
                     string module, 
                     string sourceHost, 
                     Code code, 
                     DateTimeOffset timestamp,
                     string user, 
                     string parameter, 
                     object value) : this(product, module, sourceHost, code, timestamp, user) 
    {
        // Value and PreviousValue are declared as object, so System.Text.Json writes them using
        // the runtime type of whatever was passed in.
        Parameter = parameter;
        Value = value;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    /// <param name="parameter">Property name, which was changed</param>
    /// <param name="value">New value of property</param>
    /// <param name="previousValue">Previous value of property</param>
    public PutRecord(string product, 
                     string module, 
                     string sourceHost, 
                     Code code, 
                     DateTimeOffset timestamp,
                     string user, 
                     string parameter, 
                     object value, 
                     object previousValue) 
                     : this(product, module, sourceHost, code, timestamp, user, parameter, value)
    {
        // This overload reaches the value constructor through the chain and then adds only the
        // previous value. ExtendedData stays null here.
        PreviousValue = previousValue;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="data">Extended event data</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    /// <param name="parameter">Property name, which was changed</param>
    /// <param name="value">New value of property</param>
    public PutRecord(string product, 
                     string module, 
                     string sourceHost,
                     Code code, 
                     string data, 
                     DateTimeOffset timestamp, 
                     string user, 
                     string parameter,
                     object value) : this(product, module, sourceHost, code, timestamp, user, parameter, value) 
    {
        // This overload chains to the value constructor rather than to the data constructor, so
        // ExtendedData has to be assigned here.
        ExtendedData = data;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="data">Extended event data</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    /// <param name="parameter">Property name, which was changed</param>
    /// <param name="value">New value of property</param>
    /// <param name="previousValue">Previous value of property</param>
    public PutRecord(string product, 
                     string module, 
                     string sourceHost,
                     Code code, 
                     string data, 
                     DateTimeOffset timestamp, 
                     string user, 
                     string parameter, 
                     object value, 
                     object previousValue) 
                     : this(product, module, sourceHost, code, timestamp, user, parameter, value)
    {
        // Both ExtendedData and PreviousValue are assigned here because the chained constructor
        // sets neither of them.
        ExtendedData = data;
        PreviousValue = previousValue;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="data">Extended event data</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    /// <param name="parameter">Property name, which was changed</param>
    /// <param name="value">New value of property</param>
    /// <param name="previousValue">Previous value of property</param>
    /// <param name="comment">Free-form string comment</param>
    public PutRecord(string product, 
                     string module, 
                     string host,
                     string sourceHost,
                     Code code, 
                     string data, 
                     DateTimeOffset timestamp, 
                     string user, 
                     string parameter, 
                     object value, 
                     object previousValue,
                     string comment) 
                     : this(product, module, sourceHost, code, timestamp, user, parameter, value)
    {
        ExtendedData = data;
        PreviousValue = previousValue;
        // This replaces the sourceHost value that the base constructor copied into Host. That lets
        // the raising host and the source host differ.
        Host = host;
        // Comment is set only by this overload and the scoped one that chains to it. Every other
        // overload leaves it null.
        Comment = comment;
    }

    /// <summary>
    /// Creates a new journal record
    /// </summary>
    /// <param name="product">Product name, identifying project this event is related to</param>
    /// <param name="module">Module name, identifying module which emitted event</param>
    /// <param name="scope">Third partyism for linking events together. In activity, Item Guid could be used.</param>
    /// <param name="obj">Name of object, which property was changed, e.g. NewsBlock</param>
    /// <param name="host">Identifier of server machine on which this event is raised: host name or IP address</param>
    /// <param name="sourceHost">IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись</param>
    /// <param name="code">Numeric event code</param>
    /// <param name="data">Extended event data</param>
    /// <param name="timestamp">Local date/time whne this event is emited</param>
    /// <param name="user">Username of currently logged user</param>
    /// <param name="parameter">Property name, which was changed</param>
    /// <param name="value">New value of property</param>
    /// <param name="previousValue">Previous value of property</param>
    /// <param name="comment">Free-form string comment</param>
    public PutRecord(string product, 
                     string module, 
                     string scope, 
                     string obj,
                     string host,
                     string sourceHost,
                     Code code, 
                     string data, 
                     DateTimeOffset timestamp, 
                     string user, 
                     string parameter, 
                     object value, 
                     object previousValue, 
                     string comment) 
                     : this(product, module, host, sourceHost, code, data, timestamp, user, parameter, value, previousValue, comment)
    {
        // These assignments run after the whole chain, so they overwrite the empty defaults, and a
        // null argument leaves the property null. All other values, including the separate host,
        // come through the comment overload.
        Scope = scope;
        Object = obj;
    }

    /// <summary>
    /// Product name, identifying project this event is related to
    /// </summary>
    [JsonInclude]
    public string? Product { get; private set; }

    /// <summary>
    /// Module name, identifying module which emitted event
    /// </summary>
    [JsonInclude]
    public string? Module { get; private set; }

    /// <summary>
    /// Third partyism for linking events together. In activity, Item Guid could be used.
    /// </summary>
    [JsonInclude]
    public string? Scope { get; private set; }

    /// <summary>
    /// Name of object, which property was changed, e.g. NewsBlock
    /// </summary>
    [JsonInclude]
    public string? Object { get; private set; }

    /// <summary>
    /// Identifier of server machine on which this event is raised: host name or IP address
    /// </summary>
    [JsonInclude]
    public string? Host { get; private set; }

    /// <summary>
    /// IP, МАЦ или имя рабочей станции, по данным которой сделана данная запись
    /// </summary>
    [JsonInclude]
    public string? SourceHost { get; private set; }

    /// <summary>
    /// Numeric event code
    /// </summary>
    [JsonInclude]
    public Code Code { get; private set; }

    /// <summary>
    /// Local date/time whne this event is emited
    /// </summary>
    [JsonInclude]
    public DateTimeOffset Timestamp { get; private set; }

    /// <summary>
    /// Username of currently logged user
    /// </summary>
    [JsonInclude]
    public string? User { get; private set; }

    /// <summary>
    /// Property name, which was changed
    /// </summary>
    [JsonInclude]
    public string? Parameter { get; private set; }

    /// <summary>
    /// New value of property
    /// </summary>
    [JsonInclude]
    public object? Value { get; private set; }

    /// <summary>
    /// Previous value of property
    /// </summary>
    [JsonInclude]
    public object? PreviousValue { get; private set; }

    /// <summary>
    /// Extended event data
    /// </summary>
    [JsonInclude]
    public string? ExtendedData { get; private set; }

    /// <summary>
    /// Free-form string comment
    /// </summary>
    [JsonInclude]
    public string? Comment { get; private set; }

    public override int GetHashCode()
    {
        // Only Code and Timestamp feed the hash. The compiler-generated record Equals still
        // compares every property, so records that share these two values fall into the same
        // bucket and are then told apart by Equals. Equal records always share Code and Timestamp,
        // so the hash stays consistent with Equals. The unchecked block lets the multiply-and-add
        // wrap around instead of throwing when the project is built with overflow checking on. Any
        // property added to the hash must also be one that Equals compares.
        return unchecked(((((897185223 * -1521134295) + Code.GetHashCode()) * -1521134295) + Timestamp.GetHashCode()));
    }
}
