/*
 * Splits a stream of float samples into blocks of blockSize and reports each block's largest
 * absolute sample through OnTrigger. The count and the peak restart after each block.
 */
using System;

namespace Concerto
{
    public class VolumeNotificationEventArgs : EventArgs
    {
        public float Amp;

        public VolumeNotificationEventArgs(float amp)
        {
            Amp = amp;
        }
    }

    /// <summary>
    /// Raises OnTrigger once every blockSize samples with the loudness of that block, its peak
    /// magnitude.
    /// </summary>
    public class VolumeCalculator
    {
        private int m_blockSize;
        private int m_count;
        private float m_peak;

        public event EventHandler<VolumeNotificationEventArgs> OnTrigger;

        public VolumeCalculator(int blockSize)
        {
            m_blockSize = blockSize;
        }

        public void Process(float sample)
        {
            m_peak = Math.Max(m_peak, Math.Abs(sample));
            // With blockSize 4, the samples 0.1, -0.5, 0.2, 0.3 raise one event carrying 0.5. The
            // peak resets even when no handler is attached.
            if (++m_count < m_blockSize) return;
            if (OnTrigger != null) OnTrigger(this, new VolumeNotificationEventArgs(m_peak));
            m_count = 0;
            m_peak = 0;
        }
    }
}
