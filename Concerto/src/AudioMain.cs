/*
 * Drives realtime playback of a loaded track through the phase vocoder into a wave-out device.
 * Along the way it can mix in metronome ticks, count in before the music, capture microphone input
 * and write both streams to WAV files. Load prepares the source track and the vocoder; Play_Part
 * resets the beat state and calls Start, which opens the player whose callback Filler asks
 * RealTimeProcessAdvance for each buffer. That step emits a paused or silent frame, runs the
 * count-in, or advances the vocoder, updates the beat index and mixes the metronome; fillBuffer
 * then converts the samples to 16-bit bytes. Recordings get a 44-byte header when they start, and
 * its size fields are patched when they stop.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime;

namespace Concerto
{
	/// <summary>
	/// Audio Playback along with the pv module.
	/// </summary>
	
	public class AudioMain
	{
		/// <summary>
		/// Set only by a successful Load; Play_Part returns early until it is true.
		/// </summary>
		public bool isLoaded;
		public AudioTrack src;
		public int Channels = 0;
		public int SampleRate = 0;
		public int Resolution = 0;
		public long SoundLength = 0;
		public float Duration = 0;

		private int playTrack;
		private int playStart;
		private int playEnd;
		/// <summary>
		/// Sample position in the vocoder's circular output arrays, always indexed modulo pv.mSize;
		/// it is negative during the count-in.
		/// </summary>
		private int playCnt;
		
		/// <summary>
		/// Seconds of source audio reached by the vocoder, computed as pv.playCnt / SampleRate.
		/// </summary>
		public float playTime;
		/// <summary>
		/// Fractional beat position: the integer part counts the timePath entries already passed,
		/// and the fraction is linear progress toward the next entry.
		/// </summary>
		public float playBeat;
		/// <summary>
		/// Predicted beat one vocoder frame ahead at the current tempo; Play_Part sets it to -1
		/// until the beat is first computed.
		/// </summary>
		public float nextPlayBeat;
		/// <summary>
		/// Number of timePath entries already passed. It only grows until Play_Part or Seek resets
		/// it.
		/// </summary>
		public int beatCnt;
		public bool waitFlag;	// indicate whether in a "pause" state at the beginning of a beat
		
		public double energy;
		public long fillBufferTicks;

		public int pDeviceID;
		public int rDeviceID;
		/// <summary>
		/// Chooses whether the rendered file receives the mix with the metronome or the music-only
		/// copy.
		/// </summary>
		public bool recMetro;
		
		private WaveLib.WaveOutPlayer m_Player;
		private WaveLib.WaveInRecorder m_Recorder;

		private byte[] m_PlayBuffer;
		private byte[] m_RecBuffer;

		/// <summary>
		/// Same frames as m_PlayBuffer but without the metronome, so a recording can leave the
		/// clicks out.
		/// </summary>
		private byte[] m_PlayBufferNoMetro;

		/// <summary>
		/// Snapshot of the latest microphone buffer for recBufferUpdated listeners.
		/// </summary>
		public byte[] m_RecBufferCopy;

		/// <summary>
		/// Multiplies both LeftVolume and RightVolume whenever a buffer is converted.
		/// </summary>
		private float overallVolume = 1.0f;
		public float LeftVolume = 0.9f;
		public float RightVolume = 0.9f;
		
		/// <summary>
		/// Frames per device buffer. The device buffer size in bytes is BufferSize * Resolution/8 *
		/// Channels, for example 2048 * 2 * 2 = 8192 bytes.
		/// </summary>
		public int BufferSize = 2048;
		public PhaseVocoder pv = new PhaseVocoder();
		public MetronomeCtl.MetronomeSound metro = new MetronomeCtl.MetronomeSound();


		private int fillSilence;	// fill some silence buffers at the beginning to avoid breaking

		private int nFillSilence = 2;	// default is 2 
		/// <summary>
		/// Bars of count-in. Start takes the count-in path only when this is positive, and
		/// EndPrepare resets it to zero.
		/// </summary>
		public int prepareBars;
		/// <summary>
		/// Count-in buffers still to emit, computed by Prestart and counted down once per buffer.
		/// </summary>
		public int prepareSilence;
		/// <summary>
		/// Next count-in beat to tick. It starts at minus the beats in the count-in and rises
		/// toward zero.
		/// </summary>
		public int prepareMetroPos;
		/// <summary>
		/// Seconds per vocoder window, used to predict the next beat.
		/// </summary>
		public double framePeriod;
		/// <summary>
		/// DateTime ticks of the first rendered write and the first microphone write; each stays -1
		/// until that write happens.
		/// </summary>
		private long orchBeginRecTicks = -1;
		private long micBeginRecTicks = -1;
		private bool isTuningChanged;

		private bool isPause;
		private bool isPlaying;
		private bool isMicRecording;
		private bool isMicWritingToFile;
		private FileStream fs;
		private FileStream mfs;

		public int track;
		private bool toStartRecording;
		private bool isRecording;
		public bool pvocEnable = true;
		private string recFilename = "";
		private string micFilename;

		private int tuningFreq = 440;
		private int defaultFreq = 440;

		public string debugMsg = "";

		/// <summary>
		/// A transition precomputed by Syn_Transition, tran_size buffers long. handle_transit adds
		/// it to the main stream one buffer per call, and tran_cnt is -1 when no transition is
		/// pending.
		/// </summary>
		private double[] tran_left;
		private double[] tran_right;
		private int tran_cnt = -1;
		private int tran_size = 6;

		/// <summary>
		/// Beat index of the last queued tick, so a beat that was crossed late still ticks exactly
		/// once.
		/// </summary>
		private int last_metro_beat_cnt = -1;

		public event EventHandler bufferUpdated;
		public event EventHandler recBufferUpdated;
		public event EventHandler playbackStopped;
		
		/// <summary>
		/// Field initializers have already set pvocEnable to true when this body runs, so vocoder
		/// memory is always allocated here.
		/// </summary>
		public AudioMain(int size)
		{
			BufferSize = size;
			src = new AudioTrack( BufferSize );

			// initialize temp memory for phase vocoder
			if(pvocEnable) {
				pv.initMemory( BufferSize );
			}
		}

		/// <summary>
		/// Returns null when the first file needs no resampling at freq. Otherwise it returns one
		/// process description per file, on the assumption that all cnt files share that need.
		/// </summary>
		public ProcessStartInfo[] getResampleProcess( string [] name, double [] rate, int cnt, int freq)
		{
			if( !src.isNeedResample( name[0], freq ) )
				return null;

			ProcessStartInfo[] psi = new ProcessStartInfo[cnt];
			for( int i = 0; i < cnt; i++ ) {
				psi[i] = src.getResampleProcess( name[i], freq );
			}
			return psi;
		}

		/// <summary>
		/// Load a score into memory.
		/// </summary>
		/// <param name="name">the path to the directory of the track</param>
		public bool Load( string[] name, double[] rate, int cnt, int freq)
		{
			tuningFreq = freq;
			// Only the first name is loaded into src; the vocoder receives all cnt names together
			// with their rates.
			if(cnt==0 || !src.Load( name[0], true, freq ))
				return false;
			
			if(pvocEnable && !pv.loadSourceTrack(src,src.SampleRate,name,rate,cnt,freq))
				return false;
			
			// Tuning correction: for freq 442, t_rate = 440/442 ≈ 0.9955, and the effective rate
			// is c_rate multiplied by that value.
			pv.t_rate=1.0*defaultFreq/tuningFreq;
			pv.rate = pv.c_rate * pv.t_rate;

			isLoaded = true;
			SampleRate = src.SampleRate;
			Channels = src.Channels;
			Resolution = src.Resolution ;
			Duration = src.Duration;
			SoundLength = src.SoundLength;
			// For example, a 2048-sample window at 44100 Hz gives a framePeriod of about 0.0464 s.
			framePeriod = 1.0* pv.window_size / SampleRate;

			return true;
		}

		/// <summary>
		/// Keeps pv.rate equal to the tempo rate times the tuning rate. setRate instead overwrites
		/// pv.rate directly, and the next call here replaces that value.
		/// </summary>
		public void setCRate( double r ) {
			pv.c_rate = r;
			pv.rate = pv.c_rate * pv.t_rate;
		}

		public void Release()
		{
			pv.unloadSourceTrack();
		}


        // Seek to specified time (in seconds)
		public void Seek( float t)
		{
			isPause = true;
			playCnt = (int)(t*SampleRate);
			pv.seek(playCnt);
			playStart = playCnt;

			playTime = 0.0f;
			beatCnt = 0;
			isPause = false;
		}

		public void PlayFrom( float t )
		{
			Play_Part( (int)(t * SampleRate), (int)src.SoundLength, 0 );
		}

		public void Play()
		{
			Play_Part( 0, (int)(src.SoundLength), 0 );
		}

		public void PauseOrResume() 
		{
			isPause = !isPause;
		}

		public void Pause() 
		{
			isPause = true;
		}

		public void Resume() 
		{
			isPause = false;
		}

		/// <summary>
		/// a and b are sample positions. The method resets pausing and beat tracking, then restarts
		/// the device through Start.
		/// </summary>
		public void Play_Part( int a, int b, int track)
		{
			if( !isLoaded ) return;
			
			isPause = false;
			beatCnt = 0; 
			nextPlayBeat = -1;
			last_metro_beat_cnt = -1;
			playStart = a; 
			playEnd = b;
			playTrack = track;

			playTime = 0.0f;
			fillBufferTicks = System.DateTime.Now.Ticks;

			Start();
		}
				
		/// <summary>
		/// Render the output into a .wav file
		/// </summary>
		/// <param name="name">the name of the output file</param>
		public void toRenderAudioIntoFile( string name )
		{
			recFilename = name;
			toStartRecording = true;
			orchBeginRecTicks = -1;
		}

		/// <summary>
		/// Cancel rendering audio and stop writing output into the file
		/// </summary>
		public void cancelRenderAudio()
		{
			toStartRecording = false;
		}
		
		/// <summary>
		/// Converts the count-in into device buffers. With ts 4, 120 bpm, 1 bar and c_rate 1, d = 2
		/// s; with 2048 frames at 44100 Hz, fd ≈ 0.0464 s. That gives prepareSilence = ceil(43.07)
		/// = 44 buffers, and prepareMetroPos starts at -4.
		/// </summary>
		void Prestart() {
			int ts = src.get_ts2( 0f );
            double playTime = 1.0*playStart / SampleRate;
            double bpm = src.getBPM(playTime);
            double d = 60.0 * ts / bpm * prepareBars / pv.c_rate;
			double fd = 1.0 * BufferSize / SampleRate;
			prepareMetroPos = -prepareBars * ts;
			prepareSilence = (int)Math.Ceiling( d/fd );
			fillSilence = nFillSilence;	// to avoid breaks when startup
			playCnt = 0;
			
			if(pvocEnable) {
				pv.initPhaseVocoder(playStart);
			}
		}
		
		/// <summary>
		/// Runs when the last count-in buffer is produced. It opens any armed recording so the
		/// files begin with the music, clears prepareBars so the next Start skips the count-in, and
		/// rebuilds the beat position.
		/// </summary>
		void EndPrepare() {
			if (toStartRecording) {
				StartRecording(recFilename);
				if(isMicRecording) {
					StartMicRecording(recFilename);
				}
			}
			
			playCnt = playStart;	// this is done so beat tracking works
			prepareBars = 0;
			initPlayBeat();
		}

        // Start to record while doing realtime phase vocoding
        // The frames are save to m_RecBuffer and you can analyse it later
		public void to_mic_record()
		{
			StartRec();
		}

        // Stop recording. 
		public void end_mic_record()
		{
			StopRec();	
		}

		/// <summary>
		/// Reopens the recorder with the playback format and four buffers, each of which arrives in
		/// DataArrived. If creation fails, the recorder is torn down and the exception is rethrown.
		/// </summary>
		private void StartRec() {
			StopRec();
			try {
				WaveLib.WaveFormat fmt = new WaveLib.WaveFormat(SampleRate, Resolution, Channels);
				
				m_Recorder = new WaveLib.WaveInRecorder(rDeviceID, fmt, BufferSize * Resolution/8 * Channels, 4, new WaveLib.BufferDoneEventHandler(DataArrived));
				isMicRecording = true;
				isMicWritingToFile = false;
			} catch (Exception) {
				StopRec();
				throw;
			}
		}

		private void StopRec() {
			if (m_Recorder != null) {
				// Dispose
				try	{ 
					m_Recorder.Dispose();
				} finally {
					m_Recorder = null;
					isMicRecording = false;
				}
			}
		}
		
		/// <summary>
		/// Order matters here. Stop first disposes any previous player and finalizes open
		/// recordings. Next comes either the count-in setup or immediate recording plus vocoder
		/// initialization. The player is created last, so its callbacks find the state already
		/// prepared.
		/// </summary>
		private void Start()
		{
			Stop();
			try {
				bool preparing = prepareBars > 0;
				if( preparing ) {
					Prestart();
				} else {
					prepareSilence = 0;
					if(toStartRecording) {
						StartRecording(recFilename);
						if(isMicRecording) {
							StartMicRecording(recFilename);
						}
					}
					
					if(pvocEnable) {
						pv.initPhaseVocoder(playStart);
					}
				}

				WaveLib.WaveFormat fmt = new WaveLib.WaveFormat( SampleRate, Resolution, Channels );
				m_Player = new WaveLib.WaveOutPlayer( pDeviceID, fmt, BufferSize * Resolution/8 * Channels, 4, new WaveLib.BufferFillEventHandler( Filler) );
				isPlaying = true;
				
				// During the count-in, playCnt stays at the value Prestart set, and beat tracking
				// begins in EndPrepare.
				if( preparing )
					return;
				
				if( playStart < 0 ) {
					playCnt = playStart;
				} else { // playStart is rounded to fill in buffers
					playCnt = pv.start_frame * pv.window_shift;
				}
				
				fillSilence = nFillSilence;	// to avoid breaks when startup
				initPlayBeat();
			} catch (Exception) {
				Stop();
				throw;
			}
		}

		/// <summary>
		/// Disposes the player, then finalizes WAV files by patching their headers and disarms
		/// rendering. Filler also calls this when the vocoder runs out of material.
		/// </summary>
		public void Stop()
		{
			if( m_Player != null )
			{
				// Dispose
				try	{ 
					m_Player.Dispose();
				} finally {
					m_Player = null;
					isPlaying = false;
				}
			}
			
			if(isRecording) {
				StopRecording();
				if(isMicRecording) {
					StopMicRecording();
				}
				cancelRenderAudio();
			}
		}
		
		/// <summary>
		/// Recorder callback. It copies the native buffer into m_RecBuffer and duplicates it for
		/// listeners. Once microphone writing is on, it appends the raw bytes to the mic file and
		/// records the tick of the first write.
		/// </summary>
		private void DataArrived(IntPtr data, int size)
		{
			if(!isMicRecording) return;
			
			// The arrays only ever grow; a later, smaller size keeps the larger arrays.
			if( m_RecBuffer == null || m_RecBuffer.Length < size ) {
				m_RecBuffer = new byte[size];
				m_RecBufferCopy = new byte[size];
			}
			
			System.Runtime.InteropServices.Marshal.Copy( data, m_RecBuffer, 0, size );
			
			for(int k=0;k<m_RecBuffer.Length;k++) {
				m_RecBufferCopy[k]=m_RecBuffer[k];
			}
			
			// Callback
			if( recBufferUpdated != null ) {
				recBufferUpdated( new object(), new EventArgs() );
			}
			
			if(isMicWritingToFile && mfs!=null) {
				if(micBeginRecTicks == -1)
					micBeginRecTicks = System.DateTime.Now.Ticks;
				
				mfs.Write( m_RecBuffer, 0, m_RecBuffer.Length );
				
			}
		}
		
		/// <summary>
		/// retrieve the audio frames and fill to the device
		/// </summary>
		/// <param name="data"></param>
		/// <param name="size"></param>
		private void Filler( IntPtr data, int size )
		{
			if(m_PlayBuffer==null || m_PlayBuffer.Length < size) {
				m_PlayBuffer = new byte[size];
				m_PlayBufferNoMetro = new byte[size];
			}
			
			if(pvocEnable) {		
				if( !RealTimeProcessAdvance() ) {
					Stop();
					// Callback
					if( playbackStopped != null ) {
						playbackStopped( new object(), new EventArgs() );
					}
					return;
				}
			}
			else {
				if( !RealTimeProcess() ) { Stop(); return; } 
			}
			
			fillBufferTicks = System.DateTime.Now.Ticks;
			
			System.Runtime.InteropServices.Marshal.Copy( m_PlayBuffer, 0, data, size );
			
			// Callback
			if( bufferUpdated != null ) {
				bufferUpdated( new object(), new EventArgs() );
			}
		
			if( isRecording && fs!=null ) {
				if( orchBeginRecTicks == -1 )
					orchBeginRecTicks = System.DateTime.Now.Ticks;
				
				// recMetro picks which of the two parallel buffers is written to disk.
				if( recMetro ) {
					fs.Write( m_PlayBuffer, 0, m_PlayBuffer.Length );
				} else {
					fs.Write( m_PlayBufferNoMetro, 0, m_PlayBufferNoMetro.Length );
				}
			}
		}
		
		public long get_orch_tick() { return orchBeginRecTicks; }
		public long get_mic_tick() { return micBeginRecTicks; }
		
		private void StartMicRecording( string name )
		{
			// The mic file name comes from the render name by swapping o.temp for m.temp, so the
			// two files differ only when the render name contains o.temp.
			micFilename = name.Replace("o.temp","m.temp");
			mfs = new FileStream(micFilename, FileMode.Create, FileAccess.Write);
			BinaryWriter w = new BinaryWriter(mfs);
			// Writes a 44-byte PCM WAV header with zero size fields, then reopens the file for
			// append so the raw samples follow it. For 44100 Hz 16-bit stereo, the byte rate is
			// 176400 and the block align is 4.
			w.Write( new char[]{'R','I','F','F'} );	// 	<00> 'RIFF'
			w.Write( 0 );							// <04> Size (filled when stop)
			w.Write( new char[] { 'W','A','V','E','f','m','t',' '} );	// <08> - <23'WAVEfmt '> Header
			w.Write( 16 );							//<16-19>
			w.Write((short)1);							//<20-21>
			w.Write((short)Channels);					//<22-23>
			w.Write(SampleRate);						//<24-27>
			w.Write(SampleRate * Resolution * Channels / 8);//<28-31>
			w.Write((short)(Resolution * Channels / 8));	//<32-33>
			w.Write((short)Resolution);					//<34-35>
			
			w.Write( new char[]{'d','a','t','a'} );		//<36-39> 
			w.Write( 0 );							//<40-43>
			
			w.Close();
			mfs.Close();
			mfs = new FileStream(micFilename, FileMode.Append, FileAccess.Write);
			
			isMicWritingToFile = true;
		}
		
		private void StartRecording( string name )
		{
			recFilename = name;
			fs = new FileStream(recFilename, FileMode.Create, FileAccess.Write);
			BinaryWriter w = new BinaryWriter(fs);
			w.Write( new char[]{'R','I','F','F'} );	// 	<00> 'RIFF'
			w.Write( 0 );							// <04> Size (filled when stop)
			w.Write( new char[] { 'W','A','V','E','f','m','t',' '} );	// <08> - <23'WAVEfmt '> Header
			w.Write( 16 );							//<16-19>
			w.Write((short)1);							//<20-21>
			w.Write((short)Channels);					//<22-23>
			w.Write(SampleRate);						//<24-27>
			w.Write(SampleRate * Resolution * Channels / 8);//<28-31>
			w.Write((short)(Resolution * Channels / 8));	//<32-33>
			w.Write((short)Resolution);					//<34-35>
			
			w.Write( new char[]{'d','a','t','a'} );		//<36-39> 
			w.Write( 0 );							//<40-43>
			
			w.Close();
			fs.Close();
			fs = new FileStream(recFilename, FileMode.Append, FileAccess.Write);
			// Clearing the arm means each toRenderAudioIntoFile call opens one file.
			toStartRecording = false;
			isRecording = true;
		}

		/// <summary>
		/// Reopens the file to patch the sizes: the RIFF size is the length minus 8 and the data
		/// size is the length minus 44. A 176444-byte file gets 176436 and 176400.
		/// </summary>
		private void StopRecording()
		{
			if( fs != null ) {
				fs.Close();
				fs = new FileStream(recFilename, FileMode.Open, FileAccess.Write);
				BinaryWriter w = new BinaryWriter(fs);
				long len = fs.Length;

				fs.Seek(4,SeekOrigin.Begin);
				w.Write( (int)(len - 8) );

				fs.Seek(40, SeekOrigin.Begin);
				w.Write( (int)(len - 44) );
				
				w.Close();
				fs.Close();
				fs = null;
				isRecording = false;
			}
		}
		
		private void StopMicRecording()
		{
			// Cleared first so DataArrived stops appending. The recorder is then closed and the
			// header is patched the same way as in StopRecording.
			isMicWritingToFile = false;
			StopRec();
			
			if( mfs != null ) {
				mfs.Close();
				mfs = new FileStream(micFilename, FileMode.Open, FileAccess.Write);
				BinaryWriter w = new BinaryWriter(mfs);
				long len = mfs.Length;

				mfs.Seek(4,SeekOrigin.Begin);
				w.Write( (int)(len - 8) );

				mfs.Seek(40, SeekOrigin.Begin);
				w.Write( (int)(len - 44) );
				
				w.Close();
				mfs.Close();
				mfs = null;
			}
		}
		

		public void pvocProcess()
		{
			if( !pvocEnable )
				return;
		}

		/// <summary>
		/// Adds the beats covered by one vocoder frame. At 120 bpm, c_rate 1 and a framePeriod of
		/// 0.0464 s, nextPlayBeat = playBeat + 0.093.
		/// </summary>
		private void calNextBeat()
		{
			double bpm = src.getBPM(playTime) * pv.c_rate;	// beat per min
			nextPlayBeat = (float)(playBeat + bpm * framePeriod / 60.0f);
		}
		
		/// <summary>
		/// Moves beatCnt past every timePath entry at or before the vocoder position, then
		/// interpolates. With timePath[2] = 1.0 and timePath[3] = 1.5, at 1.25 s beatCnt becomes 3
		/// and playBeat ≈ 2.5. Before the first entry or after the last, playBeat keeps its old
		/// value.
		/// </summary>
		public void initPlayBeat()
		{
			while( beatCnt < src.tpcnt && 1.0f*pv.playCnt/SampleRate >= src.timePath[beatCnt] )
				beatCnt++;

			playTime = 1.0f * pv.playCnt / SampleRate;
			if( beatCnt != 0 && beatCnt != src.tpcnt ) {
				playBeat = (float)((playTime-src.timePath[beatCnt-1]+0.0001)/(src.timePath[beatCnt]-src.timePath[beatCnt-1]) + beatCnt-1 );
			}
			calNextBeat();
		}

		/// <summary>
		/// Renders tran_size buffers ahead by running the vocoder now and fading the final blend
		/// buffers to zero; handle_transit later adds them back. After a failed pvRoutine, the
		/// remaining buffers use pvPauseRoutine. playCnt advances by tran_size buffers.
		/// </summary>
		public void Syn_Transition()
		{
			int tSize = tran_size;	// the transition length is "tSize" frames
			int blend = 2; // an extra frame at each of the head and the tail of the transition
						   // that interpolates transition with the main stream

			int i,k;
			bool error = false;
			double f = 1.0;

			if( tran_left == null ) {
				tran_left = new double[tSize*BufferSize];
				tran_right = new double[tSize*BufferSize];
			}

			for(i=0; i<tSize; i++) {
				if( !error ) {
					if( !pv.pvRoutine() )
						error=true;
				} else
					pv.pvPauseRoutine();
				
				for(k=0; k<BufferSize; k++) {
					// With tSize 6 and blend 2, buffers 0 to 3 keep f = 1, buffer 4 falls from 1
					// to 0.5, and buffer 5 falls from 0.5 toward 0.
					f = i < tSize-blend ? 1.0 : 1.0-1.0*(k+(i-tSize+blend)*BufferSize)/blend/BufferSize;
					tran_left[i*BufferSize+k] = pv.mwave_l[(playCnt+k)%pv.mSize] * f;
					tran_right[i*BufferSize+k] = pv.mwave_r[(playCnt+k)%pv.mSize] * f;
				}
				
				playCnt += BufferSize;
			} 
			tran_cnt = 0;
		}

		/// <summary>
		/// Maps the count-in position to a negative beat by dividing playCnt by the samples per
		/// beat. With 44 buffers of 2048 at 44100 Hz and 120 bpm, playCnt = -90112 and ppBPS =
		/// 22050, which gives about -4.09 beats.
		/// </summary>
		private float calPrepareBeatPos() {
			playCnt = - prepareSilence * BufferSize;
			
			double playTime = 1.0*playStart / SampleRate;
			double ppBPS = 60.0 *SampleRate / src.getBPM(playTime) / pv.c_rate;
			float p = (float)(1.0*playCnt / ppBPS);
			
			return p;
		}


		/// <summary>
		/// Advance phase vocoding alg is used.
		/// </summary>
		/// <returns></returns>
		private bool RealTimeProcessAdvance( ) 
		{
			if( isPause ) {
				pv.pvPauseRoutine();	// do the phase vocoding, shifting the buffer
			} else if( fillSilence != 0 ) {	// to fill silence buffers first
				pv.pvPauseRoutine();
				fillSilence --;
			} else {
				float lastPlayBeat;
				if( prepareSilence != 0) {	// filling silence buffers (the first part)
					// lastPlayBeat is the position before the decrement and playBeat the position
					// after it, so the metronome sees the beat span of this buffer. On the final
					// count-in buffer, EndPrepare sets playBeat from the real position instead.
					lastPlayBeat = calPrepareBeatPos();
					prepareSilence--;
					
					if( prepareSilence == 0 ) {
						EndPrepare();
					} else {
						playBeat = calPrepareBeatPos();
					}
					if( metro.Enabled ) {
						mix_metro_prepare( lastPlayBeat, playBeat );
					}
					fillSilenceBuffer( pv.metro_wave_l, pv.metro_wave_r );
					return true;
				}
				
				// do the phase vocoding routine, and update beat & position of the music...
				double lastPVPlayCnt = pv.playCnt;
				if( !pv.pvRoutine() )
					return false;

				while( beatCnt < src.tpcnt && 1.0*pv.playCnt/SampleRate >= src.timePath[beatCnt] )
					beatCnt++;
				
				// do metronome
				if( metro.Enabled ) {
					mix_metro( lastPVPlayCnt );
				}
			}
			
			// handle sync transition phase vocoding routine
			// this assumes independent between all pieces...., so the influence of transition between sections are not considered
			// specifically, rates are buffer-wise, rather than phase-wise
			handle_transit();
			
			// fillBuffer always returns BufferSize, so playCnt walks the circular output arrays
			// one buffer at a time.
			playCnt += fillBuffer( pv.mwave_l, pv.mwave_r, pv.metro_wave_l, pv.metro_wave_r, playCnt);
			
			playTime = 1.0f*pv.playCnt / SampleRate;
			if( beatCnt != 0 && beatCnt != src.tpcnt ) {
				playBeat = (float)((playTime-src.timePath[beatCnt-1]+0.0001)/(src.timePath[beatCnt]-src.timePath[beatCnt-1]) + beatCnt-1 );
				calNextBeat();
			}
			energy = pv.energy;
			
			return true;
		}

		/// <summary>
		/// Queues at most one tick per buffer: the next count-in beat, once playBeat has passed it,
		/// placed at a sample offset from lastPlayBeat. When get_tb(0) is 2, odd positions are
		/// skipped and the spacing doubles, so only every second beat ticks.
		/// </summary>
		private void mix_metro_prepare( float lastPlayBeat, float playBeat )
		{
			if( prepareMetroPos < 0 && prepareMetroPos < playBeat ) {
				if( src.get_tb(0) != 2 || ( -prepareMetroPos % 2 ) != 1 ) {
					double playTime = 1.0*playStart/SampleRate;
					double ppBPS = 60.0 *SampleRate / src.getBPM(playTime) / pv.c_rate;
					if( src.get_tb(0) == 2 )
						ppBPS *= 2.0;
					int sampleCnt = (int)((prepareMetroPos-lastPlayBeat) * ppBPS);
					metro.addTick( sampleCnt );
				}
				prepareMetroPos ++;
			}

			metro.mixBuffer( pv.metro_wave_l, pv.metro_wave_r, 0, BufferSize, pv.mSize);
		}
			
		/// <summary>
		/// Ticks a beat whose time this frame crossed, interpolating its sample offset. For a beat
		/// at 10000 while the frame moves from 9000 to 11000 with BufferSize 2048, the offset is
		/// 1024. A beat already behind both positions that has not yet ticked gets offset 0. Only
		/// audible beats tick, and waitFlag blocks new ticks while queued ones still mix.
		/// </summary>
		private void mix_metro( double lastPVPlayCnt)
		{
			if( !waitFlag ) {	// if waitFlag, do not add new ticks to the metronome keep the existing ticks
				if( beatCnt != 0 ) {
				// if it just crosses one beat in the period, add new metronome tick to metro
					double t = src.timePath[beatCnt-1] * SampleRate;
					if( src.beatAudible[beatCnt-1] && lastPVPlayCnt <= t && pv.playCnt > t ) {
						int sampleCnt = (int)(BufferSize * (t - lastPVPlayCnt) / ( pv.playCnt - lastPVPlayCnt) );
						last_metro_beat_cnt = beatCnt - 1;
						metro.addTick(sampleCnt);
					} else if( src.beatAudible[beatCnt-1] && lastPVPlayCnt > t && pv.playCnt > t && beatCnt-1 != last_metro_beat_cnt ) {
						last_metro_beat_cnt = beatCnt - 1;
						metro.addTick(0);
					}
				}
				
			}

			// mix metronome
			metro.mixBuffer( pv.metro_wave_l, pv.metro_wave_r, playCnt, BufferSize, pv.mSize);
			
		}

		/// <summary>
		/// Adds the next precomputed transition buffer onto the region about to be filled, then
		/// steps tran_cnt, returning it to -1 after the last buffer.
		/// </summary>
		private void handle_transit( )
		{
			if( tran_cnt != -1 ) {
				for(int k=0; k<BufferSize; k++) {
					pv.mwave_l[(playCnt+k)%pv.mSize] += tran_left[tran_cnt*BufferSize+k];
					pv.mwave_r[(playCnt+k)%pv.mSize] += tran_right[tran_cnt*BufferSize+k];
				}
				tran_cnt = tran_cnt==tran_size-1 ? -1 : tran_cnt+1;
			}
		}

		/// <summary>
		/// Synchronous PhaseVocoder alg is used
		/// </summary>
		/// <returns></returns>
		private bool RealTimeProcess( )
		{
			return true;
		}
		
		/// <summary>
		/// Takes effect at the next converted buffer, where it multiplies LeftVolume and
		/// RightVolume.
		/// </summary>
		public void setVolume( float v )
		{
			
			overallVolume = v;
		}

		public float getVolume()
		{
			return overallVolume;
		}

		/// <summary>
		/// Count-in output: metronome only into the played buffer, or zeros when the metronome is
		/// off, and always zeros into the music-only copy. Each frame is written as four bytes, two
		/// for the left channel and two for the right.
		/// </summary>
		private void fillSilenceBuffer( double[] mleft, double[] mright) 
		{
			int i;
			int bytesPerSample = Resolution/8;
			int strip = bytesPerSample * Channels;
			
            byte[] converted;
			
			float leftVol = LeftVolume * overallVolume;
			float rightVol = RightVolume * overallVolume;
			for(i=0; i<BufferSize; i++) {
				converted = BitConverter.GetBytes( (short)(metro.Enabled ? mleft[i%pv.mSize] * leftVol : 0) );
				m_PlayBuffer[i*strip]	= converted[0];
				m_PlayBuffer[i*strip+1] = converted[1];

				converted = BitConverter.GetBytes( (short)(metro.Enabled ? mright[i%pv.mSize] * rightVol : 0) );
				m_PlayBuffer[i*strip+2] = converted[0];
				m_PlayBuffer[i*strip+3] = converted[1];

				m_PlayBufferNoMetro[i*strip] = 0;
				m_PlayBufferNoMetro[i*strip+1] = 0;
				m_PlayBufferNoMetro[i*strip+2] = 0;
				m_PlayBufferNoMetro[i*strip+3] = 0;				
			}
		}
		
		/// <summary>
		/// Reads BufferSize samples from the circular arrays starting at offset, wrapping by
		/// pv.mSize, and returns the count consumed.
		/// </summary>
		private int fillBuffer( double[] left, double[] right, double[] mleft, double[] mright, int offset)
		{
			int i;
			int bytesPerSample = Resolution/8;
			int strip = bytesPerSample * Channels;
			
            byte[] converted;

			float leftVol = LeftVolume * overallVolume;
			float rightVol = RightVolume * overallVolume;
			
			for(i=offset; i < offset + BufferSize; i++ ) {

				converted = BitConverter.GetBytes( (short)(left[i%pv.mSize] * leftVol) );
				m_PlayBufferNoMetro[(i-offset)*strip]= converted[0];
				m_PlayBufferNoMetro[(i-offset)*strip+1]= converted[1];
				converted = BitConverter.GetBytes( (short)(right[i%pv.mSize] * rightVol) );
				m_PlayBufferNoMetro[(i-offset)*strip+2]= converted[0];
				m_PlayBufferNoMetro[(i-offset)*strip+3]= converted[1];
				
				// The mixed sum is clamped to the short range before the cast, so 30000 of music
				// plus 5000 of click at volume 1 becomes 32767.
				converted = BitConverter.GetBytes( (short)Math.Max(-32768, Math.Min(32767, metro.Enabled ? (left[i%pv.mSize]+mleft[i%pv.mSize]) * leftVol : left[i%pv.mSize] * leftVol)) );
				m_PlayBuffer[(i-offset)*strip]= converted[0];
				m_PlayBuffer[(i-offset)*strip+1]= converted[1];
				converted = BitConverter.GetBytes( (short)Math.Max(-32768, Math.Min(32767, metro.Enabled ? (right[i%pv.mSize]+mright[i%pv.mSize]) * rightVol : right[i%pv.mSize] * rightVol)) );
				m_PlayBuffer[(i-offset)*strip+2]= converted[0];
				m_PlayBuffer[(i-offset)*strip+3]= converted[1];
			}

			return BufferSize;
		}
		
		public void setRate(double r)
		{
			pv.rate = r;
		}

		/// <summary>
		/// Names are listed in device index order, which is the order pDeviceID and rDeviceID
		/// select from.
		/// </summary>
		public string[] getPlaybackDeviceList()
		{
			int i;
			int ndev = WaveLib.WaveOutPlayer.DeviceCount;
			string [] devlist = new string[ndev];
			for (i = 0; i < ndev; ++i)
				devlist[i] = WaveLib.WaveOutPlayer.Devices[i].mName;
			return devlist;
		}

		public string[] getRecordingDeviceList()
		{
			int i;
			int ndev = WaveLib.WaveInRecorder.DeviceCount;
			string [] devlist = new string[ndev];
			for (i = 0; i < ndev; ++i)
				devlist[i] = WaveLib.WaveInRecorder.Devices[i].mName;
			return devlist;
		}

	}

}
