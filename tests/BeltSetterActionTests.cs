/*
 * Checks BeltSetterAction in two ways. Wired after a start node and played, it must push its
 * speed, stop time and stop interval into the ConveyorBeltManager singleton. The same three values
 * must also survive GetObjectData followed by the serialization constructor.
 */
using System;
using System.Runtime.Serialization;
using GILES;
using Xunit;

public class BeltSetterActionTests : Scene
{
    [Fact]
    public void TriggeredHandsSpeedStopTimeAndIntervalToTheBelt()
    {
        var start = Level.Node<StartAction>("start", 0, 1);
        var setter = Level.Node<BeltSetterAction>("belt");
        Level.Connect(start, 0, setter, 0);
        setter.SetSpeed(3);
        // Stop time is typed text: "2,5" is expected back as 2.5, so a comma counts as the decimal
        // point, while non-numeric text throws FormatException.
        setter.SetStopTime("2,5");
        setter.SetStopInterval("4.5");
        Assert.Throws<FormatException>(() => setter.SetStopTime("x"));
        Level.SignIn();

        start.Play();

        var belt = pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance;
        Assert.Equal((3f, 2.5f, 4.5f), (belt.speed, belt.stopTime, belt.stopInterval));
    }

    [Fact]
    public void SavedValuesComeBackOnLoad()
    {
        var setter = Level.Node<BeltSetterAction>("belt");
        setter.SetSpeed(3);
        setter.SetStopTime("2,5");
        setter.SetStopInterval("7");
        var info = new SerializationInfo(typeof(BeltSetterAction), new FormatterConverter());
        setter.GetObjectData(info, default);

        var loaded = new BeltSetterAction(info, default);

        Assert.Equal((3f, 2.5f, 7f), (loaded.beltSpeed, loaded.stopTime, loaded.stopInterval));
    }
}
