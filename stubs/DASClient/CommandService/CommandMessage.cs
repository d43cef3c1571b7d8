// Replacement for the command contracts of the Sunrise server's client library (DASClient, not in
// the tree): a command and its answer as they travel between the configurator and the server.
using System.Runtime.Serialization;
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace DASClient.CommandService
{
    /// <summary>A command pushed to the server: its object, type and data (property type, value).</summary>
    [DataContract]
    public class CommandMessage
    {
        public CommandMessage(IObjectCommand command)
        {
            Id = command.Id;
            ObjectId = command.ObjectId;
            Type = command.Type;
            var properties = command.CommandData?.Properties?.ToArray() ?? Array.Empty<ObjectCommandProperty>();
            PropertyTypes = properties.Select(p => p.Definition.Type).ToArray();
            Values = properties.Select(p => p.Value).ToArray();
        }

        [DataMember] public int Id { get; set; }
        [DataMember] public int ObjectId { get; set; }
        [DataMember] public CommandType Type { get; set; }
        [DataMember] public int[] PropertyTypes { get; set; }
        [DataMember] public object[] Values { get; set; }
    }

    /// <summary>The server's answer to a command: its result, state text and result data.</summary>
    [DataContract]
    public class CommandAnswer
    {
        [DataMember] public CommandResult Result { get; set; }
        [DataMember] public string State { get; set; }
        [DataMember] public int[] PropertyTypes { get; set; }
        [DataMember] public object[] Values { get; set; }

        /// <summary>Gives the command its result data, state and result, and completes it.</summary>
        public void ApplyTo(IObjectCommand command)
        {
            for (var i = 0; i < (PropertyTypes?.Length ?? 0); i++)
                command.ResultData?.TrySet(PropertyTypes[i], Values[i]);
            command.SetState(1, State, Result);
            command.Complete();
        }
    }
}
