namespace SerialSample
{
    /// <summary>
    /// One decoded message: the line of text received and the name of the port it came from.
    /// </summary>
    public class SerialMessage
    {
        public readonly string portName;
        public readonly string text;

        public SerialMessage(string portName, string text)
        {
            this.portName = portName;
            this.text = text;
        }
    }
}
