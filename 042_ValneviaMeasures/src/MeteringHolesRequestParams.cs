using System;
using System.Collections.Generic;
using Valnevia.Data.Strings.Properties;

namespace Valnevia.Measures
{
	/// <summary>
	/// Collects the parameters of a hole query: object ids, channel descriptions and a time window.
	/// Every constructor chains to the parameterless one, which creates empty lists and the widest
	/// window, then overwrites the bounds and adds items. The Add methods return the same instance
	/// so calls can be chained. Only SetInterval checks that begin comes before end; constructors
	/// accept bounds as given.
	/// </summary>
	[Serializable]
	public class MeteringHolesRequestParams
	{
		private readonly List<int> _objectIds;
		private readonly List<ChannelDescription> _channels;
		private DateTime _begin;
		private DateTime _end;

		public MeteringHolesRequestParams()
		{
			_objectIds = new List<int>();
			_channels = new List<ChannelDescription>();
			// MinValue to MaxValue spans every representable date, so the default window puts no
			// time limit on the query.
			_begin = DateTime.MinValue;
			_end = DateTime.MaxValue;
		}

		public MeteringHolesRequestParams(ChannelDescription channel, DateTime begin, DateTime end)
			: this()
		{
			_begin = begin;
			_end = end;
			AddChannel(channel);
		}

		public MeteringHolesRequestParams(IEnumerable<ChannelDescription> channels, DateTime begin, DateTime end)
			: this()
		{
			_begin = begin;
			_end = end;
			AddChannels(channels);
		}

		public MeteringHolesRequestParams(int objectId, ChannelDescription channel, DateTime begin, DateTime end)
			: this()
		{
			_begin = begin;
			_end = end;
			AddChannel(channel);
			AddObject(objectId);
		}

		public MeteringHolesRequestParams AddObject(int objectId)
		{
			// Duplicates are not filtered, so adding the same id twice lists it twice.
			_objectIds.Add(objectId);
			return this;
		}

		public MeteringHolesRequestParams AddObjects(IEnumerable<int> objectIds)
		{
			_objectIds.AddRange(objectIds);
			return this;
		}

		public MeteringHolesRequestParams AddChannel(ChannelDescription channel)
		{
			_channels.Add(channel);
			return this;
		}

		public MeteringHolesRequestParams AddChannels(IEnumerable<ChannelDescription> channels)
		{
			_channels.AddRange(channels);
			return this;
		}

		public void SetInterval(DateTime begin, DateTime end)
		{
			// Equal bounds are rejected as well. On failure the previous window is left unchanged.
			if (begin >= end)
				throw new ArgumentException(Resources.BeginMustBeLessThanEnd);
			_begin = begin;
			_end = end;
		}

		/// <summary>
		/// Exposes the internal lists themselves, so later Add calls show up in sequences already
		/// handed out.
		/// </summary>
		public IEnumerable<int> ObjectIds => _objectIds;
	    public IEnumerable<ChannelDescription> Channels => _channels;
	    public DateTime Begin => _begin;
	    public DateTime End => _end;
	}
}
