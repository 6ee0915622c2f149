namespace SerialMonitorSample
{
    /// <summary>
    /// A monitor of a list of serial ports.
    /// </summary>
    public interface ISerialPortListMonitor
    {
        /// <summary>
        /// Opens the ports and begins reading them.
        /// </summary>
        void start();

        /// <summary>
        /// Closes the ports.
        /// </summary>
        void stop();
    }
}
