/*
 * Handles Facebook SDK setup, login, link sharing, profile display and screenshot sharing for the
 * settings screen. Start runs Init, which initializes the SDK if needed, activates the app and
 * then calls onInit on the SetttingManager on the same GameObject, so that component must be
 * present. Sharing a link while logged out logs in first and retries through
 * LoginCallBackFromShareLink. ShowUserInfor chains two Graph calls, name and id first and then the
 * avatar, before switching the settings UI to logged-in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Main facebook controller.
/// </summary>
public class FacebookController : MonoBehaviour
{
	public string APILink = "http://api.dranevex.example/service/game/YOUR_GAME_KEY";
	private string appLink = string.Empty;
	private string title = string.Empty;
	private string content = string.Empty;
	public Image imgAvatar;
	public Text txtName;
	/// <summary>
	/// Assigned in Awake, so other components can use it only after this object has awoken; each
	/// Awake overwrites it.
	/// </summary>
	public static FacebookController Instance;

	private void Awake(){
		Instance = this;	
	}

	private void Start(){
		Init ();
	}

	public void ShareLink(){
		if (FB.IsLoggedIn) {
			// An empty appLink becomes a null Uri, because constructing an absolute Uri from an
			// empty string would throw.
			FB.ShareLink (appLink == string.Empty ? null : new System.Uri (appLink, System.UriKind.Absolute), title, content, null, delegate(IShareResult result) {
				if (result.Cancelled) {
					Debug.Log ("User cancel share link");
				} else {
					Debug.Log ("User shared link");
				}
			});
		} else {
			// The callback calls ShareLink again only if login succeeded, so a cancelled login
			// ends the share.
			LoginFromInit (LoginCallBackFromShareLink);
		}
	
	}

	//---------FUNCTION FOR USER WANT TO SHARE IMAGE
	public void ShareImage(){
		// When logged out this does nothing; unlike ShareLink there is no login retry.
		if (FB.IsLoggedIn) {
			StartCoroutine (TakeScreenShotAndShareIt ());
		}
	}


	private void Init(){
		if (FB.IsInitialized) {
			FB.ActivateApp ();
			GetComponent<SetttingManager> ().onInit ();
		} else {
			// onInit then runs from InitCallBack once the SDK is ready, so the settings UI waits
			// for initialization on both paths.
			FB.Init (InitCallBack);
		}
	}

	private void InitCallBack(){
		FB.ActivateApp ();
		GetComponent<SetttingManager> ().onInit ();
	}

	/// <summary>
	/// Logins from init.
	/// </summary>
	public void LoginFromInit(FacebookDelegate<ILoginResult> callback){
		List<string> permissions = new List<string> ();
		permissions.Add ("public_profile");
		permissions.Add ("email");
		permissions.Add ("user_friends");

		// The callback runs whether or not login succeeded; callers check FB.IsLoggedIn
		// themselves.
		FB.LogInWithReadPermissions (permissions, callback);
	}

	private void LoginCallBackFromShareLink(ILoginResult result){
		if (FB.IsLoggedIn) {
			ShareLink ();
		}
	}

	public IEnumerator TakeScreenShotAndShareIt(){
		// The texture matches the current screen size without alpha, and pixels can be read only
		// after the frame has finished rendering.
		Texture2D texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false); 
		yield return new WaitForEndOfFrame ();              // cho UI render xong toan bo scene 
		// Copies the full screen into the texture from its bottom-left corner; Apply then uploads
		// the pixels.
		texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply ();
		SaveScreenShot ("myScreenShot",texture);
		// The PNG bytes are already written, so the texture is destroyed to free its memory.
		Destroy (texture);
	}

	private void SaveScreenShot(string nameScreenShot,Texture2D texture){
		var bytes = texture.EncodeToPNG ();
		// FileMode.Create overwrites the previous myScreenShot.png, so each share replaces the
		// last file.
		var fileStream = File.Open (Application.persistentDataPath+"/"+nameScreenShot+".png",FileMode.Create);
		BinaryWriter bw = new BinaryWriter (fileStream);
		bw.Write (bytes);
		fileStream.Close ();
		ShareImage(Application.persistentDataPath+"/"+nameScreenShot+".png","Dranevex game","Share Image","Good game for relax");
	}

	/// <summary>
	/// Builds an Android ACTION_SEND intent with subject, title and text, attaches the image as a
	/// file Uri, and starts it from Unity's current activity. It uses Android Java interop, so it
	/// works only on an Android player.
	/// </summary>
	public void ShareImage(string imageFileName, string subject = "Dranevex game", string title = "Share Image", string message = "Good game for relax"){
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", imageFileName);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

		// If the file is missing the intent is still sent, carrying only the text extras.
		bool fileExist = fileObject.Call<bool>("exists");
		Debug.Log("File exist : " + fileExist);
		if(fileExist)
		{
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		}

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
	}
	/// <summary>
	/// Shows the user infor.
	/// </summary>
	public void ShowUserInfor(){
		// Errors end silently; on success the name is shown and the id feeds a second request for
		// a 300x300 picture.
		FB.API ("/me?fields=id,name", HttpMethod.GET, delegate(IGraphResult result) {
			if (!string.IsNullOrEmpty (result.Error))
				return;
			var responseObject = Json.Deserialize (result.RawResult) as Dictionary<string, object>;
			string name = responseObject["name"].ToString();
			string id = responseObject["id"].ToString();
			txtName.text = name;
			FB.API(GetPictureQuery(id,300,300),HttpMethod.GET, delegate(IGraphResult avatarResult) {
				// The sprite covers the whole returned texture with its pivot at the bottom-left
				// corner.
				imgAvatar.sprite = Sprite.Create(avatarResult.Texture,new Rect(0,0,avatarResult.Texture.width,avatarResult.Texture.height),new Vector2(0,0));
				GetComponent<SetttingManager>().SetLogin();
				// Scaling the settings object to zero hides it once the profile has loaded.
				PlayerManager.Instance.goSetting.transform.localScale = Vector3.zero;
			});
		});
	}

	/// <summary>
	/// Builds a Graph picture path, appending only the options given. Example: id 42 with width 300
	/// and height 300 gives "/42/picture?g&amp;width=300&amp;height=300"; with no options the bare
	/// "/42/picture" is returned.
	/// </summary>
	public static string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null, bool onlyURL = false){
		string query = string.Format("/{0}/picture",facebookID);
		string param = width != null ? ("&width=" + width.ToString()) : string.Empty;
		param += height != null ? ("&height=" + height.ToString()) : string.Empty;
		param += type != null ? ("&type=" + type) : string.Empty;
		if (onlyURL) {
			param += "&redirect=false";
		}
		if (param != string.Empty) {
			query += "?g" + param;
		}
		Debug.Log("Query = "+query);
		return query;
	}
}
