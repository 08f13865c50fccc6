using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GILES.Serialization;
using Newtonsoft.Json;
using UnityEngine;

/**
 * Sample for reading using polling by yourself, and writing too.
 */
public class SerialControllerBytes : MonoBehaviour
{
	[Tooltip("Port name with which the SerialPort object will be created.")]
	public string portName = "COM7";

	[Tooltip("Baud rate that the serial device is using to transmit data.")]
	public int baudRate = 115200;

	[Tooltip(
		"After an error in the serial communication, or an unsuccessful connect, how many milliseconds we should wait.")]
	public int reconnectionDelay = 1000;

	[Tooltip("Maximum number of unread data messages in the queue. " +
	         "New messages will be discarded.")]
	public int maxUnreadMessages = 1;

	[Tooltip("Reference to an scene object that will receive the events of connection, " +
	         "disconnection and the messages from the serial device.")]
	public GameObject messageListener;

	public const string SERIAL_DEVICE_CONNECTED = "__Connected__";
	public const string SERIAL_DEVICE_DISCONNECTED = "__Disconnected__";

	// Internal reference to the Thread and the object that runs in it.
	protected System.Threading.Thread thread;
	protected SerialThreadBytes serialThread;
	
	#region Info

	public float x;
	public float y;
	public float z;
	public float r;

	#endregion
	
	

	private void OnEnable()
	{
		// A fresh thread object is built on every enable, so a disable and re-enable reopens the
		// port with the current inspector values.
		serialThread = new SerialThreadBytes(
			portName,
			baudRate,
			reconnectionDelay,
			maxUnreadMessages
		);
		thread = new System.Threading.Thread(serialThread.RunForever);
		thread.Start();
	}

	/// <summary>
	/// The tear-down callback runs before the stop request so it can still queue a final message to
	/// the device.
	/// </summary>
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
			// Join blocks the main thread until RunForever returns after the stop request.
			thread.Join();
			thread = null;
		}
	}

	void Update()
	{
		if (messageListener == null)
			return;

		// Read a message from the SerialThreadBytes, if available
		object message = serialThread.ReadMessage();
		string messageText = "";
		string payloadstring = message as string;
		byte[] payloadbytes = message as byte[];
		if (payloadbytes != null)
		{
			// A byte 10 at index 3 marks a pose reply; such frames are stored as recorded
			// positions and never forwarded to the listener.
			if (payloadbytes.Length > 3 && payloadbytes[3] == 10)
			{
				// Frames shorter than the 37-byte PoseReturn layout are dropped here so
				// GetPoseFromArray does not throw.
				if (payloadbytes.Length < Marshal.SizeOf(typeof(PoseReturn)))
					return;

				PoseReturn poseReturn = GetPoseFromArray(payloadbytes);
				var v = new Vector3(poseReturn.x, poseReturn.y, poseReturn.z);
				savedPos.Add(v);

				return;
			}
		}

		// Non-string payloads fall back to ToString, and a null message becomes an empty string
		// that ends the frame below.
		messageText = payloadstring ?? (message ?? "").ToString();

		if (string.IsNullOrEmpty(messageText))
			return;

		// Send message to the object that receives messages from the serial port.
		if (ReferenceEquals(messageText, SERIAL_DEVICE_CONNECTED))
			messageListener.SendMessage("OnConnectionEvent", true);
		else if (ReferenceEquals(messageText, SERIAL_DEVICE_DISCONNECTED))
			messageListener.SendMessage("OnConnectionEvent", false);
		else
			messageListener.SendMessage("OnMessageArrived", messageText);
	}

	// Helper function for getting the buffer with byte type
	public static string ByteArrayToString(byte[] ba)
	{
		return System.BitConverter.ToString(ba).Replace("-", " ");
	}

	[NaughtyAttributes.Button]
	void SendMoveCommand()
	{
		var head = new byte[] { 0xAA, 0xAA, 0x13 }; //move to point by gradient
		var endpayload = new byte[] { 0x54, 0x03, 0x01 }; // burte must be without interrupt

		// Payload layout: three control bytes, then x, y, z and r as 4-byte floats, 19 bytes in
		// all, matching the 0x13 length byte in the head.
		var payload = ConcatArrays(endpayload, BitConverter.GetBytes(x), BitConverter.GetBytes(y), BitConverter.GetBytes(z),
			BitConverter.GetBytes(r)); //insert payload

		// The checksum covers only the payload, not the 0xAA 0xAA header or the length byte.
		var headandpayload = ConcatArrays(head, payload, new byte[] { CalculateChecksum(payload) }); //insert checksum
		SendSerialMessage(headandpayload);
	}

	/// <summary>
	/// Move the robot to the specified position
	/// </summary>
	/// <param name="v">Position to move the robot to</param>
	/// <param name="queue">True / false to define whether or not the message should be queued or interrupt</param>
	internal void SendMoveCommand(Vector3 v, bool queue = false)
	{
		SendMoveCommand(new Vector4(v.x, v.y, v.z, 0),queue);
	}
	
	/// <summary>
	/// Move the robot to the specified position
	/// </summary>
	/// <param name="v">Position to move the robot to</param>
	/// <param name="queue">True / false to define whether or not the message should be queued or interrupt</param>
	internal void SendMoveCommand(Vector4 v, bool queue = false)
	{
		var head = new byte[] { 0xAA, 0xAA, 0x13 }; //move to point by gradient
		// The middle byte is 0x03 when queued and 0x01 otherwise; the third byte 0x01 selects this
		// move mode.
		var endpayload = new byte[] { 0x54, queue ? (byte)0x03 : (byte)0x01, 0x01 }; // bte must be without interrupt

		var payload = ConcatArrays( endpayload, BitConverter.GetBytes(v.x), BitConverter.GetBytes(v.y), BitConverter.GetBytes(v.z),
			BitConverter.GetBytes(v.w)); //insert payload

		var headandpayload = ConcatArrays(head, payload, new byte[] { CalculateChecksum(payload) }); //insert checksum
		SendSerialMessage(headandpayload);
	}

	/// <summary>
	/// Move the robot the specified distance from its current position
	/// </summary>
	/// <param name="v">Distance in X, Y, Z to move</param>
	/// <param name="queue">True / false to define whether or not the message should be queued or interrupt</param>
	internal void SendRelativeMoveCommand(Vector3 v, bool queue = false)
	{
		var head = new byte[] { 0xAA, 0xAA, 0x13 }; //move to point by gradient
		// The third byte 0x07 selects the relative move mode, unlike the 0x01 used by the absolute
		// moves.
		var endpayload = new byte[] { 0x54, queue ? (byte)0x03 : (byte)0x01, 0x07 }; // bte must be without interrupt

		var payload = ConcatArrays(endpayload, BitConverter.GetBytes(v.x), BitConverter.GetBytes(v.y), BitConverter.GetBytes(v.z),
			BitConverter.GetBytes(0)); //insert payload

		var headandpayload = ConcatArrays(head, payload, new byte[] { CalculateChecksum(payload) }); //insert checksum
		SendSerialMessage(headandpayload);
	}
	/// <summary>
	/// Concatenates a mutiple array
	/// </summary>
	/// <typeparam name="T">array</typeparam>
	/// <param name="list">array list</param>
	public static T[] ConcatArrays<T>(params T[][] list)
	{
		// The result is sized to the total of all inputs, so each array is copied once at its
		// running offset.
		var result = new T[list.Sum(a => a.Length)];
		int offset = 0;
		for (int x = 0; x < list.Length; x++)
		{
			list[x].CopyTo(result, offset);
			offset += list[x].Length;
		}

		return result;
	}

	public static byte CalculateChecksum(byte[] payload)
	{
		// The byte sum wraps modulo 256; for example a sum of 0x54 gives 256 - 84 = 172, so
		// payload plus checksum adds to 0 mod 256.
		byte sum = 0;
		foreach (byte payload_byte in payload)
		{
			sum += payload_byte;
		}

		return (byte)(256 - sum);
	}

	public string ReadSerialMessage()
	{
		// Read the next message from the queue
		return (string)serialThread.ReadMessage();
	}
	#region Record

	internal readonly List<Vector3> savedPos = new List<Vector3>();

	/// <summary>
	/// Size 37 with Pack 1 mirrors the reply frame: 5 header bytes, four position floats and four
	/// joint-angle floats.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 37, Pack = 1)]
	[System.Serializable]
	public unsafe struct PoseReturn
	{
		readonly byte Header1;
		readonly byte Header2;
		readonly byte payloadLength;
		readonly byte ID;
		readonly byte Ctrl;
		// Position
		public float x;
		public float y;
		public float z;

		// Rotation
		public float r;

		public fixed float jointAngle[4];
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

	#endregion

	[NaughtyAttributes.Button]
	void SendGetPosePayload()
	{
		var head = new byte[] { 0xAA, 0xAA, 0x02 };
		var payload = new byte[] { 0x0a, 0x00 };
		var all = ConcatArrays(head, payload, new byte[] { CalculateChecksum(payload) });
		SendSerialMessage(all);
	}

	[NaughtyAttributes.Button]
	public void SendGripperOff()
	{
		var head = new byte[] { 0xAA, 0xAA, 0x04 };
		var endpayload = new byte[] { 0x3f, 0x03, 0x00, 0x00 };

		SendSerialMessage(ConcatArrays(head, endpayload, new byte[] { CalculateChecksum(endpayload) }));
	}

	[NaughtyAttributes.Button]
	internal void SendGripperRelease()
	{
		var head = new byte[] { 0xAA, 0xAA, 0x04 };
		var endpayload = new byte[] { 0x3f, 0x01, 0x01, 0x00 };

		SendSerialMessage(ConcatArrays(head, endpayload, new byte[] { CalculateChecksum(endpayload) }));
	}

	[NaughtyAttributes.Button]
	internal void SendGripperGrip()
	{
		var head = new byte[] { 0xAA, 0xAA, 0x04 };
		var endpayload = new byte[] { 0x3f, 0x01, 0x01, 0x01 };

		SendSerialMessage(ConcatArrays(head, endpayload, new byte[] { CalculateChecksum(endpayload) }));
	}


	public void ResetSavedPositions()
	{
		savedPos.Clear();
	}

	[NaughtyAttributes.Button]
	public void SavePosition()
	{
		var head = new byte[] { 0xAA, 0xAA, 0x02 };
		var payload = new byte[] { 0x0a, 0x00 };
		var all = ConcatArrays(head, payload, new byte[] { CalculateChecksum(payload) });
		SendSerialMessage(all);
	}

	[NaughtyAttributes.Button]
	public void SavePositionsToFile()
	{
		File.WriteAllText("DOBOT_POSITIONS.json", JsonConvert.SerializeObject(savedPos, pb_Serialization.ConverterSettings));
	}

	[NaughtyAttributes.Button]
	void ReplayPosition()
	{
		StartCoroutine(replayer());
	}

	System.Collections.IEnumerator replayer()
	{
		// Each saved point is sent as a queued move, 0.1 s apart, so the device runs them in order
		// without interrupting.
		foreach (Vector3 p in savedPos)
		{
			SendMoveCommand(p,queue:true);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public static unsafe PoseReturn GetPoseFromArray(byte[] buffer)
	{
		// The length check keeps the raw memory copy from reading past the end of the buffer.
		if (buffer == null || buffer.Length < sizeof(PoseReturn))
			throw new ArgumentException("Buffer is shorter than a pose message.", nameof(buffer));

		PoseReturn value = new PoseReturn();
		fixed (byte* ptr = buffer)
			Buffer.MemoryCopy(ptr, &value, sizeof(PoseReturn), sizeof(PoseReturn));
		return value;
	}
}
