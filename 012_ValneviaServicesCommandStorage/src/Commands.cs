using LinqToDB.Mapping;
using Valnevia.Commands;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Services.CommandStorage
{
    /// <summary>
    /// Команда.
    /// </summary>
    [Serializable]
    [Table(Name = "COMMANDS", Schema = "cmd")]
    public class Command
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <remarks><see cref="Command"/></remarks>
        public Command() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="userId"><see cref="UserId"/></param>
        /// <param name="objectId"><see cref="ObjectId"/></param>
        /// <param name="type"><see cref="Type"/></param>
        /// <param name="arguments"><see cref="Arguments"/></param>
        /// <remarks><see cref="Command"/></remarks>
        public Command(Guid userId,
                       int objectId,
                       CommandType type,
                       List<CommandArgument> arguments)
        {
            // Both UserId and CreationTime stay at defaults here; CommandId is filled in by the
            // repository after insert and CreationTime is skipped on insert, so the database
            // supplies it.
            UserId = userId;
            ObjectId = objectId;
            Type = type;
            // A null argument list is rejected because the repository iterates Arguments on
            // insert; an empty list is allowed.
            Arguments = arguments ?? throw new ArgumentNullException(nameof(arguments));
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="commandId"><see cref="CommandId"/></param>
        /// <param name="userId"><see cref="UserId"/></param>
        /// <param name="objectId"><see cref="ObjectId"/></param>
        /// <param name="type"><see cref="Type"/></param>
        /// <param name="creationTime"><see cref="CreationTime"/></param>
        /// <param name="arguments"><see cref="Arguments"/></param>
        /// <remarks><see cref="Command"/></remarks>
        public Command(long commandId,
                       Guid userId,
                       int objectId,
                       CommandType type,
                       DateTimeOffset creationTime,
                       List<CommandArgument> arguments)
        {
            // This overload rebuilds a stored command from query rows, so the key and server
            // creation time are taken as given.
            CommandId = commandId;
            UserId = userId;
            ObjectId = objectId;
            Type = type;
            CreationTime = creationTime;
            Arguments = arguments ?? throw new ArgumentNullException(nameof(arguments));
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="command"><paramref name="command"/></param>
        /// <remarks><see cref="Command"/></remarks>
        public Command(IObjectCommand command)
        {
            // A command without a UserId property is stored with Guid.Empty rather than failing.
            UserId = command.CommandData.Get(Data.Space.PropertyType.UserId, Guid.Empty);

            ObjectId = command.ObjectId;
            Type = command.Type;
            // Every property of the command data becomes one argument, the UserId property
            // included, so it is stored both as a column and as an argument row.
            Arguments = command.CommandData.Properties.Select(p => new CommandArgument(p)).ToList();
        }

        /// <summary>
        /// Идентификатор команды.
        /// </summary>
        /// <value>
        /// Первичный ключ таблицы. Генерируется РСУБД.
        /// </value>
        [Column(Name = "COMMAND_ID", IsPrimaryKey = true, IsIdentity = true), Identity]
        public long CommandId { get; set; }

        /// <summary>
        /// Идентификатор пользователя.
        /// </summary>
        [Column(Name = "USER_ID", SkipOnUpdate = true)]
        public Guid UserId { get; set; }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        [Column(Name = "OBJECT_ID", SkipOnUpdate = true)]
        public int ObjectId { get; set; }

        /// <summary>
        /// Тип команды.
        /// </summary>
        [Column(Name = "COMMAND_TYPE", SkipOnUpdate = true)]
        public CommandType Type { get; set; }

        /// <summary>
        /// Дата и время создания команды на сервере.
        /// </summary>
        [Column(Name = "COMMAND_CREATION_TIME", SkipOnInsert = true)]
        public DateTimeOffset CreationTime { get; set; }

        /// <summary>
        /// Аргументы команды.
        /// </summary>
        /// <value>
        /// Список пар ключ-значения.
        /// </value>
        [Association(ThisKey = nameof(CommandId), OtherKey = nameof(CommandArgument.CommandId))]
        public List<CommandArgument> Arguments { get; set; }
    }

    /// <summary>
    /// Аргумент команды.
    /// </summary>
    [Serializable]
    [Table(Name = "COMMAND_ARGUMENTS", Schema = "cmd")]
    public class CommandArgument
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <remarks><see cref="CommandArgument"/></remarks>
        public CommandArgument() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="id"><paramref name="id"/></param>
        /// <param name="type"><paramref name="type"/></param>
        /// <param name="value"><paramref name="value"/></param>
        /// <param name="valueType"><paramref name="valueType"/></param>
        /// <param name="commandId"><paramref name="commandId"/></param>
        /// <remarks><see cref="CommandArgument"/></remarks>
        public CommandArgument(long id,
                               Data.Space.PropertyType type,
                               string value,
                               Data.Space.PropertyValueType valueType,
                               long commandId)
        {
            // Used when reading back, so the key and owning command id come from the database row.
            Id = id;
            Type = type;
            // Value is stored as text and must not be null; the column holds the encoded form, not
            // the typed value.
            Value = value ?? throw new ArgumentNullException(nameof(value));
            ValueType = valueType;
            CommandId = commandId;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="type"><paramref name="type"/></param>
        /// <param name="value"><paramref name="value"/></param>
        /// <param name="valueType"><paramref name="valueType"/></param>
        /// <remarks><see cref="CommandArgument"/></remarks>
        public CommandArgument(Data.Space.PropertyType type,
                               string value,
                               Data.Space.PropertyValueType valueType)
        {
            Type = type;
            Value = value ?? throw new ArgumentNullException(nameof(value));
            ValueType = valueType;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="p">Свойство команды над состоянием объекта.</param>
        public CommandArgument(ObjectCommandProperty p)
        {
            // The value is encoded by its declared value type, so reading it back needs ValueType
            // to decode it; both are kept together.
            Type = (Data.Space.PropertyType)p.Definition.Type;
            Value = Data.Space.Utils.EncodedValue(p.Value, p.Definition.ValueType);
            ValueType = p.Definition.ValueType;
        }

        /// <summary>
        /// Идентификатор аргумента.
        /// </summary>
        /// <value>
        /// Первичный ключ таблицы. Генерируется РСУБД.
        /// </value>
        [Column(Name = "COMMAND_ARGUMENT_ID", IsPrimaryKey = true, IsIdentity = true), Identity]
        public long Id { get; set; }

        /// <summary>
        /// Тип аргумента.
        /// </summary>
        [Column(Name = "COMMAND_ARGUMENT_TYPE", SkipOnUpdate = true)]
        public Data.Space.PropertyType Type { get; set; }

        /// <summary>
        /// Значение аргумента.
        /// </summary>
        [Column(Name = "COMMAND_ARGUMENT_VALUE")]
        public string Value { get; set; }

        /// <summary>
        /// Тип значения аргумента.
        /// </summary>
        [Column(Name = "COMMAND_ARGUMENT_VALUE_TYPE", SkipOnUpdate = true)]
        public Data.Space.PropertyValueType ValueType { get; set; }

        /// <summary>
        /// Идентификатор команды.
        /// </summary>
        [Column(Name = "COMMAND_ID", SkipOnUpdate = true)]
        public long CommandId { get; set; }
    }
}
