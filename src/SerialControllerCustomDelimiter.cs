using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/**
 * Sample for reading using polling by yourself, and writing too.
 */
public class SerialControllerCustomDelimiter : MonoBehaviour
{
	[Tooltip("Port name with which the SerialPort object will be created.")]
	public string portName = "COM3";

	[Tooltip("Baud rate that the serial device is using to transmit data.")]
	public int baudRate = 9600;

	[Tooltip(
		"After an error in the serial communication, or an unsuccessful connect, how many milliseconds we should wait.")]
	public int reconnectionDelay = 1000;

	[Tooltip("Maximum number of unread data messages in the queue. " +
	         "New messages will be discarded.")]
	public int maxUnreadMessages = 1;

	/// <summary>
	/// Incoming bytes are split into messages at this byte value.
	/// </summary>
	[Tooltip("Maximum number of unread data messages in the queue. " +
	         "New messages will be discarded.")]
	public byte separator = 0x5A;

	[Tooltip("Reference to an scene object that will receive the events of connection, " +
	         "disconnection and the messages from the serial device.")]
	public GameObject messageListener;

	public const string SERIAL_DEVICE_CONNECTED = "__Connected__";
	public const string SERIAL_DEVICE_DISCONNECTED = "__Disconnected__";

	// Internal reference to the Thread and the object that runs in it.
	protected System.Threading.Thread thread;
	/// <summary>
	/// Messages read from this thread are byte arrays split at the separator byte.
	/// </summary>
	protected SerialThreadBinaryDelimited serialThread;
	

	private void OnEnable()
	{
		serialThread = new SerialThreadBinaryDelimited(
			portName,
			baudRate,
			reconnectionDelay,
			maxUnreadMessages,
			separator
		);
		thread = new System.Threading.Thread(serialThread.RunForever);
		thread.Start();
	}

	private void OnDisable()
	{
		// If there is a user-defined tear-down function, execute it before 
		if (userDefinedTearDownFunction != null)
		{
			userDefinedTearDownFunction();
		}

		// Stop the thread
		if (serialThread != null)
		{
			serialThread.RequestStop();
			serialThread = null;
		}

		// Wait until the thread ends
		if (thread != null)
		{
			// Join blocks until the serial thread has finished after the stop request.
			thread.Join();
			thread = null;
		}
	}

	void Update()
	{
		if (messageListener == null)
			return;

		// Read a message from the serial thread, if available
		var message = ReadSerialMessage();
		// A null read means the queue was empty this frame.
		if (message == null)
			return;
		
		// Send message to the object that receives messages from the serial port.
		messageListener.SendMessage("OnMessageArrived", message);
	}
	

	/// <summary>
	/// The cast throws if the thread ever queues a non-byte[] message.
	/// </summary>
	public byte[] ReadSerialMessage()
	{
		// Read the next message from the queue
		return (byte[])serialThread.ReadMessage();
	}

	/// <summary>
	/// Sends a SerialMessage to the external device
	/// </summary>
	public void SendSerialMessage(byte[] message)
	{
		// Send the request to the other thread
		serialThread.SendMessage(message);
	}

	// Create a user-defined tear-down function that will execute when the class is destroyed
	public delegate void TearDownFunction();

	private TearDownFunction userDefinedTearDownFunction;

	public void SetTearDownFunction(TearDownFunction userFunction)
	{
		userDefinedTearDownFunction = userFunction;
	}
}
