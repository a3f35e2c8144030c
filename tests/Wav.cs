using System;
using System.IO;
using NAudio.Wave;

namespace Concerto.Tests
{
    /// <summary>16-bit WAV files for the tests, stereo unless told otherwise.</summary>
    static class Wav
    {
        public static string Write(string path, short[] samples, int rate = 44100, int channels = 2)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var w = new WaveFileWriter(path, new WaveFormat(rate, 16, channels)))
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

        public static short[] Sine(double seconds, double freq, double amplitude)
        {
            var s = new short[(int)(seconds * 44100) * 2];
            for (int i = 0; i < s.Length; i++)
                s[i] = (short)(amplitude * Math.Sin(2 * Math.PI * freq * (i / 2) / 44100));
            return s;
        }

        /// <summary>A beat map: beats per bar and unit, then count beats, audible as the pattern says.</summary>
        public static string Beats(double bpm, int count, string audible = "1", string signature = "4 4")
        {
            string map = signature + "\n";
            for (int i = 0; i < count; i++)
                map += (i * 60 / bpm).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + audible[i % audible.Length] + "\n";
            return map;
        }

        /// <summary>A track folder with its WAV and beat map.</summary>
        public static string Track(string name, short[] samples, string beats)
        {
            string folder = Folder(name);
            Write(Path.Combine(folder, name + ".wav"), samples);
            File.WriteAllText(Path.Combine(folder, name + ".bmap"), beats);
            return folder;
        }

        /// <summary>Points the output device stand-in at a new file.</summary>
        public static string Device(string name)
        {
            string file = Temp(name);
            File.Delete(file);
            Environment.SetEnvironmentVariable("CONCERTO_OUT_WAV", file);
            return file;
        }

        /// <summary>A clean folder for a test.</summary>
        public static string Folder(string name)
        {
            string folder = Temp(name);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Temp(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "concerto-tests");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
