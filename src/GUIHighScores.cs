/*
 * Draws two end-of-level IMGUI windows and runs the web requests behind them. The results dialog
 * posts the score once for a signed-in Kongregate user, with a SHA-1 token, and submits stats
 * through browser calls. The top-ten list fetches the scores for one level and parses them from
 * the response text. Both methods are meant to be called on every OnGUI pass and return true while
 * their window should stay open. They share the two WWW fields: each method disposes the other's
 * pending request and clears it, so switching from one window to the other drops the other's
 * request state.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;

public class GUIHighScores
{
    /// <summary>
    /// Appended last to the text hashed into the post token, so the same level, name and score
    /// always produce the same token.
    /// </summary>
    private const string DA_MAGIC = "YOUR_SCORE_SECRET";
    private const string URL_GET_TOP_10 = "http://scores.example/game/gettopten.php";
    private const string URL_POST_SCORE = "http://scores.example/game/addscore.php";

    /// <summary>
    /// Height of each header row; ShowScoreList also subtracts it from the space left for the list.
    /// </summary>
    private const float HEADER_SIZE = 25;
    /// <summary>
    /// Passed to UtilityGUI.ShowWindow and reserved at the bottom of the list area in
    /// ShowScoreList.
    /// </summary>
    private const float CLOSE_BUTTON_SIZE = 40;  

    //Sounds
    private AudioClip m_soundButtonClick;
    private AudioClip m_soundButtonOver;
    AudioSource m_soundSource;

    //GUI Styles
    GUIStyle m_listStyle;
    GUIStyle m_errorStyle;
    GUIStyle m_loadingStyle;

    //Communication
    WWW m_scoreGetWWW;
    WWW m_scorePostWWW;
    /// <summary>
    /// Set when the score is posted; nothing in this class clears it, so each instance posts at
    /// most once.
    /// </summary>
    bool m_scoreSubmitted;

    //Constractor
    public GUIHighScores(AudioClip pSoundButtonClick, AudioClip pSoundButtonOver, AudioSource pSoundSource)
    {
        m_soundButtonClick = pSoundButtonClick;
        m_soundButtonOver = pSoundButtonOver;
        m_soundSource = pSoundSource;
        
        m_listStyle = new GUIStyle();
        m_listStyle.alignment = TextAnchor.MiddleCenter;
        m_listStyle.normal.textColor = Color.green;
        m_listStyle.fontStyle = FontStyle.Bold;

        m_errorStyle = new GUIStyle();
        m_errorStyle.alignment = TextAnchor.MiddleCenter;
        m_errorStyle.normal.textColor = Color.red;
        m_errorStyle.fontStyle = FontStyle.Bold;

        m_loadingStyle = new GUIStyle();
        m_loadingStyle.alignment = TextAnchor.MiddleCenter;
        m_loadingStyle.normal.textColor = Color.yellow;
        m_loadingStyle.fontSize = 35;        
    }
    
    //Utilities
    private static string GetSHA1Hash(string text)
    {
        SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
        byte[] bytes;
        string hashValue = null;
        string hexByte = null;

        // Encoding.ASCII replaces any non-ASCII character, for example in a user name, with '?'
        // before hashing.
        bytes = Encoding.ASCII.GetBytes(text);
        foreach (byte aByte in sha1.ComputeHash(bytes))
        {
            // ToString(b, 16) gives lowercase hex without a leading zero, so byte 10 becomes "a"
            // and is padded to "0a"; the 20 SHA-1 bytes therefore yield 40 hex characters.
            hexByte = System.Convert.ToString(aByte, 16);
            if (hexByte.Length == 1)
            {
                hexByte = "0" + hexByte;
            }
            // hashValue starts as null, and string concatenation treats null as empty, so the
            // first byte needs no special case.
            hashValue += hexByte;
        }
        return hashValue;
    }   
    
    //Draw Score Board
    public bool ShowLevelEndDialog(Rect pTargetRect, string pCurrentScore, string pTimeBonus, string pBestTrick, string pBestTrickScore)
    {
        // Drops any unfinished list download and clears the field, so the next ShowScoreList call
        // starts a fresh request.
        if (m_scoreGetWWW != null && !m_scoreGetWWW.isDone)
        {
            m_scoreGetWWW.Dispose();
        }
        m_scoreGetWWW = null;

        // The result is used as the close signal and is negated on return.
        bool windowClosed = UtilityGUI.ShowWindow(pTargetRect, CLOSE_BUTTON_SIZE, m_soundButtonClick, m_soundButtonOver, m_soundSource);

        
        Rect headerRect = new Rect(pTargetRect.xMin, pTargetRect.yMin, pTargetRect.width, HEADER_SIZE);
        GUI.Label(headerRect, "You made it!", m_listStyle);

        // While a post request exists, only its status is drawn and the rest of the dialog is
        // skipped.
        if (m_scorePostWWW != null)
        {
            
            if (m_scorePostWWW.isDone)
            {
                // On success the field is cleared, so the next pass falls through to the
                // confirmation branch; on error the field is kept, so the error label shows on
                // every pass.
                if (string.IsNullOrEmpty(m_scorePostWWW.error))
                {
                    m_scorePostWWW = null;
                }
                else
                {
                    GUI.Label(pTargetRect, "Error: " + m_scorePostWWW.error, m_errorStyle);
                }
            }
            else
            {
                GUI.Label(pTargetRect, "Sending Your Score Please Wait...", m_loadingStyle);
            }
        }
        else
        {
            KongregateAPI kongregateAPI = KongregateAPI.Instance;

            Rect subHeaderRect = new Rect(pTargetRect.xMin, pTargetRect.yMin + 50, pTargetRect.width, HEADER_SIZE);
            

            // A user id of 0 is treated the same as not being signed in.
            if (kongregateAPI != null && kongregateAPI.IsKongregate && kongregateAPI.UserId != 0)
            {
                // Guards against repeat posts, because this method runs on every GUI pass.
                if (!m_scoreSubmitted)
                {
                    WWWForm form = new WWWForm();
                    form.AddField("levelid", Application.loadedLevel);
                    form.AddField("username", kongregateAPI.UserName);
                    form.AddField("score", pCurrentScore);
                    // For level 3, user "ann" and score "1500", the hashed text is "3ann1500"
                    // followed by the constant.
                    form.AddField("token", GetSHA1Hash(Application.loadedLevel.ToString() + kongregateAPI.UserName + pCurrentScore + DA_MAGIC));
                    // From the next pass on, m_scorePostWWW is non-null, so the status branch
                    // above is shown until the post succeeds.
                    m_scorePostWWW = new WWW(URL_POST_SCORE, form);

                    // Both score strings must be integer text for int.Parse; GUILevel passes
                    // values produced by int.ToString().
                    Application.ExternalCall("kongregate.stats.submit", "Highscore_Level_" + Application.loadedLevel, int.Parse(pCurrentScore));
                    Application.ExternalCall("kongregate.stats.submit", "Highscore_BestTrick", int.Parse(pBestTrickScore));
                    m_scoreSubmitted = true;
                }

                // Shown on the pass that posts; on later passes the status branch replaces it
                // until the post completes without error.
                GUI.Label(subHeaderRect, kongregateAPI.UserName + ", your score has been submitted!", m_listStyle);

                //if enter is preseed close the window
                if (Input.GetKeyUp(KeyCode.Return))
                {
                    m_soundSource.PlayOneShot(m_soundButtonClick);
                }
                // Enter closes the dialog only in the signed-in branch; signed-out users must use
                // the window's close button.
                windowClosed = windowClosed || Input.GetKeyUp(KeyCode.Return); 
            }
            else
            {
                GUI.Label(subHeaderRect, "You must be signed in to Kongregate to submit highscores!", m_errorStyle);
                // The 200-wide button starts 100 left of the rect's horizontal centre, so it is
                // centred.
                if (GUISoundButton(new Rect(pTargetRect.xMin + 0.5f * pTargetRect.width - 100, pTargetRect.yMin + 87.5f, 200, 35), "Sign in to Kongregate"))
                {
                    Application.ExternalCall("kongregate.services.showSignInBox");
                }
            }

            Rect scoreRect = new Rect(pTargetRect.xMin + 5, pTargetRect.yMin + 150, pTargetRect.width - 10, HEADER_SIZE);
            GUI.Label(scoreRect, "Score: " + pCurrentScore + " (Time bonus: " + pTimeBonus + ")", m_listStyle);

            // GUILevel passes s_bestTrick as empty until a trick beats the best score, and its
            // trick score is never empty, so in practice the trick name decides this.
            if (pBestTrick != string.Empty && pBestTrickScore != string.Empty)
            {
                Rect trickNameRect = new Rect(pTargetRect.xMin + 5, pTargetRect.yMin + 175, pTargetRect.width - 10, HEADER_SIZE);
                GUI.Label(trickNameRect, "Best trick: " + pBestTrick, m_listStyle);

                Rect trickScoreRect = new Rect(pTargetRect.xMin + 5, pTargetRect.yMin + 200, pTargetRect.width - 10, HEADER_SIZE);
                GUI.Label(trickScoreRect, "By score: " + pBestTrickScore, m_listStyle);
            }
        }

        // The result is inverted, so true means keep showing the dialog.
        return !windowClosed;
    }

    public bool ShowScoreList(Rect pTargetRect, int pLevelID)
    {        
        // Mirrors ShowLevelEndDialog: a pending score post is discarded once the list is shown.
        if (m_scorePostWWW != null && !m_scorePostWWW.isDone)
        {
            m_scorePostWWW.Dispose();
        }
        m_scorePostWWW = null;

        //if enter is preseed close the window
        if (Input.GetKeyUp(KeyCode.Return))
        {
            m_soundSource.PlayOneShot(m_soundButtonClick);
        }
        // Unlike the results dialog, Enter closes the list in every state, including loading and
        // error.
        bool windowClosed = UtilityGUI.ShowWindow(pTargetRect, CLOSE_BUTTON_SIZE, m_soundButtonClick, m_soundButtonOver, m_soundSource) || Input.GetKeyUp(KeyCode.Return);

        
        Rect headerRect = new Rect(pTargetRect.xMin, pTargetRect.yMin, pTargetRect.width, HEADER_SIZE);
        GUI.Label(headerRect, "TOP 10 SCORES", m_listStyle);

        float scoreListYMin = pTargetRect.yMin + HEADER_SIZE;
        // Vertical space between the header and the close button, shared evenly among the rows.
        float scoreListYTotalHeight = pTargetRect.height - HEADER_SIZE - CLOSE_BUTTON_SIZE;

        // The request is created lazily and kept across passes, so each opening of the list
        // downloads once.
        if (m_scoreGetWWW == null)
        {
            m_scoreGetWWW = new WWW(URL_GET_TOP_10 + "?levelid=" + pLevelID);
        }

        // Errors are checked before isDone, so a failed request shows its message instead of the
        // loading text.
        if (m_scoreGetWWW.error != null && m_scoreGetWWW.error.Length > 0)
        {
            GUI.Label(pTargetRect, "Error: " + m_scoreGetWWW.error, m_errorStyle);
        }
        else if (m_scoreGetWWW.isDone)
        {
            // A response of two characters or fewer is treated as an empty list.
            if (m_scoreGetWWW.text.Length > 2)
            {
                //Last element is blank, therefore -1
                string[] highScore = m_scoreGetWWW.text.Split(new char[] {','});
                float columnWidth = pTargetRect.width / 2;
                // For "ann;900,bob;700," the split gives three parts, the last one blank, so two
                // rows each get half of scoreListYTotalHeight.
                float heightPerScore = scoreListYTotalHeight / (highScore.Length - 1);
                for (int i = 0; i < highScore.Length - 1; i++)
                {
                    // Each entry is expected to be "name;score"; any other shape draws "Error" in
                    // its row.
                    string[] nameScorePair = highScore[i].Split(new char[] { ';' });
                    Rect nameRect = new Rect(pTargetRect.xMin, scoreListYMin + i * heightPerScore, columnWidth, heightPerScore);
                    Rect scoreRect = new Rect(pTargetRect.xMin + columnWidth, scoreListYMin + i * heightPerScore, columnWidth, heightPerScore);
                    Rect rowBoxRect = new Rect(pTargetRect.xMin + 10, scoreListYMin + i * heightPerScore + 2f, columnWidth * 2 - 20, heightPerScore - 4f);

                    GUI.Box(rowBoxRect, string.Empty);

                    if (nameScorePair.Length == 2)
                    {
                        // Removes every non-word character, so "bob!" is shown as "bob".
                        GUI.Label(nameRect, Regex.Replace(nameScorePair[0], @"[^\w]", string.Empty), m_listStyle);
                        GUI.Label(scoreRect, Regex.Replace(nameScorePair[1], @"[^\w]", string.Empty), m_listStyle);
                    }
                    else
                    {
                        GUI.Label(rowBoxRect, "Error", m_errorStyle);
                    }
                }
            }
            else
            {
                GUI.Label(pTargetRect, "...No Scores So Far...", m_loadingStyle);
            }
        }
        else
        {
            GUI.Label(pTargetRect, "...Loading Scores...", m_loadingStyle);
        }

        return !windowClosed;
    }

    private bool GUISoundButton(Rect pRect, string pText)
    {
        return UtilityGUI.GUISoundButton(pRect, pText, m_soundButtonClick, m_soundButtonOver, m_soundSource);
    }
}
