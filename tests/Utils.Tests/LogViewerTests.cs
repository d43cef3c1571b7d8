/*
 * Covers the log viewer stack: the view model that shows a frame of lines from a log file, the
 * line reader it pages through, and the size watcher that reports file growth. Each test writes
 * numbered lines into a temporary directory, which is deleted on dispose. The watcher's updates
 * reach the view model on the dispatcher thread. The static constructor sets up the code-page
 * encodings and the dispatcher mock once, before any test runs.
 */
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia;
using Valnevia.Swift.LogViewer;
using Valnevia.Utils.IO;
using Valnevia.Utils.IO.LineReader;
using Xunit;

namespace Utils.Tests;

public class LogViewerTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("logviewer").FullName;

    static LogViewerTests()
    {
        // Needed for windows-1251, which .NET Core does not provide without the code-pages
        // provider.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        DispatcherHelper.TryInitialize(DispatcherHelperMock.Instance);
    }

    public void Dispose() => Directory.Delete(_dir, true);

    private string WriteLines(string name, Encoding encoding, int count, string word = "строка")
    {
        var path = Path.Combine(_dir, name);
        // Lines are numbered from 1 and end with a bare \n, so `Expected(from, count)` lists
        // exactly the lines shown.
        File.WriteAllText(path, string.Concat(Enumerable.Range(1, count).Select(i => $"{word} {i}\n")), encoding);
        return path;
    }

    private static string[] Texts(ILogViewerViewModel vm) => vm.Lines.Select(l => l.Line.TrimEnd('\n')).ToArray();

    private static string[] Expected(int from, int count, string word = "строка") => Enumerable.Range(from, count).Select(i => $"{word} {i}").ToArray();

    [Fact]
    public void ViewModel_pages_a_windows1251_log_and_follows_its_end()
    {
        var cp1251 = Encoding.GetEncoding("windows-1251");
        var path = WriteLines("app.log", cp1251, 30);
        using var vm = new LogViewerViewModelFactory().CreateInstance(path, NullLogger.Instance, _ => { });

        vm.FrameSize = 5;
        // A new view on a 30-line file shows its last 5 lines (26–30) and follows the end.
        Assert.Equal(Expected(26, 5), Texts(vm));
        Assert.True(vm.IsWatchingMode);

        vm.HomeCommand.Execute(null);
        Assert.Equal(Expected(1, 5), Texts(vm));
        vm.PageDownCommand.Execute(null);
        Assert.Equal(Expected(5, 5), Texts(vm));
        vm.UpCommand.Execute(null);
        Assert.Equal(Expected(4, 5), Texts(vm));
        // Moving by hand leaves watching mode; `End` below turns it back on, so the appended line
        // is followed.
        Assert.False(vm.IsWatchingMode);

        vm.EndCommand.Execute(null);
        File.AppendAllText(path, "строка 31\n", cp1251);
        // The watcher rebuilds the frame on the dispatcher thread, so the lines are read there too.
        string[] shown = null;
        for (var deadline = DateTime.UtcNow.AddSeconds(10); shown?.LastOrDefault() != "строка 31" && DateTime.UtcNow < deadline; Thread.Sleep(50))
            DispatcherHelper.Instance.Invoke(() => shown = Texts(vm));
        Assert.Equal(Expected(27, 5), shown);
    }

    [Fact]
    public async Task ViewModel_takes_a_grown_size_on_the_dispatcher_thread_that_owns_its_lines()
    {
        var path = WriteLines("g.log", Encoding.ASCII, 10, "line");
        using var vm = new LogViewerViewModelFactory().CreateInstance(path, NullLogger.Instance, _ => { });
        vm.FrameSize = 3;
        // Leaving watching mode means growth changes only the scroll range, which raises
        // `ScrollBarMaxLength`.
        vm.UpCommand.Execute(null);
        var thread = new TaskCompletionSource<string>();
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == "ScrollBarMaxLength") thread.TrySetResult(Thread.CurrentThread.Name); };
        File.AppendAllText(path, "line 11\n");
        // The property change is raised on the mock dispatcher's named thread, not on the
        // watcher's thread.
        Assert.Equal("UI thread mock", await thread.Task.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public void ViewModel_opens_an_empty_file()
    {
        var path = Path.Combine(_dir, "empty.log");
        File.WriteAllBytes(path, []);
        using var vm = new LogViewerViewModelFactory().CreateInstance(path, NullLogger.Instance, _ => { });
        vm.FrameSize = 3;
        // Moving on an empty file still leaves no lines and does not throw.
        vm.UpCommand.Execute(null);
        Assert.Empty(vm.Lines);
    }

    [Fact]
    public void ViewModel_open_folder_hands_the_path_to_the_callback()
    {
        var path = WriteLines("b.log", Encoding.ASCII, 2, "line");
        string opened = null;
        using var vm = new LogViewerViewModelFactory().CreateInstance(path, NullLogger.Instance, p => opened = p);
        vm.OpenFolderCommand.Execute(null);
        // The callback receives the log file's own path.
        Assert.Equal(path, opened);
    }

    [Fact]
    public void FileLineReader_pages_forward_and_back()
    {
        var path = WriteLines("c.log", Encoding.ASCII, 10, "line");
        using var reader = new FileLineReader(path, 3);
        reader.SetPosition(0);
        Assert.Equal(Expected(1, 3, "line"), reader.GetNextLines(3).Select(l => l.Line.TrimEnd('\n')));
        Assert.Equal(Expected(4, 2, "line"), reader.GetNextLines(2).Select(l => l.Line.TrimEnd('\n')));
        Assert.Equal(Expected(2, 1, "line"), reader.GetPreviousLines(1).Select(l => l.Line.TrimEnd('\n')));
        // A position past the file size is rejected; the file size itself is a valid position, as
        // the next test uses.
        Assert.Throws<ArgumentException>(() => reader.SetPosition(reader.GetFileSize() + 1));
    }

    [Fact]
    public void FileLineReader_reads_a_utf8_file_back_from_its_end()
    {
        var path = WriteLines("e.log", new UTF8Encoding(false), 10);
        using var reader = new FileLineReader(path, 3);
        reader.SetPosition(reader.GetFileSize());
        Assert.Equal(Expected(9, 2), reader.GetPreviousLines(2).Select(l => l.Line.TrimEnd('\n')));
        Assert.Equal(Expected(7, 2), reader.GetPreviousLines(2).Select(l => l.Line.TrimEnd('\n')));
    }

    [Fact]
    public async Task FileSizeChangeWatcher_reports_growth()
    {
        var path = WriteLines("d.log", Encoding.ASCII, 1, "line");
        using var watcher = new FileSizeChangeWatcher(path, TimeSpan.FromMilliseconds(50));
        var grown = new TaskCompletionSource<long>();
        // The event carries the new length, which matches the file's size after the append.
        watcher.FileSizeChanged += (_, size) => grown.TrySetResult(size);
        watcher.Run();
        File.AppendAllText(path, "more\n");
        Assert.Equal(new FileInfo(path).Length, await grown.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        // The constructor checks that the file exists and throws for a missing path.
        Assert.Throws<FileNotFoundException>(() => new FileSizeChangeWatcher(Path.Combine(_dir, "none"), TimeSpan.FromSeconds(1)));
    }
}
