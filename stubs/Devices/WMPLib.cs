// Stand-in for WMPLib, the interop of Windows Media Player (a host program): it plays no sound.
// The duration comes from the WAV header of URL, and the position is the time since URL was set,
// up to the duration, until stop().
using System;
using NAudio.Wave;

namespace WMPLib
{
    public interface IWMPMedia
    {
        double duration { get; }
    }

    public interface IWMPControls
    {
        double currentPosition { get; }
        void stop();
    }

    public interface IWMPPlayer4
    {
        string uiMode { get; set; }
        string URL { get; set; }
        IWMPMedia currentMedia { get; }
        IWMPControls controls { get; }
        void close();
    }

    public class WindowsMediaPlayerClass : IWMPPlayer4, IWMPMedia, IWMPControls
    {
        private string m_url = "";
        private double m_duration = -1;
        private DateTime m_start;
        private bool m_playing;

        public string uiMode { get; set; }

        public string URL
        {
            get { return m_url; }
            set
            {
                m_url = value;
                try
                {
                    using (WaveFileReader reader = new WaveFileReader(value))
                        m_duration = reader.TotalTime.TotalSeconds;
                    m_start = DateTime.Now;
                    m_playing = true;
                }
                catch (Exception)
                {
                    m_duration = -1;
                }
            }
        }

        public IWMPMedia currentMedia { get { return m_duration < 0 ? null : this; } }
        public IWMPControls controls { get { return this; } }
        public double duration { get { return m_duration; } }

        public double currentPosition
        {
            get { return m_playing ? Math.Min((DateTime.Now - m_start).TotalSeconds, m_duration) : 0; }
        }

        public void stop()
        {
            m_playing = false;
        }

        public void close()
        {
            stop();
            m_duration = -1;
        }
    }
}
