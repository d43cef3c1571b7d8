/*
 * Wraps another ICommandManager and adds CIM-device bookkeeping, forwarding cancel, can-execute
 * and push calls unchanged. Before each push it sets Cim_OperationInProgress on the related CIM
 * command object. When the inner manager reports state changes or completions, it rewrites each
 * CIM command's snapshot to carry the CIM object id and control type. On completion it also clears
 * the flag, then re-raises the events with itself as sender. Dispose detaches it from the inner
 * manager's events, which ends that forwarding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Commands.CIM;
using Valnevia.Services.CommandManager.Events;
using CommandsCompletedEventArgs = Valnevia.Services.CommandManager.Events.CommandsCompletedEventArgs;
using Valnevia.Services.CommandManager.Objects;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Utils.Extensions;

namespace Valnevia.Services.CommandManager;

/// <summary>
/// Реализует дополнительную обработку команд управления CIM-устройствами.
/// </summary>
public class CimCommandManagerProxy : ICommandManager, IDisposable
{
    public CimCommandManagerProxy(ISpace space, ICommandManager commandManager)
    {
        _space = space;
        _commandManagerInternal = commandManager;
        // Events flow only while these handlers are attached; Dispose removes exactly these two.
        _commandManagerInternal.CommandsCompleted += _commandManagerInternal_CommandsCompleted;
        _commandManagerInternal.CommandsStateChanged += _commandManagerInternal_CommandsStateChanged;
    }

    public void Dispose()
    {
        _commandManagerInternal.CommandsCompleted -= _commandManagerInternal_CommandsCompleted;
        _commandManagerInternal.CommandsStateChanged -= _commandManagerInternal_CommandsStateChanged;
    }

    public void CancelCommand(int id)
    {
        _commandManagerInternal.CancelCommand(id);
    }

    public bool CanExecute(IObjectCommand command)
    {
        return _commandManagerInternal.CanExecute(command);
    }

    /// <summary>
    /// A non-null empty type list goes straight to the inner manager. Otherwise all commands are
    /// fetched and filtered, with CIM commands matched on CimControlType and others on Type; a null
    /// list keeps every command.
    /// </summary>
    public IEnumerable<IObjectCommand> GetCommands(string userId, IEnumerable<CommandType> types)
    {
        if (types != null && !types.Any())
        {
            return _commandManagerInternal.GetCommands(userId, types);
        }
        else
        {
            return _commandManagerInternal.GetCommands(userId, types: null).Where(cmd =>
            {
                if (cmd is CimObjectCommand)
                {
                    if (types == null)
                        return true;

                    return types.Contains(((CimObjectCommand)cmd).CimControlType);
                }
                else
                {
                    if (types == null)
                        return true;

                    return types.Contains(cmd.Type);
                }
            });
        }
    }

    public bool PushCommand(IObjectCommand command)
    {
        if (command is CimObjectCommand cimCmd)
        {
            // CIM commands mark their CIM object id and others their own object id; both go
            // through the agent lookup below before the flag is set.
            UpdateCimOperationInProgress(cimCmd.CimObjectId, true);
        }
        else
        {
            UpdateCimOperationInProgress(command.ObjectId, true);
        }
        return _commandManagerInternal.PushCommand(command);
    }

    public event EventHandler<CommandsCompletedEventArgs> CommandsCompleted;
    public event EventHandler<CommandsStateChangedEventArgs> CommandsStateChanged;

    private void _commandManagerInternal_CommandsStateChanged(object sender, CommandsStateChangedEventArgs e)
    {
        ChangeObjectIdAndCommandType(e.Commands, false);
        // Raise passes this proxy as sender, so subscribers see the proxy rather than the inner
        // manager.
        e.Raise(this, ref CommandsStateChanged);
    }

    private void _commandManagerInternal_CommandsCompleted(object sender, CommandsCompletedEventArgs e)
    {
        // Ids are rewritten before the flag is cleared, so the clearing uses the CIM object id,
        // the same id PushCommand used to set it.
        ChangeObjectIdAndCommandType(e.Commands, true);
        e.Raise(this, ref CommandsCompleted);
    }

    private void ChangeObjectIdAndCommandType(ObjectCommandState[] objectCommandStates, bool isComplete)
    {
        for (var i = 0; i < objectCommandStates.Length; i++)
        {
            if (objectCommandStates[i].Command is CimObjectCommand cimCommand)
            {
                ChangeObjectIdAndCommandType(objectCommandStates[i], cimCommand);
            
            }
            //Сбросить признак "КОУ вып-ся" -> cim cmd агента.
            if (isComplete)
                UpdateCimOperationInProgress(objectCommandStates[i].ObjectId, false);
        }
    }

    /// <summary>
    /// Changes the shared snapshot in place, so every later subscriber sees the CIM object id and
    /// control type instead of the inner command's values.
    /// </summary>
    private void ChangeObjectIdAndCommandType(ObjectCommandState commandState, CimObjectCommand cimCommand)
    {
        commandState.ObjectId = cimCommand.CimObjectId;
        commandState.Type = cimCommand.CimControlType;
    }

    /// <summary>
    /// Does nothing when no CIM command object is found for the id.
    /// </summary>
    private void UpdateCimOperationInProgress(int objId, bool state)
    {
        //Получить объект - cim cmd агента.
        var cimAgentO = GetCimCmdObjectByCmdObjId(objId);
        if (cimAgentO  != null)
            cimAgentO.Set(_space, this, PropertyType.Cim_OperationInProgress, state);
    }

    /// <summary>
    /// Returns the object itself when its definition is of type G_170_1_26_СКУ. Otherwise it takes
    /// the agent's target for agents, or the object itself for non-agents. It then returns the
    /// source of the first incoming GENERIC_165 link whose source has that type, or null at any
    /// missing step.
    /// </summary>
    private SpaceObject GetCimCmdObjectByCmdObjId(int agentId)
    {
        var targetO = _space.GetObjectById(agentId);

        if (targetO == null)
        {
            return null;
        }

        if (targetO.Definition.IsTypeRecurce(ObjectConsts.G_170_1_26_СКУ))
            return targetO;
        //Определить, агент или нет.
        var foundO = targetO.IsAgent() ? targetO.GetAgentTarget() : targetO;
        //Получить cim cmd агента по цели агента.
        if (foundO == null)
            return null;

        //Получить у объекта входящие ссылки, определить в одной из ссылок...
        return foundO.IncomingLinks().FirstOrDefault(l => l.Definitition.Type == Relation.GENERIC_165 && l.From.Definition.IsTypeRecurce(ObjectConsts.G_170_1_26_СКУ))
            //...взять связанный объект.
            ?.From;
    }

    private readonly ICommandManager _commandManagerInternal;
    private readonly ISpace _space;
}
