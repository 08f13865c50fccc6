// Stand-in for Ardity (AbstractSerialThread): a serial port thread with in/out queues and reconnection, over System.IO.Ports.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

public abstract class AbstractSerialThread
{
    public const string SERIAL_DEVICE_CONNECTED = "__Connected__";
    public const string SERIAL_DEVICE_DISCONNECTED = "__Disconnected__";

    readonly string portName;
    readonly int baudRate, delayBeforeReconnecting, maxUnreadMessages;
    readonly bool enqueueStatusMessages;
    readonly Queue<object> inputQueue = new Queue<object>(), outputQueue = new Queue<object>();
    volatile bool stopRequested;

    protected AbstractSerialThread(string portName, int baudRate, int delayBeforeReconnecting, int maxUnreadMessages,
        bool enqueueStatusMessages = true)
    {
        this.portName = portName;
        this.baudRate = baudRate;
        this.delayBeforeReconnecting = delayBeforeReconnecting;
        this.maxUnreadMessages = maxUnreadMessages;
        this.enqueueStatusMessages = enqueueStatusMessages;
    }

    public object ReadMessage()
    {
        lock (inputQueue) return inputQueue.Count > 0 ? inputQueue.Dequeue() : null;
    }

    public void SendMessage(object message)
    {
        lock (outputQueue) outputQueue.Enqueue(message);
    }

    public void RequestStop()
    {
        stopRequested = true;
    }

    public void RunForever()
    {
        while (!stopRequested)
        {
            bool connected = false;
            SerialPort port = null;
            try
            {
                port = new SerialPort(portName, baudRate) { ReadTimeout = 100, WriteTimeout = 1000 };
                port.Open();
                connected = true;
                if (enqueueStatusMessages) Enqueue(SERIAL_DEVICE_CONNECTED, false);
                while (true)
                {
                    while (true)
                    {
                        object outgoing;
                        lock (outputQueue) outgoing = outputQueue.Count > 0 ? outputQueue.Dequeue() : null;
                        if (outgoing == null) break;
                        SendToWire(outgoing, port);
                    }
                    if (stopRequested) break;
                    object incoming = null;
                    try { incoming = ReadFromWire(port); }
                    catch (TimeoutException) { }
                    if (incoming != null) Enqueue(incoming, true);
                }
            }
            catch (Exception)
            {
                if (connected && enqueueStatusMessages) Enqueue(SERIAL_DEVICE_DISCONNECTED, false);
                if (!stopRequested) Thread.Sleep(delayBeforeReconnecting);
            }
            finally
            {
                try { port?.Close(); } catch (Exception) { }
            }
        }
    }

    void Enqueue(object message, bool capped)
    {
        lock (inputQueue)
        {
            if (capped && inputQueue.Count >= maxUnreadMessages) return;
            inputQueue.Enqueue(message);
        }
    }

    protected abstract void SendToWire(object message, SerialPort serialPort);

    protected abstract object ReadFromWire(SerialPort serialPort);
}
