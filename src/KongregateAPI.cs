/*
 * Holds Kongregate user details for the whole session. Start asks the page's JavaScript to
 * initialize the API and to send login details back through SendMessage. Both callbacks parse the
 * same pipe-separated id, name and token string.
 */
using UnityEngine;
 
public class KongregateAPI : MonoBehaviour
{
	public string UserName = "Guest";
	public int UserId;
	public string GameAuthToken = string.Empty;

	public bool IsKongregate;
	
	private static KongregateAPI s_instance;
	public static KongregateAPI Instance
	{
		get
		{
			// The lookup is lazy and cached. It stays null if no object is tagged "KongregateAPI".
			if( s_instance == null )
			{
				GameObject api = GameObject.FindWithTag("KongregateAPI");
				if( api != null )
				{
					s_instance = api.GetComponent<KongregateAPI>();
				}
			}
 
			return s_instance;
		}
	}
	
	private void OnKongregateAPILoaded(string pUserInfoString)
	{
		IsKongregate = true;
		// Example: "42|user|tok" gives UserId 42, UserName "user" and GameAuthToken "tok". Fewer
		// than three fields, or a non-numeric id, throws.
		string[] userInfo = pUserInfoString.Split('|');
		UserId = int.Parse(userInfo[0]);
		UserName = userInfo[1];
		GameAuthToken = userInfo[2];
	}
	
	private void OnKongregateUserSignedIn(string pUserInfoString)
	{
		IsKongregate = true;
		string[] userInfo = pUserInfoString.Split('|');
		UserId = int.Parse(userInfo[0]);
		UserName = userInfo[1];
		GameAuthToken = userInfo[2];
	}
 
	private void Awake()
	{
		// Kept across scene loads so Instance and the stored user stay reachable.
		DontDestroyOnLoad(gameObject);
	}
	
	private void Start() 
	{
		// The page calls back by object and method name, so these strings must match this
		// GameObject's name and its callback methods.
		Application.ExternalEval(
                "if(typeof(kongregateUnitySupport) != 'undefined')" +
                "{ kongregateUnitySupport.initAPI('KongregateAPI', 'OnKongregateAPILoaded');}"
 
        );
 
        Application.ExternalEval(
                "kongregate.services.addEventListener('login', function(){ " +
                "var services = kongregate.services; " +
                "var params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|'); " +
                "kongregateUnitySupport.getUnityObject().SendMessage('KongregateAPI', 'OnKongregateUserSignedIn', params);});"
        );	
	}
}
