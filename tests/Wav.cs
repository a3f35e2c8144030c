using System.IO;
using NAudio.Wave;

namespace Concerto.Tests
{
    /// <summary>16-bit stereo WAV files for the tests.</summary>
    static class Wav
    {
        public static string Write(string path, short[] samples, int rate = 44100)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = new WaveFileWriter(path, new WaveFormat(rate, 16, 2)))
                w.WriteSamples(samples, 0, samples.Length);
            return path;
        }

        public static short[] Read(string path)
        {
            using (var r = new WaveFileReader(path))
            {
                var bytes = new byte[r.Length];
                r.Read(bytes, 0, bytes.Length);
                var samples = new short[bytes.Length / 2];
                System.Buffer.BlockCopy(bytes, 0, samples, 0, bytes.Length);
                return samples;
            }
        }

        /// <summary>A ramp that never repeats within 65536 samples, easy to find again.</summary>
        public static short[] Ramp(int frames, int start = 1)
        {
            var s = new short[frames * 2];
            for (int i = 0; i < s.Length; i++) s[i] = (short)(start + i);
            return s;
        }

        public static string Temp(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "concerto-tests");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
