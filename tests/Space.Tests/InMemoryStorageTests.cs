using Valnevia.Space.Storage;
using Xunit;

namespace Space.Tests;

public class InMemoryStorageTests
{
    [Fact]
    public void Jobs2_3_5_SpaceOverTheInMemoryStorage()
    {
        var storage = new AddressSpaceStorageStub();
        SpaceScenario.BuildChangeAndReopen(() => storage, storesValues: false);
    }
}
