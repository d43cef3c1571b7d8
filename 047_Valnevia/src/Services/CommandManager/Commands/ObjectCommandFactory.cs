/*
 * Builds IObjectCommand instances, each with a fresh process-wide id. Create looks up the
 * command's definition by the numeric value of the command type and picks a result definition from
 * its relations or a fallback. It builds command and result data from their property definitions,
 * and marks the command NotSupport when the target definition is missing or lacks the type.
 * CreateEx first finds the target object in the space. Objects whose definition IsTypeRecurce of
 * ObjectConsts.Cim_Command_Discrete go through CreateCimControl, which maps the requested value
 * onto a command of the linked device's agent and wraps it in CimObjectCommand. Other objects go
 * straight to Create. The arguments are applied last.
 */
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands.CIM;
using Valnevia.Services.CommandManager.Objects;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Space;
using Valnevia.Utils;

namespace Valnevia.Services.CommandManager.Commands
{
    public class ObjectCommandFactory
    {
        /// <summary>
        /// Shared by every factory call. GetNextId increments it atomically, so the first id handed
        /// out is 1 and concurrent callers get distinct values.
        /// </summary>
        private static int _nextId = 0;

        /// <param name="dictionary">Словарь</param>
        /// <param name="objectId">Id объекта, для которого создается команда</param>
        /// <param name="objectDefinidionId">Определение объекта, для которого создается команда</param>
        /// <param name="commandType">Тип команды</param>
        /// <param name="period">Период, для команд слежения</param>
        /// <param name="priority">Приоритет</param>
        public static IObjectCommand Create(ISpaceDictionary dictionary,
            int objectId,
            int objectDefinidionId,
            CommandType commandType,
            int period = 0,
            ExecutionPriority priority = ExecutionPriority.Normal)
        {
            // The command type doubles as a definition id: its enum value is cast and looked up in
            // the dictionary.
            IObjectDefinition objectCommand = dictionary.GetObjectByID((int)commandType);
            if (objectCommand == null)
            {
                // A command type with no definition stops creation with an exception instead of
                // returning a command.
                throw new NullReferenceException();
            }
            IObjectDefinition? objectRes = null;

            // Takes the first related object of type CommandResult other than ID 700002. If none
            // qualifies, the definition 700001 is used below.
            var relation = objectCommand.Relations.FirstOrDefault(r => r.Object.Type == ObjectType.CommandResult && r.Object.ID != 700002);

            if (relation != null)
                objectRes = relation.Object;

            if (objectRes == null)
                objectRes = dictionary.GetObjectByID(700001);

            // Both projections are lazy sequences handed to ObjectCommandData, each carrying type,
            // name, value type and default value.
            var commandProperties = objectCommand.Properties.Select(p => new PropertyDefinition((int)p.Type, p.Name, p.ValueType, p.DefaultValue));
            var resultProperties = objectRes.Properties.Select(p => new PropertyDefinition((int)p.Type, p.Name, p.ValueType, p.DefaultValue));

            Definition commandDefinition = new(objectCommand.ID, objectCommand.Name);
            Definition resultDefinition = new(objectRes.ID, objectRes.Name);

            var commandData = new ObjectCommandData(commandDefinition, commandProperties);
            var resultData = new ObjectCommandData(resultDefinition, resultProperties);

            // The command exists before the support checks, so an unsupported request still yields
            // a command with an id whose Result is NotSupport rather than an exception.
            var command = new ObjectCommand(GetNextId(), objectId, commandType, commandData, resultData, period, priority);
            var objectForTest = dictionary.GetObjectByID(objectDefinidionId);
            if (objectForTest == null)
            {
                // SetState with NotSupport forces Progress to CommandState.CompletedPercent. No
                // StateChanged handler can be attached yet on this fresh command.
                command.SetState(CommandState.CompletedPercent, string.Empty, CommandResult.NotSupport);
                return command;
            }
            // Support is judged by the definition named by objectDefinidionId; objectId is only
            // stored on the command.
            var isTypeSupportCommand = objectForTest.IsCommandSupport(commandType);
            if (!isTypeSupportCommand)
                command.SetState(CommandState.CompletedPercent, string.Empty, CommandResult.NotSupport);

            return command;
        }

        /// <summary>
        /// Unlike Create, a target missing from the space throws. Arguments are applied after the
        /// command is built, so for a CIM object they go into the data of the inner physical
        /// command.
        /// </summary>
        public static IObjectCommand CreateEx(IReadOnlySpace space,
            int objectId,
            int objectDefinitionId,
            CommandType commandType,
            IEnumerable<(int propertyType, object value)> arguments,
            int period = 0,
            ExecutionPriority priority = ExecutionPriority.Normal
            )
        {
            var objectForExecute = space.GetObjectById(objectId);
            if (objectForExecute == null)
                throw new Exception($"Сбой при создании команды. В пространстве не найден объект ID={objectId}");

            IObjectCommand command;
            if (objectForExecute.Definition.IsTypeRecurce(ObjectConsts.Cim_Command_Discrete))
                command = CreateCimControl(space, objectForExecute, commandType, arguments, period, priority);
            else
                command = Create(space.Dictionary, objectId, objectDefinitionId, commandType, period, priority);

            //set arguments
            if (arguments != null && arguments.Any())
            {
                foreach (var arg in arguments)
                {
                    // The bool from TrySet is not checked, so creation continues whatever it
                    // returns.
                    command.CommandData.TrySet(arg.propertyType, arg.value);
                }
            }
            return command;
        }

        private static IObjectCommand CreateCimControl(IReadOnlySpace space, IObject obj, CommandType cimControlType, IEnumerable<(int propertyType, object value)> arguments, int period,
            ExecutionPriority priority = ExecutionPriority.Normal)
        {
            // The object's definition id must equal the requested type. For example, definition 5
            // with type 5 passes, while type 6 throws.
            if (obj.Definition.ID != (int)cimControlType)
                throw new Exception($"Сбой при создании команды. Не совпадает тип команды {obj.Definition.ID} != {cimControlType}");

            // An explicit Cim_Control_Command argument wins. Without one, FirstOrDefault yields a
            // default tuple whose value is null, and the object's own property value is tried
            // next.
            var commandCIMProperty = arguments != null ? arguments.FirstOrDefault(a => a.propertyType == (int)PropertyType.Cim_Control_Command).value : null;

            if (commandCIMProperty == null)
            {
                commandCIMProperty = obj.Properties.FirstOrDefault(p => p.Definition.Type == PropertyType.Cim_Control_Command)?.Value;
                if (commandCIMProperty == null)
                {
                    throw new Exception($"Сбой при создании команды. Не задан аргумент для команды Id={obj.Id} Name = {obj.Name}");
                }
            }
            // Convert.ToInt32 turns the chosen value into the requested number. It may be a
            // physical command id itself, or 0 or 1 as resolved in GetSupportedPhysicalCommand.
            var (physicalCommandType, agent) = GetCommandDefinitionSupportPhysicalDevice(obj, Convert.ToInt32(commandCIMProperty));
            // The inner command targets the agent, not the CIM object, so its ObjectId and support
            // check both come from the agent.
            var objCommand = Create(space.Dictionary, agent.Id, agent.Definition.ID, physicalCommandType, period, priority);
            return new CimObjectCommand(obj.Id, cimControlType, objCommand);
        }

        private static (CommandType commandType, IObject agent) GetCommandDefinitionSupportPhysicalDevice(IObject obj, int executeCommand)
        {
            var supportedCommandsOfCimControlTypes = obj.Definition.SupportedCommands().Select(c => c.ID);
            // Only the first Agent link that leads to an object of type Device is used.
            var physicalDevice = obj.Links().FirstOrDefault(l => l.Definitition.Type == Relation.Agent && l.To.Definition.Type == ObjectType.Device)?.To;
            if (physicalDevice == null)
                throw new Exception($"Сбой при создании команды. Не найдена привязка Cim_Команда[id={obj.Id}] -> Физ.устройство");

            var agent = physicalDevice.AgentForDevice();
            
            
            if (agent == null)
                throw new Exception($"Сбой при создании команды. Не найден агент для физ.устройства ID = {physicalDevice.Id}");

            var supportedCommandsOfPhysicalDevTypes = agent.Definition.SupportedCommands().Select(c => c.ID);
            var supportedPhysCommand = GetSupportedPhysicalCommand(supportedCommandsOfCimControlTypes, supportedCommandsOfPhysicalDevTypes, executeCommand);

            return ((CommandType)supportedPhysCommand, agent);
        }

        private static int GetSupportedPhysicalCommand(IEnumerable<int> supportedCommandsOfCimControlTypes,
            IEnumerable<int> supportedCommandsOfPhysicalDevTypes,
            int executeCommand)
        {
            // Candidates are the command ids supported by both the CIM object's definition and the
            // agent's definition.
            var commonCommands = supportedCommandsOfCimControlTypes.Intersect(supportedCommandsOfPhysicalDevTypes).ToList();
            // A requested value that is itself a common command id is returned unchanged.
            if (commonCommands.Contains(executeCommand))
                return executeCommand;

            // With no common command, or more than two, there is nothing to choose from.
            if (commonCommands.Count < 1
                || commonCommands.Count > 2)
                throw new Exception("Сбой при создании команды. Не удалось найти соответствие CIM_команда -> Физ.Команда");
            if (commonCommands.Count == 2)
            {
                // Two candidates are resolved only when they are exactly this pair. Value 0 picks
                // CmdCommandResetAndWait, 1 picks CmdRelayResetAndWait, and any other value falls
                // through to the exception.
                if (commonCommands.Contains((int)CommandType.CmdRelayResetAndWait)
                    && commonCommands.Contains((int)CommandType.CmdCommandResetAndWait))
                {
                    if (executeCommand == 0)
                        return (int)CommandType.CmdCommandResetAndWait;
                    if (executeCommand == 1)
                        return (int)CommandType.CmdRelayResetAndWait;
                }
                throw new Exception("Сбой при создании команды. Не удалось найти соответствие CIM_команда -> Физ.Команда");
            }
            throw new InvalidOperationException("Необходимо доработать проброс значения из CimControl в Физ.команду");
        }

        private static int GetNextId()
        {
            return Interlocked.Increment(ref _nextId);
        }
    }
}
