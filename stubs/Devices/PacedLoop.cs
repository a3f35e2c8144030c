// Stand-in helper for the sound-device stand-ins: a thread that runs one buffer's work at the end
// of each buffer period, paced in real time as a sound card asks for it, then its clean-up; the
// microphone they read, the WAV file named by CONCERTO_MIC_WAV (silence when unset or past its
// end); and the 44-byte WAV header.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NAudio.Wave;

namespace Stubs
{
    class PacedLoop
    {
        private Thread m_thread;
        private volatile bool m_stop;

        public PacedLoop(double bufferSeconds, Action buffer, Action stopped = null)
        {
            m_thread = new Thread(() =>
            {
                Stopwatch clock = Stopwatch.StartNew();
                for (long n = 1; !m_stop; n++)
                {
                    int wait = (int)(n * bufferSeconds * 1000 - clock.ElapsedMilliseconds);
                    if (wait > 0) Thread.Sleep(wait);
                    if (!m_stop) buffer();
                }
                if (stopped != null) stopped();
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

    static class WavHeader
    {
        public static void Write(Stream s, int rate, int bits, int channels)
        {
            BinaryWriter w = new BinaryWriter(s);
            w.Write(new char[] { 'R', 'I', 'F', 'F' });
            w.Write(36);
            w.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            w.Write(16);
            w.Write((short)1);
            w.Write((short)channels);
            w.Write(rate);
            w.Write(rate * bits / 8 * channels);
            w.Write((short)(bits / 8 * channels));
            w.Write((short)bits);
            w.Write(new char[] { 'd', 'a', 't', 'a' });
            w.Write(0);
            w.Flush();
        }

        public static void PatchSizes(Stream s)
        {
            BinaryWriter w = new BinaryWriter(s);
            s.Seek(4, SeekOrigin.Begin);
            w.Write((int)(s.Length - 8));
            s.Seek(40, SeekOrigin.Begin);
            w.Write((int)(s.Length - 44));
            w.Flush();
            s.Seek(0, SeekOrigin.End);
        }
    }
}
