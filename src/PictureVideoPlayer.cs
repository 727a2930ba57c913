/*
 * Plays sequences of still pictures as a looping slideshow at 25 frames per second, through one
 * object that survives scene loads. Clip 0 is built from local resources and is ready at once. The
 * other clips download numbered JPEGs through WWW streams. Update advances the loading of one
 * pending clip per refresh interval. GetCurrentPicture steps a frame cursor by elapsed real time,
 * skips clips that are not ready and wraps back to clip 0. Pause moves the time base forward so
 * that hidden time is not replayed.
 */
using UnityEngine;

public class PictureVideoPlayer : MonoBehaviour {
	/// <summary>
	/// m_textures is indexed by frame. Once m_isReady is set, every slot can be shown. m_isFailed
	/// stops any further loading of the clip.
	/// </summary>
	private abstract class Clip {
		public Texture[] m_textures;
        public bool m_isReady = false;
        public bool m_isFailed = false;

        public abstract void UpdateLoadingState();
	}

	/// <summary>
	/// Fetches &lt;folder&gt;/&lt;index&gt;.jpg for each index from 0 to pPictureCount - 1, one
	/// stream slot per picture.
	/// </summary>
	private class WWWClip : Clip {
		/// <summary>
		/// Scene 0 allows more parallel downloads and converts a finished texture every frame.
		/// Other scenes allow one download at a time and wait 3 frames between conversions.
		/// </summary>
		private const int MAX_STREAMS_MENU = 3;
		private const int MAX_STREAMS_GAME = 1;
		private const int TEX_IDLE_FRAMES_MENU = 1;
		private const int TEX_IDLE_FRAMES_GAME = 3;
		
		private WWW[] m_streams;
		private string m_folderURL;
		private int m_lastTexLoadFrame;
		
		public WWWClip(string pFolderURL, int pPictureCount) {
			m_folderURL = pFolderURL;
			
			m_textures = new Texture[pPictureCount];
			m_streams = new WWW[pPictureCount];
		}

        private int MAX_STREAMS {
            get {
                if(Application.loadedLevel == 0) {
                    return MAX_STREAMS_MENU;
                }
                else {
                    return MAX_STREAMS_GAME;
                }
            }
        }
	
	    private int TEX_IDLE_FRAMES {
            get {
                if(Application.loadedLevel == 0) {
                    return TEX_IDLE_FRAMES_MENU;
                }
                else {
                    return TEX_IDLE_FRAMES_GAME;
                }
            }
        }
	
		/// <summary>
		/// Scans only slots that have no texture yet, and stops at the first slot with no stream. A
		/// finished stream with an error fails the whole clip. Because m_lastTexLoadFrame is set to
		/// the current frame, at most one stream is converted per call. Later finished streams in
		/// the same call are counted in loadedCounter.
		/// </summary>
		public override void UpdateLoadingState() {
			if(m_isFailed || m_isReady) {
                return;
            }
			
			int loadedCounter = 0;
			int startIndex = -1;
			int streamNotDoneCount = 0;
			
			for(int i = 0; i < m_streams.Length; i++) {
				if(m_textures[i] == null) {
					if(m_streams[i] == null) {
						startIndex = i;
						break;
					}
					else if(!m_streams[i].isDone) {
						streamNotDoneCount++;
					}
					else if(m_streams[i].error != null) {
						m_isFailed = true;
						Debug.Log("PictureVideoPlayer: Clip: " + m_streams[i].error);
					}
					else if(Application.loadedLevel == 0 && m_lastTexLoadFrame + TEX_IDLE_FRAMES < Time.frameCount) {
						m_textures[i] = m_streams[i].texture;
						m_streams[i].Dispose();
						m_streams[i] = null;
						DontDestroyOnLoad(m_textures[i]);
						m_lastTexLoadFrame = Time.frameCount;
					}
					else {
						loadedCounter++;
					}
				}
			}
			
			if(startIndex != -1) {
				// For example, in scene 0 with 1 stream in flight, 2 new streams open, at
				// startIndex and startIndex + 1, limited by the array end.
				int newStreamCount = MAX_STREAMS - streamNotDoneCount;
				if(newStreamCount > 0) {
					for(int i = 0; i < newStreamCount && (startIndex + i) < m_streams.Length; i++) {
						m_streams[i + startIndex] = new WWW(m_folderURL + "/" + (i + startIndex) + ".jpg"); 
					}
				}
			}
			else if(streamNotDoneCount == 0 && loadedCounter == 0) {
				m_isReady = true;
				
				// == 0 then we have loaded all textures
			}
		}
	}
	
	private class IntroClip : Clip {
		public IntroClip() {
			// Builds 120 frames, 40 of each picture, so each picture shows for 1.6 s at 25 fps.
			// The clip is ready as soon as it is constructed.
			int ANIMATION_FRAMES = 40;
			
			m_textures = new Texture[ANIMATION_FRAMES * 3];
			
			for(int i = 0; i < ANIMATION_FRAMES; i++) {
				m_textures[i] = (Texture) Resources.Load(LOADING_IMAGE);
			}
			
			for(int i = ANIMATION_FRAMES; i < ANIMATION_FRAMES * 2; i++) {
				m_textures[i] = (Texture) Resources.Load("Textures/gglogo");
			}
			
			for(int i = ANIMATION_FRAMES * 2; i < ANIMATION_FRAMES * 3; i++) {
				m_textures[i] = (Texture) Resources.Load("Textures/hbfacelogo");
			}
			
			this.m_isReady = true;
		}
		
		public override void UpdateLoadingState() {
			// dummy
		}
	}

    private const string LOADING_IMAGE = "Textures/freebord_cube";
    /// <summary>
    /// The 0.001 s menu interval means loading advances on practically every frame in scene 0. In
    /// game scenes it advances every 0.25 s.
    /// </summary>
    private const float REFRESH_TIME_MENU = 0.001f;
	private const float REFRESH_TIME_GAME = 0.25f;
    private const float FRAME_RATE = 25.0f;
    private const float FRAME_TIME = 1.0f / FRAME_RATE;
	
	private static PictureVideoPlayer s_instance;
	
	/// <summary>
	/// The first access creates a GameObject that survives scene loads. Awake runs inside
	/// AddComponent, so the clip list exists before the instance is returned.
	/// </summary>
	public static PictureVideoPlayer Instance{
		get {
			if(s_instance == null) {
				GameObject go = new GameObject("PictureVideoPlayer");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<PictureVideoPlayer>();
			}
			return s_instance;
		}
	}
	
	private float m_lastRefreshTime;
	private int m_currClipIndex;
	private int m_currFrameIndex; 
	/// <summary>
	/// This is the real time up to which frames have been consumed. It is not a frame duration.
	/// </summary>
	private float m_frameTime;
	
	private bool m_allClipsLoaded;
	
	private Clip[] m_clipList;

    public float REFRESH_TIME {
        get {
            if(Application.loadedLevel == 0) {
                return REFRESH_TIME_MENU;
            }
            else {
                return REFRESH_TIME_GAME;
            }
        }
    }

	void Awake() {
		m_frameTime = Time.realtimeSinceStartup;
		// Clip 0 must stay the intro clip. GetCurrentPicture checks its readiness and wraps back
		// to it.
		m_clipList = new Clip[5];
		
		m_clipList[0] = new IntroClip();
		m_clipList[1] = new WWWClip("http://videos.example/FreebordTheGameVideos/RiderA1/", 115);
		m_clipList[2] = new WWWClip("http://videos.example/FreebordTheGameVideos/RiderA2/", 148);
		m_clipList[3] = new WWWClip("http://videos.example/FreebordTheGameVideos/RiderB1/", 63);
		m_clipList[4] = new WWWClip("http://videos.example/FreebordTheGameVideos/RiderB2/", 76);
	}
	
	void Update() {
		// Only the first clip that is neither ready nor failed is advanced on each refresh. When
		// the scan reaches the last index with nothing pending, loading stops permanently.
		if(!m_allClipsLoaded && m_lastRefreshTime + REFRESH_TIME < Time.realtimeSinceStartup) {
			for(int i = 0; i < m_clipList.Length; i++) {
				if(!m_clipList[i].m_isReady && !m_clipList[i].m_isFailed) { //<-- a failed clip is skipped
					m_clipList[i].UpdateLoadingState();
					break;
				}
				else if(i == m_clipList.Length - 1) {
					m_allClipsLoaded = true;
				}
			}
			
			m_lastRefreshTime = Time.realtimeSinceStartup; 
		}
	}
	
	public void Pause() {
		// you need to make sure that every time you call this, you call GetCurrentPicture() after
		// because m_frameTime wont be updated if we are in default mode and you break this function's contract
		m_frameTime = Time.realtimeSinceStartup;
	}
	
	public Texture GetCurrentPicture() {
		
		if(!m_clipList[0].m_isReady) {
			// to prevent time fast forward
		    m_frameTime = Time.realtimeSinceStartup;
			return (Texture) Resources.Load(LOADING_IMAGE);
		}
		
		// The loop catches up in whole frames. For example, 0.1 s after m_frameTime it advances 2
		// frames and carries the remaining 0.02 s forward.
		while(m_frameTime + FRAME_TIME < Time.realtimeSinceStartup) {
			m_frameTime += FRAME_TIME;
			m_currFrameIndex++;
			
			if(m_currFrameIndex >= m_clipList[m_currClipIndex].m_textures.Length) {
				m_currFrameIndex = 0;
				m_currClipIndex++;
				
				// Clips still loading or failed are skipped. Running past the last clip wraps to
				// clip 0.
				while(m_currClipIndex < m_clipList.Length && !m_clipList[m_currClipIndex].m_isReady) {
					m_currClipIndex++;					
				}
				if(m_currClipIndex == m_clipList.Length) {
					m_currClipIndex = 0; 
				}
			}
		}
		
		return m_clipList[m_currClipIndex].m_textures[m_currFrameIndex];
	}
}
