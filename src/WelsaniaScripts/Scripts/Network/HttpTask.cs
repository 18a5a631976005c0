using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using UnityExtensions;

public class HttpTask : NetworkTask {
	/// <summary>
	/// Static events shared by every HttpTask instance.
	/// </summary>
	public static event MXAction OnHttpRequestStarted;
	public static event MXAction OnHttpRequestFailed;
	public static event MXAction OnHttpRequestSucceed;

	private bool m_forceRetry;
	private bool m_showDefaultErrorPopup;

	private MXAction m_callback;
	private string m_requestUri;
	private string m_response;
	private string m_error;
	private string m_cookie;
	private Texture2D m_texture;
	private int m_errorCode;
	private int m_statusCode;
	private float m_requestTime;
	private EResponseType m_responseType;
	private RequestType m_requestType;
	/// <summary>
	/// Minimum duration for polling requests. At 0.0, the wait after the download loop never runs.
	/// </summary>
	private readonly float m_mimTime = 0.0f;
	private byte[] m_postBytes;

	/// <summary>
	/// Seconds that progress may stay unchanged before the request counts as timed out. This limits
	/// stall time, not total time.
	/// </summary>
	private readonly float m_timeOut = 60.0f;

	/// <summary>
	/// The GET constructor leaves m_postBytes null, so retries also resend no body.
	/// </summary>
	public HttpTask (string url, MXAction callback, bool polling, bool forceRetry, bool showDefaultErrorPopup) {
		m_polling = polling;
		m_forceRetry = forceRetry;
		m_callback = callback;
		m_requestUri = url;
		m_polling = polling;
		m_showDefaultErrorPopup = showDefaultErrorPopup;

		m_requesting = true;

		m_requestType = RequestType.GET;
	}

	public HttpTask (string url, string postData, MXAction callback, bool polling, bool forceRetry, bool showDefaultErrorPopup) {
		m_callback = callback;
		m_requestUri = url;
		m_polling = polling;
		m_forceRetry = forceRetry;

		m_requesting = true;
		m_showDefaultErrorPopup = showDefaultErrorPopup;

		m_requestType = RequestType.POST;

		UTF8Encoding utf8Encoding = new UTF8Encoding();
		// The POST body is stored as UTF-8 bytes so every retry resends the same bytes.
		m_postBytes = utf8Encoding.GetBytes(postData);
	}

	public string RequestUri {
		get {
			return m_requestUri;
		}
	}

	public string Response {
		get {
			return m_response;
		}
	}

	public string Error {
		get {
			return m_error;
		}
	}

	public int ErrorCode {
		get {
			return m_errorCode;
		}
	}

	public Texture2D Image {
		get {
			return m_texture;
		}
	}

	public string Cookie {
		get {
			return m_cookie;
		}
	}
		
	public EResponseType ResponseType {
		get {
			return m_responseType;
		}
	}

	public override void StartRequest() {
		OnHttpRequestStarted.InvokeEvent();
		// Request runs as a separate task, so StartRequest returns at once.
		Task.Create(Request(m_requestUri, m_postBytes));
	}
	
	private IEnumerator Request(string url, byte[] postData = null) {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		headers.Add("Connection", "close");
		
		// The MCSESS header is the session id, a hyphen, then ClientVersion, so it ends in "-5".
		if(!string.IsNullOrEmpty(PlayerStatus.SessionId)) {
			D.Log("SessionId is set");
			headers.Add("MCSESS", string.Format("{0}-{1}", PlayerStatus.SessionId, AppConstants.ClientVersion));
		}
		
		WWW www = null;
		if(m_requestType == RequestType.GET) {
			www = new WWW(url, null, headers);
		} else {
			www = new WWW(url, postData, headers);
		}
		
		using (www) {
			float startTime = Time.time;
			float unChangeTime = 0.0f;
			float previousProgress = 0.0f;
			float progress = 0.0f;
			// unChangeTime resets whenever progress changes. A slow but advancing download
			// therefore never times out, while 60 seconds of frame time with frozen progress ends
			// the loop.
			while(!www.isDone && unChangeTime < m_timeOut) {
				progress = www.progress;
				if(previousProgress != progress) {
					unChangeTime = 0.0f;
					previousProgress = progress;
				} else {
					unChangeTime += Time.deltaTime;
				}
				yield return null;
			}

			m_requestTime = Time.time - startTime;
			if(m_polling && m_requestTime < m_mimTime) {
				yield return new WaitForSeconds(m_mimTime - m_requestTime);
			}
			
			D.Warn("-- Request time: " + m_requestTime);
			bool restartGame = false;
			// Below the limit, the loop ended because www finished.
			if(unChangeTime < m_timeOut) {
				if (www.responseHeaders.ContainsKey("SET-COOKIE")) {
					m_cookie = www.responseHeaders["SET-COOKIE"];
				}

				if (www.responseHeaders.ContainsKey("APP_VERSION")) {
				}
				
				if (string.IsNullOrEmpty(www.error)) {
					m_responseType = EResponseType.Success;
					m_response = www.text;
					m_texture = www.texture;
					m_errorCode = 0;
					m_statusCode = 0;
					m_requesting = false;
					
					D.Log("Response from " + url + " OK: " + m_response);
					
					// A body containing this phrase opens a popup whose button opens the store
					// listing. The coroutine then yields forever, so the callback and the success
					// event never fire, though m_requesting is already false.
					if(m_response.Contains("Client Version Not Allowed")) {
						Service.Get<PopupService>().ShowError().OpenWith(
							ErrorPopupType.Two, ErrorIconType.General,
							Text.Get("Err_ClientVersionLow_Text").FixForArabic(), Text.Get("Err_ClientVersionLow_Title").FixForArabic(),
							Text.Get("FB_Override_Butt_01").FixForArabic(), string.Empty,
							new MXAction(delegate(object[] param) {
								Application.OpenURL(AppConstants.AppUrl);
							}), null);
						while (true) {
							yield return null;
						}
					}
					
					m_callback.InvokeEvent(m_responseType, m_response, m_errorCode, m_statusCode);
					OnHttpRequestSucceed.InvokeEvent();
					
					if(restartGame && Service.Get<SceneService>().CurrentScene != Service.Get<SceneService>().SplashScene) {
					}
				} else {
					// Errors start at 500/500 with a generic message. The HTTP_CODE, STATUS_NO and
					// STATUS headers replace these values when present.
					m_responseType = EResponseType.Error;
					m_error = www.error;
					m_errorCode = 500;
					m_statusCode = 500;
					m_response = "Server not available!\nPlease try again";
					if (www.responseHeaders.ContainsKey("HTTP_CODE")) {
						m_errorCode = int.Parse(www.responseHeaders["HTTP_CODE"]);
					}
					if (www.responseHeaders.ContainsKey("STATUS_NO")) {
						m_statusCode = int.Parse(www.responseHeaders["STATUS_NO"]);
					}
					if (www.responseHeaders.ContainsKey("STATUS")) {
						m_response = www.responseHeaders["STATUS"];
					}

					HandleError();
				}
			} else {
				// Timeouts report code 2000 and a small JSON status body.
				m_responseType = EResponseType.Timeout;
				m_response = "{\"status\":\"Time out\"}";
				m_error = "Time out";
				m_errorCode = 2000;
				m_statusCode = 2000;
				HandleTimeout();
			}
		}
	}

	/// <summary>
	/// The popup's button text depends on m_forceRetry. The same flag decides whether the button
	/// reruns the request or reports the timeout.
	/// </summary>
	private void HandleTimeout() {
		D.Warn(string.Format("{0} {1} TIME OUT, TIMESTAMP: {2}", m_responseType, m_requestUri, Utilities.CurrentTimeStamp), true);

		Service.Get<PopupService>().ShowError().OpenWith(
			ErrorPopupType.Two, ErrorIconType.Connecting,
			Text.Get("Err_Fetching_Data_Timeout").FixForArabic(), Text.Get("Err_Loading_Timeout").FixForArabic(),
            m_forceRetry ? Text.Get("Err_Fetching_Data_Button_Retry").FixForArabic() : Text.Get("FB_Override_Butt_01").FixForArabic(), string.Empty,
			new MXAction(delegate(object[] p) {
				if (m_forceRetry) {
					// A retry reruns Request on this task with the same URL and body.
					// OnHttpRequestStarted is not raised again, and m_requesting stays true.
					Task.Create(Request(m_requestUri, m_postBytes));
				} else {
					m_requesting = false;
					m_callback.InvokeEvent(m_responseType, m_response, m_errorCode, m_statusCode);
					OnHttpRequestFailed.InvokeEvent();
				}
            }), null);
	}

	/// <summary>
	/// Errors take one of three routes. With no network, a popup offers retry or a scene refresh. A
	/// 403 reports the failure, and outside the splash scene it does so from a popup that also
	/// restarts. Any other error capitalizes the message and either shows a popup or reports
	/// straight away.
	/// </summary>
	private void HandleError() {
		D.Warn(string.Format("{0} {1} Error: (www.error: {2})====>(HTTP_CODE: {3}, STATUS_NO: {4}, STATUS: {5}, TIMESTAMP: {6}, POSTBODY: {7})",
			m_responseType, m_requestUri, m_error, m_errorCode, m_statusCode, m_response, Utilities.CurrentTimeStamp, m_postBytes == null ? "{}" : Encoding.UTF8.GetString(m_postBytes)), true);
		
		if (Utilities.IsNetworkNotAvailable()) {
			Service.Get<PopupService>().ShowError().OpenWith(
				ErrorPopupType.Three, ErrorIconType.General,
                Text.Get("Err_Conn_03_Text").FixForArabic(), Text.Get("Err_Conn_03_Title").FixForArabic(),
				Text.Get("Err_Fetching_Data_Button_Retry").FixForArabic(), Text.Get("Err_Conn_Butt_01").FixForArabic(),
				new MXAction(delegate(object[] p) {
					if (m_forceRetry) {
						Task.Create(Request(m_requestUri, m_postBytes));
					} else {
						m_requesting = false;
						m_callback.InvokeEvent(m_responseType, m_response, m_errorCode, m_statusCode);
						OnHttpRequestFailed.InvokeEvent();
					}
				}),
				new MXAction(delegate(object[] p) {
					// This button reloads the current scene instead of ending the request, so the
					// callback is not invoked on this path.
					Service.Get<PopupService>().Topbar.SelfDestroy();
					Service.Get<SceneService>().RefreshCurrentScene();
				}));
		} else {
			// Outside the splash scene, a 403 is reported only when the popup's action runs, which
			// also restarts the scene service. On the splash scene it is reported directly.
			if (m_errorCode == 403) {
				if (Service.Get<SceneService>().CurrentScene != Service.Get<SceneService>().SplashScene) {
					Service.Get<PopupService>().ShowError().OpenWith(
						ErrorPopupType.One, ErrorIconType.General,
						Text.Get("Err_Disconnected_Text").FixForArabic(), string.Empty,
						string.Empty, string.Empty,
						new MXAction(delegate(object[] p) {
							m_requesting = false;
							m_callback.InvokeEvent(m_responseType, m_response, m_errorCode, m_statusCode);
							OnHttpRequestFailed.InvokeEvent();
							Service.Get<SceneService>().Restart();
						}), null);
				} else {
					m_requesting = false;
					m_callback.InvokeEvent(m_responseType, m_response, m_errorCode, m_statusCode);
					OnHttpRequestFailed.InvokeEvent();
				}
			} else {
				// Capitalizes the first character that is not a space, so " not found" becomes "
				// Not found". An empty m_response leaves response empty.
				string response = string.Empty;
				
				int start = 0;
				if (m_response != string.Empty) {
					while (m_response[start] == ' ') {
						start++;
					}
					StringBuilder builder = new StringBuilder(m_response);
					builder[start] = char.ToUpper(builder[start]);
					response = builder.ToString();
				}
				
				// A popup is shown when either flag is set. Without both, the failure goes
				// straight to the callback.
				if(m_showDefaultErrorPopup || m_forceRetry) {
					Service.Get<PopupService>().ShowError().OpenWith(
						ErrorPopupType.Two, ErrorIconType.Fatal,
						Text.Get("Err_Data_Error_text").FixForArabic(), Text.Get("Err_Data_Error_title").FixForArabic(),
						m_forceRetry ? Text.Get("Err_Fetching_Data_Button_Retry").FixForArabic() : Text.Get("FB_Override_Butt_01").FixForArabic(), string.Empty,
						new MXAction(delegate(object[] p) { 
							if(m_forceRetry) {
								Task.Create(Request(m_requestUri, m_postBytes));
							} else {
								m_requesting = false;
								// The callback receives the capitalized copy rather than
								// m_response.
								m_callback.InvokeEvent(m_responseType, response, m_errorCode, m_statusCode);
								OnHttpRequestFailed.InvokeEvent();
							}
						}), null);
				} else {
					m_requesting = false;
					m_callback.InvokeEvent(m_responseType, response, m_errorCode, m_statusCode);
					OnHttpRequestFailed.InvokeEvent();
				}
			}
			
		}
	}
}
