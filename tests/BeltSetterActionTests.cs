using System;
using System.Globalization;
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
        setter.SetStopTime("2,5");
        setter.SetStopInterval("4.5");
        Level.SignIn();

        start.Play();

        var belt = pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance;
        Assert.Equal((3f, 2.5f, 4.5f), (belt.speed, belt.stopTime, belt.stopInterval));
    }

    [Fact]
    public void StopTimeAndIntervalReadCommaOrPointInACommaCultureAndKeepTheOldValueOnText()
    {
        var old = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var setter = Level.Node<BeltSetterAction>("belt");
            setter.SetStopTime("1.5");
            setter.SetStopInterval("2,5");
            Assert.Throws<FormatException>(() => setter.SetStopTime("x"));
            Assert.Throws<FormatException>(() => setter.SetStopInterval("x"));
            setter.Triggered("belt-in0");
            var belt = pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance;
            Assert.Equal((1.5f, 2.5f), (belt.stopTime, belt.stopInterval));
        }
        finally
        {
            CultureInfo.CurrentCulture = old;
        }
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
