/*
 * Defines the serializable data contracts exchanged with the storage: objects, their properties
 * and property history, links between objects, and the argument and result records for adding,
 * updating and removing them. Many constructors take DateTimeOffset and store the instant as a UTC
 * DateTime, while the history contracts keep DateTimeOffset as given. Enum values travel as plain
 * ints and are exposed through non-serialized typed properties that cast back and forth. The link
 * contracts form a hierarchy marked with KnownType, so a member typed as the base can carry a
 * derived instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Valnevia.Data;
using Valnevia.Data.Space;
using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Valnevia.Space.Storage
{
	[Serializable]
	[DataContract]
	public class Identity
	{
		public Identity() { }

		public Identity(int id)
		{
			Id = id;
		}

		[DataMember]
		public Int32 Id { get; set; }
	}

	// Используется для передачи данных об объекте
	[Serializable]
	[DataContract]
	public class ObjectInfo : Identity
	{
		public ObjectInfo() { }

		public ObjectInfo(int id, int definitionId, string name)
		{
			Id = id;
			DefinitionId = definitionId;
			Name = name;
		}

		public ObjectInfo(Int32 id, Guid globalId, Int32 definitionId, string name)
		{
			Id = id;
			GlobalId = globalId;
			DefinitionId = definitionId;
			Name = name;
		}

		/// <summary>
		/// Builds the contract from a database row through the four-argument constructor, then adds
		/// the deletion state; IsDeleted is true only when the row's IsDelete equals true, so any
		/// other value reads as not deleted.
		/// </summary>
		public ObjectInfo(TblObjects data) : this(data.IdObjects, data.IdGlobal, data.IdTypeObject, data.ObjectName)
		{
			IsDeleted = data.IsDelete == true;
			TimeDeleted = data.TimeDelete;
		}

		/// <summary>
		/// Copies Id, GlobalId, DefinitionId and Name only, so IsDeleted and TimeDeleted keep their
		/// defaults; a null source returns early and leaves every member at its default instead of
		/// throwing.
		/// </summary>
		public ObjectInfo(ObjectInfo a)
		{
			if (a == null)
				return;
			Id = a.Id;
			GlobalId = a.GlobalId;
			DefinitionId = a.DefinitionId;
			Name = a.Name;
		}

		public override string ToString()
		{
			return $"Id={Id}, DefinitionId = {DefinitionId}, Name = {Name}";
		}


		[DataMember]
		public int DefinitionId { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public DateTime? TimeDeleted { get; set; }

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		public Guid GlobalId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class ObjectInfoEx : Identity
	{
		public ObjectInfoEx(Int32 id, Int32 definitionId, String name, string description)
		{
			Id = id;
			DefinitionId = definitionId;
			Name = name;
			Description = description;
		}

		[DataMember]
		public Int32 DefinitionId { get; set; }

		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String Description { get; set; }
	}

	[Serializable]
	[DataContract]
	public class PropertyHistory : PropertyHistoryItemId
	{
		public PropertyHistory() { }

		/// <summary>
		/// Id and timestamp are stored by the base, and the timestamp keeps its original offset
		/// rather than being converted to UTC.
		/// </summary>
		public PropertyHistory(int id, object value, Quality quality, DateTimeOffset timestamp) : base(id, timestamp)
		{
			Value = value;
			Quality = quality;
		}

		[DataMember]
		public object Value { get; set; }

		[DataMember]
		public Quality Quality { get; set; }
	}

	[Serializable]
	[DataContract]
	public class PropertyBase : Identity
	{
		[DataMember]
		public int DefinitionId { get; set; }

		[DataMember]
		public object Value { get; set; }

		[DataMember]
		public Quality Quality { get; set; }

		[DataMember]
		public DateTime Timestamp { get; set; }
	}

	[Serializable]
	[DataContract]
	[System.Diagnostics.DebuggerDisplay("OwnerId = {OwnerId}; Type = {DefinitionId}; Value = {Value};")]
	public class ObjectProperty : PropertyBase
	{
		public ObjectProperty() { }

		/// <summary>
		/// The type argument is stored as DefinitionId, and the timestamp is taken as given, with
		/// no UTC conversion.
		/// </summary>
		public ObjectProperty(int id, int ownerId, int type, Object value, Quality quality, DateTime timestamp)
		{
			Id = id;
			OwnerId = ownerId;
			DefinitionId = type;
			Value = value;
			Quality = quality;
			Timestamp = timestamp;
		}

		[DataMember]
		public Int32 OwnerId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class RemoveObjectArgs
	{
		public RemoveObjectArgs()
		{
		}

		/// <summary>
		/// TimeUninstall is stored exactly as passed, so its DateTime Kind is whatever the caller
		/// supplied.
		/// </summary>
		public RemoveObjectArgs(int id, DateTime timeUninstall)
		{
			Id = id;
			TimeUninstall = timeUninstall;
		}

		[DataMember]
		public Int32 Id { get; set; }

		[DataMember]
		public DateTime TimeUninstall { get; set; }
	}

	[Serializable]
	[DataContract]
	public class UpdateObjectArgs
	{
		public UpdateObjectArgs() { }

		/// <summary>
		/// This overload stores -1 in NewDefinitionId, while the parameterless constructor leaves
		/// it at 0.
		/// </summary>
		public UpdateObjectArgs(Int32 id, String newName)
		{
			Id = id;
			NewName = newName;
			NewDefinitionId = -1;
		}

		public UpdateObjectArgs(Int32 id, String newName, int newTypeId)
		{
			Id = id;
			NewName = newName;
			NewDefinitionId = newTypeId;
		}

		[DataMember]
		public Int32 Id { get; set; }

		[DataMember]
		public String NewName { get; set; }

		[DataMember]
		public Int32 NewDefinitionId { get; set; }
	}

	[Serializable]
	[DataContract]
	[System.Diagnostics.DebuggerDisplay("Type = {DefinitionId}; Name = {Name}; Parent = {ParentId}")]
	public class AddObjectArgs
	{
		[DataMember]
		public const Int32 RootId = -1;

		public AddObjectArgs() { }

		public AddObjectArgs(int parentId, int definitionId, string name, PropertyArgs[] properties,
			Relation relation, double k, DateTimeOffset timeInstall, DateTimeOffset timeUninstall, Guid globalId)
		{
			DefinitionId = definitionId;
			Name = name;
			ParentId = parentId;
			// The incoming link is built as a LinkObjectInfo, and a timeUninstall of
			// DateTimeOffset.MaxValue leaves that link's TimeUninstall null.
			LinkArgs = new LinkObjectInfo(relation, k, timeInstall, timeUninstall);
			Properties = properties;
			// An empty GlobalId is replaced by a newly generated one, so an instance built through
			// this constructor never ends up with Guid.Empty; a supplied non-empty value is kept.
			GlobalId = globalId == Guid.Empty ? Guid.NewGuid() : globalId;
		}

		[DataMember]
		public Int32 DefinitionId { get; set; }

		[DataMember]
		public String Name { get; set; }

		/// <summary>
		/// Родительский объект
		/// </summary>
		[DataMember]
		public Int32 ParentId { get; set; }

		// входящая привязка - определяет отношения с родителем
		[DataMember]
		public LinkObjectBase LinkArgs { get; set; }

		[DataMember]
		public IEnumerable<PropertyArgs> Properties { get; set; }

		/// <summary>
		/// Computed from ParentId and not a data member, so the receiving side derives it again
		/// from the serialized ParentId; ParentId -1 gives true, 0 gives false.
		/// </summary>
		public bool IsRootObject => ParentId == RootId;

		[DataMember]
		public Int32 OutId { get; set; }

		[DataMember]
		public Int32 OutLinkId { get; set; }

		[DataMember]
		public Guid GlobalId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class ChangeObjectTypeRecurceArgs
	{
		/// <summary>
		/// These private fields are the serialized form: enums and tag ids travel as ints and int
		/// arrays, and the public properties below convert on each access. Deserialization writes
		/// the fields directly, bypassing the property setters.
		/// </summary>
		[DataMember] private int _type;

		[DataMember] private int? _fromDefinitionId;

		[DataMember] private int? _fromObjectType;

		[DataMember] private int[] _fromTags;

		[DataMember] private Int32[] _startObjectsIds;

		public int[] StartObjectsIds
		{
			get { return _startObjectsIds; }

			// Assigning null through the property throws ArgumentNullException; a deserialized
			// instance can still hold null here, because the field is filled without this setter.
			set { _startObjectsIds = value ?? throw new ArgumentNullException(nameof(StartObjectsIds)); }
		}

		public ObjectConsts ToDefinitionId
		{
			get { return (ObjectConsts) _type; }

			set { _type = (int) value; }
		}

		public ObjectConsts? FromDefinitionId
		{
			// A null field maps to a null enum and back, so an unset filter survives the round
			// trip as null rather than as 0.
			get { return _fromDefinitionId == null ? (ObjectConsts?) null : (ObjectConsts) _fromDefinitionId.Value; }

			set { _fromDefinitionId = value.HasValue ? (int) value.Value : (int?) null; }
		}

		public ObjectType? FromObjectType
		{
			get { return _fromObjectType == null ? (ObjectType?) null : (ObjectType) _fromObjectType.Value; }

			set { _fromObjectType = value.HasValue ? (int) value.Value : (int?) null; }
		}

		public TagID[] FromTags
		{
			// Each read builds a new TagID array from the stored ints, so changing the returned
			// array leaves the stored tags unchanged; null stays null in both directions.
			get
			{
				if (_fromTags != null)
					return _fromTags.Select(t => (TagID) t).ToArray();
				return null;
			}
			set { _fromTags = value == null ? null : value.Select(t => (int) t).ToArray(); }
		}
	}

	[Serializable]
	[DataContract]
	public class PropertyArgsBase
	{
		[DataMember] 
		public object Value { get; set; }

		[DataMember]
		public Quality Quality { get; set; }

		[DataMember]
		public DateTime Timestamp { get; set; }
	}

	[Serializable]
	[DataContract]
	public class UpdatePropertyArgs : PropertyArgsBase
	{
		public UpdatePropertyArgs()
		{
			// PropertyId starts at -1 here and in the other constructor, and the derived
			// PropertyChangedArgs gets the same value through its implicit base call.
			PropertyId = -1;
		}

		public UpdatePropertyArgs(Int32 ownerId, PropertyType type, Object value, Quality quality, DateTimeOffset timestamp, Int32 propertyId = -1)
		{
			Value = value;
			Quality = quality;
			// The offset is folded into a UTC DateTime: a time written with offset +03:00 becomes
			// a UTC clock reading three hours earlier, with Kind Utc.
			Timestamp = timestamp.ToUniversalTime().UtcDateTime;
			PropertyTypeId = (Int32)type;
			ObjectId = ownerId;
			PropertyId = propertyId;
		}

		[DataMember]
		public Int32 PropertyTypeId { get; set; }

		[DataMember]
		public Int32 ObjectId { get; set; }

		/// <summary>
		/// Using when changing property by id
		/// </summary>
		[DataMember]
		public Int32 PropertyId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class UpdateExPropertyArgs
	{
		public UpdateExPropertyArgs() { }

		/// <summary>
		/// This overload leaves NewQuality and NewTimestamp null; the other one converts a supplied
		/// timestamp to UTC and keeps a null timestamp as null.
		/// </summary>
		public UpdateExPropertyArgs(Int32 ownerId, PropertyType type, Object value)
		{
			Value = value;
			PropertyTypeId = (Int32)type;
			ObjectId = ownerId;
		}

		public UpdateExPropertyArgs(Int32 ownerId, PropertyType type, Object value, Quality? quality, DateTimeOffset? timestamp)
		{
			Value = value;
			NewQuality = quality;
			NewTimestamp = timestamp?.ToUniversalTime().UtcDateTime;
			PropertyTypeId = (Int32)type;
			ObjectId = ownerId;
		}

		[DataMember]
		public Int32 PropertyTypeId { get; set; }

		[DataMember]
		public Int32 ObjectId { get; set; }

		[DataMember]
		public Object Value { get; set; }

		[DataMember]
		public Quality? NewQuality { get; set; }

		[DataMember]
		public DateTime? NewTimestamp { get; set; }
	}

	[Serializable]
	[DataContract]
	public class PropertyHistoryItemId : Identity
	{
		public PropertyHistoryItemId() { }


		public PropertyHistoryItemId(int id, DateTimeOffset timestamp) : base(id)
		{
			Timestamp = timestamp;
		}

		[DataMember]
		public DateTimeOffset Timestamp { get; set; }
	}

	[Serializable]
	[DataContract]
	public class UpdatePropertyHistoryArgs : PropertyHistoryItemId
	{
		public UpdatePropertyHistoryArgs() { }

		/// <summary>
		/// The first id and timestamp go to the base, and the New* members carry the replacement
		/// value, quality and timestamp; none of these is converted to UTC.
		/// </summary>
		public UpdatePropertyHistoryArgs(int id, DateTimeOffset timestamp, object newValue, Quality newQuality, DateTimeOffset newTimestamp) : base(id, timestamp)
		{
			NewValue = newValue;
			TypedNewQuality = newQuality;
			NewTimestamp = newTimestamp;
		}

		[DataMember]
		public object NewValue { get; set; }

		[DataMember]
		public Int32 NewQuality { get; set; }

		/// <summary>
		/// Typed view over the int NewQuality and not serialized itself, so only the int travels;
		/// any int is cast to Quality without a range check.
		/// </summary>
		public Quality TypedNewQuality
		{
			get { return (Quality)NewQuality; }
			set { NewQuality = (Int32)value; }
		}

		[DataMember]
		public DateTimeOffset NewTimestamp { get; set; }
	}

	[Serializable]
	[DataContract]
	public struct UpdatePropertyResult
	{
		[DataMember]
		public Int32 PropertyTypeId;

		[DataMember]
		public Int32 ObjectId;

		[DataMember]
		public Int32 Result;

		/// <summary>
		/// Casts the raw Result int to UpdateResult; an int with no matching enum member comes back
		/// as an unnamed enum value rather than being rejected.
		/// </summary>
		public UpdateResult GetResult()
		{
			return (UpdateResult)Result;
		}
	}

	[Serializable]
	[DataContract]
	[System.Diagnostics.DebuggerDisplay("Type = {PropertyDefinitionId}; Value = {Value};")]
	public class PropertyArgs : PropertyArgsBase
	{
		public PropertyArgs()
		{
			// Timestamp starts at the earliest DateTimeOffset shifted to the machine's local
			// clock, with no offset kept, unlike the other constructors, which store UTC or the
			// caller's DateTime.
			Timestamp = DateTimeOffset.MinValue.ToLocalTime().DateTime;
		}

		/// <summary>
		/// Converts the offset time to a UTC DateTime and hands off to the DateTime overload.
		/// </summary>
		public PropertyArgs(PropertyType type, object value, Quality quality, DateTimeOffset timestamp) : this(type, value, quality, timestamp.ToUniversalTime().UtcDateTime)
		{

		}

		public PropertyArgs(PropertyType type, object value, Quality quality, DateTime timestamp)
		{
			Value = value;
			Quality = quality;
			Timestamp = timestamp;
			PropertyDefinitionId = (Int32)type;
		}

		/// <summary>
		/// Shortcut for a fresh reading, with quality Good and the current UTC time.
		/// </summary>
		public PropertyArgs(PropertyType type, object value)
		{
			Value = value;
			Quality = Quality.Good;
			Timestamp = DateTime.UtcNow;
			PropertyDefinitionId = (Int32)type;
		}

		/// <summary>
		/// Copies type, value, quality and timestamp through the DateTime overload, so the
		/// timestamp is not converted again, and OutId is not copied. A null source throws
		/// NullReferenceException when its members are read.
		/// </summary>
		public PropertyArgs(PropertyArgs source) : this(source.Type, source.Value, source.Quality, source.Timestamp)
		{
		}

		[DataMember]
		public Int32 PropertyDefinitionId { get; set; }

		public PropertyType Type
		{
			get { return (PropertyType)PropertyDefinitionId; }

			set { PropertyDefinitionId = (int)value; }
		}

		[DataMember]
		public Int32 OutId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class AddPropertyArgs : PropertyArgs
	{
		public AddPropertyArgs() { }

		/// <summary>
		/// Takes the payload from args through the copy constructor and adds ParentId, so args must
		/// not be null.
		/// </summary>
		public AddPropertyArgs(Int32 parentId, PropertyArgs args) : base(args)
		{
			ParentId = parentId;
		}

		[DataMember]
		public Int32 ParentId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class RemovePropertyArgs
	{
		[DataMember]
		public Int32 IdProperty { get; set; }
	}

	/// <summary>
	/// KnownType lets members declared as LinkObjectBase, such as AddObjectArgs.LinkArgs, carry a
	/// LinkObjectInfo or LinkObjectFullInfo through serialization.
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(LinkObjectInfo))]
	[KnownType(typeof(LinkObjectFullInfo))]
	public class LinkObjectBase
	{
		public LinkObjectBase() { }

		public LinkObjectBase(Relation relation, double coef, DateTimeOffset timeInstall)
		{
			Relation = relation;
			Coef = coef;
			TimeInstall = timeInstall.ToUniversalTime().UtcDateTime;
		}

		[DataMember]
		public Relation Relation { get; set; }

		/// <summary>
		/// Коэффициент ассоциации.
		/// </summary>
		[DataMember]
		public Double Coef { get; set; }

		[DataMember]
		public DateTime TimeInstall { get; set; }
	}

	[Serializable]
	[DataContract]
	[KnownType(typeof(LinkObjectFullInfo))]
	public class LinkObjectInfo : LinkObjectBase
	{
		public LinkObjectInfo() { }

		public LinkObjectInfo(Relation relation, double k, DateTimeOffset timeInstall, DateTimeOffset timeUninstall)
		{
			Relation = relation;
			Coef = k;
			TimeInstall = timeInstall.ToUniversalTime().UtcDateTime;
			// DateTimeOffset.MaxValue stands for no uninstall time and is stored as null; any
			// other value is converted to UTC.
			if (timeUninstall == DateTimeOffset.MaxValue)
				TimeUninstall = null;
			else
				TimeUninstall = timeUninstall.ToUniversalTime().UtcDateTime;
		}

		[DataMember]
		public Int32 LinkId { get; set; }

		[DataMember]
		public Int32 ToId { get; set; }

		[DataMember]
		public DateTime? TimeUninstall { get; set; }
	}

	[Serializable]
	[DataContract]
	public class LinkHistoryData
	{
		/// <summary>
		/// входящая связь
		/// </summary>
		[DataMember]
		public LinkObjectFullInfo ObjectLink { get; set; }

		/// <summary>
		/// список версий связи
		/// </summary>
		[DataMember]
		public TimeIntervalWithK[] Times { get; set; }

		public LinkHistoryData() { }
	}

	[Serializable]
	[DataContract]
	public class LinkObjectFullInfo : LinkObjectInfo
	{
		public LinkObjectFullInfo()
		{
		}

		/// <summary>
		/// Both times are stored exactly as passed, without UTC conversion.
		/// </summary>
		public LinkObjectFullInfo(int linkId, int fromId, int toId, Relation relation, double k, DateTime timeInstall, DateTime? timeUninstall)
		{
			LinkId = linkId;
			FromId = fromId;
			ToId = toId;
			Relation = relation;
			Coef = k;
			TimeInstall = timeInstall;
			TimeUninstall = timeUninstall;
		}

		public override string ToString()
		{
			return $"LinkId = {LinkId}, FromId = {FromId}, ToId = {ToId}, Relation = {Relation}, TimeInstall = {TimeInstall}";
		}

		[DataMember]
		public Int32 FromId { get; set; }
	}

	[Serializable]
	[DataContract]
	public class LinkObjectRemoveArgs
	{
		public LinkObjectRemoveArgs()
		{
		}

		public LinkObjectRemoveArgs(int linkId, DateTimeOffset uninstallTime)
		{
			LinkId = linkId;
			TimeUninstall = uninstallTime.ToUniversalTime().UtcDateTime;
		}

		[DataMember]
		public Int32 LinkId { get; set; }

		[DataMember]
		public DateTime TimeUninstall { get; set; }
	}

	[Serializable]
	[DataContract]
	public class LinkObjectTimeArgs
	{
		public LinkObjectTimeArgs()
		{
		}

		public LinkObjectTimeArgs(int linkId, DateTimeOffset timeInstall)
		{
			LinkId = linkId;
			TimeInstall = timeInstall.ToUniversalTime().UtcDateTime;
		}

		[DataMember]
		public Int32 LinkId { get; set; }

		[DataMember]
		public DateTime TimeInstall { get; set; }
	}

	[Serializable]
	[DataContract]
	public class LinkObjectUpdateArgs
	{
		public LinkObjectUpdateArgs() { }

		public LinkObjectUpdateArgs(int linkId, DateTimeOffset timeInstall, double? newCoef, DateTimeOffset? newTimeInstall, DateTimeOffset? newTimeUninstall)
		{
			LinkId = linkId;
			TimeInstall = timeInstall.ToUniversalTime().UtcDateTime;

			NewCoef = newCoef;

			NewTimeInstall = newTimeInstall?.ToUniversalTime().UtcDateTime;
			// ChangeTimeUninstall separates three cases that the nullable field alone cannot. A
			// null input leaves the flag false, DateTimeOffset.MaxValue sets the flag with a null
			// value, and any other time sets the flag with that time in UTC.
			if (newTimeUninstall == null)
			{
				NewTimeUninstall = null;
				ChangeTimeUninstall = false;
			}
			else
			{
				ChangeTimeUninstall = true;
				NewTimeUninstall = newTimeUninstall.Value == DateTimeOffset.MaxValue ? null : newTimeUninstall.Value.ToUniversalTime().UtcDateTime;
			}
		}

		[DataMember]
		public Int32 LinkId { get; set; }

		[DataMember]
		public DateTime? TimeInstall { get; set; }

		[DataMember]
		public double? NewCoef { get; set; }

		[DataMember]
		public DateTime? NewTimeInstall { get; set; }

		[DataMember]
		public DateTime? NewTimeUninstall { get; set; }

		[DataMember]
		public bool ChangeTimeUninstall { get; set; }
	}

	[Serializable]
	[DataContract]
	public class LinkObjectAddArgs : LinkObjectBase
	{
		public LinkObjectAddArgs() { }

		public LinkObjectAddArgs(int from, int to, Relation relation, double coef, DateTimeOffset timeInstall) : base(relation, coef, timeInstall)
		{
			FromId = from;
			ToId = to;
		}

		[DataMember]
		public Int32 FromId { get; set; }

		[DataMember]
		public Int32 ToId { get; set; }

		[DataMember]
		public Int32 OutId { get; set; }

		/// <summary>
		/// Takes OutId and TimeInstall from another add request and leaves FromId, ToId, Relation
		/// and Coef unchanged; a null argument throws.
		/// </summary>
		public void CopyOuts(LinkObjectAddArgs outLink)
		{
			OutId = outLink.OutId;
			TimeInstall = outLink.TimeInstall;
		}
	}

	[Serializable]
	[DataContract]
	[KnownType(typeof(DateTimeOffset))]
	public class LinkObjectFullAddArgs : LinkObjectAddArgs
	{
		public LinkObjectFullAddArgs() { }

		public LinkObjectFullAddArgs(int from, int to, Relation relation, double coef, DateTimeOffset timeInstall, DateTimeOffset timeUninstall) : base(from, to, relation, coef, timeInstall)
		{
			// TimeUninstall keeps the caller's DateTimeOffset with its offset, unlike TimeInstall,
			// which the base converts to UTC.
			TimeUninstall = timeUninstall;
		}

		[DataMember]
		public DateTimeOffset TimeUninstall { get; set; }
	}

	[Serializable]
	[DataContract]
	public class PropertyChangedArgs : UpdatePropertyArgs
	{
		/// <summary>
		/// ValueFilled is a plain flag carried alongside the inherited update fields, and nothing
		/// in this type sets it.
		/// </summary>
		[DataMember]
		public bool ValueFilled { get; set; }

		public PropertyChangedArgs()
		{

		}
	}
}
