// TEMP: removed before handover
using System; using System.Collections.Generic; using Valnevia.Commands; using Valnevia.Services.CommandManager.Events; using Valnevia.Services.Space; using Valnevia.Data.Space;
namespace Grid {
public class SandboxConnections : ICommandManager {
 public SandboxConnections(AddressSpace space, ObjectConsts communicationRoot, string pluginsSearchPath, string pluginsLogsPath, int count) {}
 public void Run(){} public void Dispose(){}
 public void CancelCommand(int id){} public bool PushCommand(IObjectCommand c)=>false; public bool CanExecute(IObjectCommand c)=>false;
 public IEnumerable<IObjectCommand> GetCommands(string u, IEnumerable<CommandType> t)=>null;
 public event EventHandler<Valnevia.Services.CommandManager.Events.CommandsCompletedEventArgs> CommandsCompleted; public event EventHandler<CommandsStateChangedEventArgs> CommandsStateChanged;
}}
