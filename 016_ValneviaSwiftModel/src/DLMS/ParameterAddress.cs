/*
 * Holds a device parameter address and keeps one shared instance per address. The constructor
 * builds the canonical text once, and equality, hashing and ToString all use that text. The
 * factory parses the text form, then builds the canonical text and looks it up in a concurrent
 * cache. Both the raw input text and the canonical text become cache keys, so repeated parses of
 * either return the same instance without parsing again.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.DLMS
{
    /// <summary>
    /// Address of a device parameter: COSEM class id, logical name and attribute index, written
    /// "CID=3;LN=1.0.32.7.0.255;Att=2" (the DLMS spec of a dictionary property).
    /// </summary>
    public sealed class ParameterAddress : IEquatable<ParameterAddress>
    {
        public ParameterAddress(int classId, LogicalName logicalName, int attribute)
        {
            ClassId = classId;
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
            Attribute = attribute;
            // The canonical text is built last, after the null check. Two addresses are equal
            // exactly when their class id, logical name text and attribute match.
            _text = string.Format(CultureInfo.InvariantCulture, "CID={0};LN={1};Att={2}", ClassId, LogicalName.AsString, Attribute);
        }

        private readonly string _text;

        /// <summary>No address: class 0, logical name 0.0.0.0.0.0, attribute 0.</summary>
        public static ParameterAddress Undefined { get; } = new ParameterAddress(0, new LogicalName(), 0);

        /// <summary>
        /// This compares by text, so any address whose text matches Undefined's counts as
        /// undefined, not only the shared instance.
        /// </summary>
        public bool IsUndefined => Equals(Undefined);

        public int ClassId { get; }

        public LogicalName LogicalName { get; }

        public int Attribute { get; }

        public bool Equals(ParameterAddress other) => other != null && _text == other._text;

        public override bool Equals(object obj) => Equals(obj as ParameterAddress);

        public override int GetHashCode() => _text.GetHashCode();

        public override string ToString() => _text;

        /// <summary>
        /// Two nulls are equal through ReferenceEquals; a null left side against a non-null right
        /// side gives false.
        /// </summary>
        public static bool operator ==(ParameterAddress a, ParameterAddress b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));

        public static bool operator !=(ParameterAddress a, ParameterAddress b) => !(a == b);
    }

    /// <summary>
    /// Parses and shares parameter addresses: one instance per address text.
    /// </summary>
    public static class ParameterFactory
    {
        /// <summary>
        /// Keys are both the raw text callers pass in and the canonical text.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ParameterAddress> Addresses =
            new ConcurrentDictionary<string, ParameterAddress>();

        /// <summary>
        /// Parses "CID=..;LN=..;Att=.." (key order free, spaces ignored); throws a FormatException
        /// on any other text.
        /// </summary>
        public static ParameterAddress Create(string address)
        {
            if (address == null)
                throw new ArgumentNullException(nameof(address));
            // A text seen before returns at once, whatever its spacing or key order.
            if (Addresses.TryGetValue(address, out var known))
                return known;

            int? cid = null, att = null;
            string ln = null;
            // Empty entries are dropped, so a trailing ";" is accepted; a repeated key keeps its
            // last value.
            foreach (var part in address.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = part.Split('=');
                // "LN=a=b" splits into three parts and is rejected.
                if (pair.Length != 2)
                    throw new FormatException(address);
                var key = pair[0].Trim();
                var value = pair[1].Trim();
                if (key.Equals("CID", StringComparison.OrdinalIgnoreCase))
                    cid = int.Parse(value, CultureInfo.InvariantCulture);
                else if (key.Equals("LN", StringComparison.OrdinalIgnoreCase))
                    ln = value;
                else if (key.Equals("Att", StringComparison.OrdinalIgnoreCase))
                    att = int.Parse(value, CultureInfo.InvariantCulture);
                else
                    throw new FormatException(address);
            }
            // All three keys are required, so "CID=3;Att=2" throws.
            if (cid == null || ln == null || att == null)
                throw new FormatException(address);

            var result = Create(cid.Value, ln, att.Value);
            // The raw text is cached as well; TryAdd leaves any entry another thread stored first.
            Addresses.TryAdd(address, result);
            return result;
        }

        public static ParameterAddress Create(int classId, string logicalName, int attribute)
        {
            var parsed = new ParameterAddress(classId, new LogicalName(logicalName), attribute);
            // GetOrAdd keeps the first instance stored for the canonical text, so the new one is
            // dropped when an equal address already exists.
            return Addresses.GetOrAdd(parsed.ToString(), parsed);
        }

        public static ParameterAddress Create(int classId, LogicalName logicalName, int attribute) =>
            Create(classId, logicalName?.AsString, attribute);
    }
}
