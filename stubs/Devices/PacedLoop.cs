// Stand-in helper for the sound-device stand-ins: a thread that runs one buffer's work each
// buffer period, paced in real time as a sound card would ask for it, and the microphone they
// read, the WAV file named by CONCERTO_MIC_WAV (silence when unset or past its end).
using System;
using System.Diagnostics;
using System.Threading;
using NAudio.Wave;

namespace Stubs
{
    class PacedLoop
    {
        private Thread m_thread;
        private volatile bool m_stop;

        public PacedLoop(double bufferSeconds, Action buffer)
        {
            m_thread = new Thread(() =>
            {
                Stopwatch clock = Stopwatch.StartNew();
                for (long n = 1; !m_stop; n++)
                {
                    buffer();
                    int wait = (int)(n * bufferSeconds * 1000 - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                }
            });
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Stop()
        {
            m_stop = true;
            if (Thread.CurrentThread != m_thread) m_thread.Join();
        }
    }

    class Microphone : IDisposable
    {
        private WaveFileReader m_reader;

        public Microphone()
        {
            string file = Environment.GetEnvironmentVariable("CONCERTO_MIC_WAV");
            if (!string.IsNullOrEmpty(file)) m_reader = new WaveFileReader(file);
        }

        public void Read(byte[] buffer, int count)
        {
            Array.Clear(buffer, 0, count);
            if (m_reader != null) m_reader.Read(buffer, 0, count);
        }

        public void Dispose()
        {
            if (m_reader != null) m_reader.Dispose();
            m_reader = null;
        }
    }
}
