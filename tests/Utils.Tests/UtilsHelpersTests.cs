/*
 * Tests for caching, collection extensions, compression, text parsing, file cleaning, platform
 * paths and file naming helpers. The two refreshing-cache tests wait for refresh callbacks through
 * TaskCompletionSource. A five-second WaitAsync bounds each wait, so a missed refresh fails the
 * test instead of hanging it. File tests work on temporary paths and delete them in finally
 * blocks, so a failed assertion leaves nothing behind.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Microsoft.Extensions.Configuration;
using Valnevia.Utils;
using Valnevia.Utils.Caching;
using Valnevia.Utils.Extensions;
using Valnevia.Utils.Helpers;
using Xunit;

namespace Utils.Tests;

public class UtilsHelpersTests
{
    /// <summary>
    /// Red carries a Description and Green does not. The values 1 and 5 leave a gap, so 2 is
    /// undefined for EnumTraits.
    /// </summary>
    private enum Colour { [Description("Красный")] Red = 1, Green = 5 }

    [Fact]
    public async Task Refreshable_cache_refreshes_entries_until_disposed()
    {
        var refreshed = new TaskCompletionSource<(string, int)>();
        // The refresh callback runs every 20 ms with a key and value. The task completes only once
        // the entry is refreshed with its updated value 2.
        var cache = new RefreshableCache<string, int>(TimeSpan.FromMilliseconds(20), (k, v) => { if (v == 2) refreshed.TrySetResult((k, v)); });
        Assert.Equal(1, cache.GetOrAdd("a", _ => 1));
        // AddOrUpdate applies the update to the existing 1, so the add factory is not used.
        Assert.Equal(2, cache.AddOrUpdate("a", _ => 0, (_, v) => v + 1));
        Assert.Equal(("a", 2), await refreshed.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        // After Dispose, a later GetOrAdd throws ObjectDisposedException.
        cache.Dispose();
        Assert.Throws<ObjectDisposedException>(() => cache.GetOrAdd("b", _ => 1));
    }

    [Fact]
    public async Task Refreshable_cache_goes_on_refreshing_after_an_entry_fails()
    {
        var failed = 0;
        var refreshedAfter = new TaskCompletionSource<string>();
        using var cache = new RefreshableCache<string, int>(TimeSpan.FromMilliseconds(20), (k, v) =>
        {
            // Refreshing bad always throws. The flag is set through Interlocked and read through
            // Volatile, so later callbacks see the write. The task completes on the first refresh
            // of good after a failure, so the test only finishes if refreshing continues past the
            // exception.
            if (v == 1) { Interlocked.Exchange(ref failed, 1); throw new InvalidOperationException(); }
            if (Volatile.Read(ref failed) == 1) refreshedAfter.TrySetResult(k);
        });
        cache.GetOrAdd("bad", _ => 1);
        cache.GetOrAdd("good", _ => 2);
        Assert.Equal("good", await refreshedAfter.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public void Weak_reference_cache_keeps_live_values_and_reports_removal()
    {
        var removed = new List<string>();
        // The refresh callback does nothing, while the removal callback records each removed key.
        using var cache = new WeakReferenceCache<string, object>(TimeSpan.FromMinutes(1), (_, _) => { }, (k, _) => removed.Add(k));
        var value = new object();
        Assert.Same(value, cache.GetOrAdd("k", _ => value));
        // The second factory is ignored because the key already holds a live value.
        Assert.Same(value, cache.GetOrAdd("k", _ => new object()));
        Assert.Single(cache);
        Assert.True(cache.TryRemove("k", out var gone) && gone == value);
        // The second TryRemove finds nothing and does not call the removal callback again, so
        // removed holds a single key.
        Assert.False(cache.TryRemove("k", out _));
        Assert.Equal(new[] { "k" }, removed);
        // Keeps value reachable up to here, so the weak reference cannot be collected while the
        // test still expects it.
        GC.KeepAlive(value);
    }

    [Fact]
    public void Collection_extensions_search_and_compare()
    {
        IReadOnlyList<int> sorted = new[] { 1, 3, 3, 5, 7 };
        // Returns the matched element and sets index to its first position: 3 occurs at 1 and 2,
        // and index is 1. For the missing 4 it returns 0, the default, and index 3, where 4 would
        // be inserted before 5.
        Assert.Equal(3, sorted.BinarySearch(3, x => x, out int index));
        Assert.Equal(1, index);
        Assert.Equal(0, sorted.BinarySearch(4, x => x, out index));
        Assert.Equal(3, index);
        // The interval excludes its lower bound 3 and includes its upper bound 7.
        Assert.Equal(new[] { "5", "7" }, new[] { "1", "3", "5", "7" }.BinarySearchInterval("3", "7", x => x));
        // Ties keep the first element, so bb beats cc and a beats c. An empty sequence gives null.
        Assert.Equal("bb", new[] { "a", "bb", "cc" }.ElementOfMax(s => s.Length));
        Assert.Equal("a", new[] { "bb", "a", "c" }.ElementOfMin(s => s.Length));
        Assert.Null(Array.Empty<string>().ElementOfMax(s => s.Length));
        // Items are matched with the given comparer: 4 is only in the new list, 2 and 3 are in
        // both, and 1 is only in the old.
        var (added, kept, dropped) = new[] { 1, 2, 3 }.GetChanges(new[] { 2, 3, 4 }, (a, b) => a == b);
        Assert.Equal(new[] { 4 }, added);
        Assert.Equal(new[] { 2, 3 }, kept);
        Assert.Equal(new[] { 1 }, dropped);
        // Empty strings are skipped, the rest are joined with a comma and space, and the result is
        // wrapped in prefix and postfix.
        Assert.Equal("[a, b]", new[] { "a", "", "b" }.ToLine(prefix: "[", postfix: "]"));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 1 }.Combine(2, 3));
        Assert.True(new List<int>().IsEmpty() && ((int[])null).IsNullOrEmpty());
        var items = new ObservableCollection<int> { 3, 1, 2 };
        // Sorts the ObservableCollection in place by the key selector.
        items.GnomeSort(x => x);
        Assert.Equal(new[] { 1, 2, 3 }, items);
        // Merging dictionaries that share a key throws ArgumentException rather than choosing one
        // value.
        Assert.Throws<ArgumentException>(() => new Dictionary<int, int> { [1] = 1 }.MergeDictionaries(new Dictionary<int, int> { [1] = 2 }));
    }

    [Fact]
    public void GZip_packs_recognises_and_unpacks()
    {
        var data = Encoding.UTF8.GetBytes(new string('x', 500));
        var packed = GZipHelper.Pack(data);
        Assert.True(packed.IsGZip());
        Assert.Equal(data, packed.Unpack());
        Assert.False(data.IsGZip());
        // The two gzip magic bytes 0x1f 0x8b alone are not recognised as gzip data.
        Assert.False(new byte[] { 0x1f, 139 }.IsGZip());
    }

    [Fact]
    public void Hex_ip_and_string_helpers_parse_text()
    {
        // Dashes and spaces between pairs are skipped and case is ignored. An odd digit count or a
        // non-hex digit throws ArgumentException.
        Assert.Equal(new byte[] { 0x0A, 0x1B, 0xFF }, HexStringHelper.ToByteArray("0A-1b ff"));
        Assert.Throws<ArgumentException>(() => HexStringHelper.ToByteArray("ABC"));
        Assert.Throws<ArgumentException>(() => HexStringHelper.ToByteArray("GG"));
        Assert.Equal(0x0A000001u, IpAddressHelper.IPv4FromStringToUInt32Direct("10.0.0.1"));
        Assert.Equal("10.0.0.1", IpAddressHelper.IPv4FromUInt32ToStringDirect(0x0A000001u));
        Assert.Equal("10.0.0.1", IpAddressHelper.IPv4FromUInt32ToStringReverse(IpAddressHelper.IPv4FromStringToUInt32Reverse("10.0.0.1")));
        Assert.False(IpAddressHelper.IsIPAddressValid("10.0.0.256"));
        // The first and last runs of digits are read as numbers. With no digits the result is
        // null.
        Assert.Equal(12, "ab12c34".FirstOrDefaultInt());
        Assert.Equal(34, "ab12c34".LastOrDefaultInt());
        Assert.Null("abc".FirstOrDefaultInt());
        Assert.Equal(3.5, "t=3.5s".FirstOrDefaultDouble());
        // Seven characters: three from the start, an ellipsis and three from the end.
        Assert.Equal("abc…hij", StringHelper.ShortenString("abcdefghij", 7));
        Assert.Equal("Красный", Colour.Red.GetDescription());
        // Without a Description the enum name is returned.
        Assert.Equal("Green", Colour.Green.GetDescription());
        Assert.Equal(5, EnumTraits<Colour>.MaxValue);
        Assert.False(EnumTraits<Colour>.IsValid((Colour)2));
    }

    [Fact]
    public void Files_cleaner_removes_matching_files_and_emptied_folders()
    {
        var root = Directory.CreateTempSubdirectory("cleaner").FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(root, "a"));
            Directory.CreateDirectory(Path.Combine(root, "b", "c"));
            foreach (var f in new[] { "top.log", "a/old.log", "a/keep.txt", "b/c/old.log" })
                File.WriteAllText(Path.Combine(root, f), "x");

            // top.log matches the predicate but is expected to stay in the root. Folders emptied
            // by the removal, b/c and then b, are removed and reported with a trailing separator.
            // Folder a keeps keep.txt and stays.
            var removed = FilesCleaner.Clean(root, p => p.EndsWith(".log"), CancellationToken.None);

            Assert.Equal(new[] { "a/old.log", "b/c/old.log", "b/c/", "b/" }.Select(p => Path.Combine(root, p)).OrderBy(p => p), removed.OrderBy(p => p));
            Assert.True(File.Exists(Path.Combine(root, "top.log")) && File.Exists(Path.Combine(root, "a", "keep.txt")));
            // A missing root gives an empty result rather than an exception.
            Assert.Empty(FilesCleaner.Clean(Path.Combine(root, "none"), _ => true, CancellationToken.None));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void Platform_paths_and_settings_files()
    {
        // Parts are lowercased and joined under the log or config root, with the config file name
        // passed first and its folder second. GetLogFolderPath with no parts throws
        // ArgumentException.
        Assert.Equal("/var/log/valnevia/api/web", PlatformUtils.GetLogFolderPath("Api", "Web"));
        Assert.Equal("/etc/valnevia/svc/app.json", PlatformUtils.GetConfigPath("App.json", "Svc"));
        Assert.Throws<ArgumentException>(() => PlatformUtils.GetLogFolderPath());
        // The arguments differ in case, yet the temp file name still starts with the temp folder
        // path.
        Assert.StartsWith(PlatformUtils.GetTempPath("t"), PlatformUtils.GetTempFileName("T"));

        // The settings file is written next to the test binaries, where AddAppsettingsJsonFiles
        // picks it up for UtilsTests. It is deleted in finally so later runs start without it.
        var file = Path.Combine(AppContext.BaseDirectory, "appsettings.UtilsTests.json");
        File.WriteAllText(file, "{\"Port\": \"8080\"}");
        try
        {
            var builder = new ConfigurationBuilder();
            builder.AddAppsettingsJsonFiles("UtilsTests", "utils-tests");
            Assert.Equal("8080", builder.Build()["Port"]);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void File_helper_picks_a_free_copy_name()
    {
        var path = Path.GetTempFileName();
        try
        {
            // GetTempFileName has already created the file, so the name is taken and gets the
            // _копия1 postfix before the extension. The copy does not exist, so asking again
            // returns it unchanged.
            var copy = FileHelper.GenerateFileNameWithPostfixIfNeed(path);
            Assert.Equal(Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_копия1" + Path.GetExtension(path)), copy);
            Assert.Equal(copy, FileHelper.GenerateFileNameWithPostfixIfNeed(copy));
            // A slash is replaced by an underscore.
            Assert.Equal("a_b", FileHelper.GetValidFileName("a/b"));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
