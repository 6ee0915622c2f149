using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using SerialMonitorSample;

namespace SerialSample
{
    /// <summary>
    /// Reads the serial ports of a star network, each on a thread of its own, and hands every line
    /// received, without its line end, to the added DataUpdaters as one SerialMessage.
    /// </summary>
    public class SerialStarNetworkMonitor : ISerialPortListMonitor
    {
        string[] portNames;
        List<SerialPort> ports = new List<SerialPort>();
        List<Thread> readers = new List<Thread>();
        List<DataUpdater> dataUpdaters = new List<DataUpdater>();

        public SerialStarNetworkMonitor(params string[] portNames)
        {
            this.portNames = portNames;
        }

        public void addDataUpdater(DataUpdater DU)
        {
            dataUpdaters.Add(DU);
        }

        public void start()
        {
            foreach (string portName in portNames)
            {
                SerialPort port = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                // A reader wakes up this often to see whether stop() has closed its port.
                port.ReadTimeout = 200;
                try
                {
                    port.Open();
                }
                catch (Exception ex)
                {
                    throw new IOException("Cannot open serial port " + portName + ": " + ex.Message, ex);
                }
                ports.Add(port);
            }
            foreach (SerialPort port in ports)
            {
                // Mono raises no DataReceived event, so each port is read on a thread of its own.
                Thread reader = new Thread(() => read(port));
                reader.IsBackground = true;
                reader.Start();
                readers.Add(reader);
            }
        }

        public void stop()
        {
            foreach (SerialPort port in ports)
            {
                port.Close();
            }
            foreach (Thread reader in readers)
            {
                reader.Join();
            }
            ports.Clear();
            readers.Clear();
        }

        private void read(SerialPort port)
        {
            StringBuilder line = new StringBuilder();
            while (port.IsOpen)
            {
                int c;
                try
                {
                    c = port.ReadChar();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    break; // closed by stop()
                }

                if (c != '\n')
                {
                    line.Append((char)c);
                    continue;
                }
                SerialMessage MM = new SerialMessage(port.PortName, line.ToString().TrimEnd('\r'));
                line.Clear();
                foreach (DataUpdater DU in dataUpdaters)
                {
                    DU.messageReceived(MM);
                }
            }
        }
    }
}
