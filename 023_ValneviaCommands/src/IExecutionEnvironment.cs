using System;
using System.Threading.Tasks;

namespace Valnevia.Commands
{
    /// <summary>
    /// Представляет среду для запуска, выполнения и мониторинга команд.
    /// </summary>
    public interface IExecutionEnvironment
    {
        /// <summary>
        /// Запускает команду.
        /// </summary>
        /// <remarks>
        /// Старт команды перезаписывает объект команды так,
        /// чтобы можно было обращаться к свойствам выполняющейся команды,
        /// напрмер к <see cref="IPacketExecEnvironment.Statistics"/>.
        /// </remarks>
        /// <param name="command">Команда для запуска.</param>
        /// <returns>Задача выполнения. 
        /// Задача успешна только в случае успешного исполнения команды.</returns>
        Task<IPacketExecEnvironment> StartAsync(Command command);

        /// <summary>
        /// Запускает команды в рамках пакета.
        /// </summary>
        /// <remarks>
        /// Старт команды перезаписывает объект команды так,
        /// чтобы можно было обращаться к свойствам выполняющейся команды,
        /// напрмер к <see cref="IPacketExecEnvironment.Statistics"/>.
        /// </remarks>
        /// <param name="id">ID пакета команд.</param>
        /// <param name="commands">Команды пакета.</param>
        /// <returns>Задача выполнения. 
        /// Задача успешна только в случае успешного всех исполнений команд пакета.</returns>
        Task<IPacketExecEnvironment> StartAsync(Guid id, Command[] commands);

        /// <summary>
        /// Возвращает массив запущенных и выполняющихся в данный момент сред.
        /// </summary>
        /// <returns>Массив запущенных сред.</returns>
        IPacketExecEnvironment[] GetEnvironments();

        /// <summary>
        /// Предоставляет среду исполнения по ключу.
        /// </summary>
        /// <param name="id">ID среды исполнения.</param>
        /// <param name="environment">Среда исполнения.</param>
        /// <returns><see langword="true"/> если среда найдена; в противном случае - <see langword="false"/>.</returns>
        bool TryGetEnvironment(Guid id, out IPacketExecEnvironment environment);
    }
}
