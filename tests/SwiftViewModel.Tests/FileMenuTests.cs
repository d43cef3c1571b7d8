/*
 * Tests the recent-files submenu's order, deduplication and cap, and which channels Export writes
 * depending on the tree's selection.
 */
using Valnevia.Data.Space;
using Valnevia.Swift.ViewModel;
using Xunit;

namespace SwiftViewModel.Tests;

/// <summary> The file menu: its commands open WPF file dialogs; the work behind them is run here. </summary>
public class FileMenuTests
{
    [Fact]
    public async Task RecentFiles_NewestFirstWithoutRepeatsAndCapped_InTheMenu()
    {
        var main = TreeTests.Main(await TestCore.Local());

        // Setting a.db again is expected to move it to the front, not add a second entry.
        main.PathAddressSpace = "a.db";
        main.PathAddressSpace = "b.db";
        main.PathAddressSpace = "a.db";
        // Picks the recent-files submenu as the file menu's only non-empty item whose entries all
        // run OpenRecentFileCommand.
        var recent = main.Menu.Items.OfType<Valnevia.Swift.ViewModel.Area.Top.Menu.FileMenuViewModel>().Single().Items.Single(i => i.Items.Count > 0 && i.Items.All(f => f.Command == main.SharedCommands.OpenRecentFileCommand));
        Assert.Equal(new[] { "a.db", "b.db" }, recent.Items.Select(i => i.CommandParameter));

        // Adding RecentFilesCount new names pushes out a.db and b.db; "9.db" first holds only when
        // the count is 10.
        for (var i = 0; i < SharedCommands.RecentFilesCount; i++)
            main.SharedCommands.AddRecentFile($"{i}.db");
        Assert.Equal(SharedCommands.RecentFilesCount, recent.Items.Count);
        Assert.Equal(new object[] { "9.db", "8.db" }, recent.Items.Take(2).Select(i => i.CommandParameter));
    }

    [Fact]
    public async Task Export_WritesTheSelectedChannelsOrAllWhenNoneIsSelected()
    {
        var core = await TestCore.Local();
        var main = TreeTests.Main(core);
        foreach (var ip in new[] { "10.0.0.7", "10.0.0.8" })
            core.AddChannel(core.Dictionary.GetObjectByID((int)ObjectConsts.ConnectDirectTcpIp), new[] { new SimplePropertyValue(PropertyType.IP, ip) });
        var file = Path.Combine(Path.GetTempPath(), $"swift-export-{Guid.NewGuid():N}.xml");

        // The file's round trip is the core's (its own tests): here, which channels go into it.
        main.Select(main.Channels[1]);
        main.SharedCommands.Export(file, new Progress<double>(), CancellationToken.None);
        Assert.Equal((false, true), (File.ReadAllText(file).Contains("10.0.0.7"), File.ReadAllText(file).Contains("10.0.0.8")));

        // With no selection, Export falls back to every channel.
        main.Select(null);
        main.SharedCommands.Export(file, new Progress<double>(), CancellationToken.None);
        Assert.Equal((true, true), (File.ReadAllText(file).Contains("10.0.0.7"), File.ReadAllText(file).Contains("10.0.0.8")));
        File.Delete(file);
    }
}
