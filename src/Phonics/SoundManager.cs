/*
 * Plays the app's audio from one persistent component that holds six AudioSources: book narration,
 * recordings, one-shot effects, a looping effect, background music and one extra. The instance
 * getter finds or builds the component and runs Create once, which loads the effect clips from
 * Resources and adds the sources. Book voice clips are read from local files by a coroutine and
 * cached by book and file name. FindBookSound starts that load and returns only what is already
 * cached, and FETCH_SOUNDFILE_DONE is raised as each request settles. Book clips play at a chosen
 * speed and report their scaled length.
 */
namespace Phonics
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Util;
	using UnityEngine;

	public class SoundManager : MonoBehaviour
	{
		/// <summary>
		/// Set true at the end of Create; the instance getter skips Create once it is set, so the
		/// sources are added only once.
		/// </summary>
		public bool isReady;

		
		/// <summary>
		/// Book voice cache: book sequence number, then file name, then loaded clip. Only
		/// FetchSoundResource fills it.
		/// </summary>
		protected Dictionary<int,Dictionary<string,AudioClip>> dic_audioResources = new Dictionary<int,Dictionary<string,AudioClip>>();
		/// <summary>
		/// Effect clips keyed by asset name, loaded once in Create from both effect folders.
		/// </summary>
		protected Dictionary<string,AudioClip> dic_EffectSoundResources;

		
		/// <summary>
		/// File names whose load is in flight; a repeat request for one of them returns at once
		/// rather than starting a second load.
		/// </summary>
		private List<string> arrPreCheckForFetch = new List<string>();

		// --------------------------------------------------------------------
		// Sound 파일명 상수, Unity 에 올리려면 확장자뺴고 eff_ 로 올려야 하는데, PC 에서 돌아갈때 ogg 파일로 들어감.
		// 그래서 확장자 를 지우고 테스트 해봐야해서 변수처리해둠. // 190914
		public const string BGM_LOGIN 				= "bgm_login"				;
		
		public const string EFF_STUDY_START 		= "eff_study_start"			;
		public const string EFF_STUDY_RESULT_GOOD 	= "eff_study_result_good"	;
		public const string EFF_MENU_TOUCH 			= "eff_menu_touch"			;
		public const string EFF_MENU_TOUCH2 		= "eff_menu_touch2"			;

		public const string EFF_PART_CORRECT 		= "eff_part_correct"		;
		public const string EFF_PART_FAIL 			= "eff_part_fail"			;
		public const string EFF_PART_RESULT_GOOD 	= "eff_part_result_good"	;
		public const string EFF_POTIONPICKUP 		= "eff_potionpickup"		;

		public const string EFF_QUIZ_CORRECT 			= "eff_quiz_correct"			;
		public const string EFF_QUIZ_FAIL 				= "eff_quiz_fail"				;
		public const string EFF_QUIZ_FAIL_BOMB_BIG 		= "eff_quiz_fail_bomb_big"		;
		public const string EFF_QUIZ_FAIL_NO 			= "eff_quiz_fail_no"			;
		public const string EFF_QUIZOBJ_TOUCH 			= "eff_quizobj_touch"			;
		public const string EFF_TRIAL_MINUS 			= "eff_trial_minus"				;
		public const string EFFLOOP_FUSEBURN 		= "effloop_fuseburn"		;
		public const string EFFLOOP_TIKTOK 			= "effloop_tiktok"		;
		
		/// <summary>
		/// Resources paths for PlayBGM, which compares only the last segment with the name of the
		/// clip that is playing.
		/// </summary>
		public const string MOLE_BGM1 					= "mole/bgm/bg_tempo_1"			;
		public const string MOLE_BGM2 					= "mole/bgm/bg_tempo_1_5"		;
		public const string MOLE_BGM3 					= "mole/bgm/bg_tempo_2"			;

		// Hammer Effects
		public const string MOLE_HAMMER_TOY 		 	= "toy_hammer"				;
		public const string MOLE_HAMMER_WOOD 		 	= "wood_hammer"				;
		public const string MOLE_HAMMER_METAL		 	= "metal_hammer"			; // hammer_crash_hit_01.ogg - 1800 Hz , Volume Normalize -6.0
		public const string MOLE_HAMMER_FAIL		 	= "incorrect_answer_2"		;

		// Joker Effect
		public const string MOLE_JOKER_HELMET		 	= "hard_hat"				;	// hat_wearing_01.ogg
		public const string MOLE_JOKER_TIME_PLUS		= "time_plus"				;	// timer_plus_01.ogg - 650 Hz , Volume Normalize - 5
		public const string MOLE_JOKER_TIME_MINUS		= "time_minus"				;	// timer_minus_01.ogg
		public const string MOLE_JOKER_COIN_PLUS		= "coin_plus"				;	// coin_earn02.ogg - 1.3kHz , Volume Normalize - 6
		public const string MOLE_JOKER_COIN_MINUS		= "coin_minus"				;	// coin_spend2.ogg - 1.8kHz , Volume Normalize - 10
		public const string MOLE_JOKER_MAGIC_STICK		= "wand"					;	// magic _wand _01.ogg

		// BGM Effect
		public const string MOLE_READY		 			= "_ready"					;
		public const string MOLE_GO		 				= "_go"						;
		public const string MOLE_COUNTDOWN		 		= "countdown"				;
		// /Mole Effect

		// Result
		public const string MOLE_GOOD					= "adjective"			; // EVALUATION MESSAGE - KIDS FRIENDLY 1 good
		public const string MOLE_GREAT					= "adjective"			; // EVALUATION MESSAGE - KIDS FRIENDLY 1 great
		public const string MOLE_PERFECT				= "adjective"			; // EVALUATION MESSAGE - KIDS FRIENDLY 1 perfect
		// /Result

		public const string MOLE_GAME_OVER				= "game_over"				; // TIME'S UP! - Bell 3.3kHz , volume normalize -8

		// ============================================== SINGLTONE




		private static SoundManager _instance;
		public static SoundManager instance
		{
			get
			{
				// A found or built instance goes through Create once. AddComponent runs Awake, which
				// reads this getter and finds the new instance, so Create runs there first.
				if( !_instance )
				{
					_instance = (SoundManager)UnityEngine.Object.FindObjectOfType(typeof(SoundManager));
					if( ! _instance )
					{
						GameObject container = new GameObject ();
						container.name = "SoundManager";

						_instance = container.AddComponent( typeof ( SoundManager ) ) as SoundManager;
					}
					if( ! _instance.isReady )
						_instance.Create();
				}
				return _instance;
			}
		}


		private void Awake()
		{
			Debug.Log( "SoundManager.Awake.a.1  instance: " + instance );
			if ( instance == null )
			{
				Debug.Log( "SoundManager.Awake.a.2  instance is null    try instance: " + instance );
				_instance = this;
			}

			// Keeps the component, its sources and its caches across scene loads.
			DontDestroyOnLoad( this );
		}

		private void Create()
		{
			// Effect clips load before any source is added; an exception here leaves isReady
			// false.
			dic_EffectSoundResources = AddEffectSoundResource();
			Debug.Log( "SoundManager.Create.0  dic_EffectSoundResources: " + dic_EffectSoundResources );

			audioSrc_book = this.gameObject.AddComponent ( typeof( AudioSource ) ) as AudioSource;
			audioSrc_book.playOnAwake = false;

			audioSrc_record = this.gameObject.AddComponent ( typeof( AudioSource ) ) as AudioSource;
			audioSrc_record.playOnAwake = false;

			audioSrc_effect = this.gameObject.AddComponent ( typeof( AudioSource ) ) as AudioSource;
			audioSrc_effect.playOnAwake = false;

			audioSrc_LoopEffect = this.gameObject.AddComponent ( typeof( AudioSource ) ) as AudioSource;
			audioSrc_LoopEffect.playOnAwake = false;
			// Only this source loops; listLoopEffectName tracks the names started on it until
			// StopLoopEffectSound.
			audioSrc_LoopEffect.loop = true;
			listLoopEffectName = new List<string>();

			audioSrc_bgm = this.gameObject.AddComponent ( typeof( AudioSource ) ) as AudioSource;
			audioSrc_bgm.playOnAwake = false;

			tempAudio = this.gameObject.AddComponent ( typeof( AudioSource ) ) as AudioSource;
			tempAudio.playOnAwake = false;

			isReady = true;
		}


		public void Init()
		{
			
		}


		public void InitPreCheckForFetch()
		{
			arrPreCheckForFetch	= new List<string>();
		}

		public void FetchBookSoundResource( int s_bookSeq, string s_fileNm )
		{
			// A name that is already loading is reported done to this caller at once; the running
			// load raises the event again when it ends.
			if( StringUtil.IsFoundMatched( s_fileNm, arrPreCheckForFetch ) )
			{
				EventMngr.TriggerEvent( EventMngr.FETCH_SOUNDFILE_DONE );
				return;
			}

			Dictionary<string,AudioClip> t_sound_book = new Dictionary<string,AudioClip>();

			// TryGetValue sets the out value to null on a miss, so the dictionary made above is
			// discarded and the check below creates and stores the book's dictionary. Example: on
			// the first request for book 3, file "a", the dictionary is added, "a" is not cached,
			// and the file is marked in flight and loaded from "books/bk_3/voice/".
			dic_audioResources.TryGetValue( s_bookSeq, out t_sound_book );
			if( t_sound_book == null )
			{
				t_sound_book = new Dictionary<string,AudioClip>();
				dic_audioResources.Add( s_bookSeq, t_sound_book );
			}

			if( t_sound_book.ContainsKey( s_fileNm ) )
			{
				EventMngr.TriggerEvent( EventMngr.FETCH_SOUNDFILE_DONE );
				return;
			}

			// Marked before the coroutine starts, because StartCoroutine runs it synchronously up
			// to its first yield.
			arrPreCheckForFetch.Add( s_fileNm );

			string t_filePath	= "books/bk_" + s_bookSeq.ToString() + "/voice/";

			StartCoroutine( FetchSoundResource( t_filePath, s_fileNm, t_sound_book ) );
		}

		System.Collections.IEnumerator FetchSoundResource( string s_filePath, string s_fileNm, Dictionary<string,AudioClip> s_sound_book )
		{
			string t_fullPath = "";
			string t_fileUrl = "";
			// Tries the .mp3 path first, then .ogg. If neither exists, the .ogg path is still
			// loaded and the failed load is reported below.
			t_fullPath = CmdMngr.instance.GetLocalFilePath() + s_filePath + s_fileNm + ".mp3";

			bool t_found = File.Exists( t_fullPath );
			Debug.Log( "SoundManager.FetchSoundResource.0   t_fullPath: " + t_fullPath + "  t_found: " + t_found );

			if( !t_found )
			{
				t_fullPath = CmdMngr.instance.GetLocalFilePath() + s_filePath + s_fileNm + ".ogg";
				t_found = File.Exists( t_fullPath );
			}
			Debug.Log( "SoundManager.FetchSoundResource.0.0  t_fullPath: " + t_fullPath + "  t_found: " + t_found );

			// WWW takes a URL, so the local path is turned into a file URI.
			t_fileUrl = new Uri( t_fullPath ).AbsoluteUri;

			bool				t_loadSuccess	= false;
			AudioClip			audioClip		= null;

			// Yields until the read finishes, so the clip is cached on a later frame, not during
			// the request.
			WWW loader = new WWW( t_fileUrl );
			yield return loader;
			t_loadSuccess	= string.IsNullOrEmpty(loader.error);
			if ( t_loadSuccess ) 
			{
				audioClip = loader.GetAudioClip(/*threeD:*/false, /*stream:*/false);
			}


			string t_msg = "";
			try
			{
				if( t_loadSuccess && audioClip != null )
				{
					s_sound_book.Add( s_fileNm, audioClip );

					// Leaving with yield break still runs the finally block, so a success also
					// clears the in-flight mark and raises FETCH_SOUNDFILE_DONE.
					yield break;
				}

				t_msg = "패치 할 파일들이 없습니다. : " + s_fileNm;
				Debug.LogWarning( "SoundManager.FetchSoundResource.ERROR.  t_fullPath: " + t_fullPath + "  s_fileNm: " + s_fileNm );
				PopupMngr.DebugPopup( "File 패치 실패", t_msg, POPUPSTYLE.OK );
			}
			catch( Exception e )
			{
				t_msg = "Sound 패치에 실패 했습니다. : " + s_fileNm;
				Debug.LogException( e, this );
				PopupMngr.DebugPopup( "File 패치 실패", t_msg, POPUPSTYLE.OK );
			}
			finally
			{
				// Runs on success, on a missing file and on an exception alike, so each load that
				// runs to its end raises one done event.
				ArrayUtil.RemoveMatchedAll( s_fileNm, arrPreCheckForFetch );
				EventMngr.TriggerEvent( EventMngr.FETCH_SOUNDFILE_DONE );
			}
		}
		
		private float[] ConvertByteToFloat(byte[] array)
		{
			float[] floatArr = new float[array.Length / 4];
			
			for (int i = 0; i < floatArr.Length; i++)
			{
				if (BitConverter.IsLittleEndian)
					Array.Reverse(array, i * 4, 4);
				
				floatArr[i] = BitConverter.ToSingle(array, i * 4) / 0x80000000;
			}
			
			return floatArr;
		}
		
		
		public AudioClip FindBookSound( int s_bookSeq, string _szname )
		{
			Debug.Log( "SoundManager.FindBookSound.0  s_bookSeq: " + s_bookSeq + "   _szname: " + _szname );


			// The load runs asynchronously, so for a file not yet cached this call returns null.
			// The clip is returned only by a call made after the FETCH_SOUNDFILE_DONE of a
			// successful load.
			FetchBookSoundResource( s_bookSeq, _szname );


			Dictionary<string,AudioClip> t_sound_book = new Dictionary<string,AudioClip>();
			dic_audioResources.TryGetValue( s_bookSeq, out t_sound_book );

			if( t_sound_book == null )
				return null;

			AudioClip temp_audioClip;
			t_sound_book.TryGetValue( _szname, out temp_audioClip );

			return temp_audioClip;
		}


		Dictionary<string,AudioClip> AddEffectSoundResource()
		{
			Dictionary<string,AudioClip> dic_EffectSoundResources = new Dictionary<string,AudioClip>();
			System.Object[] obj = Resources.LoadAll("franchise/eff_sound");
			foreach (System.Object o in obj)
			{
				AudioClip aClip = o as AudioClip;
				// Both folders share one dictionary keyed by asset name, so names must be unique
				// across them, since Dictionary.Add throws on a duplicate. Every asset there must
				// also be an AudioClip, because a failed cast gives null and reading .name then
				// fails.
				dic_EffectSoundResources.Add(aClip.name, aClip);
			}

			obj = Resources.LoadAll("mole/sound");
			foreach (System.Object o in obj)
			{
				AudioClip aClip = o as AudioClip;
				dic_EffectSoundResources.Add(aClip.name, aClip);
			}

			return dic_EffectSoundResources;
		}


		// =======================================
		// 1. EFFECT
		// =======================================
		public AudioSource audioSrc_book;
		public AudioSource audioSrc_record;
		public AudioSource audioSrc_effect;
		public AudioSource audioSrc_LoopEffect;
		public AudioSource audioSrc_bgm;

		public AudioSource tempAudio;

		public List<string> listLoopEffectName;

		public float OnEffectSoundPlay( string _szname, float _volume = 1.0f)
		{
			AudioClip temp_audioClip = AudioClip.Create( _szname, 10, 1, 2000, false);
			// TryGetValue replaces the clip created above and sets null for an unknown name, so
			// the check below returns 0.
			dic_EffectSoundResources.TryGetValue( _szname, out temp_audioClip );

			audioSrc_effect.clip = temp_audioClip;
			
			if (audioSrc_effect.clip == null)
			{
				Debug.LogWarning( "사운드 파일을 찾을수없습니다.  _szname: " + _szname );
				return 0;
			}
			
			// PlayOneShot lets overlapping effects sound together on one source; the value
			// returned is the full clip length in seconds.
			audioSrc_effect.PlayOneShot( temp_audioClip, _volume );
			
			
			return audioSrc_effect.clip.length;
		}


		public float OnLoopEffectSoundPlay( string _szname )
		{
			// A name started since the last StopLoopEffectSound returns 0 without a restart, so
			// repeated calls don't restart the loop.
			if( listLoopEffectName.Contains( _szname ) )
				return 0;


			AudioClip temp_audioClip = AudioClip.Create( _szname, 10, 1, 2000, false);
			dic_EffectSoundResources.TryGetValue( _szname, out temp_audioClip );

			audioSrc_LoopEffect.clip = temp_audioClip;
			
			if (audioSrc_LoopEffect.clip == null)
			{
				Debug.LogWarning( "사운드 파일을 찾을수없습니다.  _szname: " + _szname );
				return 0;
			}

			listLoopEffectName.Add( _szname );
			
			// Play uses the source's looping clip, so the sound repeats until StopLoopEffectSound,
			// and a new name replaces whatever this single source was playing.
			audioSrc_LoopEffect.Play();
			return audioSrc_LoopEffect.clip.length;
		}


		public void StopEffectSound()
		{
			audioSrc_effect.Stop();
		}

		public bool ISEffectPlaying()
		{
			return this.audioSrc_effect.isPlaying;
		}
		public void StopLoopEffectSound()
		{
			audioSrc_LoopEffect.Stop();

			// Clearing the names lets the next OnLoopEffectSoundPlay of any name start playback
			// again.
			listLoopEffectName.Clear();
		}


		// =======================================
		// 3. BookSound
		// =======================================

		public float OnCrntBookSoundPlay( string _szname, float s_speed )
		{
			// Narrates from the book currently selected in the app data.
			int t_bookSeq = App.Inst.dataMgr.crntBookSeq;

			return OnBookSoundPlay( t_bookSeq, _szname, s_speed );
		}

		public float GetCurrentBookSoundLength( string _szname )
		{
			int t_bookSeq = App.Inst.dataMgr.crntBookSeq;

			AudioClip temp_audioClip = AudioClip.Create( _szname, 10, 1, 2000, false);

			// Uses the same fetch and lookup as FindBookSound, so a length is available only for a
			// clip already cached.
			temp_audioClip = FindBookSound( t_bookSeq, _szname );


			return temp_audioClip.length;
		}

		public float OnBookSoundPlay( int s_bookSeq, string _szname, float s_speed )
		{
			// The clip is assigned to the source first, so GetCurrentBookSoundTime can report it
			// even though PlayOneShot plays it.
			audioSrc_book.clip = FindBookSound( s_bookSeq, _szname );

			AudioClip t_audioClip = audioSrc_book.clip;
			if (t_audioClip == null)
			{
				Debug.LogWarning( "사운드 파일을 찾을수없습니다.LogWarning   s_bookSeq: " + s_bookSeq + "  _szname: " + _szname );
				return 0;
			}

			// start
			this.StopBookSound();

			// The previous narration is stopped first so that clips don't overlap. Pitch scales
			// both speed and tone: a 4 s clip at speed 2 lasts 2 s and returns 2.
			audioSrc_book.pitch = s_speed;
			audioSrc_book.PlayOneShot( t_audioClip, 1.0f );

			// The pitch sets the playback rate, so the clip plays for its length divided by s_speed.
			return t_audioClip.length / s_speed;
		}


		/// <summary>
		/// Pause and UnPause act on the one narration source, so a resume carries on from where it
		/// paused.
		/// </summary>
		public void OnBookSoundPause()
		{
			if( audioSrc_book != null )
			{
				audioSrc_book.Pause();
			}
		}

		public void OnBookSoundResume()
		{
			audioSrc_book.UnPause();
		}



		public float GetBookSoundTime( int s_bookSeq, string _szname )
		{
			AudioClip tempAudioClip = FindBookSound( s_bookSeq, _szname );

			Debug.Log( "SoundManager.GetBookSoundTime.0  _szname: " + _szname + "  is tempAudioClip null? : " + (tempAudioClip == null) + "  " + (tempAudioClip != null) );


			// Returns 0 both for a clip that hasn't loaded yet and for a missing file, since
			// either way the cache has no entry.
			if ( tempAudioClip == null)
			{
				Debug.Log( "SoundManager.GetBookSoundTime.1  can't find soundfile. " + _szname );

				Debug.LogWarning( "사운드 파일을 찾을수없습니다.  _szname: " + _szname );

				return 0;
			}


			return tempAudioClip.length;
		}

		public float GetCurrentBookSoundTime()
		{
			Debug.Log( "SoundManager.GetCurrentBookSoundTime.0  audioManager_book.clip: " + audioSrc_book.clip + "  is null? : " + (audioSrc_book.clip == null) );
			if ( audioSrc_book.clip == null)
				return 0;


			// Gives the full length of the last clip put on the narration source, not divided by
			// the speed it was played at.
			return audioSrc_book.clip.length;
		}

		public void StopBookSound()
		{
			audioSrc_book.Stop();
		}

		public bool ISBookPlaying()
		{
			return this.audioSrc_book.isPlaying;
		}


		// =======================================
		// 3. RecordedSound
		// =======================================


		public float PlayRecordedSound( AudioClip _audioClip )
		{
			Debug.Log( "SoundManager.PlayRecordedSound.0  _audioClip: " + _audioClip );

			AudioClip t_audioClip = _audioClip;
			// The recording is passed in, not taken from a cache; a null clip returns 0.
			audioSrc_record.clip = t_audioClip;

			if (audioSrc_record.clip == null)
			{
				Debug.LogWarning( "사운드 파일을 찾을수없습니다.  t_audioClip: " + t_audioClip );
				return 0;
			}

			this.audioSrc_record.PlayOneShot( t_audioClip, 1.0f );

			// 녹음 길이... 뭐 실제로 들어가 보면 딱히 필요는 없을 듯. 녹음이다 보면 끝.


			return this.audioSrc_record.clip.length;
		}


		public void StopRecordedSound()
		{
			audioSrc_record.Stop();
		}


		public void OnRecordedSoundPause()
		{
			if( audioSrc_record != null )
			{
				audioSrc_record.Pause();
			}
		}

		public void OnRecordedSoundResume()
		{
			audioSrc_record.UnPause();
		}


		// =======================================
		// 4. BGM
		// =======================================
		public void PlayBGM( string fileName )
		{
			if( string.IsNullOrEmpty(fileName) == true ) return;

			// GetFileNameWithoutExtension drops the folders, so "mole/bgm/bg_tempo_1" matches a
			// playing clip named "bg_tempo_1". The same track is not loaded again and is only
			// restarted if it has stopped.
			if( audioSrc_bgm.clip != null && string.Equals( audioSrc_bgm.clip.name, Path.GetFileNameWithoutExtension(fileName) ) == true )
			{
				if( audioSrc_bgm.isPlaying == false )
					audioSrc_bgm.Play();
				return;
			}

			// Resources.Load returns null for a missing path, which is logged and leaves the
			// current track as it was.
			AudioClip t_lo_bgmClip = Resources.Load<AudioClip>( fileName );
			if( t_lo_bgmClip == null )
			{
				Debug.LogError( "Fail to load bgm file : " + fileName );
				return;
			}

			audioSrc_bgm.clip = t_lo_bgmClip;
			audioSrc_bgm.loop = true;
			audioSrc_bgm.Play();
		}

		public void StopBGM()
		{
			audioSrc_bgm.Stop();
		}



		// =======================================
		// 5. STOP All Sound
		// =======================================
		public void StopSoundAll()
		{
			// Stops four of the sources; recordings are stopped by StopRecordedSound.
			audioSrc_book.Stop();
			audioSrc_effect.Stop();

			audioSrc_bgm.Stop();
			audioSrc_LoopEffect.Stop();
		}
	}
}
