/*
 * Time-stretches stereo audio so playback speed can change without changing pitch. initMemory
 * sizes every buffer from one window size and must run first. loadSourceTrack then supplies
 * rendition 0 plus any extra renditions, and initPhaseVocoder or seek sets the start. Each
 * pvRoutine call builds four quarter-window hops, each taken from the rendition whose rate is
 * closest to rate. It overlap-adds them into a two-window accumulator whose front half is finished
 * output. pvPauseRoutine writes silence instead so the ring keeps advancing, and both routines
 * share writePos and the restart state.
 */
using System;
using NAudio.Dsp;

namespace Concerto
{
    /// <summary>
    /// STFT phase vocoder: plays the music rate times as fast at the same pitch. Each routine call
    /// writes one buffer of window_size samples (16-bit units) into the rings mwave_l / mwave_r at
    /// the write position, which AudioMain reads next. playCnt is the music position in samples of
    /// rendition 0, which advances by rate per output sample.
    /// </summary>
    public class PhaseVocoder
    {
        public int window_size;
        public int window_shift;
        public int start_frame;
        public int mSize;
        public double rate = 1.0;
        public double c_rate = 1.0;
        public double t_rate = 1.0;
        public float playCnt;
        public double energy;
        public double[] mwave_l, mwave_r;
        public double[] metro_wave_l, metro_wave_r;

        private AudioTrack[] tracks = new AudioTrack[0];
        private double[] trackRates;
        private int writePos;
        private int fftOrder;
        private double[] window;
        private double[][] overlap = new double[2][];
        private double[][] phase = new double[2][];
        private bool restartPhase;
        /// <summary>
        /// Scratch FFT buffers reused by every synthesize call.
        /// </summary>
        private Complex[] frame, behind;

        public void initMemory(int size)
        {
            window_size = size;
            window_shift = size / 4;
            // The output rings hold eight buffers, and writePos wraps at mSize.
            mSize = size * 8;
            mwave_l = new double[mSize];
            mwave_r = new double[mSize];
            metro_wave_l = new double[mSize];
            metro_wave_r = new double[mSize];
            // The window size must be a power of two for the FFT: 2048 gives order 11.
            fftOrder = (int)Math.Round(Math.Log(size, 2));
            window = new double[size];
            // Periodic Hann window, applied both before analysis and after synthesis.
            for (int i = 0; i < size; i++)
                window[i] = 0.5 - 0.5 * Math.Cos(2 * Math.PI * i / size);
            for (int c = 0; c < 2; c++)
            {
                // Twice the window: the front half is the buffer being finished, and the back half
                // collects the tails of frames that start late in it.
                overlap[c] = new double[2 * size];
                phase[c] = new double[size];
            }
            frame = new Complex[size];
            behind = new Complex[size];
        }

        /// <summary>
        /// Rendition 0 is src; rendition i (from name[i]) plays the piece rate[i] times as fast.
        /// </summary>
        public bool loadSourceTrack(AudioTrack src, int sampleRate, string[] name, double[] rate, int cnt, int freq)
        {
            tracks = new AudioTrack[cnt];
            trackRates = rate;
            tracks[0] = src;
            for (int i = 1; i < cnt; i++)
            {
                tracks[i] = new AudioTrack(window_size);
                if (!tracks[i].Load(name[i], false, freq))
                    return false;
            }
            return true;
        }

        public void unloadSourceTrack()
        {
            foreach (AudioTrack t in tracks)
                t.Release();
            tracks = new AudioTrack[0];
        }

        public void initPhaseVocoder(int p)
        {
            // Snaps the start down to a hop boundary: p = 1000 with a hop of 512 gives start_frame
            // 1 and a seek to 512.
            start_frame = p / window_shift;
            seek(start_frame * window_shift);
            Array.Clear(mwave_l, 0, mSize);
            Array.Clear(mwave_r, 0, mSize);
            Array.Clear(metro_wave_l, 0, mSize);
            Array.Clear(metro_wave_r, 0, mSize);
        }

        public void seek(int p)
        {
            playCnt = p;
            // The ring slot follows the music position, so a given p always maps to the same slot.
            writePos = p % mSize;
            restart();
        }

        private void restart()
        {
            Array.Clear(overlap[0], 0, overlap[0].Length);
            Array.Clear(overlap[1], 0, overlap[1].Length);
            // Makes the next frame take its analysis phase as it is, instead of adding to a stale
            // accumulated phase.
            restartPhase = true;
        }

        public bool pvRoutine()
        {
            if (tracks.Length == 0 || playCnt >= tracks[0].SoundLength)
                return false;

            for (int c = 0; c < 2; c++)
            {
                // Slides the back half forward and clears it, so tails from the last call continue
                // into this buffer.
                Array.Copy(overlap[c], window_size, overlap[c], 0, window_size);
                Array.Clear(overlap[c], window_size, window_size);
            }
            for (int hop = 0; hop < window_size; hop += window_shift)
            {
                int k = nearestRendition();
                // The music position in rendition k's own samples: at playCnt 10000, a rendition
                // at rate 2.0 is read at 5000.
                long pos = (long)(playCnt / trackRates[k]);
                for (int c = 0; c < 2; c++)
                    synthesize(tracks[k], pos, c, hop);
                restartPhase = false;
                // Output advances one hop per frame while the music advances rate hops. At rate
                // 1.25 with a hop of 512, playCnt gains 640 per hop and 2560 per buffer of 2048.
                playCnt += (float)(rate * window_shift);
            }

            // Hann analysis and synthesis windows at a quarter-window hop overlap to 1.5.
            energy = 0;
            for (int i = 0; i < window_size; i++)
            {
                double l = overlap[0][i] / 1.5, r = overlap[1][i] / 1.5;
                mwave_l[(writePos + i) % mSize] = l;
                mwave_r[(writePos + i) % mSize] = r;
                energy += (l * l + r * r) / 2;
            }
            // Mean power per sample over the buffer, averaged over both channels.
            energy /= window_size;
            writePos = (writePos + window_size) % mSize;
            return true;
        }

        public void pvPauseRoutine()
        {
            // Silence still fills a full buffer and moves writePos, so the spacing between reader
            // and writer is kept. restart then drops the overlap tails.
            for (int i = 0; i < window_size; i++)
            {
                mwave_l[(writePos + i) % mSize] = 0;
                mwave_r[(writePos + i) % mSize] = 0;
            }
            energy = 0;
            writePos = (writePos + window_size) % mSize;
            restart();
        }

        private int nearestRendition()
        {
            int k = 0;
            for (int i = 1; i < tracks.Length; i++)
                if (Math.Abs(trackRates[i] - rate) < Math.Abs(trackRates[k] - rate))
                    k = i;
            return k;
        }

        /// <summary>
        /// Adds one frame to overlap at hop: the magnitudes of the music at pos, turned by the phase
        /// that each bin gained over the last hop of the music, so the pitch stays at any rate.
        /// </summary>
        private void synthesize(AudioTrack track, long pos, int channel, int hop)
        {
            for (int i = 0; i < window_size; i++)
            {
                frame[i].X = (float)(track.Sample(pos + i, channel) * window[i]);
                frame[i].Y = 0;
                // The same span one hop earlier. Its phase shows how far each bin turned over one
                // hop of the music.
                behind[i].X = (float)(track.Sample(pos - window_shift + i, channel) * window[i]);
                behind[i].Y = 0;
            }
            FastFourierTransform.FFT(true, fftOrder, frame);
            FastFourierTransform.FFT(true, fftOrder, behind);
            double[] ph = phase[channel];
            for (int b = 0; b < window_size; b++)
            {
                double now = Math.Atan2(frame[b].Y, frame[b].X);
                // The phase accumulates the source's per-hop advance at every output hop. Output
                // hops equal the analysis hop, so each bin keeps its frequency whatever rate is.
                ph[b] = restartPhase ? now : ph[b] + now - Math.Atan2(behind[b].Y, behind[b].X);
                double magnitude = Math.Sqrt(frame[b].X * frame[b].X + frame[b].Y * frame[b].Y);
                frame[b].X = (float)(magnitude * Math.Cos(ph[b]));
                frame[b].Y = (float)(magnitude * Math.Sin(ph[b]));
            }
            FastFourierTransform.FFT(false, fftOrder, frame);
            // Only the real part is kept, and it is windowed again before being overlap-added at
            // hop.
            for (int i = 0; i < window_size; i++)
                overlap[channel][hop + i] += frame[i].X * window[i];
        }
    }
}
