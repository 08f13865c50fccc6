#pragma warning disable SYSLIB0050
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using GILES.Interface;
using NAudio.Wave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundActionTests : Scene
{
    SoundAction sound;
    Toggle toggle;

    // Sound files under the streaming assets, then the node as its prefab is built.
    void Build(params string[] wavs)
    {
        foreach (string name in wavs)
        {
            string path = Path.Combine(streaming, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // 2400 bytes at 8000 one-byte samples per second is 0.3 s of silence.
            using (var w = new WaveFileWriter(path, new WaveFormat(8000, 8, 1)))
                w.Write(new byte[2400], 0, 2400);
        }
        // The prefab browser is reloaded so that the node sees the files just written.
        pb_PrefabBrowser.instance.Reload(false);
        sound = Level.Node<SoundAction>("sound");
        sound.selector = new GameObject("selector").AddComponent<Dropdown>();
        sound.player = sound.gameObject.AddComponent<NAudioPlayer>();
        toggle = new GameObject("toggle").AddComponent<Toggle>();
        toggle.transform.SetParent(sound.transform);
        toggle.onValueChanged.AddListener(sound.OnToggleChanged);
    }

    /// <summary>
    /// Counts the node's firings by the number of entries in the time list.
    /// </summary>
    static int Outputs => UserStatManager.instance.TimeSpendList.Count;

    [Fact]
    public void TriggerPlaysTheChosenSoundAndFiresAtOnceOrOnceWhenItEnds()
    {
        Build("beep.wav", "click.wav");
        sound.selectedSound = "click.wav";
        Level.Connect(sound, 0, Level.Node<ActionObject>("next"), 0);
        Level.SignIn();
        Assert.Equal(new[] { "beep.wav", "click.wav" }, sound.selector.options.ConvertAll(o => o.text));
        Assert.Equal(Path.Combine(streaming, "click.wav"), sound.player.filePath);

        // With the toggle off, a trigger starts playback and fires once at once.
        sound.Triggered(sound.GetInput(0));
        Assert.True(sound.player.isPlaying);
        Assert.Equal(1, Outputs);

        // With the toggle on, firing waits for the end of the clip. The loop polls up to 100
        // frames 20 ms apart, about 2 s, for the 0.3 s clip.
        toggle.isOn = true;
        sound.Triggered(sound.GetInput(0));
        Assert.Equal(1, Outputs);
        for (int i = 0; i < 100 && Outputs == 1; i++) { Host.Frame(); Thread.Sleep(20); }
        Assert.Equal(2, Outputs);
        // Preview starts and stops playback, and it never adds a firing.
        sound.PlayStopPreview();
        Assert.True(sound.player.isPlaying);
        sound.PlayStopPreview();
        Assert.False(sound.player.isPlaying);
        Thread.Sleep(100);
        Host.Frame();
        Assert.Equal(2, Outputs);

        // After Deactivate, a trigger neither plays nor fires.
        sound.Deactivate();
        sound.Triggered(sound.GetInput(0));
        Assert.False(sound.player.isPlaying);
        Assert.Equal(2, Outputs);
    }

    [Fact]
    public void ANameMatchingNoFileOrTwoLogsTheErrorAndSavedChoiceRoundTrips()
    {
        Build("a/dup.wav", "b/dup.wav", "gone.wav");
        File.Delete(Path.Combine(streaming, "gone.wav"));
        var err = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        Host.Frame();
        sound.selector.value = 2;
        Console.SetError(err);
        // Splitting into three pieces means the duplicate-name message was logged twice.
        Assert.Equal(3, log.ToString().Split("More than one sound").Length);
        // No file could be resolved, so the player has no path.
        Assert.Null(sound.player.filePath);

        // Turning the toggle on sets triggerNextOnSoundEnd, and the round trip keeps it along with
        // the chosen name.
        toggle.isOn = true;
        var info = new SerializationInfo(typeof(SoundAction), new FormatterConverter());
        sound.GetObjectData(info, default);
        var loaded = new SoundAction(info, default);
        Assert.Equal("gone.wav", loaded.selectedSound);
        Assert.True(loaded.triggerNextOnSoundEnd);
    }
}
