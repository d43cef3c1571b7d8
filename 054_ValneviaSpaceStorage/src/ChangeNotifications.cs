using System;
using System.Collections.Generic;

namespace Valnevia.Space.Storage
{
	///<summary>
	///Аргументы события добавления новых объектов.
	///</summary>
	public class ObjectsAddedEventArgs : EventArgs
	{
		/// <summary>
		/// The sequence is stored as passed, not copied, so a lazy query is evaluated again by each
		/// handler that reads it.
		/// </summary>
		public IEnumerable<AddObjectArgs> Objects { get; }

		public ObjectsAddedEventArgs(IEnumerable<AddObjectArgs> objects)
		{
			Objects = objects;
		}
	}
	///<summary>
	///Аргументы события добавления новых привязок объектов.
	///</summary>
	public class LinksAddedEventArgs : EventArgs
	{
		public IEnumerable<LinkObjectAddArgs> Links { get; }

		public LinksAddedEventArgs(IEnumerable<LinkObjectAddArgs> links)
		{
			Links = links;
		}
	}
	///<summary>
	///Аргументы события удаления объектов.
	///</summary>
	public class ObjectsRemovedEventArgs : EventArgs
	{
		/// <summary>
		/// Carries only identifiers, so handlers cannot read the removed objects' data from these
		/// arguments.
		/// </summary>
		public IEnumerable<int> ObjectsIds { get; }

		public ObjectsRemovedEventArgs(IEnumerable<int> objectsIds)
		{
			ObjectsIds = objectsIds;
		}
	}
	///<summary>
	///Аргументы события удаления привязок объектов.
	///</summary>
	public class LinksRemovedEventArgs : EventArgs
	{
		/// <summary>
		/// Carries only link identifiers, so handlers cannot read the removed links' data from
		/// these arguments.
		/// </summary>
		public IEnumerable<int> LinksIds { get; }

		public LinksRemovedEventArgs(IEnumerable<int> linksIds)
		{
			LinksIds = linksIds;
		}
	}
	///<summary>
	///Аргументы события изменения привязок объектов.
	///</summary>
	public class LinksChangedEventArgs : EventArgs
	{
		public IEnumerable<LinkObjectUpdateArgs> Links { get; }

		public LinksChangedEventArgs(IEnumerable<LinkObjectUpdateArgs> links)
		{
			Links = links;
		}
	}
	///<summary>
	///Аргументы события изменения объектов.
	///</summary>
	public class ObjectsChangedEventArgs : EventArgs
	{
		public IEnumerable<UpdateObjectArgs> Objects { get; }

		public ObjectsChangedEventArgs(IEnumerable<UpdateObjectArgs> objects)
		{
			Objects = objects;
		}
	}
	///<summary>
	///Аргументы события изменения свойств объектов.
	///</summary>
	public class PropertiesChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The same UpdatePropertyArgs that update requests use also carry change notifications.
		/// </summary>
		public IEnumerable<UpdatePropertyArgs> Properties { get; }

		public PropertiesChangedEventArgs(IEnumerable<UpdatePropertyArgs> properties)
		{
			Properties = properties;
		}
	}
}
