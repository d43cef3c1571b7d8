/*
 * Serializable data-contract record for a command: its id, name, a parameter flag and an optional
 * template id.
 */
using System.Runtime.Serialization;

namespace Valnevia.Services.CommandManager.Objects
{
    [DataContract]
    public class AvailableComand
    {
        [DataMember]
        public int Id{ get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsParam { get; set; }
        [DataMember]
        public int? IdTemplate { get; set; }
    }
}
