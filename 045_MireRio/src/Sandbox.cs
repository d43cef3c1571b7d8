namespace MireRio
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Описывает тип данных в контейнере VARIANT для передачи пользовательских данных в песочнице
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    public enum VariantValueType
    {
        Bool = 0,
        Byte = 1,
        SByte = 2,
        Short = 3,
        Int = 4,
        UShort = 5,
        Uint = 6,
        Float = 7,
        Double = 8,
        String = 9,
        DateTime = 10,
        Array = 11,
        None = 12,
        Object = 13
    }
}
namespace MireRio
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("slice2cs", "3.7.10")]
    public interface SandboxPrx : Ice.ObjectPrx
    {
        /// <summary>
        /// Запросить остановку песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        void Shutdown(Ice.OptionalContext context = default);

        /// <summary>
        /// Запросить остановку песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>The asynchronous result object.</returns>
        System.Threading.Tasks.Task ShutdownAsync(Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Запросить остановку песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_Shutdown> begin_Shutdown(Ice.OptionalContext context = default);

        /// <summary>
        /// Запросить остановку песочницы.
        /// </summary>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_Shutdown(Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Запросить остановку песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_Shutdown(Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_Shutdown must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_Shutdown" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_Shutdown.</param>
        void end_Shutdown(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Аварийное выключение песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        void Kill(Ice.OptionalContext context = default);

        /// <summary>
        /// Аварийное выключение песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>The asynchronous result object.</returns>
        System.Threading.Tasks.Task KillAsync(Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Аварийное выключение песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_Kill> begin_Kill(Ice.OptionalContext context = default);

        /// <summary>
        /// Аварийное выключение песочницы.
        /// </summary>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_Kill(Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Аварийное выключение песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_Kill(Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_Kill must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_Kill" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_Kill.</param>
        void end_Kill(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Получить состояние песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        void HealthCheck(Ice.OptionalContext context = default);

        /// <summary>
        /// Получить состояние песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>The asynchronous result object.</returns>
        System.Threading.Tasks.Task HealthCheckAsync(Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Получить состояние песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_HealthCheck> begin_HealthCheck(Ice.OptionalContext context = default);

        /// <summary>
        /// Получить состояние песочницы.
        /// </summary>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_HealthCheck(Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Получить состояние песочницы.
        /// </summary>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_HealthCheck(Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_HealthCheck must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_HealthCheck" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_HealthCheck.</param>
        void end_HealthCheck(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Создание
        /// </summary>
        /// <param name="opcObjectName">Имя</param>
        /// <param name="opcObjectHandle">Внешний дескриптор</param>
        /// <param name="opcObjectType">Тип</param>
        /// <param name="opcObjectSubType">Подтип</param>
        /// <param name="opcObjectNumber">Порядок в группе</param>
        /// <param name="smObjectHandle">Системный дескриптор</param>
        /// <param name="sbParentHandle">Дескриптор родителя</param>
        /// <param name="opcObjectNode">Внешний дескриптор ноды. Null, если нет.</param>
        /// <param name="propIDs">Начальные значение: идентификаторы тэгов</param>
        /// <param name="propValues">Начальные значение: значения тэгов</param>
        /// <param name="propTimestamps">Начальные значение: временные метки тэгов</param>
        /// <param name="propQualities">Начальные значение: признаки достоверности тэгов</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>Дескриптор созданного объекта</returns>
        long CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType, long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues, double[] propTimestamps, long[] propQualities, Ice.OptionalContext context = default);

        /// <summary>
        /// Создание
        /// </summary>
        /// <param name="opcObjectName">Имя</param>
        /// <param name="opcObjectHandle">Внешний дескриптор</param>
        /// <param name="opcObjectType">Тип</param>
        /// <param name="opcObjectSubType">Подтип</param>
        /// <param name="opcObjectNumber">Порядок в группе</param>
        /// <param name="smObjectHandle">Системный дескриптор</param>
        /// <param name="sbParentHandle">Дескриптор родителя</param>
        /// <param name="opcObjectNode">Внешний дескриптор ноды. Null, если нет.</param>
        /// <param name="propIDs">Начальные значение: идентификаторы тэгов</param>
        /// <param name="propValues">Начальные значение: значения тэгов</param>
        /// <param name="propTimestamps">Начальные значение: временные метки тэгов</param>
        /// <param name="propQualities">Начальные значение: признаки достоверности тэгов</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>Дескриптор созданного объекта</returns>
        System.Threading.Tasks.Task<long> CreateObjectAsync(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType, long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues, double[] propTimestamps, long[] propQualities, Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Создание
        /// </summary>
        /// <param name="opcObjectName">Имя</param>
        /// <param name="opcObjectHandle">Внешний дескриптор</param>
        /// <param name="opcObjectType">Тип</param>
        /// <param name="opcObjectSubType">Подтип</param>
        /// <param name="opcObjectNumber">Порядок в группе</param>
        /// <param name="smObjectHandle">Системный дескриптор</param>
        /// <param name="sbParentHandle">Дескриптор родителя</param>
        /// <param name="opcObjectNode">Внешний дескриптор ноды. Null, если нет.</param>
        /// <param name="propIDs">Начальные значение: идентификаторы тэгов</param>
        /// <param name="propValues">Начальные значение: значения тэгов</param>
        /// <param name="propTimestamps">Начальные значение: временные метки тэгов</param>
        /// <param name="propQualities">Начальные значение: признаки достоверности тэгов</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_CreateObject> begin_CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType, long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues, double[] propTimestamps, long[] propQualities, Ice.OptionalContext context = default);

        /// <summary>
        /// Создание
        /// </summary>
        /// <param name="opcObjectName">Имя</param>
        /// <param name="opcObjectHandle">Внешний дескриптор</param>
        /// <param name="opcObjectType">Тип</param>
        /// <param name="opcObjectSubType">Подтип</param>
        /// <param name="opcObjectNumber">Порядок в группе</param>
        /// <param name="smObjectHandle">Системный дескриптор</param>
        /// <param name="sbParentHandle">Дескриптор родителя</param>
        /// <param name="opcObjectNode">Внешний дескриптор ноды. Null, если нет.</param>
        /// <param name="propIDs">Начальные значение: идентификаторы тэгов</param>
        /// <param name="propValues">Начальные значение: значения тэгов</param>
        /// <param name="propTimestamps">Начальные значение: временные метки тэгов</param>
        /// <param name="propQualities">Начальные значение: признаки достоверности тэгов</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType, long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues, double[] propTimestamps, long[] propQualities, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Создание
        /// </summary>
        /// <param name="opcObjectName">Имя</param>
        /// <param name="opcObjectHandle">Внешний дескриптор</param>
        /// <param name="opcObjectType">Тип</param>
        /// <param name="opcObjectSubType">Подтип</param>
        /// <param name="opcObjectNumber">Порядок в группе</param>
        /// <param name="smObjectHandle">Системный дескриптор</param>
        /// <param name="sbParentHandle">Дескриптор родителя</param>
        /// <param name="opcObjectNode">Внешний дескриптор ноды. Null, если нет.</param>
        /// <param name="propIDs">Начальные значение: идентификаторы тэгов</param>
        /// <param name="propValues">Начальные значение: значения тэгов</param>
        /// <param name="propTimestamps">Начальные значение: временные метки тэгов</param>
        /// <param name="propQualities">Начальные значение: признаки достоверности тэгов</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType, long opcObjectNumber, long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues, double[] propTimestamps, long[] propQualities, Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_CreateObject must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_CreateObject" />.
        /// </summary>
        /// <returns>Дескриптор созданного объекта</returns>
        /// <param name="asyncResult">The asynchronous result object returned by begin_CreateObject.</param>
        long end_CreateObject(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Удаление объекта.
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор объекта</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>True, если успешно</returns>
        bool DestroyObject(long sbObjectHandle, Ice.OptionalContext context = default);

        /// <summary>
        /// Удаление объекта.
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор объекта</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>True, если успешно</returns>
        System.Threading.Tasks.Task<bool> DestroyObjectAsync(long sbObjectHandle, Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Удаление объекта.
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор объекта</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_DestroyObject> begin_DestroyObject(long sbObjectHandle, Ice.OptionalContext context = default);

        /// <summary>
        /// Удаление объекта.
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор объекта</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_DestroyObject(long sbObjectHandle, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Удаление объекта.
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор объекта</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_DestroyObject(long sbObjectHandle, Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_DestroyObject must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_DestroyObject" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_DestroyObject.</param>
        /// <returns>True, если успешно</returns>
        bool end_DestroyObject(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Публикация группы
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор группы</param>
        /// <param name="propIDs">Публикуемые тэги: идентификаторы</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>True, если успешно</returns>
        bool PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.OptionalContext context = default);

        /// <summary>
        /// Публикация группы
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор группы</param>
        /// <param name="propIDs">Публикуемые тэги: идентификаторы</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>True, если успешно</returns>
        System.Threading.Tasks.Task<bool> PrepareGroupAsync(long sbObjectHandle, long[] propIDs, Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Публикация группы
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор группы</param>
        /// <param name="propIDs">Публикуемые тэги: идентификаторы</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_PrepareGroup> begin_PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.OptionalContext context = default);

        /// <summary>
        /// Публикация группы
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор группы</param>
        /// <param name="propIDs">Публикуемые тэги: идентификаторы</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Публикация группы
        /// </summary>
        /// <param name="sbObjectHandle">Дескриптор группы</param>
        /// <param name="propIDs">Публикуемые тэги: идентификаторы</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_PrepareGroup must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_PrepareGroup" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_PrepareGroup.</param>
        /// <returns>True, если успешно</returns>
        bool end_PrepareGroup(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Публикация внешних значений (поступающих извне).
        /// </summary>
        /// <param name="ids">Идентификаторы опубликованных тэгов</param>
        /// <param name="values">Значения</param>
        /// <param name="timestamps">Таймштампы</param>
        /// <param name="qualities">Признаки достоверности</param>
        /// <param name="sbObjectsHandles">Дескрипторы объектов, для которых были опубликованы тэги</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>True, если успешно</returns>
        bool SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles, Ice.OptionalContext context = default);

        /// <summary>
        /// Публикация внешних значений (поступающих извне).
        /// </summary>
        /// <param name="ids">Идентификаторы опубликованных тэгов</param>
        /// <param name="values">Значения</param>
        /// <param name="timestamps">Таймштампы</param>
        /// <param name="qualities">Признаки достоверности</param>
        /// <param name="sbObjectsHandles">Дескрипторы объектов, для которых были опубликованы тэги</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>True, если успешно</returns>
        System.Threading.Tasks.Task<bool> SetTagDataAsync(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles, Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Публикация внешних значений (поступающих извне).
        /// </summary>
        /// <param name="ids">Идентификаторы опубликованных тэгов</param>
        /// <param name="values">Значения</param>
        /// <param name="timestamps">Таймштампы</param>
        /// <param name="qualities">Признаки достоверности</param>
        /// <param name="sbObjectsHandles">Дескрипторы объектов, для которых были опубликованы тэги</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_SetTagData> begin_SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles, Ice.OptionalContext context = default);

        /// <summary>
        /// Публикация внешних значений (поступающих извне).
        /// </summary>
        /// <param name="ids">Идентификаторы опубликованных тэгов</param>
        /// <param name="values">Значения</param>
        /// <param name="timestamps">Таймштампы</param>
        /// <param name="qualities">Признаки достоверности</param>
        /// <param name="sbObjectsHandles">Дескрипторы объектов, для которых были опубликованы тэги</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Публикация внешних значений (поступающих извне).
        /// </summary>
        /// <param name="ids">Идентификаторы опубликованных тэгов</param>
        /// <param name="values">Значения</param>
        /// <param name="timestamps">Таймштампы</param>
        /// <param name="qualities">Признаки достоверности</param>
        /// <param name="sbObjectsHandles">Дескрипторы объектов, для которых были опубликованы тэги</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles, Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_SetTagData must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_SetTagData" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_SetTagData.</param>
        /// <returns>True, если успешно</returns>
        bool end_SetTagData(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Передача команды в песочницу.
        /// </summary>
        /// <param name="type">Тип команды ({1000-9999)}</param>
        /// <param name="ID">Идентификатор для отправиеля (при вызове коллбэка для подтверждения).</param>
        /// <param name="sbObjectHandle">Дескриптор песочницы (0, если общее)</param>
        /// <param name="period">Таймаут, мс</param>
        /// <param name="argTypes">Типы параметров команды</param>
        /// <param name="argValues">Значения                 параметров команды (формат зависит от типа).</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>Статус</returns>
        ObjectCommandResult PushCommand(long type, long ID, long sbObjectHandle, long period, long[] argTypes, Variant[] argValues, Ice.OptionalContext context = default);

        /// <summary>
        /// Передача команды в песочницу.
        /// </summary>
        /// <param name="type">Тип команды ({1000-9999)}</param>
        /// <param name="ID">Идентификатор для отправиеля (при вызове коллбэка для подтверждения).</param>
        /// <param name="sbObjectHandle">Дескриптор песочницы (0, если общее)</param>
        /// <param name="period">Таймаут, мс</param>
        /// <param name="argTypes">Типы параметров команды</param>
        /// <param name="argValues">Значения                 параметров команды (формат зависит от типа).</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>Статус</returns>
        System.Threading.Tasks.Task<ObjectCommandResult> PushCommandAsync(long type, long ID, long sbObjectHandle, long period, long[] argTypes, Variant[] argValues, Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Передача команды в песочницу.
        /// </summary>
        /// <param name="type">Тип команды ({1000-9999)}</param>
        /// <param name="ID">Идентификатор для отправиеля (при вызове коллбэка для подтверждения).</param>
        /// <param name="sbObjectHandle">Дескриптор песочницы (0, если общее)</param>
        /// <param name="period">Таймаут, мс</param>
        /// <param name="argTypes">Типы параметров команды</param>
        /// <param name="argValues">Значения                 параметров команды (формат зависит от типа).</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_PushCommand> begin_PushCommand(long type, long ID, long sbObjectHandle, long period, long[] argTypes, Variant[] argValues, Ice.OptionalContext context = default);

        /// <summary>
        /// Передача команды в песочницу.
        /// </summary>
        /// <param name="type">Тип команды ({1000-9999)}</param>
        /// <param name="ID">Идентификатор для отправиеля (при вызове коллбэка для подтверждения).</param>
        /// <param name="sbObjectHandle">Дескриптор песочницы (0, если общее)</param>
        /// <param name="period">Таймаут, мс</param>
        /// <param name="argTypes">Типы параметров команды</param>
        /// <param name="argValues">Значения                 параметров команды (формат зависит от типа).</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_PushCommand(long type, long ID, long sbObjectHandle, long period, long[] argTypes, Variant[] argValues, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Передача команды в песочницу.
        /// </summary>
        /// <param name="type">Тип команды ({1000-9999)}</param>
        /// <param name="ID">Идентификатор для отправиеля (при вызове коллбэка для подтверждения).</param>
        /// <param name="sbObjectHandle">Дескриптор песочницы (0, если общее)</param>
        /// <param name="period">Таймаут, мс</param>
        /// <param name="argTypes">Типы параметров команды</param>
        /// <param name="argValues">Значения                 параметров команды (формат зависит от типа).</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_PushCommand(long type, long ID, long sbObjectHandle, long period, long[] argTypes, Variant[] argValues, Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_PushCommand must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_PushCommand" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_PushCommand.</param>
        /// <returns>Статус</returns>
        ObjectCommandResult end_PushCommand(Ice.AsyncResult asyncResult);

        /// <summary>
        /// Инициализация динамического callback.
        /// </summary>
        /// <param name="proxy">Прокси обратного вызова.</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        void InitiateCallback(SandboxCallbackPrx? proxy, Ice.OptionalContext context = default);

        /// <summary>
        /// Инициализация динамического callback.
        /// </summary>
        /// <param name="proxy">Прокси обратного вызова.</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="progress">Sent progress provider.</param>
        /// <param name="cancel">A cancellation token that receives the cancellation requests.</param>
        /// <returns>The asynchronous result object.</returns>
        System.Threading.Tasks.Task InitiateCallbackAsync(SandboxCallbackPrx? proxy, Ice.OptionalContext context = default, IProgress<bool>? progress = null, CancellationToken cancel = default);

        /// <summary>
        /// Инициализация динамического callback.
        /// </summary>
        /// <param name="proxy">Прокси обратного вызова.</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult<Callback_Sandbox_InitiateCallback> begin_InitiateCallback(SandboxCallbackPrx? proxy, Ice.OptionalContext context = default);

        /// <summary>
        /// Инициализация динамического callback.
        /// </summary>
        /// <param name="proxy">Прокси обратного вызова.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_InitiateCallback(SandboxCallbackPrx? proxy, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// Инициализация динамического callback.
        /// </summary>
        /// <param name="proxy">Прокси обратного вызова.</param>
        /// <param name="context">The Context map to send with the invocation.</param>
        /// <param name="callback">Completion callback for the invocation.</param>
        /// <param name="cookie">application cookie</param>
        /// <returns>The asynchronous result object.</returns>
        Ice.AsyncResult begin_InitiateCallback(SandboxCallbackPrx? proxy, Ice.OptionalContext context, Ice.AsyncCallback? callback, object? cookie);

        /// <summary>
        /// End_InitiateCallback must be passed the <see cref="Ice.AsyncResult" /> object returned by <see cref="begin_InitiateCallback" />.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result object returned by begin_InitiateCallback.</param>
        void end_InitiateCallback(Ice.AsyncResult asyncResult);
    }
}
