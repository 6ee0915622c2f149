/*
 * Abstract contract: a subclass registers itself with a serial monitor and handles the messages
 * passed to it.
 */
using System.Windows.Forms; 

namespace SerialMonitorSample
{
    abstract public class DataUpdater
    {
        abstract public void addToSerialMonitor(ISerialPortListMonitor SM);

        abstract public void messageReceived(SerialSample.SerialMessage MM);
    }
}
