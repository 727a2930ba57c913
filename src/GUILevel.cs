/*
 * Runs the in-level HUD and the end-of-level flow. Other scripts push scores and the level end
 * through static methods. Update copies that static state into instance fields, counts the
 * displayed score up toward the real one and plays the counting sounds. OnGUI draws the timer, the
 * score and trick text, and the restart and menu buttons; after the level ends, it hands the
 * screen to a GUIHighScores instance. The static fields are reset in OnLevelWasLoaded; Update also
 * tracks a low frame rate and unmutes audio shortly after the level starts.
 */
using UnityEngine;

public class GUILevel : MonoBehaviour
{
    private const float LOAD_LEVEL_FADE_TIME = 0.2f;
    /// <summary>
    /// Bonus multiplier applied to the fraction of level time left; see getTimeBonus.
    /// </summary>
    private const float MAX_TIME_MULTIPLYER = 5f;
    private const float BLINK_TIME = 0.25f;
	private const float BLINK_FONT_INC = 25f;

    /// <summary>
    /// Points per real second by which the shown score climbs toward the wanted score.
    /// </summary>
    private const float SCORE_COUNTER_SPEED = 2500;

    /// <summary>
    /// A one-second window with at most this many frames counts as slow.
    /// </summary>
    private const int MIN_FPS = 27;
    /// <summary>
    /// Seconds of slow windows before the low-FPS notice starts to fade in.
    /// </summary>
    private const float MIN_FPS_TIME_BEFORE_MESSAGE = 3f;


	/// <summary>
	/// Level length in seconds; the timer counts down from this value.
	/// </summary>
	public float LevelTime = 1*60;

	//Sounds
	public AudioClip SoundButtonClick;
	public AudioClip SoundButtonOver;
    public AudioClip SoundScore;
    public AudioClip SoundScoreHard;
    public AudioSource SoundSourceScoreHard;
	
	//Used to activate "Blink" effect on report a score
	private static int s_lastScore = 0;
    private static string s_latestTrick = null;
    private static int s_latestTrickScore;
    private static int s_bestTrickScore;
    /// <summary>
    /// Starts far in the past, so the blink check in OnGUI stays false until the first report.
    /// </summary>
    private static float s_lastScoreReportTime = -100f;
    /// <summary>
    /// Set once the level has ended or timed out; Update copies the static values for that frame
    /// only and then freezes them.
    /// </summary>
    private bool m_lastScoreReportFramePassed = false;
    private float m_lastScoreReportTime;

    //End Level Results
    private static string s_score = "0";
    private string m_score = "0";
	/// <summary>
	/// Counter shown on screen as text; it is raised each frame toward getScoreWithTimeBonus().
	/// </summary>
	private string m_showScore = "0";

    private static string s_bestTrick = string.Empty;

    private static bool s_isLevelFinished = false;
    /// <summary>
    /// Stays -1 until OnGUI records the level time at which the level finished.
    /// </summary>
    private float m_finishTime = -1;

    private static bool s_isTimeOut = false;
    private bool m_isTimeOut = false;

    private string m_latestTrick = null;
    private float m_lastRealTime = 0;
    private float m_realDeltaTime;

    private float m_listenerRealTime;

    private float m_lastScoreCountSoundTime = 0;

    private static bool s_openScores;
    /// <summary>
    /// Set when the score list is closed, so Update does not open the windows again while
    /// s_openScores is still true.
    /// </summary>
    private bool m_scoresClosed;
    /// <summary>
    /// True selects the results dialog and false selects the top-ten list; it is cleared when the
    /// dialog closes.
    /// </summary>
    private bool m_isInTop10;
    private GUIHighScores m_highScoreGUI;
    /// <summary>
    /// Counts OnGUI calls after the score windows are created; the windows appear only once it
    /// passes 60.
    /// </summary>
    private int m_stableFramesCount = 0;




    //GUI Level core features
    private int m_levelToLoad = -1; //level to load
    private GameObject m_player;
    private float m_levelLoadStartTime;

    //Low FPS
    private float m_minFPSTime = 0;
    private int m_FPSCounter = 0;
    private float m_timePassed = 0f;

    //Report score
    public static void ReportScore(string pScore, string pLatestTrick)
    {
        int newScore = int.Parse(pScore);

        // The trick score is the change in total since the last report; going from 1200 to 1500
        // scores the trick as 300.
        s_latestTrickScore = newScore - s_lastScore;

        // Uses a strict comparison, so a later trick with an equal score keeps the earlier name.
        if (s_latestTrickScore > s_bestTrickScore)
        {
            s_bestTrickScore = s_latestTrickScore;
            s_bestTrick = pLatestTrick;
        }

        s_lastScore = newScore;

        s_score = pScore;
        s_latestTrick = pLatestTrick;
        // Real time is used so the blink in OnGUI is unaffected by timeScale changes such as
        // SlowMotion.
        s_lastScoreReportTime = Time.realtimeSinceStartup;
    }
    public static void EndLevel()
    {
        s_isLevelFinished = true;
        // Update reacts to s_openScores by creating the score windows on its next run.
        s_openScores = true;
    
    }
    
    //Time out
    public static bool IsTimeOut()
    {
        return s_isTimeOut;
    }

	// Use this for initialization
	void Start () 
	{		
        m_listenerRealTime = Time.realtimeSinceStartup;
        // Audio stays muted until Update restores GUIMainMenu.Volume 0.5 real seconds later.
        AudioListener.volume = 0f;
        //Debug
		if(SoundButtonClick == null || SoundButtonOver == null || SoundScore == null || SoundScoreHard == null || SoundSourceScoreHard == null)
		{
			Debug.LogError("GUILevel: sounds are not set properly!");
		}

        if (GUIMainMenu.IsLowQuallity) {
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            RenderSettings.fog = true;
            // Fog uses the camera's clear colour, so distant geometry fades into the solid
            // background.
            RenderSettings.fogColor = Camera.main.backgroundColor;
            RenderSettings.fogDensity = 0.0075f;

            // Set shaders to low quallity mode.
            foreach (Object o in GameObject.FindObjectsOfType(typeof(GameObject)))
            {
                // Applied to every GameObject found at level start; objects created later are not
                // converted.
                UtilityGameObject.SetObjectToLowQuallity((GameObject)o);
            }
            // Set far to 250 in low quallity mode.
            Camera.main.far = 250;
        }
        else
        {
            RenderSettings.fog = false;
        }		
	}
	
	// Update is called once per frame
	void Update () 
    {        
        //Count FPS
        m_FPSCounter += 1;
        m_timePassed += Time.deltaTime;
        m_minFPSTime += Time.deltaTime;
        // Once per accumulated second, a good frame count resets the slow timer; if that second
        // had 27 or fewer frames, m_minFPSTime keeps growing across windows.
        if (m_timePassed >= 1) {
            if (m_FPSCounter > MIN_FPS) {
                m_minFPSTime = 0;
            }            
            m_timePassed = 0;
            m_FPSCounter = 0;
        }
        //Count real times independent of any timescale
        m_realDeltaTime = Time.realtimeSinceStartup - m_lastRealTime;
        m_lastRealTime = Time.realtimeSinceStartup;
        // Capped so that a long stall, such as a level load, cannot jump the score counter by a
        // large amount in one frame.
        m_realDeltaTime = Mathf.Min(m_realDeltaTime, Time.maximumDeltaTime);
        // -1 marks the volume as already restored, so this runs only once.
        if (m_listenerRealTime != -1 && m_listenerRealTime + 0.5f < Time.realtimeSinceStartup)
        {
            AudioListener.volume = GUIMainMenu.Volume;
            m_listenerRealTime = -1;
        }

        //Fix last score and latest trick
        if ((!m_isTimeOut && !s_isLevelFinished) || !m_lastScoreReportFramePassed)
        {
            m_lastScoreReportTime = s_lastScoreReportTime;
            m_score = s_score;
            m_latestTrick = s_latestTrick;

        }
        
        if (m_isTimeOut || s_isLevelFinished)
        {
            m_lastScoreReportFramePassed = true;
        }

        //Open highscores GUI
        if (!m_scoresClosed && s_openScores && m_highScoreGUI == null)
        {
            // Created once per level end; m_scoresClosed stops it from being recreated after the
            // list closes.
            m_highScoreGUI = new GUIHighScores(SoundButtonClick, SoundButtonOver, this.audio);
            m_isInTop10 = true;
        }

        // R restarts the level only while no score window is active.
        if (m_highScoreGUI == null && Input.GetKeyUp(KeyCode.R))
        {
            Application.LoadLevel(Application.loadedLevel);
        }


        //Update showed score
        string wantedScore = getScoreWithTimeBonus();
		int wanted = int.Parse(wantedScore);
		int shown = int.Parse(m_showScore);

		// At 50 frames per second, m_realDeltaTime is 0.02, so the counter gains 50 points per
		// frame; once the next step would reach the target, the counter snaps to it.
		if(shown + (int)(SCORE_COUNTER_SPEED * m_realDeltaTime) >= wanted) 
        {
            //Count is done, show correct score
			m_showScore = wantedScore;

			if(SoundSourceScoreHard.isPlaying)
			{
				if(SoundSourceScoreHard.volume == 0)
				{
					SoundSourceScoreHard.Stop();
				}
				else
				{
					// After counting stops, m_lastScoreCountSoundTime no longer advances, so the
					// volume falls from 0.4 by 0.15 per real second; once it reads 0, the source
					// is stopped.
					SoundSourceScoreHard.volume = 0.4f + (m_lastScoreCountSoundTime - Time.realtimeSinceStartup) * 0.15f;
				}
			}
		}
		else 
        {
            //Count until score is reached (SCORE_COUNTER_SPEED points per second)
			m_showScore = (shown + (int)(SCORE_COUNTER_SPEED * m_realDeltaTime)).ToString();
			// The tick sound plays at most once every 0.04 real seconds while the counter runs.
			if(m_lastScoreCountSoundTime + 0.04f < Time.realtimeSinceStartup)
			{
				audio.PlayOneShot(SoundScore,0.085f);
				m_lastScoreCountSoundTime = Time.realtimeSinceStartup;
			}
            // && binds tighter than ||. During play, the loop sound starts when the gap exceeds
            // 2500 points, about a second of counting; after the level ends, it starts for a trick
            // over 2500 reported within the last 0.5 s.
            if (!s_isLevelFinished && shown + SCORE_COUNTER_SPEED < wanted || (s_isLevelFinished && s_latestTrickScore > SCORE_COUNTER_SPEED && s_lastScoreReportTime + 0.5f > Time.realtimeSinceStartup))
			{
				if(!SoundSourceScoreHard.isPlaying)
				{
					SoundSourceScoreHard.clip = SoundScoreHard;
					SoundSourceScoreHard.Play();
					SoundSourceScoreHard.volume = 0.25f;
				}
			}
		}		
	}

    void OnGUI() 
    {
        // The skin is loaded from Resources on every OnGUI call.
        GUI.skin = (GUISkin)Resources.Load("FBGUISkin");
        if (m_levelToLoad != -1) // if there is a level to load, fedde to gray color the current level and switch and load the new level
        {
            if (m_levelLoadStartTime + LOAD_LEVEL_FADE_TIME <= Time.realtimeSinceStartup)
            {
                GUI.color = Color.gray;
                Application.LoadLevel(m_levelToLoad);
            }
            else
            {
                // 0.1 real seconds after the button press, the tint is halfway between white and
                // gray.
                GUI.color = Color.Lerp(Color.white, Color.gray, (Time.realtimeSinceStartup - m_levelLoadStartTime) / LOAD_LEVEL_FADE_TIME);
            }
        }

        // The score windows replace the whole HUD, including the buttons and the timer.
        if (m_highScoreGUI != null && m_stableFramesCount > 60)
        {
            Rect highscoreWindowRect = new Rect(Screen.width*0.15f, Screen.height*0.15f, Screen.width*0.7f, Screen.height*0.7f);

            if (m_isInTop10)
            {
                // A false result means the dialog was closed, so the next pass shows the top-ten
                // list.
                if (!m_highScoreGUI.ShowLevelEndDialog(highscoreWindowRect, getScoreWithTimeBonus(), getTimeBonus(), s_bestTrick, s_bestTrickScore.ToString()))
                {
                    m_isInTop10 = false;                    
                }
            }
            else
            {
                if (!m_highScoreGUI.ShowScoreList(highscoreWindowRect, Application.loadedLevel))
                {
                    // Clearing the window lets the HUD and the R restart key work again;
                    // m_scoresClosed keeps it from reopening.
                    m_highScoreGUI = null;
                    m_scoresClosed = true;
                }
            }            
        }
        else
        {
            //Wait a second before showing the scores to the player after level end.
            if (m_highScoreGUI != null)
            {
                m_stableFramesCount++;
            }


            //Low FPS notice
            if (!GUIMainMenu.IsLowQuallity && m_minFPSTime >= MIN_FPS_TIME_BEFORE_MESSAGE)
            {                
                // The notice's alpha ramps from 0 to 1 during the second after the 3-second
                // threshold.
                float alpha = Mathf.Min(1f, m_minFPSTime - MIN_FPS_TIME_BEFORE_MESSAGE);
                GUI.color = new Color(1f, 1f, 1f, alpha);
                GUI.Label(new Rect(Screen.width - 300, 5, 300, 20), "LOW FPS:", "LowFPS");
                GUI.Label(new Rect(Screen.width - 300, 25, 300, 20), "Please try setting low quallity in Main Menu...", "LowFPS");
                GUI.color = Color.white;
            }


            //Restart and Main menu buttons
            GUI.Box(new Rect(5, 5, 100, 75), string.Empty);

		    if(GUISoundButton(new Rect(10, 10, 90, 30), "Restart"))
		    {	
                // Only the first press records the fade start and removes the tutorial GUI; a
                // later press only changes the target level.
                if (m_levelToLoad == -1) 
                {
                    m_levelLoadStartTime = Time.realtimeSinceStartup;
                    GameObject.Destroy(GameObject.Find("TutorialGUI"));
                }
			    m_levelToLoad = Application.loadedLevel;
		    }

		    if(GUISoundButton(new Rect(10, 45, 90, 30), "Main Menu"))
		    {
                if (m_levelToLoad == -1)
                {
                    m_levelLoadStartTime = Time.realtimeSinceStartup;
                    Destroy(GameObject.Find("TutorialGUI"));
                }
			    m_levelToLoad = 0;
		    }


            //Timer
		    Rect rect = new Rect(Screen.width/2f - 60, 5, 135, 40);
		    GUI.Box(rect, string.Empty);
		
		    GUIStyle styleText = new GUIStyle();
		    styleText.alignment = TextAnchor.MiddleCenter;
		    styleText.fontSize = 28;

            // This is scaled level time, so the timer slows while SlowMotion lowers timeScale.
            float time = Time.timeSinceLevelLoad;
            if (s_isLevelFinished) 
            {
                if (m_finishTime < 0)
                {
                    // Recorded on the first OnGUI call after EndLevel; getTimeBonus and
                    // getScoreWithTimeBonus rely on this value.
                    m_finishTime = Time.timeSinceLevelLoad;
                    m_lastScoreReportTime = m_finishTime;
                }
                styleText.fontStyle = FontStyle.Bold;
                time = m_finishTime;
            }
            

		    if (time > LevelTime) 
            {
			    styleText.fontStyle = FontStyle.Bold;
			    styleText.normal.textColor = Color.red;
			    // Clamping to 0.015 s over the limit makes the timer show "-00:00:01" instead of
			    // growing.
			    time = LevelTime + 0.015f;

                // m_isTimeOut stops Update from copying new scores; s_isTimeOut is what IsTimeOut
                // reports to other scripts.
                m_isTimeOut = true;
                s_isTimeOut = true;
		    } 
            else if (time > 0.75 * LevelTime) 
            {
			    // With LevelTime 60, the timer is green up to 30 s, yellow up to 45 s and red
			    // after that.
			    styleText.normal.textColor = Color.red;
		    } 
            else if (time > 0.5 * LevelTime) 
            {
			    styleText.normal.textColor = Color.yellow;
		    } 
            else 
            {
			    styleText.normal.textColor = Color.green;
		    }
            // Remaining time is shown as a countdown; only the clamped overrun takes the "-"
            // branch.
            if (LevelTime >= time)
            {
                GUI.Label(rect, getTimeString(LevelTime - time), styleText);
            }
            else
            {
                GUI.Label(rect, "-" + getTimeString(time - LevelTime), styleText);
            }


            //Time out notice or last trick reporting or level end notice
            if (m_isTimeOut || s_isLevelFinished) {
                for (int i = 0; i < 3; i++)
                {
                    GUI.Box(new Rect(0, Screen.height - 150, Screen.width, 130), string.Empty);
                }
                
            }

            GUIStyle reportStyle = new GUIStyle();
            reportStyle.alignment = TextAnchor.MiddleCenter;

            if (m_isTimeOut)
            {
                reportStyle.normal.textColor = Color.red;
                reportStyle.fontSize = 32;
                GUI.Label(new Rect(0, Screen.height - 130, Screen.width, 40), "Time Out", reportStyle);
            }
            else if (!s_isLevelFinished)
            {
                Color reportColor = Color.green;

                reportStyle.fontSize = 32;
                reportStyle.normal.textColor = reportColor;

                // m_latestTrick is null until the first report, so "DROP IN!" is shown at the
                // start.
                if (m_latestTrick != null)
                {
                    GUI.Label(new Rect(0, Screen.height - 40, Screen.width, 40), m_latestTrick, reportStyle);
                }
                else
                {
                    GUI.Label(new Rect(0, Screen.height - 40, Screen.width, 40), "DROP IN!", reportStyle);
                }
            }
            else
            {
                reportStyle.fontSize = 50;
                reportStyle.fontStyle = FontStyle.Bold;
                reportStyle.normal.textColor = styleText.normal.textColor;

                // m_finishTime is the level time at the end, so finishing at 45 s of 60 shows
                // "00:15:00".
                GUI.Label(new Rect(0, Screen.height - 130, Screen.width, 40), "TIME LEFT: " + getTimeString(LevelTime - m_finishTime), reportStyle);
                reportStyle.normal.textColor = Color.green;
            }



            if (m_lastScoreReportTime + BLINK_TIME > Time.realtimeSinceStartup && !s_isLevelFinished)
            {
                // 0.1 s after a report, the factor is 1 - 0.4 = 0.6, so the font grows by 15
                // points; the growth shrinks to 0 at 0.25 s.
                float lastScoreReportDif = 1 - (Time.realtimeSinceStartup - m_lastScoreReportTime) / BLINK_TIME;
				reportStyle.fontSize += (int)(BLINK_FONT_INC * lastScoreReportDif);
            }
            // While the counter is still running, the red channel is forced to 1, so green text
            // turns yellow.
            if (m_showScore != getScoreWithTimeBonus())
            {
                Color tempColor = reportStyle.normal.textColor;
                tempColor.r = 1;
                reportStyle.normal.textColor = tempColor;
            }

            GUI.Label(new Rect(0, Screen.height - 80, Screen.width, 40), "SCORE: " + m_showScore, reportStyle);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // reset static variables
        s_lastScoreReportTime = 0f;
        // Static state outlives the scene, so it is cleared here to keep one level's score and end
        // flags from leaking into the next.
        s_lastScore = 0;
        s_score = "0";
        s_latestTrick = null;

        s_openScores = false;
        s_bestTrickScore = 0;
        s_bestTrick = string.Empty;

        s_isLevelFinished = false;
        s_isTimeOut = false;        

        // Restores normal speed in case a slow-motion effect was active during the load.
        Time.timeScale = 1f;

        UtilityGUI.GUISoundButtonOnLevelWasLoaded();
    }

    private bool GUISoundButton(Rect pRect, string pText)
    {
        return UtilityGUI.GUISoundButton(pRect, pText, SoundButtonClick, SoundButtonOver, this.audio);
    }

    private string getTimeBonus()
    {
        int score = int.Parse(m_score);
        // With LevelTime 60, a finish at 45 s and a score of 1000: (1 - 0.75) * 5 * 1000 = 1250.
        return ((int)((1 - (m_finishTime / LevelTime)) * MAX_TIME_MULTIPLYER * score)).ToString();
    }
    private string getScoreWithTimeBonus()
    {
        if (s_isLevelFinished)
        {
            int score = int.Parse(m_score);
            // The same bonus plus the base score, so the example above gives 2250.
            return ((int)((1 - (m_finishTime / LevelTime)) * MAX_TIME_MULTIPLYER * score + score)).ToString();
        }
        else
            return m_score;

    }
    private static string getTimeString(float pTime)
    {
        // 83.456 seconds gives minutes 1, seconds 23 and hundredths 45, formatted as "01:23:45".
        int minutes = (int)(pTime / 60);
        int seconds = ((int)pTime) % 60;
        int cents = ((int)(pTime * 100)) % 100;

        string minStr = minutes.ToString();
        if (minStr.Length == 1)
        {
            minStr = "0" + minStr;
        }
        string secStr = seconds.ToString();
        if (secStr.Length == 1)
        {
            secStr = "0" + secStr;
        }
        string centStr = cents.ToString();
        if (centStr.Length == 1)
        {
            centStr = "0" + centStr;
        }


        return minStr + ":" + secStr + ":" + centStr;
    }
}
