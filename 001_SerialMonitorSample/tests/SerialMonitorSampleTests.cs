/*
 * Checks the serial monitor end to end: a SerialStarNetworkMonitor on SERIAL_PORT feeds a
 * UartLogBox, and text written into SERIAL_PEER must reach the box as lines prefixed with the port
 * name. It also checks that start reports a port that cannot be opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SerialSample;
using TelteLix;
using Xunit;

namespace SerialMonitorSample.Tests
{
    /// <summary>
    /// Runs on the serial device's stand-in (stubs/serial-device/run), which sets SERIAL_PORT
    /// and SERIAL_PEER.
    /// </summary>
    public class SerialMonitorSampleTests
    {
        [Fact]
        public void LinesWrittenIntoThePeerAppearInTheLogBoxInOrder()
        {
            string port = Environment.GetEnvironmentVariable("SERIAL_PORT");
            string peer = Environment.GetEnvironmentVariable("SERIAL_PEER");
            Assert.True(port != null && peer != null, "run under stubs/serial-device/run");

            TextBox box = new TextBox();
            box.Multiline = true;
            IntPtr handle = box.Handle;
            SerialStarNetworkMonitor monitor = new SerialStarNetworkMonitor(port);
            new UartLogBox(box).addToSerialMonitor(monitor);
            monitor.start();
            try
            {
                // One line ends in \r\n and one in \n. The reader splits at \n and trims a
                // trailing \r, so both lines show without their line ends.
                File.WriteAllText(peer, "first line\r\nsecond\n");
                string expected = port + ": first line" + Environment.NewLine + port + ": second" + Environment.NewLine;
                Stopwatch watch = Stopwatch.StartNew();
                // DoEvents lets queued updates reach the box on this thread. The loop gives up
                // after ten seconds, so the assert reports any difference instead of hanging.
                while (box.Text != expected && watch.ElapsedMilliseconds < 10000)
                {
                    Application.DoEvents();
                }
                Assert.Equal(expected, box.Text);
            }
            finally
            {
                monitor.stop();
            }
        }

        [Fact]
        public void StartNamesAPortThatCannotBeOpened()
        {
            SerialStarNetworkMonitor monitor = new SerialStarNetworkMonitor("/dev/no-such-serial-port");

            IOException error = Assert.Throws<IOException>(() => monitor.start());
            Assert.Contains("/dev/no-such-serial-port", error.Message);
        }
    }
}
