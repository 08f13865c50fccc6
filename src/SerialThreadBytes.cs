/*
 * Cuts frames out of the raw serial stream. Each read appends the waiting bytes to one shared
 * buffer, and TakeFrame removes complete frames from its front, so a frame split over several
 * reads is finished by a later call. Writes send the given byte array unchanged.
 */
using System.Collections.Generic;
using System.IO.Ports;

// Serial thread for Dobot frames (0xAA 0xAA, length, payload, checksum); each frame read is one byte[] message.
public class SerialThreadBytes : AbstractSerialThread
{
    readonly List<byte> buffer = new List<byte>();

    public SerialThreadBytes(string portName, int baudRate, int delayBeforeReconnecting, int maxUnreadMessages)
        : base(portName, baudRate, delayBeforeReconnecting, maxUnreadMessages)
    {
    }

    protected override void SendToWire(object message, SerialPort serialPort)
    {
        var bytes = (byte[])message;
        serialPort.Write(bytes, 0, bytes.Length);
    }

    protected override object ReadFromWire(SerialPort serialPort)
    {
        // A frame already whole in the buffer is returned before the port is read again, so
        // several frames from one read come out one per call.
        var frame = TakeFrame();
        if (frame != null)
            return frame;
        // At least one byte is requested, so when nothing is waiting Read blocks until data
        // arrives or the port's read timeout.
        var chunk = new byte[System.Math.Max(1, serialPort.BytesToRead)];
        int n = serialPort.Read(chunk, 0, chunk.Length);
        for (int i = 0; i < n; i++)
            buffer.Add(chunk[i]);
        return TakeFrame();
    }

    byte[] TakeFrame()
    {
        while (true)
        {
            // Drops leading bytes until the buffer starts with 0xAA 0xAA; a single trailing 0xAA
            // is kept because its partner may still arrive.
            while (buffer.Count > 0 && (buffer[0] != 0xAA || buffer.Count > 1 && buffer[1] != 0xAA))
                buffer.RemoveAt(0);
            // buffer[2] is the payload length, and a frame is two sync bytes, the length byte, the
            // payload and a checksum byte; e.g. length 2 needs 6 bytes.
            if (buffer.Count < 3 || buffer.Count < buffer[2] + 4)
                return null;
            int total = buffer[2] + 4;
            int sum = 0;
            // Payload plus checksum must sum to 0 modulo 256; e.g. payload 0x01 0x02 passes only
            // with checksum 0xFD (1 + 2 + 253 = 256).
            for (int i = 3; i < total; i++)
                sum += buffer[i];
            if ((sum & 0xFF) != 0)
            {
                // Only the first sync byte is dropped, so the search can find a real frame that
                // starts inside the rejected one.
                buffer.RemoveAt(0);
                continue;
            }
            var frame = buffer.GetRange(0, total).ToArray();
            buffer.RemoveRange(0, total);
            return frame;
        }
    }
}
