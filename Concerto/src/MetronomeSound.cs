using System;
using System.Collections.Generic;

namespace MetronomeCtl
{
    /// <summary>
    /// The metronome click, a short decaying tone in 16-bit units, mixed into the rings of the
    /// phase vocoder.
    /// </summary>
    public class MetronomeSound
    {
        public bool Enabled;

        private double[] click = new double[1323];
        // How far each sounding click has played; negative until it starts.
        private List<int> ticks = new List<int>();

        public MetronomeSound()
        {
            for (int i = 0; i < click.Length; i++)
                click[i] = 12000 * Math.Sin(2 * Math.PI * 1500 * i / 44100.0) * Math.Exp(-i / 250.0);
        }

        /// <summary>
        /// Starts a click n samples into the next buffer mixed.
        /// </summary>
        public void addTick(int n)
        {
            ticks.Add(-n);
        }

        public void mixBuffer(double[] l, double[] r, int offset, int size, int mSize)
        {
            for (int k = 0; k < size; k++)
            {
                double v = 0;
                foreach (int t in ticks)
                    if (t + k >= 0 && t + k < click.Length)
                        v += click[t + k];
                l[(offset + k) % mSize] = v;
                r[(offset + k) % mSize] = v;
            }
            for (int i = ticks.Count - 1; i >= 0; i--)
            {
                ticks[i] += size;
                if (ticks[i] >= click.Length)
                    ticks.RemoveAt(i);
            }
        }
    }
}
