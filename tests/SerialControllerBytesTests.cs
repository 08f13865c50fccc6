/*
 * Checks a byte-based serial controller. Commands leave as framed bytes, pose replies are stored
 * as positions, other frames and connection changes reach the listener, and saved positions are
 * written to JSON and replayed as timed moves.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class SerialControllerBytesTests : SerialScene
{
    readonly SerialControllerBytes c;

    public SerialControllerBytesTests()
    {
        c = Enable<SerialControllerBytes>();
        // The first message the listener receives is the connection event, which appears as true
        // in the later check.
        Assert.True(Until(() => got.Count == 1));
    }

    /// <summary>
    /// Calls the parameterless overload of the named method, private ones included, through
    /// reflection.
    /// </summary>
    void Press(string b) => c.GetType().GetMethod(b, (System.Reflection.BindingFlags)36, Type.EmptyTypes).Invoke(c, null);

    /// <summary>
    /// Builds a frame: two 0xAA header bytes, the payload length, the payload, and one byte that
    /// makes the payload sum zero modulo 256. For example, Frame(10, 0) gives AA AA 02 0A 00 F6.
    /// </summary>
    static byte[] Frame(params byte[] p) => new byte[] { 0xAA, 0xAA, (byte)p.Length }.Concat(p).Append((byte)-p.Sum(b => b)).ToArray();

    /// <summary>
    /// Floats are appended in BitConverter's byte order.
    /// </summary>
    static byte[] Frame(byte[] head, params float[] f) => Frame(head.Concat(f.SelectMany(BitConverter.GetBytes)).ToArray());
    static byte[] Move(byte q, byte mode, params float[] f) => Frame(new byte[] { 0x54, q, mode }, f);
    /// <summary>
    /// A pose reply is command 10 followed by eight floats, of which only the first three are set.
    /// </summary>
    static byte[] Pose(float x, float y, float z) => Frame(new byte[] { 10, 0 }, x, y, z, 0, 0, 0, 0, 0);

    [Fact]
    public void CommandsReachTheDeviceAsDobotFrames()
    {
        c.x = 1; c.y = 2; c.z = 3; c.r = 4;
        Press("SendMoveCommand");
        c.SendMoveCommand(new Vector3(5, 6, 7));
        c.SendMoveCommand(new Vector4(5, 6, 7, 8), true);
        c.SendRelativeMoveCommand(new Vector3(1, 0, -1));
        c.SendGripperGrip();
        c.SendGripperRelease();
        c.SendGripperOff();
        c.SavePosition();
        // The parameterless press sends the x, y, z, r fields with queue byte 3. The Vector3
        // overload uses queue byte 1 and r 0, the Vector4 overload with true uses queue byte 3,
        // and a relative move uses mode 7. SavePosition sends the bare pose query.
        Expect(Move(3, 1, 1, 2, 3, 4), Move(1, 1, 5, 6, 7, 0), Move(3, 1, 5, 6, 7, 8), Move(1, 7, 1, 0, -1, 0),
            Frame(0x3f, 1, 1, 1), Frame(0x3f, 1, 1, 0), Frame(0x3f, 3, 0, 0), Frame(10, 0));
    }

    [Fact]
    public void PoseRepliesAreSavedOtherFramesAndConnectionEventsGoToTheListener()
    {
        Write(Frame(10, 0), Pose(1, 2, 3), Frame(0x3f, 0));
        // Of the three frames written, only the 0x3f frame adds a listener item, and only the full
        // pose reply adds a saved position.
        Until(() => got.Count == 2);
        Assert.Equal(new[] { new Vector3(1, 2, 3) }, c.savedPos);
        // Killing the other end of the link produces the final false event.
        socat.Kill();
        Until(() => got.Count == 3);
        Assert.Equal(new object[] { true, "System.Byte[]", false }, got);
    }

    [Fact]
    public void SavedPositionsGoToFileAndReplayAsQueuedMoves100msApart()
    {
        Write(Pose(1, 2, 3), Pose(4, 5, 6));
        Assert.True(Until(() => c.savedPos.Count == 2));
        var cwd = Environment.CurrentDirectory;
        // The file is written relative to the current directory, so the directory is switched to
        // the persistent folder and then restored.
        Environment.CurrentDirectory = persistent;
        c.SavePositionsToFile();
        Environment.CurrentDirectory = cwd;
        Assert.Equal(c.savedPos, JsonConvert.DeserializeObject<Vector3[]>(File.ReadAllText(persistent + "/DOBOT_POSITIONS.json")));
        Press("ReplayPosition");
        Expect(Move(3, 1, 1, 2, 3, 0));
        // After 0.08 s of game time no second move has been sent, and the sleep gives the serial
        // thread time to deliver one if it had been. At 0.12 s total the second move arrives.
        Host.Run(0.08f);
        Thread.Sleep(300);
        Assert.Equal(0, device.BytesToRead);
        Host.Run(0.04f);
        Expect(Move(3, 1, 4, 5, 6, 0));
    }

    [Fact]
    public void DisablingRunsTheTearDownThenJoinsTheThread()
    {
        c.SetTearDownFunction(c.SendGripperOff);
        c.enabled = false;
        // The tear-down frame still reaches the device before the link closes.
        Assert.False(AppOpen);
        Expect(Frame(0x3f, 3, 0, 0));
    }
}
