/*
 * Holds a WAV file's interleaved 16-bit samples in memory and copies fixed-size windows of them
 * into two channel buffers. Preload must succeed before the other calls return anything but
 * silence. It fills the format fields and the sample array, then derives the length and duration.
 * LoadBuffer and LoadBufferZero read through Sample, so reads past either end come back as
 * silence.
 */
using System;
using NAudio.Wave;

namespace Concerto
{
    /// <summary>
    /// A whole 16-bit WAV file in memory, handed out one buffer at a time in wave_l and wave_r.
    /// </summary>
    public class SimpleAudioTrack
    {
        public int SampleRate;
        public int Channels;
        public int Resolution;
        public long SoundLength;
        public float Duration;
        public double[] wave_l;
        public double[] wave_r;

        private short[] samples = new short[0];
        private int bufferSize;

        public SimpleAudioTrack(int bufferSize)
        {
            this.bufferSize = bufferSize;
            wave_l = new double[bufferSize];
            wave_r = new double[bufferSize];
        }

        public bool Preload(string filename, bool isOrchestra)
        {
            try
            {
                using (WaveFileReader reader = new WaveFileReader(filename))
                {
                    SampleRate = reader.WaveFormat.SampleRate;
                    Channels = reader.WaveFormat.Channels;
                    Resolution = reader.WaveFormat.BitsPerSample;
                    byte[] bytes = new byte[reader.Length];
                    reader.Read(bytes, 0, bytes.Length);
                    // Reinterprets the raw data bytes as 16-bit samples, two bytes each.
                    samples = new short[bytes.Length / 2];
                    Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * 2);
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Counts frames, not samples: 88,200 interleaved stereo samples give 44,100 frames,
            // which is 1 second at 44,100 Hz.
            SoundLength = samples.Length / Channels;
            Duration = 1.0f * SoundLength / SampleRate;
            return true;
        }

        public void Release()
        {
            samples = new short[0];
        }

        /// <summary>
        /// The sample of a channel at a frame; 0 outside the file.
        /// </summary>
        public double Sample(long frame, int channel)
        {
            if (frame < 0 || frame >= SoundLength) return 0;
            // A mono file repeats its only channel when channel 1 is asked for.
            return samples[frame * Channels + Math.Min(channel, Channels - 1)];
        }

        public bool LoadBuffer(int pos)
        {
            // Only a start at or past the end is refused. A buffer that runs past the end is
            // padded with zeros.
            if (pos >= SoundLength) return false;
            return LoadBufferZero(pos);
        }

        public bool LoadBufferZero(int pos)
        {
            for (int i = 0; i < bufferSize; i++)
            {
                wave_l[i] = Sample(pos + i, 0);
                wave_r[i] = Sample(pos + i, 1);
            }
            return true;
        }
    }
}
