/*
 * Exercises the GalviLor device listener over loopback TCP. Each test composes the assembly
 * through MEF, takes its single ScanWeight export as GalviLor_Impl, sets a free port and starts
 * it. The start callback queues each ScanWeightData into a blocking collection, and Dispose stops
 * the listener. Loopback helpers connect a device socket and build frames. The tests cover a whole
 * frame, split and joined frames, sending to the device, early disconnects, restarting after Stop,
 * and the static SizeCountingHelper.
 */
using GalviLor;
using GalviLor.Utils;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace Program.Tests
{
    public class GalviLorTests : IDisposable
    {
        /// <summary>
        /// The fractional values show that ScanWeightData rounds each measure up: 1.2 becomes 2,
        /// 30.1 becomes 31, 10.5 becomes 11, and 20 stays 20.
        /// </summary>
        private const string A1 = "{\"packageNo\":\"A1\",\"packageWeight\":1.2,\"packageLength\":30.1,\"packageWidth\":20,\"packageHeight\":10.5,\"ImageFile\":\"a.jpg\"}";
        private readonly BlockingCollection<ScanWeightData> _received = new BlockingCollection<ScanWeightData>();
        private readonly GalviLor_Impl _scanWeight;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test listens on its own free port.
        /// </summary>
        private readonly int _port = Loopback.FreePort();

        public GalviLorTests()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(ScanWeight).Assembly));
            _scanWeight = (GalviLor_Impl)container.GetExportedValues<ScanWeight>().Single();
            // The port is set before Start, so the listener binds the test's port.
            _scanWeight.Port = _port;
            _scanWeight.Start(_received.Add);
        }

        public void Dispose()
        {
            _scanWeight.Stop();
            _scanWeight.Port = 1078;
        }

        private ScanWeightData Next()
        {
            // This waits up to five seconds for the callback on the listener's side; a timeout
            // fails the test instead of hanging it.
            Assert.True(_received.TryTake(out ScanWeightData data, 5000));
            return data;
        }

        [Fact]
        public void AFrameGivesTheCallbackItsValuesRoundedUp()
        {
            byte[] frame = Loopback.Frame(A1);
            Loopback.ConnectDevice(_port).Write(frame, 0, frame.Length);

            var data = Next();
            Assert.Equal("A1", data.Barcode);
            Assert.Equal("a.jpg", data.Image);
            // The values are compared as one array of weight, length, width and height after
            // rounding up.
            Assert.Equal(new decimal?[] { 2, 31, 20, 11 }, new[] { data.Weight, data.Length, data.Width, data.Height });
        }

        [Fact]
        public void FramesInPiecesOrJoinedArriveWhole()
        {
            var device = Loopback.ConnectDevice(_port);
            byte[] first = Loopback.Frame(A1);
            device.Write(first, 0, 2);
            // The pauses let the listener read each piece on its own, so it must keep the partial
            // bytes until the frame is complete.
            Thread.Sleep(200);
            device.Write(first, 2, 8);
            Thread.Sleep(200);
            device.Write(first, 10, first.Length - 10);
            // Two frames in one write must still come out as two separate items.
            byte[] joined = Loopback.Frame(A1.Replace("A1", "A2")).Concat(Loopback.Frame(A1.Replace("A1", "A3"))).ToArray();
            device.Write(joined, 0, joined.Length);

            // Barcodes are sorted before comparing, so the order of delivery does not matter.
            Assert.Equal(new[] { "A1", "A2", "A3" }, new[] { Next(), Next(), Next() }.Select(d => d.Barcode).OrderBy(b => b));
        }

        [Fact]
        public void SendReachesTheDeviceAsTheMessageThenItsLength()
        {
            // A device that connects and leaves at once comes first, so Send has to work with a
            // dropped device in the list.
            Loopback.ConnectDevice(_port).Close();
            var device = Loopback.ConnectDevice(_port);
            // The listener takes the device into its list just after greeting it, and drops the
            // one that left once it sees it gone.
            for (int i = 0; i < 100 && !device.DataAvailable; i++)
            {
                _scanWeight.Send("OK");
                Thread.Sleep(50);
            }

            // The device receives the message bytes first, then their length as a 4-byte integer:
            // 2 for OK.
            Assert.Equal("OK", Encoding.UTF8.GetString(Loopback.Read(device, 2)));
            Assert.Equal(2, BitConverter.ToInt32(Loopback.Read(device, 4), 0));
        }

        [Fact]
        public void ADeviceThatLeavesBeforeItsGreetingLeavesTheListenerAccepting()
        {
            // Five Reset calls on the port come before a real device, which must still be served.
            for (int i = 0; i < 5; i++)
            {
                Loopback.Reset(_port);
            }
            byte[] frame = Loopback.Frame(A1);
            Loopback.ConnectDevice(_port).Write(frame, 0, frame.Length);

            Assert.Equal("A1", Next().Barcode);
        }

        [Fact]
        public void AfterStopStartListensAgain()
        {
            // Stop and Start on the same instance and port; the new listener must bind the port
            // again.
            _scanWeight.Stop();
            _scanWeight.Start(_received.Add);

            byte[] frame = Loopback.Frame(A1);
            Loopback.ConnectDevice(_port).Write(frame, 0, frame.Length);

            Assert.Equal("A1", Next().Barcode);
        }

        [Fact]
        public void SizeCountingHelperGivesTheFrameAsItIsAndReportsItsState()
        {
            var received = new BlockingCollection<SizeCountingData>();
            // SizeCountingHelper is static, so its Port and DataReceived are shared. The finally
            // block puts back 11211 and null so that other code sees them as before.
            SizeCountingHelper.Port = Loopback.FreePort();
            SizeCountingHelper.DataReceived = received.Add;
            try
            {
                // Start reports success, and IsStarted and IsStoped must read as opposites while
                // the helper runs.
                Assert.True(SizeCountingHelper.Start());
                Assert.True(SizeCountingHelper.IsStarted);
                Assert.False(SizeCountingHelper.IsStoped);
                for (int i = 0; i < 5; i++)
                {
                    Loopback.Reset(SizeCountingHelper.Port);
                }
                // Keys match SizeCountingData's property names, and the values come back as sent
                // (1.2 stays 1.2), not rounded up as ScanWeightData rounds them.
                byte[] frame = Loopback.Frame("{\"Barcode\":\"A1\",\"Weight\":1.2,\"Length\":30.1,\"Width\":20,\"Height\":10.5,\"Image\":\"a.jpg\"}");
                var device = Loopback.ConnectDevice(SizeCountingHelper.Port);
                // The frame arrives in two writes with a pause between them, so the helper must
                // also join pieces.
                device.Write(frame, 0, 2);
                Thread.Sleep(200);
                device.Write(frame, 2, frame.Length - 2);

                Assert.True(received.TryTake(out SizeCountingData data, 5000));
                Assert.Equal("A1", data.Barcode);
                Assert.Equal("a.jpg", data.Image);
                Assert.Equal(new decimal?[] { 1.2m, 30.1m, 20m, 10.5m }, new[] { data.Weight, data.Length, data.Width, data.Height });
            }
            finally
            {
                SizeCountingHelper.Stop();
                SizeCountingHelper.Port = 11211;
                SizeCountingHelper.DataReceived = null;
            }
            // After Stop both state flags must have flipped.
            Assert.False(SizeCountingHelper.IsStarted);
            Assert.True(SizeCountingHelper.IsStoped);
        }
    }
}
