/*
 * Spreads plugin-bound OPC logical channels of an object space across a fixed array of synced
 * address-space slots, each slot backing one sandbox connection. LoadAsync fills the slots from
 * channels already under the communication root, then opens sandbox connections for the occupied
 * slots in batches. After that, link-created and link-removed events from the space keep the slots
 * in step: a sandbox is opened when a channel takes a fresh slot and closed once that slot's last
 * live channel is gone. SetSandboxConnectionsManager must run before LoadAsync. Dispose unhooks
 * the events and unloads the slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Valnevia.Data;
using Valnevia.Data.Measures;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using MireRio.Manager.ConnectionsManagement.Abstractions;
using MireRio.Manager.Events;
using MireRio.SyncedPluginsSpace;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Space.Dictionary;
using ObjectType = Valnevia.Data.Space.ObjectType;

namespace MireRio.Manager.SpaceManagement;

/// <summary>
/// Менеджер, управляющий добавлением объектов в песочницы
/// </summary>
public sealed class PluginsAddressSpaceManager : IDisposable
{
    /// <summary>
    /// Set only through SetSandboxConnectionsManager. LoadAsync throws while it is null, whereas
    /// the link handlers just skip sandbox creation and deletion. Dispose resets it.
    /// </summary>
    private ISandboxConnectionsManager _connectionsManager = null!;

    /// <summary>
    /// Taken when GetConnectionAddressSpace claims a slot and when DeleteObject frees one.
    /// </summary>
    private readonly object _guard = new();
    /// <summary>
    /// Null marks a free slot. In the event-driven path the slot index doubles as the sandbox id
    /// passed to the connections manager, and GetPluginsSpacesContainsObject reports it as the key.
    /// </summary>
    private readonly SyncedPluginsAddressSpaceStub?[] _pluginsAddressSpaces;
    private readonly ISpace _space;
    private readonly ObjectConsts _communicationRootTypeId;
    private readonly ILogger _logger;

    public PluginsAddressSpaceManager(ISpace space, ObjectConsts communicationRootTypeId,
        int maxPluginsSpacesCount, ILogger logger)
    {
        _pluginsAddressSpaces = new SyncedPluginsAddressSpaceStub[maxPluginsSpacesCount];
        _space = space;
        _communicationRootTypeId = communicationRootTypeId;
        _logger = logger;

        // Subscribed at construction, so links made before LoadAsync already reach the handlers.
        _space.LinksCreated += _space_LinksCreated;
        _space.LinksRemoved += _space_LinksRemoved;
    }

    /// <summary>
    /// Заполняет адресные пространства песочницы существующими каналами
    /// </summary>
    /// <param name="cancel"></param>
    public async Task LoadAsync(CancellationToken cancel)
    {
        // Only logical channels that carry the ForOPC tag and pass IsForPlugins are taken, and a
        // missing communication root throws. Groups are walked in ascending key order.
        var channelsHierarchyGroups = ChannelsGrouper.GroupChannelsByLinksToEachOther(
            _space.Root(_communicationRootTypeId)?
                  .LogicalChannels()
                  .Where(o => o.CheckTag((TagID)TagsID.ForOPC) && IsForPlugins(o))
             ?? throw new NullReferenceException($"Не найден корень связи. CommunicationRootTypeId={_communicationRootTypeId}"),
            _logger).OrderBy(g => g.Key);
        
        //в 0 группе лежат все каналы, которые никак не связаны между собой
        foreach (var channels in channelsHierarchyGroups)
        {
            // ReSharper disable once MergeIntoLogicalPattern
            if (channels.Key == 0)
            {
                //каждый канал положим в свою песочницу
                foreach (var ch in channels.Value)
                {
                    cancel.ThrowIfCancellationRequested();
                    // Each unlinked channel asks for a slot separately, so channels spread out.
                    // With three slots and five channels, the first three fill slots 0, 1 and 2,
                    // and each later one goes to whichever slot has the fewest root children.
                    var chAddressSpace       = GetConnectionAddressSpace(out _, out _);
                    if (chAddressSpace is not null)
                    {
                        SyncedPluginsAddressSpaceFactory.AddObjectWithSubobjects(ch, chAddressSpace, cancel);
                    }
                    else
                    {
                        var msg = $"Сбой при добавлении канала Id={ch.Id} Name={ch.Name}. Не найдено адресное пространство";
                        _logger.LogError(msg);
                        throw new NullReferenceException(msg);
                    }
                }
            }
            else
            {
                //но остальные каналы не распределяем по разным песочницам.
                var addressSpace = GetConnectionAddressSpace(out _, out _);
                // A linked group takes a single slot, so all of its channels end up in the same
                // sandbox.
                if (addressSpace is not null)
                {
                    foreach (var ch in channels.Value)
                    {
                        cancel.ThrowIfCancellationRequested();
                        SyncedPluginsAddressSpaceFactory.AddObjectWithSubobjects(ch, addressSpace, cancel);
                    }
                }
                else
                {
                    var msg = "Сбой при добавлении каналов. Не найдено адресное пространство";
                    _logger.LogError(msg);
                    throw new NullReferenceException(msg);
                }
                
            }
        }
        
        // Checked only after the slots are filled, so a missing manager throws with the channels
        // already placed.
        var connectMgr = _connectionsManager ?? throw new NullReferenceException("Не задан менеджер подключений в PluginsAddressSpaceManager");

        var sandboxId  = 0;
        // Connections start in batches of half the processor count, with at least one per batch: 8
        // processors give batches of 4, and 1 processor gives batches of 1.
        var chunkSize  = Math.Max(1, Environment.ProcessorCount / 2);
        
        foreach (var ch in _pluginsAddressSpaces.Chunk(chunkSize))
        {
            var tasks = new List<Task>(chunkSize);
            foreach (var addressSpace in ch)
            {
                if (addressSpace is not null)
                {
                    tasks.Add(connectMgr.CreateSandboxConnectionAsync(addressSpace, sandboxId, cancel));
                    // Here the id counts occupied slots in array order, skipping null ones.
                    sandboxId++;
                }
            }

            await Task.WhenAll(tasks);
            
            // Cancellation is looked at only between batches. A batch already started is awaited
            // in full, and later slots get no connection.
            if (cancel.IsCancellationRequested)
            {
                return;
            }
        }
    }



    /// <summary>
    /// Освобождает ресурсы
    /// </summary>
    public void Dispose()
    {
        // Clearing the manager first means handler code that checks it afterwards skips sandbox
        // calls.
        _connectionsManager =  null!;

        _space.LinksCreated -= _space_LinksCreated;
        _space.LinksRemoved -= _space_LinksRemoved;

        for (int i = 0; i < _pluginsAddressSpaces.Length; i++)
        {
            var pa = _pluginsAddressSpaces[i];
            if (pa is not null)
            {
                // Each occupied slot is unloaded and set to null, which leaves every slot free.
                pa.Unload();
                _pluginsAddressSpaces[i] = null;
            }
        }
    }

    /// <summary>
    /// Устанавливает менеджер подключений к песочницам
    /// </summary>
    /// <param name="manager"></param>
    public void SetSandboxConnectionsManager(ISandboxConnectionsManager manager)
    {
        _connectionsManager = manager;
    }


    /// <summary>
    /// Возвращает Id песочниц,которые используют указанный объект
    /// </summary>
    /// <param name="id">Идентификатор объекта в пространстве объектов сервера</param>
    /// <returns>
    /// Пары Id песочниц и SyncedPluginsAddressSpaceStub о синхронизированных где есть данный объект
    /// </returns>
    public KeyValuePair<int, SyncedPluginsAddressSpaceStub>[] GetPluginsSpacesContainsObject(int id)
    {
        // ToArray takes a snapshot, so DeleteObject can free slots while looping over the result.
        // Keys are slot indexes and values are the slots whose GetObjectBySpaceId finds the id.
        // The array is empty when no slot holds the object.
        return GetPluginsSpaceContainsObjectSearchEnumerable().ToArray();

        IEnumerable<KeyValuePair<int, SyncedPluginsAddressSpaceStub>> GetPluginsSpaceContainsObjectSearchEnumerable()
        {
            for (var i = 0; i < _pluginsAddressSpaces.Length; i++)
            {
                var pa = _pluginsAddressSpaces[i];
                if (pa is not null && pa.GetObjectBySpaceId(id) is not null)
                {
                    yield return new KeyValuePair<int, SyncedPluginsAddressSpaceStub>(i, pa);
                }
            }
        }
    }

    /// <summary>
    /// Holds only the occupied slots, so a position in this list stops matching the slot index once
    /// any earlier slot is free.
    /// </summary>
    public IReadOnlyList<SyncedPluginsAddressSpaceStub> PluginsAddressSpaces => _pluginsAddressSpaces.Where(ps => ps is not null).ToArray()!;

    #region Private  

    private const int ActivityOpcTag = 65;

    /// <summary>
    /// Channels get a slot through GetConnectionAddressSpace. Only a freshly created slot gets a
    /// sandbox connection, under its slot index, and failures there are logged rather than thrown.
    /// Objects tagged ForRSObserver go into every occupied slot, other objects go into the first
    /// slot holding their logical channel, and objects with neither are ignored.
    /// </summary>
    private async Task AddObject(IObject obj, CancellationToken cancel)
    {
        var @object = obj;
        if (@object.IsLogicalChannel())
        {
            //добавляем канал и его подчиненные объекты в новую песочницу
            var chAddressSpace = GetConnectionAddressSpace(out var addedNewAddressSpace, out var sandboxId);

            if (chAddressSpace is not null)
            {
                SyncedPluginsAddressSpaceFactory.AddObjectWithSubobjects(obj, chAddressSpace, default);

                //если было создано новое песочное адресное пространство создаем новую песочницу для канала
                if (addedNewAddressSpace && _connectionsManager is not null)
                {
                    try
                    {
                        await _connectionsManager.CreateSandboxConnectionAsync(chAddressSpace, sandboxId, cancel);
                    }
                    catch (Exception ex)
                    {
                        // Raised from an event handler, where nothing above can take it.
                        _logger.LogError(ex, "Сбой при запуске песочницы для канала Id={Id} Name={Name}", @object.Id, @object.Name);
                    }
                }
            }
            else
            {
                _logger.LogError("Сбой при добавлении канала Id={Id} Name={Name}. Не найдено адресное пространство", @object.Id, @object.Name);
            }

            return;
        }

        //если это подчиненный объект канала - то добавляем его и его подчиненные объекты в песочницу канала
        var logicalChannel = @object.GetLogicalChannel();

        if (@object.CheckTag(TagsID.ForRSObserver))
        {
            foreach (var pa in _pluginsAddressSpaces)
            {
                if (pa is not null)
                {
                    pa.AddObject(@object, out _, out _);
                }
            }
        }
        else if (logicalChannel is not null)
        {
            SyncedPluginsAddressSpaceStub? pluginsSpace = null;

            // The lowest-index slot that holds the channel wins.
            pluginsSpace = _pluginsAddressSpaces.Where(pa => pa is not null)
                                                .FirstOrDefault(pa => pa!.GetObjectBySpaceId(logicalChannel.Id) is not null);
              
            if (pluginsSpace is not null)
            {
                pluginsSpace.AddObject(@object, out _, out _);
            }
            else
            {
                _logger.LogError("Добавление объекта Id={Id} Name={Name} невозможно. Не найдено адресное пространство канала Id={Cid} Name={CName}", @object.Id, @object.Name, logicalChannel.Id, logicalChannel.Name);
            }
        }
    }

    /// <summary>
    /// The object is unlinked from every slot that holds it. When it is a channel and its slot is
    /// left with no live channel, the sandbox connection for that slot index is deleted first, then
    /// the slot is freed under the lock so the next GetConnectionAddressSpace call reuses it.
    /// </summary>
    private async Task DeleteObject(IObject obj)
    {
        var @object = obj;
        if (@object == null) return;

        var containsObjectPluginsSpacesIds = GetPluginsSpacesContainsObject(@object.Id);
        
        foreach (var pluginSpaceContainingObject in containsObjectPluginsSpacesIds)
        {
            if (pluginSpaceContainingObject.Value is not null)
            {
                pluginSpaceContainingObject.Value.DeleteLinkWithSpaceObject(@object.Id);
                //если удалившийся объект - последний живой канал в песочнице
                //удалим песочницу и само адресное пространство
                if (@object.IsLogicalChannel() && IsPluginsAddressSpaceNotContainAliveChannel(pluginSpaceContainingObject.Value))
                {
                    if (_connectionsManager is not null)
                    {
                      await  _connectionsManager.DeleteSandboxConnectionAsync(pluginSpaceContainingObject.Key, false);
                    }

                    lock (_guard)
                    {
                        _pluginsAddressSpaces[pluginSpaceContainingObject.Key] = null;
                    }
                }
            }
        }
    }

    //если все реальные каналы удалены (или такой один был)
    private bool IsPluginsAddressSpaceNotContainAliveChannel(SyncedPluginsAddressSpaceStub pluginsSpace)
    {
        // A channel child counts as dead only when it has no linked space object and its
        // ActivityOpcTag property exists with the value false. A missing property leaves it alive.
        // With no channel children at all, All returns true. Each channel child must be an
        // OpcSyncedObject, or the cast throws.
        return pluginsSpace.Root.Children.Where(c => c.Definition.Type == Valnevia.Data.Space.Opc.ObjectType.Channel)
                           .All(c => ((OpcSyncedObject)c).SpaceObject is null && c.PropertyByID(ActivityOpcTag)?.Value is false);
    }


    /// <summary>
    /// Links are handled one at a time, and each deletion is awaited before the next. Links not
    /// marked ForOPC, or whose target fails IsForPlugins, are skipped.
    /// </summary>
    private async void _space_LinksRemoved(object sender, LinksEventArgs<Link> e)
    {
        foreach (var link in e.Links)
        {
            if (!link.GetDefinition().ForOPC)
            {
                continue;
            }

            if (!IsForPlugins(link.To))
            {
                continue;
            }

            //если канал входит в группу каналов - пропускаем,
            //такие объекты в песочницу не добавляются
            if (link.To.IsLogicalChannel() && link.To.GetParentOfTypeRecursive<SpaceObject>(ObjectConsts.ChannelsGroup) is not null)
            {
                continue;
            }

            await DeleteObject(link.To);
        }
    }

    private async void _space_LinksCreated(object sender, LinksEventArgs<Link> e)
    {
        foreach (var link in e.Links)
        {
            if (!link.GetDefinition().ForOPC)
            {
                continue;
            }

            if (!IsForPlugins(link.To))
            {
                continue;
            }

            //пропускаем объект, если родитель не группа, не добавлен в песочницы и не является группой объектов
            // The communication root passes too: LoadAsync takes its channels from it.
            if (link.From.Definition.Type != ObjectType.Group
                && !IsAlreadyCreatedInPuginsSpace(link.From.Id) && !link.From.Is(ObjectConsts.ObjectGroup)
                && !link.From.Is(_communicationRootTypeId))
            {
                continue;
            }

            //проверяем, не добавлен ли уже объект как канал
            //иначе, обработчик добавления канала сам добавит этот объект
            if (link.To.IsLogicalChannel() && IsAlreadyCreatedInPuginsSpace(link.To.Id))
            {
                continue;
            }

            // AddObject gets no cancellation token, so this path cannot be cancelled.
            await AddObject(link.To, default);
        }
    }

    /// <summary>
    /// Scans the slots in order and returns at the first free one, creating a space there with
    /// addedNewAddressSpace true. With no free slot it returns the one with the fewest root
    /// children, and ties go to the lowest index because the comparison is strict: child counts 3,
    /// 1, 1 pick slot 1. In both cases sandboxId is the returned slot's index.
    /// </summary>
    private SyncedPluginsAddressSpaceStub? GetConnectionAddressSpace(out bool addedNewAddressSpace, out int sandboxId)
    {
        addedNewAddressSpace = false;
        sandboxId            = -1;
        lock (_guard)
        {
            var fewestChannelsSandboxId = 0;
            var fewestChildrenCount     = int.MaxValue;
            for (var i = 0; i < _pluginsAddressSpaces.Length; i++)
            {
                var pluginsSpaceStub = _pluginsAddressSpaces[i];
                //создадим новое адресное пространства для песочницы если такое ещё не создано
                if (pluginsSpaceStub is null)
                {
                    sandboxId           = i;
                    addedNewAddressSpace = true;
                    _pluginsAddressSpaces[i] = SyncedPluginsAddressSpaceFactory.CreateSpace(_space, (int)_communicationRootTypeId,
                        _logger);
                    return _pluginsAddressSpaces[i];
                }

                if (pluginsSpaceStub.Root.Children.Count < fewestChildrenCount)
                {
                    fewestChildrenCount     = pluginsSpaceStub.Root.Children.Count;
                    fewestChannelsSandboxId = i;
                }
            }

            //или возьмем наименее загруженное адресное пространство
            sandboxId = fewestChannelsSandboxId;
            return _pluginsAddressSpaces[fewestChannelsSandboxId];
        }
    }

    private bool IsAlreadyCreatedInPuginsSpace(int spaceObjectId)
    {
        return _pluginsAddressSpaces.Where(ps => ps is not null)
                                    .Any(ps => ps!.GetObjectBySpaceId(spaceObjectId) is not null);
    }

    /// <summary>
    /// False when the definition's ForOPC value, read with 0 as default, is 0, or when the object's
    /// OPCItemIsDisabled value equals -100. True otherwise.
    /// </summary>
    private bool IsForPlugins(IObject @object)
    {
        if (@object.Definition.Get(TagsID.ForOPC, 0) == 0)
        {
            return false;
        }

        if (@object.Get(TagsID.OPCItemIsDisabled, 0) == -100)
        {
            return false;
        }

        return true;
    }

    #endregion
}
