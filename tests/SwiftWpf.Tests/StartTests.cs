using System.Reflection;
using Valnevia.Data.Space;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.Wpf.ViewModel;
using Swift.Tests;
using Xunit;
using ModelSettings = Valnevia.Swift.Model.Settings;
using WpfSettings = Valnevia.Swift.Wpf.Properties.Settings;

namespace SwiftWpf.Tests;

/// <summary>
/// The configurator's start chain below its windows: the work-mode choice and the local start
/// (StartViewModel.Load) over a space file made here. Opening the windows (StartView, MainWindow)
/// needs WPF at run time and is not reached.
/// </summary>
public class StartTests
{
    /// <summary> The program's folder, where the sandbox stand-in and its start_server.sh are copied. </summary>
    private static readonly string ProgramDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory,
        "..", "..", "..", "..", "..", "021_ValneviaSwiftWpf", "bin", "Debug", "net8.0-windows"));

    static StartTests()
    {
        // The dictionary database is made at the first start in the configurator's folder: a temp folder here.
        WpfSettings.Default.SwiftFolder = Path.Combine(Path.GetTempPath(), $"swiftwpf-{Guid.NewGuid():N}");
        // The core starts ./start_server.sh from the current folder, as the program does from its own.
        Directory.SetCurrentDirectory(ProgramDir);
    }

    [Fact]
    public void WorkMode_LocalRunsOnlyWithAnExistingFileRemoteOnlyWithAServer()
    {
        var file = Path.GetTempFileName();
        ModelSettings.LocalMode = true;
        ModelSettings.LastAddressSpacePath = file + ".missing";
        ModelSettings.Sunrise.Host = null;
        var vm = new SelectWorkModeViewModel();

        Assert.False(vm.RunCommand.CanExecute(null));
        vm.AddressSpacePath = file;
        Assert.True(vm.RunCommand.CanExecute(null));
        // The remote mode needs a server host and port.
        vm.LocalMode = false;
        Assert.False(vm.RunCommand.CanExecute(null));
    }

    [Fact]
    public async Task Start_LoadsTheDictionaryAndTheSpaceFileIntoTheCoreAndClosingSavesIt()
    {
        var path = await MakeSpaceFile();

        var vm = new StartViewModel(path);
        var core = WaitLoaded(vm);

        Assert.NotNull(core);
        var channel = Assert.IsType<TcpIpChannel>(Assert.Single(core.Channels));
        Assert.Equal("10.0.0.5", channel.IpAddress.Value);
        Assert.Equal("42935923010001", Assert.Single(channel.Devices).SerialNumber.Value);

        // A change made in the program is in the file after the main window closes.
        channel.IpAddress.Value = "10.0.0.6";
        Close(vm);
        var again = new StartViewModel(path);
        var reopened = WaitLoaded(again);
        Close(again);
        Assert.Equal("10.0.0.6", ((TcpIpChannel)Assert.Single(reopened.Channels)).IpAddress.Value);
    }

    [Fact]
    public void Start_OnABrokenFileShowsTheErrorAndMakesNoCore()
    {
        var path = Path.Combine(Path.GetTempPath(), $"swiftwpf-{Guid.NewGuid():N}.sqlite");
        File.WriteAllText(path, "not a space file");

        var vm = new StartViewModel(path);

        Assert.Null(WaitLoaded(vm));
        Assert.StartsWith(Common.Strings.Properties.Resources.Error + ": ", vm.StatusText);
    }

    [Fact]
    public async Task RecentFiles_TheFileOpenedIsInTheUserSettingsTheNextRunReads()
    {
        var space = SwiftSpace.Create(out var storage);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        var core = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        var path = Path.Combine(Path.GetTempPath(), $"swiftwpf-{Guid.NewGuid():N}.sqlite");

        // As the start opens the main window on a file (the window's timers need WPF: stopped).
        var main = new MainViewModel(core, ModelSettings.SearchHistory, ModelSettings.RecentFiles);
        main.DeviceConfiguration.Cleanup();
        main.PathAddressSpace = path;

        // The next run's settings, read anew from the user's config file.
        var next = (System.Configuration.SettingsBase)Activator.CreateInstance(typeof(ModelSettings).GetNestedType("Store", BindingFlags.NonPublic)!, true)!;
        Assert.Equal(path, ((string[])next["RecentFiles"])[0]);
        ModelSettings.RecentFiles.Remove(path);
    }

    /// <summary> A space file with a TCP/IP channel and a meter on it, made by the configurator's model and closed. </summary>
    private static async Task<string> MakeSpaceFile()
    {
        var space = SwiftSpace.Create(out var storage, out var path);
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        var core = await SwiftCoreFactory.CreateCore(space, storage, new Progress<Grid.ProgressStep>(), timeout.Token);
        var channel = core.AddChannel(space.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp),
            new[] { new SimplePropertyValue(PropertyType.IP, "10.0.0.5") });
        core.AddDevice(channel, "42935923010001", 21);
        core.Shutdown();
        core.Save();
        return path;
    }

    /// <summary> Waits for the start to end and returns the core it made (null after a failure). </summary>
    private static ISwiftCore WaitLoaded(StartViewModel vm)
    {
        Assert.True(SpinWait.SpinUntil(() => !vm.Loading, TimeSpan.FromSeconds(90)), vm.StatusText);
        return (ISwiftCore)typeof(StartViewModel).GetField("_core", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(vm);
    }

    /// <summary> What closing the main window runs: the core shut down and the space file closed. </summary>
    private static void Close(StartViewModel vm) =>
        typeof(StartViewModel).GetMethod("CloseAddressSpace", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(vm, new object[] { new Progress<double>() });
}
