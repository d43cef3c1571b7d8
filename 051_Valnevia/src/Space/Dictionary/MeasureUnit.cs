/*
 * Measurement unit with an ID and a short name. FullName falls back to Name when the stored full
 * name is null, empty or whitespace.
 */
using Valnevia.Data;

namespace Valnevia.Space.Dictionary
{
    public class MeasureUnit : IMeasureUnit
    {
        private readonly string _fullName;

        public MeasureUnit(int id, string name, string fullName)
        {
            ID = id;
            Name = name;
            _fullName = fullName;
        }

        public int ID { get; }
        public string Name { get; }
        public string FullName => !string.IsNullOrWhiteSpace(_fullName) ? _fullName : Name;
    }
}
