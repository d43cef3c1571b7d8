using System;
using System.Threading;
using System.Threading.Tasks;
using Grid;
using Valnevia.Services.CommandManager;

namespace Valnevia.Swift.Model.Core
{
    /// <summary>
    /// Entry points that build and initialise SwiftCore on a thread-pool task.
    /// </summary>
    public static class SwiftCoreFactory
    {
        #region Methods

        /// <summary>
        /// Создать экземпляр ISwiftCore из адресного пространства «Grid.AddressSpace», модели прав «Grid.RightLogic.RightLogic» и сервиса пользовательских команд «Grid.Commands.CommandManager».
        /// </summary>
        /// <param name="space">Экземпляр адресного пространства.</param>
        /// <param name="logic">Экземпляр правил работы с адресным пространством.</param>
        /// <param name="commandManager">Сервис документирования действий пользователя.</param>
        /// <param name="progress">Прогресс создания модели SwiftCore. Допустимый диапазон значений 0..100.</param>
        /// <param name="cancellation">Позволяет освободить потоки, занятые заражуткой объектов AddressSpace, в случае преждевременного прерывания операции.</param>
        /// <returns>Задание, содержащее результат асинхронной операции создания экземпляра модели.</returns>
        /// <exception cref="System.ArgumentNullException">Args.Valnevia.Swift.Model.Core.SwiftCoreFactory.CreateSwiftCore.space<para>или</para>
        /// <para>Args.Valnevia.Swift.Model.Core.SwiftCoreFactory.CreateSwiftCore.progress</para>
        /// </exception>
        public static Task<ISwiftCore> CreateCore(IAddressSpace space, IRightLogic logic, ICommandManager commandManager, IProgress<ProgressStep> progress, CancellationToken cancellation, int? channelId = null)
        {
            if (space == null)
                throw new ArgumentNullException(nameof(space));
            if (progress == null)
                throw new ArgumentNullException(nameof(progress));

            // Only space and progress are checked here. A token that is already cancelled makes
            // the task cancel before Create runs.
            return Task<ISwiftCore>.Factory.StartNew(() => Create(space, logic, commandManager, progress, cancellation, channelId), cancellation);
        }
        /// <summary>
        /// Overload that builds from storage instead of the rights logic and command manager, and
        /// always loads every channel.
        /// </summary>
        public static Task<ISwiftCore> CreateCore(IAddressSpace space, IAddressSpaceStorage storage, IProgress<ProgressStep> progress, CancellationToken cancelation)
        {
            if (space == null)
                throw new ArgumentNullException(nameof(space));
            if (progress == null)
                throw new ArgumentNullException(nameof(progress));
            return Task<ISwiftCore>.Factory.StartNew(() => Create(space, storage, progress, cancelation), cancelation);
        }

        /// <summary>
        /// Init does the loading, so any load exception surfaces through the returned task.
        /// </summary>
        private static ISwiftCore Create(IAddressSpace space, IRightLogic logic, ICommandManager commandManager, IProgress<ProgressStep> progress, CancellationToken cancelation, int? channelId)
        {
            SwiftCore core = new SwiftCore(space, logic, commandManager, channelId);
            core.Init(progress, cancelation);
            return core;
        }

        private static ISwiftCore Create(IAddressSpace space, IAddressSpaceStorage storage, IProgress<ProgressStep> progress, CancellationToken cancelation)
        {
            SwiftCore core = new SwiftCore(space, storage);
            core.Init(progress, cancelation);
            return core;
        }
        #endregion
    }
}
