/*
 * Drives RemoteCustomerDisplayViewModel through DisplayLine, which supplies serial ports with
 * either a display on the far end or nothing there. Most tests write with one view model and read
 * back with a fresh one, so the asserted values come from the display and not from view-model
 * state. Exchanges are named by their command strings. Passing closePort false keeps the port open
 * across steps. Three tests use no line at all: two check address parsing from meter serials and
 * one checks the frame checks of OptoportDisplayProtocol.
 */
using System;
using System.IO.Ports;
using System.Linq;
using RCD.Model;
using VELRENIA.RCD.Model;
using VELRENIA.RCD.Model.NetworkAddressConvertion;
using VELRENIA.RCD.ViewModel;
using Xunit;

namespace Rcd.Tests
{
    public class RemoteDisplayTests
    {
        // С-04 meter (prefix 429359 in HopeToDevice.xml), 2024, week 10, number 123.
        private const string MeterC04 = "42935924100123";
        private const string MeterC05 = "43864723050042";

        /// <summary>
        /// Runs before every test, because xUnit builds a new instance for each.
        /// </summary>
        public RemoteDisplayTests() => DisplayLine.EnsureSetUp();

        private static void SetMeter(RemoteCustomerDisplayViewModel vm, string serial)
        {
            // The display type is set before the address, because setting an address can itself
            // change the type, as the C05 address test shows.
            vm.Address.DisplayType = DisplayType.dtExtended;
            vm.Address.ViewAddress = serial;
        }

        [Fact]
        public void WriteConfig_OverRs485_IsSavedVerifiedAndReadsBack()
        {
            using var line = new DisplayLine();
            var writer = line.NewViewModel();
            SetMeter(writer, MeterC04);
            writer.UpdatePeriod = 15;
            writer.SleepTimeout = 30;

            DisplayLine.Exchange(writer, "WriteSerialNumberExchange");

            var reader = line.NewViewModel();
            DisplayLine.Exchange(reader, "ReadConfigExchange");
            Assert.Equal(MeterC04, reader.Address.ViewAddress);
            Assert.Equal(CounterType.ctS04, reader.Address.CounterType);
            Assert.Equal(DisplayType.dtExtended, reader.Address.DisplayType);
            Assert.Equal(15, reader.UpdatePeriod);
            Assert.Equal(30, reader.SleepTimeout);
            // The version and RSSI are never written by the test, so these values come from the
            // display itself.
            Assert.Equal("1.3.7", reader.SoftwareVersion);
            Assert.Equal(-67, reader.RSSI);
        }

        [Fact]
        public void ReadConfig_TakesMeterFromRemoteAddress()
        {
            using var line = new DisplayLine();
            var writer = line.NewViewModel();
            SetMeter(writer, MeterC04);
            DisplayLine.Exchange(writer, "WriteSerialNumberExchange");
            // The display is paired with another meter: only its remote address changes.
            var meter = new DisplayAddressViewModel(false) { DisplayType = DisplayType.dtGeneral, ViewAddress = MeterC05 };
            // Writes the remote address straight through the app port at 9600 baud, bypassing the
            // view model. It reads as many bytes as were sent before closing, so the write has
            // gone through before the next view model takes the port.
            using (var port = new SerialPort(line.AppPort, 9600) { ReadTimeout = 2000 })
            {
                port.Open();
                var query = new OptoportDisplayProtocol().WriteConfig(ConfigParameter.MeterAddress_01, meter.CounterNetworkAddress.ToByteArray(), false);
                port.Write(query, 0, query.Length);
                for (var i = 0; i < query.Length; i++)
                    port.ReadByte();
            }

            var reader = line.NewViewModel();
            DisplayLine.Exchange(reader, "ReadConfigExchange");
            Assert.Equal(MeterC05, reader.Address.ViewAddress);
            Assert.Equal(CounterType.ctS05, reader.Address.CounterType);
        }

        [Fact]
        public void WriteConfig_OverUsbRf_SendsBreakFirstAndLeavesPeriods()
        {
            using var line = new DisplayLine();
            var writer = line.NewViewModel(usbRf: true);
            SetMeter(writer, MeterC05);

            DisplayLine.Exchange(writer, "WriteSerialNumberExchange");

            var log = writer.Result;
            // The first "-->  68" marks the first sent frame. BREAK must be found at an index from
            // 0 up to that one, so it must be present and logged before that frame. If no such
            // frame were logged, the upper bound would be −1 and the check would fail.
            Assert.InRange(log.IndexOf("BREAK", StringComparison.Ordinal), 0, log.IndexOf("-->  68", StringComparison.Ordinal));
            Assert.DoesNotContain("Проверка периода", log);
            var reader = line.NewViewModel(usbRf: true);
            DisplayLine.Exchange(reader, "ReadConfigExchange");
            Assert.Equal(MeterC05, reader.Address.ViewAddress);
            Assert.Equal(DisplayType.dtGeneral, reader.Address.DisplayType);
            // Periods were not written over USB RF, so the display still reports 10.
            Assert.Equal(10, reader.UpdatePeriod);
        }

        [Fact]
        public void Restart_ReloadsSavedConfig_AndClosePortClosesIt()
        {
            using var line = new DisplayLine();
            var vm = line.NewViewModel();
            SetMeter(vm, MeterC04);
            DisplayLine.Exchange(vm, "WriteSerialNumberExchange");
            // A second address goes to RAM only, then the display restarts from FRAM.
            SetMeter(vm, MeterC05);
            // These steps keep the port open, so the restart and disconnect act on this same
            // session.
            DisplayLine.Exchange(vm, "ConnectExchange", closePort: false);
            DisplayLine.Exchange(vm, "WriteConfigExchange", closePort: false);

            DisplayLine.Exchange(vm, "RestartExchange", closePort: false);
            // The close command is available only while the port is open, and DisconnectExchange
            // ends that.
            Assert.True(vm.CloseSerialChannelCommand.CanExecute(null));
            DisplayLine.Exchange(vm, "DisconnectExchange", closePort: false);
            Assert.False(vm.CloseSerialChannelCommand.CanExecute(null));

            var reader = line.NewViewModel();
            DisplayLine.Exchange(reader, "ReadConfigExchange");
            Assert.Equal(MeterC04, reader.Address.ViewAddress);
        }

        [Fact]
        public void DisplayAddress_FromMeterSerial_GivesTypesAndAddresses()
        {
            var address = new DisplayAddressViewModel(false) { DisplayType = DisplayType.dtExtended, ViewAddress = MeterC05 };

            Assert.Equal(CounterType.ctS05, address.CounterType);
            // Although Extended was set first, the C05 address switches the type to General,
            // because the initializer sets ViewAddress after DisplayType.
            Assert.Equal(DisplayType.dtGeneral, address.DisplayType);
            Assert.True(address.CanSetAddress());
            var display = address.DisplayNetworkAddress.ToByteArray();
            var counter = address.CounterNetworkAddress.ToByteArray();
            Assert.NotEqual(display, counter);
            // The year 23 matches digits seven and eight of MeterC05, which is laid out as in
            // MeterC04's comment.
            Assert.Equal(23, address.DisplayNetworkAddress.Year);
            var raw = BitConverter.ToUInt32(counter);
            // This is a round trip: the counter address bytes, read back as a uint32, must rebuild
            // the original serial once the builder version is detected from the raw value.
            Assert.Equal(MeterC05, new NetworkAddressBuilder(NetworkAddressBuilder.AnalyseAlgorithmVersion(raw), raw).GetSerialNumber());
        }

        [Theory]
        [InlineData("4293592410012")]   // 13 digits
        [InlineData("4293592410012A")]  // not a digit
        [InlineData("42935924600123")]  // week 60
        [InlineData("11111124100123")]  // no such meter in HopeToDevice.xml
        public void DisplayAddress_RefusesInvalidSerial(string serial)
        {
            var address = new DisplayAddressViewModel(false) { DisplayType = DisplayType.dtGeneral, ViewAddress = serial };

            Assert.False(address.CanSetAddress());
        }

        [Fact]
        public void NoReply_FailsAfterRetries_AndZeroRetriesSendNothing()
        {
            using var line = new DisplayLine(withDisplay: false);
            var vm = line.NewViewModel();

            var started = DateTime.Now;
            var error = Assert.Throws<InvalidOperationException>(() => DisplayLine.Exchange(vm, "ReadConfigExchange"));
            Assert.Equal("Нет ответа", error.Message);
            // With no display, the call fails only after its retries, and that takes between 0.9
            // and 5 s.
            Assert.InRange((DateTime.Now - started).TotalMilliseconds, 900, 5000);
            // Splitting on "-->" yields one more piece than there are sends, so three pieces mean
            // two requests.
            Assert.Equal(2, vm.Result.Split("-->").Length - 1);

            vm.CountRetry = 0;
            vm.Result = string.Empty;
            // With CountRetry 0 the exchange still fails, but nothing is sent.
            Assert.Throws<InvalidOperationException>(() => DisplayLine.Exchange(vm, "ReadConfigExchange"));
            Assert.DoesNotContain("-->", vm.Result);
        }

        [Fact]
        public void Restart_IsOfferedOnlyOverRs485()
        {
            using var line = new DisplayLine(withDisplay: false);
            var vm = line.NewViewModel();
            Assert.True(vm.RestartDisplayCommand.CanExecute(null));
            vm.UsbRfFlag = true;
            Assert.False(vm.RestartDisplayCommand.CanExecute(null));
        }

        [Fact]
        public void Protocol_AcceptsOnlyWholeIntactAcceptedReplies()
        {
            var protocol = new OptoportDisplayProtocol();
            var reply = protocol.ReadConfigQuery(ConfigParameter.UpdatePeriod, false, MemoryPlace.Fram);
            // The query frame is turned into a reply: 0x80 is set in byte 1, and byte 12 becomes
            // the low byte of the sum of bytes 0 to 11, since the byte cast drops any overflow.
            reply[1] |= 0x80;
            reply[12] = (byte)reply.Take(12).Sum(b => b);
            Assert.True(protocol.IsAnswerOk(reply));

            // Dropping the checksum byte leaves an incomplete frame.
            Assert.False(protocol.IsAnswerOk(reply.Take(12).ToArray()));
            var corrupted = (byte[])reply.Clone();
            // One flipped bit in byte 9 breaks the checksum.
            corrupted[9] ^= 1;
            Assert.False(protocol.IsAnswerOk(corrupted));
            var refused = (byte[])reply.Clone();
            refused[1] |= 0x40;
            // The checksum rises by the same 0x40 as byte 1, so the frame stays intact and only
            // the new flag can explain the rejection.
            refused[12] += 0x40;
            Assert.False(protocol.IsAnswerOk(refused));
        }
    }
}
