/*
 * Appends each serial message to a WinForms text box as a line prefixed with its port name,
 * switching to the box's UI thread when needed.
 */
using System.Windows.Forms;
using SerialSample;
using SerialMonitorSample;

namespace TelteLix
{
    class UartLogBox : DataUpdater
    {
        TextBox logBox = null;

        public UartLogBox(TextBox box)
        {
            this.logBox = box;
        }

        public override void addToSerialMonitor(ISerialPortListMonitor SM)
        {
            ((SerialStarNetworkMonitor)SM).addDataUpdater(this);
        }

        public override void messageReceived(SerialMessage MM)
        {
            if (logBox.InvokeRequired)
            {
                // BeginInvoke queues the append on the UI thread and returns without waiting.
                logBox.BeginInvoke(new UpdateControlDelegate(updateControl), MM);
            }
            else
            {
                updateControl(MM);
            }
        }

        private delegate void UpdateControlDelegate(SerialMessage MM);
        public void updateControl(SerialMessage MM)
        {
            logBox.AppendText(MM.portName + ": " + MM.text + System.Environment.NewLine);
        }
    }
}
