// Stand-in for Ardity (SerialThreadBinaryDelimited): byte[] messages split at a separator byte.
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

public class SerialThreadBinaryDelimited : AbstractSerialThread
{
    readonly byte separator;
    readonly List<byte> buffer = new List<byte>();

    public SerialThreadBinaryDelimited(string portName, int baudRate, int delayBeforeReconnecting, int maxUnreadMessages,
        byte separator) : base(portName, baudRate, delayBeforeReconnecting, maxUnreadMessages, false)
    {
        this.separator = separator;
    }

    protected override void SendToWire(object message, SerialPort serialPort)
    {
        byte[] bytes = (byte[])message;
        serialPort.Write(bytes, 0, bytes.Length);
        serialPort.Write(new[] { separator }, 0, 1);
    }

    protected override object ReadFromWire(SerialPort serialPort)
    {
        while (true)
        {
            int b = serialPort.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            if (b == separator)
            {
                byte[] message = buffer.ToArray();
                buffer.Clear();
                return message;
            }
            buffer.Add((byte)b);
        }
    }
}
