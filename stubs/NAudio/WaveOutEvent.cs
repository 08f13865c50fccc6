// Stand-in for NAudio's output device (NAudio.Wave.WaveOutEvent): plays the provider to nowhere in real time.
using System;
using System.Threading;

namespace NAudio.Wave
{
    /// <summary>
    /// Reads the provider on a background thread about every 100 ms, a tenth of a second of audio
    /// per read, and throws the bytes away, unlike NAudio, which sends them to a sound device;
    /// Volume is stored but never applied to anything.
    /// </summary>
    public class WaveOutEvent : IWavePlayer
    {
        IWaveProvider provider;
        volatile bool stopRequested;
        Thread thread;
        readonly SynchronizationContext context = SynchronizationContext.Current;

        public float Volume { get; set; } = 1f;
        public PlaybackState PlaybackState { get; private set; }
        public WaveFormat OutputWaveFormat { get { return provider?.WaveFormat; } }
        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public void Init(IWaveProvider waveProvider)
        {
            provider = waveProvider;
        }

        public void Play()
        {
            if (PlaybackState == PlaybackState.Playing) return;
            PlaybackState = PlaybackState.Playing;
            if (thread != null) return;
            stopRequested = false;
            thread = new Thread(Pump) { IsBackground = true };
            thread.Start();
        }

        public void Pause()
        {
            if (PlaybackState == PlaybackState.Playing) PlaybackState = PlaybackState.Paused;
        }

        public void Stop()
        {
            stopRequested = true;
            Thread t = thread;
            if (t != null && t != Thread.CurrentThread) t.Join();
        }

        void Pump()
        {
            Exception error = null;
            try
            {
                byte[] buffer = new byte[Math.Max(provider.WaveFormat.AverageBytesPerSecond / 10, provider.WaveFormat.BlockAlign)];
                while (!stopRequested)
                {
                    if (PlaybackState == PlaybackState.Playing && provider.Read(buffer.AsSpan()) == 0) break;
                    Thread.Sleep(100);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            PlaybackState = PlaybackState.Stopped;
            thread = null;
            StoppedEventArgs args = new StoppedEventArgs(error);
            if (context != null) context.Post(_ => PlaybackStopped?.Invoke(this, args), null);
            else PlaybackStopped?.Invoke(this, args);
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
