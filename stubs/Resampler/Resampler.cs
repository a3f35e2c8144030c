// Stand-in for the converter program that re-tunes a track, which ResampleForm runs from the
// program's folder: Resampler <input wav> <output> <original Hz> <target Hz>. It writes the
// input resampled by target/original (linear interpolation), so that played at the same rate it
// sounds at the new pitch, and "current total" (frames) to <output>.temp as it goes.
using System;
using System.Globalization;
using System.IO;
using NAudio.Wave;
using Stubs;

static class Resampler
{
    static void Main(string[] args)
    {
        double ratio = double.Parse(args[3], CultureInfo.InvariantCulture) / double.Parse(args[2], CultureInfo.InvariantCulture);
        short[] input;
        WaveFormat format;
        using (WaveFileReader reader = new WaveFileReader(args[0]))
        {
            format = reader.WaveFormat;
            byte[] bytes = new byte[reader.Length];
            reader.Read(bytes, 0, bytes.Length);
            input = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, input, 0, input.Length * 2);
        }
        int channels = format.Channels;
        long inFrames = input.Length / channels;
        long frames = (long)(inFrames / ratio);
        using (FileStream output = new FileStream(args[1], FileMode.Create))
        {
            WavHeader.Write(output, format.SampleRate, 16, channels);
            BinaryWriter w = new BinaryWriter(output);
            for (long n = 0; n < frames; n++)
            {
                double x = n * ratio;
                long i = (long)x;
                for (int c = 0; c < channels; c++)
                {
                    double next = i + 1 < inFrames ? input[(i + 1) * channels + c] : 0;
                    w.Write((short)Math.Round(input[i * channels + c] * (1 - (x - i)) + next * (x - i)));
                }
                if (n % format.SampleRate == 0)
                    File.WriteAllText(args[1] + ".temp", n + " " + frames);
            }
            w.Flush();
            WavHeader.PatchSizes(output);
        }
        File.WriteAllText(args[1] + ".temp", frames + " " + frames);
    }
}
