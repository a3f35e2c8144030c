// Stand-in for WaveLib, the wrapper around the Windows waveOut and waveIn sound devices. Each
// lists one device. WaveOutPlayer asks its fill callback for one buffer at a time, paced in real
// time, and appends what it gets to the WAV file named by CONCERTO_OUT_WAV when that is set;
// WaveInRecorder hands its callback the samples of CONCERTO_MIC_WAV, paced in real time.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Stubs;

namespace WaveLib
{
    public delegate void BufferFillEventHandler(IntPtr data, int size);
    public delegate void BufferDoneEventHandler(IntPtr data, int size);

    public class WaveFormat
    {
        public int nSamplesPerSec, wBitsPerSample, nChannels, nAvgBytesPerSec;

        public WaveFormat(int rate, int bits, int channels)
        {
            nSamplesPerSec = rate;
            wBitsPerSample = bits;
            nChannels = channels;
            nAvgBytesPerSec = rate * bits / 8 * channels;
        }
    }

    public class WaveDevice
    {
        public string mName;
    }

    public class WaveOutPlayer : IDisposable
    {
        public static WaveDevice[] Devices = { new WaveDevice { mName = "Stand-in output (CONCERTO_OUT_WAV)" } };
        public static int DeviceCount { get { return Devices.Length; } }

        private PacedLoop m_loop;

        /// <summary>
        /// The device and bufferCount arguments are ignored here, unlike WaveLib, which opens the
        /// given waveOut device and keeps that many buffers queued.
        /// </summary>
        public WaveOutPlayer(int device, WaveFormat format, int bufferSize, int bufferCount, BufferFillEventHandler fillProc)
        {
            IntPtr data = Marshal.AllocHGlobal(bufferSize);
            byte[] buffer = new byte[bufferSize];
            string file = Environment.GetEnvironmentVariable("CONCERTO_OUT_WAV");
            FileStream output = null;
            if (!string.IsNullOrEmpty(file))
            {
                output = new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (output.Length == 0) WavHeader.Write(output, format.nSamplesPerSec, format.wBitsPerSample, format.nChannels);
                output.Seek(0, SeekOrigin.End);
            }
            m_loop = new PacedLoop((double)bufferSize / format.nAvgBytesPerSec, () =>
            {
                Marshal.Copy(new byte[bufferSize], 0, data, bufferSize);
                fillProc(data, bufferSize);
                Marshal.Copy(data, buffer, 0, bufferSize);
                if (output != null) output.Write(buffer, 0, bufferSize);
            }, () =>
            {
                if (output != null)
                {
                    WavHeader.PatchSizes(output);
                    output.Close();
                }
                Marshal.FreeHGlobal(data);
            });
        }

        public void Dispose()
        {
            m_loop.Stop();
        }
    }

    public class WaveInRecorder : IDisposable
    {
        public static WaveDevice[] Devices = { new WaveDevice { mName = "Stand-in input (CONCERTO_MIC_WAV)" } };
        public static int DeviceCount { get { return Devices.Length; } }

        private PacedLoop m_loop;

        /// <summary>
        /// As in the player, device and bufferCount are ignored here, whereas WaveLib records from
        /// the chosen waveIn device through that many queued buffers.
        /// </summary>
        public WaveInRecorder(int device, WaveFormat format, int bufferSize, int bufferCount, BufferDoneEventHandler doneProc)
        {
            IntPtr data = Marshal.AllocHGlobal(bufferSize);
            byte[] buffer = new byte[bufferSize];
            Microphone mic = new Microphone();
            m_loop = new PacedLoop((double)bufferSize / format.nAvgBytesPerSec, () =>
            {
                mic.Read(buffer, bufferSize);
                Marshal.Copy(buffer, 0, data, bufferSize);
                doneProc(data, bufferSize);
            }, () =>
            {
                mic.Dispose();
                Marshal.FreeHGlobal(data);
            });
        }

        public void Dispose()
        {
            m_loop.Stop();
        }
    }
}
