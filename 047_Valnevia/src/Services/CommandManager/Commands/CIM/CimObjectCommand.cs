/*
 * Wraps an executable command together with the id and command type of the object that asked for
 * it. The base part holds the id, target and type of the command that actually runs. Every command
 * value except those two comes from the base constructor.
 */
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Objects;

namespace Valnevia.Services.CommandManager.Commands.CIM
{
    public class CimObjectCommand : ObjectCommand
    {
        public CimObjectCommand(int id, int cimObjectId, int sourceObjectId, CommandType cimControlType, CommandType commandType, IObjectCommandData commandData, IObjectCommandData resultData, int period, ExecutionPriority priority) : base(id, sourceObjectId, commandType, commandData, resultData, period, priority)
        {
            CimObjectId = cimObjectId;
            CimControlType = cimControlType;
        }

        /// <summary>
        /// Reuses the given command's Id and passes along its data and result objects, so a command
        /// built by the factory can be wrapped and still be tracked under its original id.
        /// </summary>
        public CimObjectCommand(int cimObjectId, CommandType cimControlType, IObjectCommand objectCommand) 
            : this(objectCommand.Id, cimObjectId, objectCommand.ObjectId, cimControlType, objectCommand.Type, objectCommand.CommandData, objectCommand.ResultData, objectCommand.Period, objectCommand.Priority)
        { }

        /// <summary>
        /// Id устройства - КИМ
        /// </summary>
        public int CimObjectId { get; }

        public CommandType CimControlType { get; }
    }
}
