/*
 * Checks the view model that keeps meter and display serial pairs. Pairs put into storage survive
 * a reload, can be deleted, and can be written out as a data file of the unsent ones; bad pairs
 * are refused and nothing is saved.
 */
using System;
using System.Linq;
using System.Reflection;
using VELRENIA.RCD.Model.IntergrationWithHope;
using VELRENIA.RCD.ViewModel;
using Xunit;

namespace Rcd.Tests
{
    public class HopeIntegrationTests
    {
        private const string Meter1 = "42935924100123";
        private const string Meter2 = "42635223050007";
        private const string Display1 = "77700124100001";
        private const string Display2 = "77700124100002";

        public HopeIntegrationTests()
        {
            DisplayLine.EnsureSetUp();
            // Saves an empty list so each test starts with no stored pairs.
            Loader.Save(Array.Empty<SerialsBundle>());
        }

        [Fact]
        public void History_KeepsPairs_DeletesThem_AndListsUnsentForHope()
        {
            var hope = new HopeIntegrationViewModel();
            hope.PutToStorage(Meter1, Display1);
            hope.PutToStorage(Meter2, Display2);

            var reloaded = new HopeIntegrationViewModel();
            // A fresh view model reads the pairs back from storage, the newest first.
            Assert.Equal(new[] { Meter2, Meter1 }, reloaded.History.Items.Select(x => x.MeterSerialNumber));
            reloaded.History.TakeOffHopeStatus(reloaded.History.Items[0]);
            reloaded.History.Items[1].IsSendedToHope = true;
            // The private method that writes the data file is given only the pairs not yet sent.
            var dataFile = (string)typeof(HopeIntegrationViewModel)
                .GetMethod("GetStringForHopeDataFile", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(reloaded, new object[] { reloaded.History.Items.Where(x => !x.IsSendedToHope) });
            // Only the Meter2 pair is unsent, giving one "meter,display" line ending in CRLF.
            Assert.Equal($"{Meter2},{Display2}\r\n", dataFile);

            reloaded.History.DeleteItem(reloaded.History.Items[0]);
            // The deletion is saved: a new view model sees only the Meter1 pair.
            Assert.Equal(new[] { Meter1 }, new HopeIntegrationViewModel().History.Items.Select(x => x.MeterSerialNumber));
        }

        [Theory]
        [InlineData("4293592410012", Display1)]  // meter serial too short
        [InlineData(Meter1, Meter2)]             // a meter serial given as the display's
        [InlineData(Meter1, Meter1)]
        public void PutToStorage_RefusesBadPairs(string meter, string display)
        {
            var hope = new HopeIntegrationViewModel();

            Assert.Throws<ArgumentException>(() => hope.PutToStorage(meter, display));
            // A refused pair leaves nothing in storage.
            Assert.Empty(new HopeIntegrationViewModel().History.Items);
        }
    }
}
