/*
 * Keeps one game session's network link alive across scene loads. It takes the credential JSON,
 * loads card and avatar textures, and swaps moves with the other player by posting to a write URL
 * and polling a read URL. Failed sends and reads retry up to five times, each by starting a fresh
 * coroutine of itself, and share failure counters held in the component. When retries run out or
 * the service reports a game-ending code, a JSON summary goes to AndroidInterface.EndGame. Texture
 * loads notify scene objects by SendMessage, and OnLevelWasLoaded repeats those notices after a
 * scene change.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class NetHelper : MonoBehaviour
{
	/// <summary>
	/// Retries allowed after the first try. With the less-than check before each increment, a send
	/// gets one try plus five retries before giving up.
	/// </summary>
	private const int MAX_SEND_ATTEMPTS = 5;

	private const int MAX_RECEIVE_ATTEMPTS = 5;

	/// <summary>
	/// Seconds waited before a retry on transport errors and empty reads.
	/// </summary>
	private const float ATTEMPT_TIME = 2f;

	/// <summary>
	/// Codes this client puts in the EndGame JSON itself, for a network failure and for the user
	/// quitting.
	/// </summary>
	public const int NETWORK_ERROR = 5100;

	public const int USER_LEAVE_GAME = 5101;

	private bool isHost;

	/// <summary>
	/// The credential JSON as received. Its full text is the body of every read request.
	/// </summary>
	private SimpleJSON.JSONClass readJSON;

	/// <summary>
	/// A second parse of the same text. Its message key is overwritten on each send, which leaves
	/// readJSON untouched.
	/// </summary>
	private SimpleJSON.JSONClass writeJSON;

	private string writeMsgWSURL;

	private string readMsgWSURL;

	/// <summary>
	/// Shared by SendPosition and SendMessage, so failures of either count toward the same limit of
	/// 5. A successful send starts the count again.
	/// </summary>
	private int sendAttempts;

	/// <summary>
	/// Failures of RecivePosition and ReciveMessage together. Any parsed reply resets it.
	/// </summary>
	private int receiveAttempts;

	private Texture playerCardImage;

	private Texture rivalCardImage;

	private Texture playerImage;

	private Texture rivalImage;

	private GameObject oppenentLevaGameText;

	public bool IsHost
	{
		get
		{
			return this.isHost;
		}
	}

	public string GameSessionId
	{
		get
		{
			// Needs SetInitialCredentials to have run first, because readJSON is null until then.
			return this.readJSON["gameSessionId"];
		}
	}

	public string ClientHash
	{
		get
		{
			return this.readJSON["clientHash"];
		}
	}

	public Texture PlayerAvatarTexture
	{
		get
		{
			return this.playerImage;
		}
	}

	public Texture RivalAvatarTexture
	{
		get
		{
			return this.rivalImage;
		}
	}

	public Texture PlayerCardTexture
	{
		get
		{
			return this.playerCardImage;
		}
	}

	public Texture RivalCardTexture
	{
		get
		{
			return this.rivalCardImage;
		}
	}

	public void Awake()
	{
		// Kept across scene loads, so the credentials, textures, counters and any coroutines
		// started on this object survive.
		DontDestroyOnLoad(gameObject);
	}

	public void Start()
	{
		SingletonMonoBehaviour<AndroidInterface>.Instance.SendInitialCredentials();
	}

	/// <summary>
	/// Parses the credential JSON, stores the read and write URLs, starts the texture downloads and
	/// applies the game configuration that matches the game type.
	/// </summary>
	public void SetInitialCredentials(string info)
	{
		// Parsed twice to get two separate trees, so writing into writeJSON never changes the read
		// body.
		this.readJSON = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(info);
		this.writeJSON = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(info);
		this.readMsgWSURL = this.readJSON["readMsgWSURL"];
		this.writeMsgWSURL = this.readJSON["writeMsgWSURL"];
		// The player's card picture is loaded by GameConfig.
		StartCoroutine(this.LoadCardsTextures(null, this.readJSON["rivalCardImageURL"]));
		StartCoroutine(this.LoadAvatarTextures(this.readJSON["playerAvatarURL"], this.readJSON["rivalAvatarURL"]));
		// ToString on a string node includes the quotes, hence the quoted literal. Read as a
		// string, the node gives the bare value.
		if (this.readJSON["gameType"].ToString() == "\"slide_coins\"")
		{
			SingletonMonoBehaviour<GameConfig>.Instance.SetConfigFromJSONCoins(this.readJSON);
			GetComponent<Init>().Initialize(this.readJSON["gameType"]);
		}
		else
		{
			SingletonMonoBehaviour<GameConfig>.Instance.SetConfigFromJSONChallenge(this.readJSON);
			GetComponent<Init>().Initialize(this.readJSON["gameType"]);
		}
	}

	/// <summary>
	/// Downloads only the player card, with the same error and notice handling as the first half of
	/// LoadCardsTextures.
	/// </summary>
	private IEnumerator LoadPlayerCardTexture(string URL)
	{
		if (!string.IsNullOrEmpty(URL))
		{
			WWW playerCardTextureRequest = new WWW(URL);
			yield return playerCardTextureRequest;
			if (!string.IsNullOrEmpty(playerCardTextureRequest.error))
			{
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error de coneccion.\nRevise su coneccion a internet.");
			}
			else
			{
				this.playerCardImage = playerCardTextureRequest.texture;
				// In scene 0 no notice is sent; OnLevelWasLoaded sends it once a later scene
				// loads.
				if (Application.loadedLevel != 0)
				{
					GameObject.Find("CardsGenerator").SendMessage("OnPlayerCardTextureLoaded");
				}
			}
		}
	}

	/// <summary>
	/// Downloads the two card pictures one after the other, and a null or empty URL skips that
	/// picture. A failed download logs a message and leaves the field as it was.
	/// </summary>
	public IEnumerator LoadCardsTextures(string playerCardURL, string rivalCardURL)
	{
		if (!string.IsNullOrEmpty(playerCardURL))
		{
			WWW playerCardTextureRequest = new WWW(playerCardURL);
			yield return playerCardTextureRequest;
			if (!string.IsNullOrEmpty(playerCardTextureRequest.error))
			{
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error de coneccion.\nRevise su coneccion a internet.");
			}
			else
			{
				this.playerCardImage = playerCardTextureRequest.texture;
				if (Application.loadedLevel != 0)
				{
					GameObject.Find("CardsGenerator").SendMessage("OnPlayerCardTextureLoaded");
				}
			}
		}
		if (!string.IsNullOrEmpty(rivalCardURL))
		{
			WWW rivalCardTextureRequest = new WWW(rivalCardURL);
			yield return rivalCardTextureRequest;
			if (!string.IsNullOrEmpty(rivalCardTextureRequest.error))
			{
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error de coneccion.\nRevise su coneccion a internet.");
			}
			else
			{
				this.rivalCardImage = rivalCardTextureRequest.texture;
				if (Application.loadedLevel != 0)
				{
					GameObject.Find("RivalCardsManager").SendMessage("OnRivalCardTextureLoaded");
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as LoadCardsTextures for the two avatar images, with the notices going to Main
	/// Camera.
	/// </summary>
	public IEnumerator LoadAvatarTextures(string playerURL, string rivalURL)
	{
		if (!string.IsNullOrEmpty(playerURL))
		{
			WWW playerTextureRequest = new WWW(playerURL);
			yield return playerTextureRequest;
			if (!string.IsNullOrEmpty(playerTextureRequest.error))
			{
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error de coneccion.\nRevise su coneccion a internet.");
			}
			else
			{
				this.playerImage = playerTextureRequest.texture;
				if (Application.loadedLevel != 0)
				{
					GameObject.Find("Main Camera").SendMessage("OnPlayerAvatarTextureLoaded");
				}
			}
		}
		if (!string.IsNullOrEmpty(rivalURL))
		{
			WWW rivalTextureRequest = new WWW(rivalURL);
			yield return rivalTextureRequest;
			if (!string.IsNullOrEmpty(rivalTextureRequest.error))
			{
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error de coneccion.\nRevise su coneccion a internet.");
			}
			else
			{
				this.rivalImage = rivalTextureRequest.texture;
				if (Application.loadedLevel != 0)
				{
					GameObject.Find("Main Camera").SendMessage("OnRivalAvatarTextureLoaded");
				}
			}
		}
	}

	/// <summary>
	/// Posts a position as this player's move, for the rival's client to read.
	/// </summary>
	public IEnumerator SendPosition(Vector3 position)
	{
		SimpleJSON.JSONClass message = new SimpleJSON.JSONClass();
		message["position"]["x"].AsFloat = position.x;
		message["position"]["y"].AsFloat = position.y;
		message["position"]["z"].AsFloat = position.z;
		// Each message also carries a random id string next to the coordinates.
		message["id"] = UnityEngine.Random.value.ToString();
		// The position JSON is wrapped in literal quotes and stored as writeJSON's message.
		// RecivePosition cuts these wrappers off again.
		this.writeJSON["message"] = "\"" + message.ToString() + "\"";
		// The body is the whole credential JSON plus the message key.
		WWW postWrite = new WWW(this.writeMsgWSURL, Encoding.UTF8.GetBytes(this.writeJSON.ToString()));
		yield return postWrite;
		if (!string.IsNullOrEmpty(postWrite.error))
		{
			// Counts 0 to 4 each allow one more try. Once the count reaches 5, the next failure
			// calls ThrowNetworkError.
			if (this.sendAttempts < MAX_SEND_ATTEMPTS)
			{
				this.sendAttempts++;
				yield return new WaitForSeconds(ATTEMPT_TIME);
				// The retry runs as a new coroutine and this one ends, so a caller waiting on the
				// first coroutine sees it finish before the retry does.
				StartCoroutine(this.SendPosition(position));
			}
			else
			{
				this.ThrowNetworkError();
			}
		}
		else
		{
			SimpleJSON.JSONClass response = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(Encoding.UTF8.GetString(postWrite.bytes));
			// A reply with a nonzero errorCode counts as a failure, and on this path the retry
			// starts at once with no wait.
			if (response["errorCode"].AsInt != 0)
			{
				if (this.sendAttempts < MAX_SEND_ATTEMPTS)
				{
					this.sendAttempts++;
					StartCoroutine(this.SendPosition(position));
				}
				else
				{
					// At the limit, the service's own reply text is what goes to EndGame.
					SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(response.ToString());
				}
				// Logged for every nonzero code, whether or not a retry was started.
				GameObject.Find("Logger").GetComponent<UILogger>().Log("Error al enviar mensaje: " + response.ToString());
			}
			else
			{
				this.sendAttempts = 0;
			}
		}
	}

	/// <summary>
	/// Polls once for the rival's throw. An empty body counts as a failed attempt, like a transport
	/// error. Code 5005 shows the opponent-leave popup before ending the game. Any other nonzero
	/// code except 5000 ends the game with the service's code and message. Any answer of the service
	/// starts the count of failed attempts again.
	/// </summary>
	public IEnumerator RecivePosition(Action<Vector3> callback)
	{
		// Posts the credentials to the read URL, and the reply carries the rival's next message or
		// an error code.
		WWW postRead = new WWW(this.readMsgWSURL, Encoding.UTF8.GetBytes(this.readJSON.ToString()));
		yield return postRead;
		if (!string.IsNullOrEmpty(postRead.error))
		{
			if (this.receiveAttempts < MAX_RECEIVE_ATTEMPTS)
			{
				this.receiveAttempts++;
				yield return new WaitForSeconds(ATTEMPT_TIME);
				StartCoroutine(this.RecivePosition(callback));
			}
			else
			{
				this.ThrowNetworkError();
			}
		}
		else if (postRead.bytesDownloaded == 0)
		{
			if (this.receiveAttempts < MAX_RECEIVE_ATTEMPTS)
			{
				this.receiveAttempts++;
				yield return new WaitForSeconds(ATTEMPT_TIME);
				StartCoroutine(this.RecivePosition(callback));
			}
			else
			{
				this.ThrowNetworkError();
			}
		}
		else
		{
			SimpleJSON.JSONClass response = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(Encoding.UTF8.GetString(postRead.bytes));
			this.receiveAttempts = 0;
			if (response["errorCode"].AsInt != 0)
			{
				if (response["errorCode"].AsInt == ErrorCodes.TIMEOUT)
				{
					// A timeout polls again at once, with no wait and without touching
					// receiveAttempts. Polling goes on until a message or some other code arrives.
					StartCoroutine(this.RecivePosition(callback));
				}
				else
				{
					if (response["errorCode"].AsInt == ErrorCodes.OPPONET_LEAVE_GAME)
					{
						this.ShowOpponentLeave();
					}
					// For service codes, the EndGame JSON carries the session id and client hash
					// along with the service's code and display text.
					SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
					json["gameSessionId"] = this.GameSessionId;
					json["clientHash"] = this.ClientHash;
					json["errorCode"] = response["errorCode"];
					json["displayMsg"] = response["displayMsg"];
					SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(json.ToString());
				}
			}
			else
			{
				// ToString of the message node wraps the stored text in quotes. Three characters
				// are cut from each end to reach the payload the sender wrapped. For example, a
				// 20-character text keeps 14 characters from index 3. Text shorter than 6
				// characters makes Substring throw.
				string text = response["message"].ToString();
				text = text.Substring(3, text.Length - 6);
				SimpleJSON.JSONClass posJSON = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(text);
				Vector3 position = default(Vector3);
				position.x = posJSON["position"]["x"].AsFloat;
				position.y = posJSON["position"]["y"].AsFloat;
				position.z = posJSON["position"]["z"].AsFloat;
				// The callback runs only on success; every failure ends in a retry or in EndGame
				// instead.
				callback(position);
			}
		}
	}

	/// <summary>
	/// Posts a plain text message, and the callback runs only after the service answers with
	/// errorCode 0.
	/// </summary>
	public IEnumerator SendMessage(string message, Action callback)
	{
		// Wrapped in literal quotes, as in SendPosition, so ReciveMessage can strip them the same
		// way.
		this.writeJSON["message"] = "\"" + message + "\"";
		WWW postWrite = new WWW(this.writeMsgWSURL, Encoding.UTF8.GetBytes(this.writeJSON.ToString()));
		yield return postWrite;
		if (!string.IsNullOrEmpty(postWrite.error))
		{
			if (this.sendAttempts < MAX_SEND_ATTEMPTS)
			{
				this.sendAttempts++;
				yield return new WaitForSeconds(ATTEMPT_TIME);
				StartCoroutine(this.SendMessage(message, callback));
			}
			else
			{
				this.ThrowNetworkError();
			}
		}
		else
		{
			SimpleJSON.JSONClass response = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(Encoding.UTF8.GetString(postWrite.bytes));
			if (response["errorCode"].AsInt != 0)
			{
				if (this.sendAttempts < MAX_SEND_ATTEMPTS)
				{
					this.sendAttempts++;
					// Unlike SendPosition, a service error here waits two seconds before retrying.
					yield return new WaitForSeconds(ATTEMPT_TIME);
					StartCoroutine(this.SendMessage(message, callback));
				}
				else
				{
					SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(response.ToString());
				}
			}
			else
			{
				this.sendAttempts = 0;
				callback();
			}
		}
	}

	/// <summary>
	/// Same polling and error handling as RecivePosition, but it hands the unwrapped message text
	/// to okCallback without parsing it.
	/// </summary>
	public IEnumerator ReciveMessage(Action<string> okCallback)
	{
		WWW postRead = new WWW(this.readMsgWSURL, Encoding.UTF8.GetBytes(this.readJSON.ToString()));
		yield return postRead;
		if (!string.IsNullOrEmpty(postRead.error))
		{
			if (this.receiveAttempts < MAX_RECEIVE_ATTEMPTS)
			{
				this.receiveAttempts++;
				yield return new WaitForSeconds(ATTEMPT_TIME);
				StartCoroutine(this.ReciveMessage(okCallback));
			}
			else
			{
				this.ThrowNetworkError();
			}
		}
		else if (postRead.bytesDownloaded == 0)
		{
			if (this.receiveAttempts < MAX_RECEIVE_ATTEMPTS)
			{
				this.receiveAttempts++;
				yield return new WaitForSeconds(ATTEMPT_TIME);
				StartCoroutine(this.ReciveMessage(okCallback));
			}
			else
			{
				this.ThrowNetworkError();
			}
		}
		else
		{
			SimpleJSON.JSONClass response = (SimpleJSON.JSONClass)SimpleJSON.JSON.Parse(Encoding.UTF8.GetString(postRead.bytes));
			this.receiveAttempts = 0;
			if (response["errorCode"].AsInt != 0)
			{
				if (response["errorCode"].AsInt == ErrorCodes.TIMEOUT)
				{
					StartCoroutine(this.ReciveMessage(okCallback));
				}
				else
				{
					if (response["errorCode"].AsInt == ErrorCodes.OPPONET_LEAVE_GAME)
					{
						this.ShowOpponentLeave();
					}
					SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
					json["gameSessionId"] = this.GameSessionId;
					json["clientHash"] = this.ClientHash;
					json["errorCode"] = response["errorCode"];
					json["displayMsg"] = response["displayMsg"];
					SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(json.ToString());
				}
			}
			else
			{
				string text = response["message"].ToString();
				text = text.Substring(3, text.Length - 6);
				okCallback(text);
			}
		}
	}

	/// <summary>
	/// Runs after each scene load. For any scene but 0, it repeats the notices for textures already
	/// downloaded, since downloads that finished in scene 0 sent none.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		if (level != 0)
		{
			if (this.playerCardImage != null)
			{
				GameObject.Find("CardsGenerator").SendMessage("OnPlayerCardTextureLoaded");
			}
			if (this.rivalCardImage != null)
			{
				GameObject.Find("RivalCardsManager").SendMessage("OnRivalCardTextureLoaded");
			}
			if (this.playerImage != null)
			{
				GameObject.Find("Main Camera").SendMessage("OnPlayerAvatarTextureLoaded");
			}
			if (this.rivalImage != null)
			{
				GameObject.Find("Main Camera").SendMessage("OnRivalAvatarTextureLoaded");
			}
		}
	}

	/// <summary>
	/// Ends the game with USER_LEAVE_GAME and a fixed display text.
	/// </summary>
	public void QuitGame()
	{
		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
		// Unlike service errors, no session id or client hash is sent.
		json["errorCode"].AsInt = USER_LEAVE_GAME;
		json["displayMsg"] = "User Leave Game";
		SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(json.ToString());
	}

	public void ThrowNetworkError()
	{
		SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
		// Sent once the retry limit is used up.
		json["errorCode"].AsInt = NETWORK_ERROR;
		json["displayMsg"] = "Network Error";
		SingletonMonoBehaviour<AndroidInterface>.Instance.EndGame(json.ToString());
	}

	/// <summary>
	/// Marks the game as won in the UI, then shows the opponent-leave popup, both through
	/// components on Main Camera.
	/// </summary>
	private void ShowOpponentLeave()
	{
		GameObject.Find("Main Camera").GetComponent<UI>().OnGameWin();
		GameObject.Find("Main Camera").GetComponent<OpponentLeavePopup>().ShowClose();
	}
}
