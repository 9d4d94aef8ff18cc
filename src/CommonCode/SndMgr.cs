using UnityEngine;

namespace CommonCode
{
	// 音乐音效管理: music and sound effects, kept across scenes and reached through Glb<SndMgr>.Inst.
	// Music tracks come from _bgmList by key ("map", "game"); effects are the clips callers hand in.
	public class SndMgr : MonoBehaviour
	{
		const float FadeTime = 0.5f;

		[SerializeField] KeyRefAudio[] _bgmList = new KeyRefAudio[0];
		[SerializeField] AudioSource _bgmSrc;
		[SerializeField] AudioSource _sndSrc;

		float _bgmVol = 1f;
		float _sndVol = 1f;
		string _bgmName = string.Empty;
		// 1 while the music fades in, -1 while it fades out before stopping, 0 otherwise
		int _fade;
		float _fadeTime;

		void Awake()
		{
			if( _bgmSrc == null )
				_bgmSrc = gameObject.AddComponent<AudioSource>();
			if( _sndSrc == null )
				_sndSrc = gameObject.AddComponent<AudioSource>();
			_bgmSrc.playOnAwake = false;
			_sndSrc.playOnAwake = false;
			// Starts from the saved settings: the music level, and silent effects while sound is switched off.
			BgmVol = M_GameData.musicVol;
			SndVol = M_GameData.getIsAudioOpen() ? M_GameData.audioVol : 0f;
		}//Awake

		public float BgmVol {
			get { return _bgmVol; }
			set {
				_bgmVol = value;
				// A running fade scales by the new level itself.
				if( _fade == 0 )
					_bgmSrc.volume = value;
			}//set
		}//BgmVol

		public float SndVol {
			get { return _sndVol; }
			set {
				_sndVol = value;
				_sndSrc.volume = value;
			}//set
		}//SndVol

		// Plays clip on the effect channel, cutting the previous effect; vol < 0 plays at full level (times SndVol).
		public void playSnd( AudioClip clip, float vol = -1f, float pitch = 1f )
		{
			if( clip == null )
			{
				return;
			}
			_sndSrc.clip = clip;
			_sndSrc.volume = _sndVol * ( vol < 0 ? 1f : vol );
			_sndSrc.pitch = pitch;
			_sndSrc.Play();
		}//playSnd

		// Plays the music named name. The same track already playing goes on unless restart is set; fade raises
		// the volume from 0 to BgmVol. Nothing starts while the music switch is off.
		public void changeBgm( string name, bool loop = true, bool fade = true, bool restart = false )
		{
			if( !M_GameData.getIsMusicOpen() )
			{
				return;
			}
			if( !restart && name == _bgmName && _bgmSrc.isPlaying && _fade >= 0 )
			{
				return;
			}
			_bgmName = name;
			_bgmSrc.clip = findBgm( name );
			_bgmSrc.loop = loop;
			_bgmSrc.Play();
			startFade( fade ? 1 : 0 );
		}//changeBgm

		// With fade the music falls to 0 before it stops.
		public void stopBgm( bool fade = false )
		{
			if( fade && _bgmSrc.isPlaying )
			{
				startFade( -1 );
				return;
			}
			_bgmSrc.Stop();
			startFade( 0 );
		}//stopBgm

		void Update()
		{
			if( _fade == 0 )
			{
				return;
			}
			_fadeTime += Time.deltaTime;
			float k = Mathf.Min( 1f, _fadeTime / FadeTime );
			_bgmSrc.volume = _bgmVol * ( _fade > 0 ? k : 1f - k );
			if( k >= 1f )
			{
				if( _fade < 0 )
					_bgmSrc.Stop();
				_fade = 0;
			}
		}//Update

		void startFade( int dir )
		{
			_fade = dir;
			_fadeTime = 0;
			_bgmSrc.volume = dir > 0 ? 0f : _bgmVol;
		}//startFade

		AudioClip findBgm( string name )
		{
			foreach( var one in _bgmList )
			{
				if( one != null && one._key == name && one._val != null )
				{
					return one._val.loaded;
				}
			}
			return null;
		}//findBgm
	}//SndMgr
}//namespace
