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
            // A null box is stored as given.
            this.logBox = box;
        }

        public override void addToSerialMonitor(ISerialPortListMonitor SM)
        {
            ((SerialStarNetworkMonitor)SM).addDataUpdater(this);
        }

        public override void messageReceived(SerialMessage MM)
        {

        }

        private delegate void UpdateControlDelegate(SerialMessage MM);
        public void updateControl(SerialMessage MM)
        {

        }
    }
}
