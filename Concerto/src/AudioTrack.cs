using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Concerto
{
    /// <summary>
    /// A track folder: the orchestra WAV (or its copy re-tuned to another concert pitch) and the
    /// beat map. At a tuning other than 440 Hz the beat times are those of the re-tuned copy.
    /// </summary>
    public class AudioTrack : SimpleAudioTrack
    {
        private const string resamplerName = "Resampler.exe";
        private const int defaultFreq = 440;

        public int tpcnt;
        public double[] timePath;
        public bool[] beatAudible;
        private int beatsPerBar;
        private int beatUnit;

        public AudioTrack(int bufferSize) : base(bufferSize)
        {
        }

        private static string trackFile(string path, string extension)
        {
            path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Path.Combine(path, Path.GetFileName(path) + "." + extension);
        }

        public bool Load(string path, bool withBeatMap, int freq)
        {
            if (!Preload(trackFile(path, freq == defaultFreq ? "wav" : freq.ToString()), true))
                return false;
            if (!withBeatMap)
                return true;
            try
            {
                string[] lines = File.ReadAllLines(trackFile(path, "bmap"));
                string[] signature = lines[0].Split(' ');
                beatsPerBar = int.Parse(signature[0]);
                beatUnit = int.Parse(signature[1]);
                tpcnt = lines.Length - 1;
                timePath = new double[tpcnt];
                beatAudible = new bool[tpcnt];
                for (int i = 0; i < tpcnt; i++)
                {
                    string[] beat = lines[i + 1].Split(' ');
                    timePath[i] = double.Parse(beat[0], CultureInfo.InvariantCulture) * defaultFreq / freq;
                    beatAudible[i] = beat[1] == "1";
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool isNeedResample(string path, int freq)
        {
            return freq != defaultFreq && !File.Exists(trackFile(path, freq.ToString()));
        }

        /// <summary>
        /// The converter run that writes the copy at freq; ResampleForm puts the program's folder
        /// before the file name.
        /// </summary>
        public ProcessStartInfo getResampleProcess(string path, int freq)
        {
            ProcessStartInfo psi = new ProcessStartInfo(resamplerName,
                trackFile(path, "wav") + " " + trackFile(path, freq.ToString()) + " " + defaultFreq + " " + freq);
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            return psi;
        }

        /// <summary>
        /// 60 over the length of the beat that holds t (seconds).
        /// </summary>
        public double getBPM(double t)
        {
            int i = 0;
            while (i < tpcnt - 2 && timePath[i + 1] <= t)
                i++;
            return 60.0 / (timePath[i + 1] - timePath[i]);
        }

        public int get_ts2(float t)
        {
            return beatsPerBar;
        }

        public int get_tb(int i)
        {
            return beatUnit;
        }
    }
}
