/*
 * Draws the immediate-mode main menu and runs a small state machine over a main screen, a controls
 * picture, a credits list and a timed fade before a scene load. On the main screen, OnGUI calls
 * showLevelSelection. That method returns a row index into four parallel arrays: names, previews,
 * scene IDs and colors. Any index other than -1 is mapped to a scene ID and starts the fade.
 * Quality and volume choices are kept in static fields, so other code can still read them through
 * the static properties after this scene is gone. Button clicks and hover sounds go through
 * GUISoundButton to UtilityGUI.
 */
using UnityEngine;

/// <summary>
/// The required AudioSource backs the `audio` property used by GUISoundButton and by the hover
/// sound in showLevelSelection.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class GUIMainMenu : MonoBehaviour {

	/// <summary>
	/// The fade length is measured in real seconds against Time.realtimeSinceStartup, so it still
	/// completes when Time.timeScale is 0.
	/// </summary>
	private const float LOAD_LEVEL_FADE_TIME = 0.2f;

	private const int BUTTON_WIDTH = 165;
    /// <summary>
    /// BUTTON_HEIGHT is also the row pitch inside the scroll view, so the 18 rows make a content
    /// height of 40 * 18 = 720.
    /// </summary>
    private const int BUTTON_HEIGHT = 40;

    private const int BOX_LEFT = 20;
    private const int BOX_TOP = 40;
	private const int BOX_WIDTH = 450;
    /// <summary>
    /// BOX_HEIGHT also bounds the row visibility test in showLevelSelection, so changing it changes
    /// how many rows are drawn.
    /// </summary>
    private const int BOX_HEIGHT = 260;
	private const int SCROLL_WIDTH = 30;
	
	/// <summary>
	/// Row buttons start at x = 255 inside the scroll view, leaving the 250-pixel-wide column at x
	/// = 0 for the preview picture.
	/// </summary>
	private const int BUTTON_OFFSET_LEFT = 255;

	public AudioClip SoundButtonClick;
	public AudioClip SoundButtonOver;
	
	/// <summary>
	/// While in LOAD_LEVEL, only the fade tint is applied and none of the screens are drawn.
	/// </summary>
	private enum State { MAIN_SCREEN, CONTROLS_SCREEN, CREDITS_SCREEN, LOAD_LEVEL}
	private State m_state = State.MAIN_SCREEN;
	private Vector2 m_scrollPos = Vector2.zero;
	private float m_levelLoadStartTime;
	/// <summary>
	/// This holds a scene index for Application.LoadLevel taken from m_levelIDs, not a row index.
	/// </summary>
	private int m_levelToLoad = -1;

	/// <summary>
	/// This field and m_previewTexName together throttle the hover sound. It plays only when a
	/// different preview is hovered, and at most once per 0.02 s.
	/// </summary>
	private float m_lastScrollOverSound;
	private string m_previewTexName = string.Empty;
	
	/// <summary>
	/// This is an index into m_tips, chosen once in Start.
	/// </summary>
	private int m_currTip;
	private GUIStyle m_headerStyle;
	
	/// <summary>
	/// These fields are static so their values survive scene loads. s_volume is pushed to
	/// AudioListener.volume on every main-screen GUI call.
	/// </summary>
	private static bool s_isLowQuallity = false;
	private static float s_volume = 0.75f;
	
	public static bool IsLowQuallity {
		get {
            return s_isLowQuallity;
        }	
	}
	
	public static float Volume {
		get {
            return s_volume;
        }	
	}

    /// <summary>
    /// Index i of m_buttonNames, m_previewNames, m_levelIDs and m_colors describes the same row,
    /// and each array holds 18 entries, so edit them together. Entries starting with "Label:" are
    /// headings that cannot be clicked. Their matching slots hold an empty preview name and scene
    /// ID -1.
    /// </summary>
    string[] m_buttonNames = new string[]{ "Label:Learn To Ride",
	                                       "Landing Assistance",
                                           "Speed Control",
										   "Label:Easy As Pie",
										   "Easygoing Avenue",
										   "Petit Park",
										   "Traffic Road",
										   "Label:Medium Like A Steak",
										   "Stairway Street",
										   "Big Park",
										   "Mega Park",
										   "Mega Pipe",
										   "Label:Hard As A Rock",
										   "Crazy Road",
										   "Freebord City",
										   "Crazy Hills",
										   "The Loop",
										   "City of Darkness" };
	
	/// <summary>
	/// These names are only read for clickable rows, so the empty heading slots are never loaded.
	/// </summary>
	string[] m_previewNames = new string[]{ string.Empty,
											"preview_L2R_LandingAssistance",
											"preview_L2R_SpeedControl",
											string.Empty,
										    "preview_EasygoingAvenue",
										    "preview_8",
										    "preview_9",
											string.Empty,
										    "preview_1",
										    "preview_0",
										    "preview_4",
										    "preview_6",
											string.Empty,
										    "preview_2",
										    "preview_3",
										    "preview_5",
										    "preview_7",
											"preview_14" };
	
	/// <summary>
	/// For example, clicking "Big Park" at row 9 sets m_levelToLoad to 10.
	/// </summary>
	int[] m_levelIDs = new int[]{ -1,
								  12,
								  11,
								  -1,
								  13,
								  2,
								  3,
								  -1,
								  9,
								  10,
								  4,
								  7,
								  -1,
								  8,
								  6,
								  5,
								  1,
								  14 };
		
	/// <summary>
	/// Each color is set as GUI.color before its row is drawn and reset to white afterwards, so the
	/// tint does not leak into later widgets.
	/// </summary>
	Color[] m_colors = new Color[]{ Color.green,
									Color.green,
                                    Color.green,
									Color.yellow,
									Color.yellow,
									Color.yellow,
									Color.yellow,
									Color.red,
									Color.red,
									Color.red,
									Color.red,
									Color.red,
									new Color(1, 0, 0.73f, 1),
									new Color(1, 0, 0.73f, 1),
									new Color(1, 0, 0.73f, 1),
									new Color(1, 0, 0.73f, 1),
									new Color(1, 0, 0.73f, 1),
									new Color(1, 0, 0.73f, 1) };

	string[] m_tips = new string[]{ "Game tip:\nHold space in quater ramps to gain speed",
									"Game tip:\nPress 'Ctrl' + 'Arrow Up' to spin freely",
								    "Game tip:\nPress 'R' to restart the level",
									"Game tip:\nThis jump will be hard to land?\nDont touch the 'Arrow Keys' and let the landing assistance do the job!",
									"Game tip:\nYou are to fast for this hard ramp?\nPress 'Down Key' and lean back!" };
	
	
	
	void Start() {
		// A missing clip is only logged. Start still goes on to build the header style.
		if(SoundButtonClick == null || SoundButtonOver == null) {
			Debug.LogError("GUIMainMenu: sounds are not set properly!");
		}
		
		m_headerStyle = new GUIStyle();
		m_headerStyle.alignment = TextAnchor.MiddleCenter;
		m_headerStyle.normal.textColor = Color.green;
		m_headerStyle.fontStyle = FontStyle.Bold;
		m_headerStyle.fontSize = 19;
		
		// The integer overload of Random.Range excludes the maximum, so this yields 0 to 4.
		m_currTip = Random.Range(0, m_tips.Length);
	}

	void OnGUI() {
		// The skin is loaded again on every GUI call, not cached.
		GUI.skin = (GUISkin) Resources.Load("FBGUISkin");
		
		if(m_state == State.LOAD_LEVEL) {
			// The tint moves from white to gray over the fade. For example, 0.1 s after the click
			// it is halfway gray, and once 0.2 s have passed the scene load is requested.
			if(m_levelLoadStartTime + LOAD_LEVEL_FADE_TIME <= Time.realtimeSinceStartup) {
				GUI.color = Color.gray;
				Application.LoadLevel(m_levelToLoad);
			}
			else {
				GUI.color = Color.Lerp(Color.white, Color.gray, (Time.realtimeSinceStartup - m_levelLoadStartTime) / LOAD_LEVEL_FADE_TIME);
			}
		}
		
		// Once the fade starts, none of the menu is drawn again.
		if(m_state != State.LOAD_LEVEL) {
			switch(m_state) {
				case State.MAIN_SCREEN:
					Rect bgRect = new Rect(0, 0, Screen.width, Screen.height);
					GUI.Box(bgRect, string.Empty); 
				
					Rect labelRect = new Rect(0, 0, Screen.width, BOX_TOP);
					GUI.Label(labelRect, "Freebord The Game", m_headerStyle);
				
					Rect leftPicRect = new Rect(217, 3.5f, 61, 35);
					GUI.DrawTexture(leftPicRect, (Texture) Resources.Load("Textures/FreebordTP"));
				
					// This mirrors the left picture's offset from the right edge: x = Screen.width
					// - 217 - 60.
					Rect rightPicRect = new Rect(Screen.width - leftPicRect.xMin - 60, 3.5f, 35, 35);
					GUI.DrawTexture(rightPicRect, (Texture) Resources.Load("Textures/Face"));
				
					// The selection only switches state. The rest of the main screen is still
					// drawn during this call, and the fade begins on the next call.
					int level = showLevelSelection();
					if(level != -1) {
						m_levelToLoad = m_levelIDs[level];
						m_levelLoadStartTime = Time.realtimeSinceStartup;
						m_state = State.LOAD_LEVEL;
					}
				
					// The right panel starts at x = 480, just past the left box (20 + 455 = 475),
					// and stretches to 20 pixels from the right screen edge.
					float boxlb_x = 480;
					float boxlb_width = Screen.width - boxlb_x - 20;
					float boxlb_height = 270;

					Rect boxRectLB = new Rect(boxlb_x, BOX_TOP, boxlb_width, boxlb_height);
					GUI.Box(boxRectLB, string.Empty); 
				
				    float spc = 10;
					KongregateAPI kAPI = KongregateAPI.Instance;
				    // A signed-in user (nonzero UserId) gets a greeting. Otherwise the button asks
				    // the hosting page, through ExternalCall, to open its sign-in box.
				    if(kAPI != null && kAPI.IsKongregate && kAPI.UserId != 0) {
				        GUI.Label(new Rect(boxlb_x + spc, 50, boxlb_width - 2*spc, 40), "Hello\n" + kAPI.UserName, "HelloUserName");
				    }
				    else {
				        if(GUISoundButton(new Rect(boxlb_x + spc, 50, boxlb_width - 2*spc, 40), "Sign in to Kongregate", true)) {
				            Application.ExternalCall("kongregate.services.showSignInBox");
				        }
				    }

					// The two toggles act as a radio pair. Their state is derived from the current
					// quality level on every call, so clicking the toggle that is already on has
					// no lasting effect. Only a click on the other toggle changes QualitySettings.
					bool isHighQuallity = QualitySettings.currentLevel == QualityLevel.Fantastic;
					s_isLowQuallity = !isHighQuallity; 
					bool highQua = GUI.Toggle(new Rect(boxlb_x + spc, 100, 26, 26), isHighQuallity, string.Empty);
					GUI.Label(new Rect(boxlb_x + spc + 30, 100, 100, 26), "High Quality", isHighQuallity ? "ToggleLabelSelected" : "ToggleLabelNormal");
					bool lowQua = GUI.Toggle(new Rect(boxlb_x + spc + 140, 100, 26, 26), !isHighQuallity, string.Empty);
					GUI.Label(new Rect(boxlb_x + spc + 170, 100, 100, 26), "Low Quality", !isHighQuallity ? "ToggleLabelSelected" : "ToggleLabelNormal");

					
					if(lowQua && isHighQuallity) {
						QualitySettings.currentLevel = QualityLevel.Fastest;
						s_isLowQuallity = true;
					}
					else if(highQua && !isHighQuallity) {
						QualitySettings.currentLevel = QualityLevel.Fantastic;
						s_isLowQuallity = false;
					}

					// The slider runs from 0 to 1, and 0 silences the listener.
					s_volume = GUI.HorizontalSlider(new Rect(boxlb_x + spc, 156, 126, 32), s_volume, 0.0f, 1.0f);
					AudioListener.volume = s_volume;
					GUI.Label(new Rect(boxlb_x + spc + 140, 156, 100, 32), "Audio Volume", "ToggleLabelNormal");

					// These buttons sit at the bottom of the right panel: y = 40 + 270 - 100 = 210
					// for Controls and 260 for Credits.
					if(GUISoundButton(new Rect(boxlb_x + spc, BOX_TOP + boxlb_height - 100, boxlb_width - 2*spc, 40), "Controls", true)) {
						m_state = State.CONTROLS_SCREEN;
					}
					if(GUISoundButton(new Rect(boxlb_x + spc, BOX_TOP + boxlb_height - 50, boxlb_width - 2*spc, 40), "Credits", true)) {
						m_state = State.CREDITS_SCREEN;
					}
					
					showTipBox();
				
					break;
				case State.CONTROLS_SCREEN:
					// The controls picture is stretched over the whole screen. The back button's
					// size and position are fractions of the screen, so it scales with it.
					GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), (Texture) Resources.Load("Textures/Controls"), ScaleMode.StretchToFill);
					if(GUISoundButton(new Rect(Screen.width * 0.7f, Screen.height * 0.82f, Screen.width * 0.2f, Screen.height * 0.085f), "Back to menu", true)) {
						m_state = State.MAIN_SCREEN;
					}
					break;
				case State.CREDITS_SCREEN:
					// The same texture is drawn twice, each copy filling half the screen width.
					GUI.DrawTexture(new Rect(0, 0, Screen.width / 2f, Screen.height), (Texture) Resources.Load("Textures/Skybox/Space"));
					GUI.DrawTexture(new Rect(Screen.width / 2f, 0, Screen.width / 2f, Screen.height), (Texture) Resources.Load("Textures/Skybox/Space"));
				
					GUILayout.Label("Freebord The Game, developed by: Jonas Feldberg", "Credits", GUILayout.Width(Screen.width));
					// GUILayout stacks these labels from the top down. The empty labels styled
					// "CreditsBreak" only add vertical space between entries.
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
				
					GUILayout.Label("Great thanks for help to:", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
				
					GUILayout.Label("Lukas Brenner", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("main assistant level design and PR", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("Tom Keller", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("main assistant PR", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
				
					GUILayout.Label("Mats Hollbach", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("hosted ingame scores", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("Felix Dornau", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("hosted real freebording videos", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("Nico Varenholt", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("helped with GUI and sound", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("Sam Ridley", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("helped with level design", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("Freebord-Germany Forum & International Freebord Forum", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("thanks for all the feedback and feature suggestion\nRIP International FB-Forum (2004-2011) hacked to death", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("The Freesound Project (http://www.freesound.org)", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("Thanks for your sounds guys: sounduser01, sounduser02, sounduser03, sounduser04, sounduser05, sounduser06, sounduser07, sounduser08,\nsounduser09, sounduser10, sounduser11, sounduser12, sounduser13, sounduser14, sounduser15, sounduser16, sounduser17, sounduser18", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
					GUILayout.Label("www.grungetextures.com", "Credits", GUILayout.Width(Screen.width));
					GUILayout.Label("too many textures...", "CreditsSmall", GUILayout.Width(Screen.width));
					GUILayout.Label(string.Empty, "CreditsBreak", GUILayout.Width(Screen.width));
					
				    if(GUISoundButton(new Rect(Screen.width * 0.5f - 50, Screen.height * 0.92f, 100, 30), "Back to menu", true)) {
						m_state = State.MAIN_SCREEN;
					}
					break;
			}
		}
	}

    void OnLevelWasLoaded(int level) {
		// The time scale is reset so that each loaded scene starts at normal speed.
		Time.timeScale = 1;
		
		UtilityGUI.GUISoundButtonOnLevelWasLoaded();
    }
	
	/// <summary>
	/// Passing false sends a null hover clip. Level rows use this because showLevelSelection plays
	/// its own throttled hover sound.
	/// </summary>
	bool GUISoundButton(Rect pRect, string pText, bool pWithOverSound) {
		AudioClip overSound = SoundButtonOver;
		if(!pWithOverSound) {
			overSound = null;
		}
		
		return UtilityGUI.GUISoundButton(pRect, pText, SoundButtonClick, overSound, audio);
	}
	
	void showTipBox() {

		// The tip box starts at y = 40 + 275 = 315 and fills the height left above a 20-pixel
		// bottom margin.
		float boxTipY = BOX_TOP + 275;

		Rect boxTipRect = new Rect(BOX_LEFT, boxTipY, Screen.width - 2 * BOX_LEFT, Screen.height - boxTipY - BOX_LEFT);
		GUI.Box(boxTipRect, m_tips[m_currTip]);
	}
	
	/// <summary>
	/// The method returns the index of the row clicked in this call, or -1 if none was clicked. It
	/// also draws either the hovered row's preview or the rotating picture.
	/// </summary>
	int showLevelSelection() {
		
		int selectedLevel = -1;
		
		Rect boxRect = new Rect(BOX_LEFT, BOX_TOP, BOX_WIDTH + 5, BOX_HEIGHT + 10);
		GUI.Box(boxRect, string.Empty);
		
		// The content width is 0, so only vertical scrolling is offered over the 720-pixel content
		// height.
		m_scrollPos = GUI.BeginScrollView(new Rect(30, BOX_TOP + 10, BOX_WIDTH - 10, BOX_HEIGHT - 10), 
									  m_scrollPos, new Rect(0, 0, 0, BUTTON_HEIGHT * m_buttonNames.Length));
		
		bool previewDone = false;
				
		for(int i = 0; i < m_buttonNames.Length; i++) {
			// A row is skipped unless it lies fully inside the visible window. With no scroll, row
			// 6 ends at 280, which is more than 260 - 10, so only rows 0 to 5 are drawn.
			if(m_scrollPos.y > (BUTTON_HEIGHT * i) || BUTTON_HEIGHT * (i + 1) > (BOX_HEIGHT + m_scrollPos.y) - 10) {
				continue;
			}
						
			Rect buttRect = new Rect(BUTTON_OFFSET_LEFT, BUTTON_HEIGHT * i, BUTTON_WIDTH, BUTTON_HEIGHT);
			
			GUI.color = m_colors[i];
			 
			if(m_buttonNames[i].Contains("Label:")) {
				// The 6 removed characters are the "Label:" prefix.
				string labelString = m_buttonNames[i].Substring(6);
				GUI.Box(buttRect, labelString);
				GUI.color = Color.white;
			}
			else {
				if(GUISoundButton(buttRect, m_buttonNames[i], false)) {
					selectedLevel = i;
				}
				
				GUI.color = Color.white;
				
				
				// The mouse test uses screen coordinates. The row rectangle is shifted by the
				// scroll view origin (30, 50) and by the scroll offset. The previewDone flag lets
				// only the first hovered row draw a preview.
				if(!previewDone && UtilityGUI.IsMouseOverRect(boxRect) && 
				   UtilityGUI.IsMouseOverRect(new Rect(BOX_LEFT + 10 + BUTTON_OFFSET_LEFT, BOX_TOP + 10 + (BUTTON_HEIGHT) * i - m_scrollPos.y, BUTTON_WIDTH, BUTTON_HEIGHT))) {
					
					string textureName = "Textures/Level Preview/" + m_previewNames[i];
					Texture previewTexture = (Texture) Resources.Load(textureName);
					// Drawing at y = m_scrollPos.y inside the scrolled content keeps the preview
					// pinned to the top of the view while the list moves.
					GUI.DrawTexture(new Rect(0, m_scrollPos.y, 250, 250), previewTexture, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(0, m_scrollPos.y, 250, 250), (Texture) Resources.Load("Textures/Level Preview/preview_border"), ScaleMode.StretchToFill);
					
					previewDone = true;
					
					// over sound
					
					if((m_lastScrollOverSound + 0.02f < Time.realtimeSinceStartup) && (m_previewTexName != textureName)) {
						audio.PlayOneShot(SoundButtonOver, 0.15f);
						m_lastScrollOverSound = Time.realtimeSinceStartup;
						m_previewTexName = textureName;
					}
				}
			}
		}
		
		if(!previewDone) {
			GUI.DrawTexture(new Rect(0, m_scrollPos.y, 250, 250), (Texture) Resources.Load("Textures/Face"), ScaleMode.StretchToFill, false);
			// The rotating picture is drawn over the face texture, which shows wherever it does
			// not cover.
			GUI.DrawTexture(new Rect(0, m_scrollPos.y, 250, 250), PictureVideoPlayer.Instance.GetCurrentPicture(), ScaleMode.ScaleAndCrop);
			GUI.DrawTexture(new Rect(0, m_scrollPos.y, 250, 250), (Texture) Resources.Load("Textures/Level Preview/preview_border"), ScaleMode.StretchToFill);
		}
		else {
			// pause the image rotation
			PictureVideoPlayer.Instance.Pause();
		}
		
		GUI.EndScrollView();
		
		return selectedLevel;
	}
}
