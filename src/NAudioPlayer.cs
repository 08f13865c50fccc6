/*
 * Plays an AIFF or WAV file through a NAudio WaveOutEvent. Each PlayAudio call first closes the
 * previous output and reader. Stop notices are queued from NAudio's handler and raised as
 * SoundStopped in Update, so subscribers run during Update.
 */
using System;
using System.Collections.Concurrent;
using NAudio.Wave;
using UnityEngine;

// Plays a sound file through NAudio; SoundStopped is raised on the main thread.
public class NAudioPlayer : MonoBehaviour
{
    public string filePath;
    public event EventHandler SoundStopped;

    IWavePlayer output;
    WaveStream reader;
    readonly ConcurrentQueue<StoppedEventArgs> stopped = new ConcurrentQueue<StoppedEventArgs>();

    public bool isPlaying
    {
        get { return output != null && output.PlaybackState == PlaybackState.Playing; }
    }

    public void SetFilePath(string path)
    {
        filePath = path;
    }

    public void PlayAudio()
    {
        // Closing first unsubscribes the old output, so its stop does not raise SoundStopped for
        // the new sound.
        Close();
        var ext = System.IO.Path.GetExtension(filePath).ToLower();
        // Only .aif and .aiff use the AIFF reader; any other extension goes to the WAV reader.
        reader = ext == ".aif" || ext == ".aiff" ? (WaveStream)new AiffFileReader(filePath) : new WaveFileReader(filePath);
        output = new WaveOutEvent();
        output.PlaybackStopped += OnStopped;
        output.Init(reader);
        output.Play();
    }

    public void StopAudio()
    {
        // Stopping raises PlaybackStopped and so SoundStopped on the next Update. The reader stays
        // open until the next PlayAudio call or OnDestroy.
        if (output != null)
            output.Stop();
    }

    void OnStopped(object sender, StoppedEventArgs e)
    {
        stopped.Enqueue(e);
    }

    void Update()
    {
        StoppedEventArgs e;
        // All queued stops are drained, one SoundStopped per stop.
        while (stopped.TryDequeue(out e))
            if (SoundStopped != null)
                SoundStopped(this, e);
    }

    void Close()
    {
        if (output != null)
        {
            // The handler is detached before disposing, so disposal queues no stop notice.
            output.PlaybackStopped -= OnStopped;
            output.Dispose();
            output = null;
        }
        if (reader != null)
        {
            reader.Dispose();
            reader = null;
        }
    }

    void OnDestroy()
    {
        Close();
    }
}
