/*
 * Mixes a solo track and an orchestra track into 16-bit stereo, and either streams the result to
 * an audio output device or writes it to a WAV file. setSource must run first: it loads both
 * tracks and takes the sample rate and length from the orchestra track. For playback, a
 * WaveOutPlayer calls Filler whenever it wants a chunk, and Filler gets each chunk from
 * fillBuffer. fillBuffer reads BufferSize frames of both tracks at the shared frame counter
 * playCnt, with the solo shifted by the combined offset. exportAudio runs the same fillBuffer from
 * frame 0, so playback and export share both playCnt and m_PlayBuffer.
 */
using System;
using WaveLib;

namespace Concerto
{
    public class RecordExportMixer
    {
        /// <summary>
        /// Both tracks are created in setSource, and release and every mix step use them, so they
        /// must be loaded before playback or export.
        /// </summary>
        public SimpleAudioTrack solo, orc;
        /// <summary>
        /// BufferSize is the number of frames mixed per chunk. The tracks are built with it in
        /// setSource, and fillBuffer reads that many entries from their wave_l and wave_r arrays.
        /// </summary>
        public int BufferSize = 2048,
        Channels,SampleRate,Resolution;
        public long SoundLength;
        public float Duration;

        private float overallVolume = 1.0f,
                solo_offsetTime;
        public float LeftVolume = 0.9f, RightVolume = 0.9f;
        /// <summary>
        /// Both are frame counts. Their difference, from get_solo_offset_combined, shifts where the
        /// solo is read relative to the orchestra.
        /// </summary>
        private int solo_offset;
        public int solo_add_offset;
        public int solo_add_offsetTime = 160;

        /// <summary>
        /// These are frame indices. playCnt is the next frame to mix, and playback ends once it
        /// reaches playEnd.
        /// </summary>
        private int playStart, playEnd, playCnt;
        public float playTime;
        /// <summary>
        /// Holds DateTime ticks of the last chunk handed to the device. It is refreshed in
        /// Play_Part and Filler.
        /// </summary>
        public long fillBufferTicks = 0L;

        private WaveLib.WaveOutPlayer m_Player = null;
        private byte[] m_PlayBuffer;
        private float soloVolume = 1.0f, orcVolume = 1.0f;

        public int pDeviceID = -1;

        public bool isPause, isPlaying, isLoaded;
        /// <summary>
        /// Set by Filler when no more audio can be produced, and polled through CheckStop.
        /// </summary>
        private bool reachEnd = false;

        public event System.EventHandler bufferUpdated;

        public void release()
        {
            Stop();
            solo.Release();
            orc.Release();
        }

        public void setSource(string solo_name, string orc_name)
        {
            solo = new SimpleAudioTrack(BufferSize);
            orc = new SimpleAudioTrack(BufferSize);
            solo.Preload(solo_name, false);
            orc.Preload(orc_name, true);
            isLoaded = true;
            // The rate is taken from the orchestra track only, and the solo track is mixed frame
            // by frame against it into 16-bit stereo.
            SampleRate = orc.SampleRate;
            Channels = 2;
            Resolution = 16;
            Duration = orc.Duration;
            SoundLength = orc.SoundLength;
        }

        public void setAddOffset(int o)
        {
            solo_add_offsetTime = o;
            // Converts milliseconds to frames: 160 ms at 44100 Hz gives 0.16 * 44100 = 7056. It
            // uses the current SampleRate, so it only holds after setSource.
            solo_add_offset = (int)(0.001 * solo_add_offsetTime * SampleRate);
        }

        public void changeAddOffset(int d)
        {
            solo_add_offsetTime += d;
            solo_add_offset = (int)(0.001 * solo_add_offsetTime * SampleRate);
        }

        public void setOffsetTime(float offsetTime)
        {
            solo_offsetTime = offsetTime;
            // Converts seconds to frames, e.g. 0.5 s at 44100 Hz gives 22050. The millisecond
            // offset is recomputed as well, because SampleRate may have changed since it was last
            // set.
            solo_offset = (int)(offsetTime * SampleRate);
            solo_add_offset = (int)(0.001 * solo_add_offsetTime * SampleRate);
        }

        public void setConfig(int pid)
        {
            pDeviceID = pid;
        }
        public void setSoloVol(float v) { soloVolume = v; }
        public void setOrchVol(float v) { orcVolume = v; }

        public void PlayFrom(float t)
        {
            // Converts seconds to a start frame. The end is always the orchestra's full length.
            Play_Part((int)(t * SampleRate), (int)orc.SoundLength, 0);
        }
        public void Play()
        {
            Play_Part(0, (int)orc.SoundLength, 0);
        }

        public void Play_Part(int a, int b, int track)
        {
            if (!isLoaded) return;
            isPause = false;
            playStart = playCnt = a;
            playEnd = b;
            playTime = 0;
            fillBufferTicks = DateTime.Now.Ticks;
            Start();
        }
        private void Start()
        {
            // Disposing any current player first means only one device callback reads from playCnt
            // at a time.
            Stop();
            try
            {
                playCnt = playStart;
                playTime = 1.0f * playCnt / SampleRate;
                reachEnd = false;
                WaveFormat waveFormat = new WaveFormat(SampleRate,
                    Resolution, Channels);
                // The third argument is bytes per chunk: 2048 frames * 16/8 bytes * 2 channels =
                // 8192. Four such buffers are used, with Filler as the fill callback.
                m_Player = new WaveOutPlayer(pDeviceID, waveFormat,
                    BufferSize * Resolution / 8 * Channels, 4, Filler);
                isPlaying = true;
            }
            catch (Exception)
            {
                // On failure, any partly built player is disposed and the error is rethrown to the
                // caller.
                Stop();
                throw;
            }
        }

        public void Stop()
        {
            if (m_Player != null)
            {
                try { m_Player.Dispose(); }
                finally
                {
                    // This runs even if Dispose throws, so the mixer never keeps a reference to a
                    // disposed player.
                    m_Player = null;
                    isPlaying = false;
                }
            }
        }

        public bool CheckStop() { return reachEnd; }

        private void Filler(IntPtr data, int size)
        {
            if (m_PlayBuffer == null || m_PlayBuffer.Length < size)
                m_PlayBuffer = new byte[size];
            if (!RealTimeProcess())
            {
                // Returns before copying, so the device gets no new data for this request.
                reachEnd = true;
                return;
            }
            fillBufferTicks = DateTime.Now.Ticks;
            System.Runtime.InteropServices.Marshal.Copy(m_PlayBuffer, 0, data, size);
            // Listeners are notified after the copy. The sender is a fresh object, not the mixer.
            if (bufferUpdated != null)
                bufferUpdated(new object(), new EventArgs());
        }

        private bool RealTimeProcess()
        {
            if (playCnt >= playEnd)
            {
                // Past the end, playTime is pinned to the time of playEnd.
                playTime = 1f * playEnd / SampleRate;
                return false;
            }
            int end = fillBuffer();
            if (end == -1) return false;
            // Advances by the frames just mixed. With BufferSize 2048 at 44100 Hz, each chunk adds
            // about 0.046 s to playTime.
            playCnt += end;
            playTime = 1f * playCnt / SampleRate;
            return true;
        }

        /// <summary>
        /// This value is added to playCnt to get the solo read position. With an offset time of 0.5
        /// s and 160 ms at 44100 Hz, it is 7056 - 22050 = -14994, so at orchestra frame 22050 the
        /// solo is read from frame 7056.
        /// </summary>
        public int get_solo_offset_combined() { return solo_add_offset - solo_offset; }

        public bool exportAudio(string filename)
        {
            System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
            // Writes a 44-byte PCM header with both size fields set to 0, to be patched later. For
            // 44100 Hz stereo 16-bit, the byte rate is 176400 and the block align is 4.
            bw.Write(new char[] { 'R', 'I', 'F', 'F' });
            bw.Write(0);
            bw.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            bw.Write(16);
            bw.Write((short)(1));
            bw.Write((short)(Channels));
            bw.Write(SampleRate);
            bw.Write(SampleRate * Resolution * Channels / 8);
            bw.Write((short)(Resolution * Channels / 8));
            bw.Write((short)(Resolution));
            bw.Write(new char[] { 'd', 'a', 't', 'a' });
            bw.Write(0);
            // Export reuses the playback counter, so its value is saved here and restored after
            // the loop.
            int tempcnt = playCnt;
            playCnt = 0;
            // Stops only when fillBuffer returns -1, not at playEnd. Each pass writes the whole
            // mix buffer.
            while (true)
            {
                int end = fillBuffer();
                if (end == -1) break;
                playCnt += end;
                fs.Write(m_PlayBuffer, 0, m_PlayBuffer.Length);
            }
            playCnt = tempcnt;
            bw.Close();
            fs.Close();
            // Reopens the file to patch the sizes: the RIFF size at byte 4 is the length minus 8,
            // and the data size at byte 40 is the length minus the 44-byte header.
            fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Write);
            bw = new System.IO.BinaryWriter(fs);
            long len = fs.Length;
            fs.Seek(4, System.IO.SeekOrigin.Begin);
            bw.Write((int)(len - 8));
            fs.Seek(40, System.IO.SeekOrigin.Begin);
            bw.Write((int)(len - 44));
            bw.Close();
            fs.Close();
            fs = null;
            return true;
        }

        private int fillBuffer()
        {
            int i;
            // 16 bits / 8 * 2 channels = 4 bytes per frame. Below, left goes to bytes 0–1 of each
            // frame and right to bytes 2–3.
            int sampleSize = Resolution / 8 * Channels;
            byte[] tmp;

            float vol_l = LeftVolume * overallVolume;
            float vol_r = RightVolume * overallVolume;

            // A negative counter or a failed track load returns -1, which both playback and export
            // treat as the end.
            if (playCnt < 0) return -1;

            if (m_PlayBuffer == null || m_PlayBuffer.Length < BufferSize * sampleSize)
                m_PlayBuffer = new byte[BufferSize * sampleSize];
            // The solo is read at the shifted position, and the orchestra at playCnt itself.
            if (!solo.LoadBufferZero(playCnt + get_solo_offset_combined())) return -1;
            if (!orc.LoadBuffer(playCnt)) return -1;
            for (i = 0; i < BufferSize; i++)
            {
                // With default volumes, solo 10000 plus orchestra 20000 gives 0.9 * 30000 = 27000;
                // sums beyond the 16-bit range are clipped.
                tmp = BitConverter.GetBytes((short)Math.Max(-32768, Math.Min(32767, solo.wave_l[i] * vol_l * soloVolume + orc.wave_l[i] * vol_l * orcVolume)));
                // BitConverter gives the host byte order. On little-endian hosts this matches the
                // WAV sample layout.
                m_PlayBuffer[i * sampleSize] = tmp[0];
                m_PlayBuffer[i * sampleSize + 1] = tmp[1];
                tmp = BitConverter.GetBytes((short)Math.Max(-32768, Math.Min(32767, solo.wave_r[i] * vol_r * soloVolume + orc.wave_r[i] * vol_r * orcVolume)));
                m_PlayBuffer[i * sampleSize + 2] = tmp[0];
                m_PlayBuffer[i * sampleSize + 3] = tmp[1];
            }
            return BufferSize;
        }
    }
}
