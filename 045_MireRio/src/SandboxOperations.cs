namespace MireRio;

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public enum ObjectCommandResult : int
{
    ocrSuccessed,
    ocrFailed,
    ocrCanceled,
    ocrUnsupported,
    ocrQueued,
    ocrProcessing
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public enum OscillogramFormat : int
{
    ofNA,
    ofComtrade
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public enum OscillogramType : int
{
    otOsc = 1,
    otRMS
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public interface SandboxCallbackOperations_
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    byte[] OnReadPluginData(long smObjectHandle, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    bool OnSavePluginData(long smObjectHandle, byte[] data, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnChangeProperty(
        long[] smObjectHandles,
        long[] ids,
        long[] handles,
        long[] flags,
        Variant[] values,
        double[] timestamps,
        short[] qualities, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnMeasures(
        long[] smObjectIds,
        long[] types,
        long[] intervalsTypes,
        double[] values,
        long[] valuesInterpretations,
        double[] timesBegin,
        double[] timesEnd,
        byte[] validities,
        byte[] sources, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps,
        Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnCommandResult(
        long smObjectId,
        long commandType,
        long commandID,
        long commandResultType,
        long commandResult,
        long[] argumentsTypes,
        Variant[] argumentsValues, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message,
        Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnOscillograms(OscillogramItem[] oscillograms, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void OnNewDevices(NewDeviceData[] devices, Ice.Current current = null);
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public interface SandboxCallbackPrx : Ice.ObjectPrx
{
    byte[] OnReadPluginData(long smObjectHandle, Ice.OptionalContext context = default);

    System.Threading.Tasks.Task<byte[]>
    OnReadPluginDataAsync(long smObjectHandle, Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnReadPluginData>
    begin_OnReadPluginData(long smObjectHandle, Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnReadPluginData(long smObjectHandle, Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnReadPluginData(
        long smObjectHandle, Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    byte[] end_OnReadPluginData(Ice.AsyncResult asyncResult);

    bool OnSavePluginData(long smObjectHandle, byte[] data, Ice.OptionalContext context = default);

    System.Threading.Tasks.Task<bool>
    OnSavePluginDataAsync(long smObjectHandle, byte[] data, Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnSavePluginData>
    begin_OnSavePluginData(long smObjectHandle, byte[] data, Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnSavePluginData(long smObjectHandle, byte[] data, Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnSavePluginData(long smObjectHandle, byte[] data, Ice.OptionalContext context,
        Ice.AsyncCallback callback, object? cookie);

    bool end_OnSavePluginData(Ice.AsyncResult asyncResult);

    void OnChangeProperty(
        long[] smObjectHandles,
        long[] ids,
        long[] handles,
        long[] flags,
        Variant[] values,
        double[] timestamps,
        short[] qualities, Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnChangePropertyAsync(
        long[] smObjectHandles,
        long[] ids,
        long[] handles,
        long[] flags,
        Variant[] values,
        double[] timestamps,
        short[] qualities,
        Ice.OptionalContext context = default, System.IProgress<bool>? progress = null,
        System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnChangeProperty> begin_OnChangeProperty(
        long[] smObjectHandles,
        long[] ids,
        long[] handles,
        long[] flags,
        Variant[] values,
        double[] timestamps,
        short[] qualities, Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnChangeProperty(
        long[] smObjectHandles,
        long[] ids,
        long[] handles,
        long[] flags,
        Variant[] values,
        double[] timestamps,
        short[] qualities, Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnChangeProperty(
        long[] smObjectHandles,
        long[] ids,
        long[] handles,
        long[] flags,
        Variant[] values,
        double[] timestamps,
        short[] qualities, Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnChangeProperty(Ice.AsyncResult asyncResult);

    void OnMeasures(
        long[] smObjectIds,
        long[] types,
        long[] intervalsTypes,
        double[] values,
        long[] valuesInterpretations,
        double[] timesBegin,
        double[] timesEnd,
        byte[] validities,
        byte[] sources, Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnMeasuresAsync(
        long[] smObjectIds,
        long[] types,
        long[] intervalsTypes,
        double[] values,
        long[] valuesInterpretations,
        double[] timesBegin,
        double[] timesEnd,
        byte[] validities,
        byte[] sources,
        Ice.OptionalContext context = default, System.IProgress<bool>? progress = null,
        System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnMeasures> begin_OnMeasures(
        long[] smObjectIds,
        long[] types,
        long[] intervalsTypes,
        double[] values,
        long[] valuesInterpretations,
        double[] timesBegin,
        double[] timesEnd,
        byte[] validities,
        byte[] sources, Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnMeasures(
        long[] smObjectIds,
        long[] types,
        long[] intervalsTypes,
        double[] values,
        long[] valuesInterpretations,
        double[] timesBegin,
        double[] timesEnd,
        byte[] validities,
        byte[] sources, Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnMeasures(
        long[] smObjectIds,
        long[] types,
        long[] intervalsTypes,
        double[] values,
        long[] valuesInterpretations,
        double[] timesBegin,
        double[] timesEnd,
        byte[] validities,
        byte[] sources, Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnMeasures(Ice.AsyncResult asyncResult);

    void OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps,
        Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnEventsAsync(long[] smObjectIds, long[] eventCodes, double[] eventDatas,
        double[] timestamps, Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnEvents>
    begin_OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps,
        Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps,
        Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnEvents(long[] smObjectIds, long[] eventCodes, double[] eventDatas, double[] timestamps,
        Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnEvents(Ice.AsyncResult asyncResult);

    void OnCommandResult(
        long smObjectId,
        long commandType,
        long commandID,
        long commandResultType,
        long commandResult,
        long[] argumentsTypes,
        Variant[] argumentsValues, Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnCommandResultAsync(
        long smObjectId,
        long commandType,
        long commandID,
        long commandResultType,
        long commandResult,
        long[] argumentsTypes,
        Variant[] argumentsValues, Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnCommandResult> begin_OnCommandResult(
        long smObjectId,
        long commandType,
        long commandID,
        long commandResultType,
        long commandResult,
        long[] argumentsTypes,
        Variant[] argumentsValues, Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnCommandResult(
        long smObjectId,
        long commandType,
        long commandID,
        long commandResultType,
        long commandResult,
        long[] argumentsTypes,
        Variant[] argumentsValues, Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnCommandResult(
        long smObjectId,
        long commandType,
        long commandID,
        long commandResultType,
        long commandResult,
        long[] argumentsTypes,
        Variant[] argumentsValues, Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnCommandResult(Ice.AsyncResult asyncResult);

    void OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message,
        Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnDiagnosticEventAsync(string moduleName, int smObjectHandle, int eventCode,
        string message, Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnDiagnosticEvent>
    begin_OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message,
        Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message,
        Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnDiagnosticEvent(string moduleName, int smObjectHandle, int eventCode, string message,
        Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnDiagnosticEvent(Ice.AsyncResult asyncResult);

    void OnOscillograms(MireRio.OscillogramItem[] oscillograms,
        Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnOscillogramsAsync(MireRio.OscillogramItem[] oscillograms,
        Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnOscillograms>
    begin_OnOscillograms(MireRio.OscillogramItem[] oscillograms,
        Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnOscillograms(MireRio.OscillogramItem[] oscillograms,
        Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnOscillograms(MireRio.OscillogramItem[] oscillograms,
        Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnOscillograms(Ice.AsyncResult asyncResult);

    void OnNewDevices(MireRio.NewDeviceData[] devices,
        Ice.OptionalContext context = default);

    System.Threading.Tasks.Task OnNewDevicesAsync(MireRio.NewDeviceData[] devices,
        Ice.OptionalContext context = default,
        System.IProgress<bool>? progress = null, System.Threading.CancellationToken cancel = default);

    Ice.AsyncResult<Callback_SandboxCallback_OnNewDevices>
    begin_OnNewDevices(MireRio.NewDeviceData[] devices,
        Ice.OptionalContext context = default);

    Ice.AsyncResult begin_OnNewDevices(MireRio.NewDeviceData[] devices,
        Ice.AsyncCallback callback, object? cookie);

    Ice.AsyncResult begin_OnNewDevices(MireRio.NewDeviceData[] devices,
        Ice.OptionalContext context, Ice.AsyncCallback callback, object? cookie);

    void end_OnNewDevices(Ice.AsyncResult asyncResult);
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnReadPluginData(byte[] ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnSavePluginData(bool ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnChangeProperty();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnMeasures();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnEvents();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnCommandResult();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnDiagnosticEvent();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnOscillograms();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_SandboxCallback_OnNewDevices();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public interface SandboxOperations_
{
    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void Shutdown(Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void Kill(Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void HealthCheck(Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    long CreateObject(string opcObjectName, long opcObjectHandle, long opcObjectType, long opcObjectSubType,
        long opcObjectNumber,
        long smObjectHandle, long sbParentHandle, long opcObjectNode, long[] propIDs, Variant[] propValues,
        double[] propTimestamps, long[] propQualities, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    bool DestroyObject(long sbObjectHandle, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    bool PrepareGroup(long sbObjectHandle, long[] propIDs, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    bool SetTagData(long[] ids, Variant[] values, double[] timestamps, short[] qualities, long[] sbObjectsHandles,
        Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    ObjectCommandResult PushCommand(long type, long ID, long sbObjectHandle, long period, long[] argTypes,
        Variant[] argValues, Ice.Current current = null);

    [System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
    void InitiateCallback(SandboxCallbackPrx proxy, Ice.Current current = null);
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_Shutdown();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_Kill();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_HealthCheck();

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_CreateObject(long ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_DestroyObject(bool ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_PrepareGroup(bool ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_SetTagData(bool ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_PushCommand(MireRio.ObjectCommandResult ret);

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public delegate void Callback_Sandbox_InitiateCallback();
