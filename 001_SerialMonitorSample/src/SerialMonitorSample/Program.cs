using System;
using System.Windows.Forms;
using SerialSample;
using TelteLix;

namespace SerialMonitorSample
{
    static class Program
    {
        /// <summary>
        /// Shows the lines received on the serial ports named on the command line.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Form form = new Form();
            form.Text = "Serial Monitor Sample";
            TextBox box = new TextBox();
            box.Multiline = true;
            box.ReadOnly = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.Dock = DockStyle.Fill;
            form.Controls.Add(box);
            // The box's handle must exist before messages arrive, so that they reach it on this thread.
            IntPtr handle = box.Handle;

            SerialStarNetworkMonitor monitor = new SerialStarNetworkMonitor(args);
            new UartLogBox(box).addToSerialMonitor(monitor);
            try
            {
                monitor.start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
            Application.Run(form);
            monitor.stop();
            return 0;
        }
    }
}
