// Stand-in for NAudio.Wave.WaveIn of NAudio.WinMM, the waveIn input device, which needs a Windows
// sound device. It delivers the samples of CONCERTO_MIC_WAV in 100 ms buffers, paced in real
// time, and posts its events to the creating thread's SynchronizationContext as the window
// callback of the real one does.
using System;
using System.Threading;
using Stubs;

namespace NAudio.Wave
{
    public class WaveIn : IWaveIn
    {
        private SynchronizationContext m_context = SynchronizationContext.Current;
        private PacedLoop m_loop;
        private Microphone m_mic;

        public int DeviceNumber { get; set; }
        public WaveFormat WaveFormat { get; set; } = new WaveFormat(8000, 16, 1);
        public event EventHandler<WaveInEventArgs> DataAvailable;
        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public void StartRecording()
        {
            m_mic = new Microphone();
            int bytes = WaveFormat.AverageBytesPerSecond / 10 / WaveFormat.BlockAlign * WaveFormat.BlockAlign;
            m_loop = new PacedLoop(0.1, () =>
            {
                byte[] buffer = new byte[bytes];
                m_mic.Read(buffer, bytes);
                Post(() => DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, bytes)));
            });
        }

        public void StopRecording()
        {
            if (m_loop == null) return;
            m_loop.Stop();
            m_loop = null;
            m_mic.Dispose();
            Post(() => RecordingStopped?.Invoke(this, new StoppedEventArgs()));
        }

        private void Post(Action action)
        {
            if (m_context != null) m_context.Post(state => action(), null);
            else action();
        }

        public void Dispose()
        {
            StopRecording();
        }
    }
}
