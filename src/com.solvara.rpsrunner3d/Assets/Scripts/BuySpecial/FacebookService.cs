/*
 * Wraps the Facebook Unity SDK for this game: initialization with a timeout, read-permission
 * login, photo posting, friend listing and app requests. Init and InitTimeoutCoroutine share
 * m_initTimeout, which FB.Init's completion callback zeroes to end the wait early. Login sets
 * m_loggingFacebook to block re-entry. Failures and non-link successes clear it and answer
 * m_loginCallback. OnFacebookLink also clears it and, after a successful link, answers with true
 * once the profile is reloaded. Graph and request results are mostly only logged; GetInGameFriends
 * is the one call that keeps data, in m_facebookFriendsIds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityExtensions;

public class FacebookService : CSingleton
{
    public static event MXSimpleAction OnChangeMinion;

    /// <summary>
    /// True from the moment Login starts until some path clears it; while true, further Login calls
    /// return at once without storing their callback.
    /// </summary>
    private bool m_loggingFacebook = false;
    /// <summary>
    /// Seconds left before InitTimeoutCoroutine stops waiting; zero means the SDK reported init
    /// done or the wait has run out.
    /// </summary>
    private float m_initTimeout = 0.0f;
    private MXAction m_loginCallback;
    private MXAction m_initCallback;

    /// <summary>
    /// Friend ids filled by GetInGameFriends; nothing here clears it, so each successful call
    /// appends its ids again.
    /// </summary>
    private BetterList<string> m_facebookFriendsIds;

    #region Public Methods

    public FacebookService()
    {
        m_facebookFriendsIds = new BetterList<string>();
    }

    /// <summary>
    /// The callback receives a single bool: true if the SDK is initialized, false if the wait ran
    /// out first. If the SDK is already initialized it fires synchronously, before Init returns.
    /// </summary>
    public void Init(MXAction callback)
    {
        m_initCallback = callback;

        if (FB.IsInitialized)
        {
            D.Log("Facebook Initialized");
            m_initCallback.InvokeEvent(true);
        }
        else
        {
            // Completion zeroes the timeout, so the coroutine's loop ends on its next frame and it
            // reports the current FB.IsInitialized.
            FB.Init(() => { m_initTimeout = 0.0f; });
            m_initTimeout = 10;//timeout
            this.StartTask(InitTimeoutCoroutine());
        }
    }

    /// <summary>
    /// When link is false, a successful login clears the busy flag and calls back with true. When
    /// link is true, success leaves the flag set and calls nothing here; in the shown code
    /// OnFacebookLink is where the flag is cleared and the callback gets true. Login failures clear
    /// the flag and call back with false.
    /// </summary>
    public void Login(MXAction callback = null, bool link = true)
    {
        if (m_loggingFacebook)
        {
            return;
        }

        m_loginCallback = callback;
        m_loggingFacebook = true;

        if (FB.IsLoggedIn)
        {
            D.Log("Facebook Login Successful");

            if (!link)
            {
                m_loggingFacebook = false;
                m_loginCallback.InvokeEvent(true);
            }
        }
        else
        {
            // The list holds one entry, a single comma-joined string naming three permissions.
            List<string> perms = new List<string>()
        {
            "email,public_profile,user_friends"
        };
            FB.LogInWithReadPermissions(
                perms,
                delegate (ILoginResult result) {
                    // Two failure cases are handled alike: an SDK error, or no error but
                    // FB.IsLoggedIn still false afterwards.
                    if (result.Error != null)
                    {
                        D.Log("---> Facebook login fail received..");
                        m_loggingFacebook = false;
                        m_loginCallback.InvokeEvent(false);
                    }
                    else if (!FB.IsLoggedIn)
                    {
                        D.Log("---> Facebook login fail received..");
                        m_loggingFacebook = false;
                        m_loginCallback.InvokeEvent(false);
                    }
                    else
                    {
                        D.Log("Facebook Login Successful");

                        if (!link)
                        {
                            m_loggingFacebook = false;
                            m_loginCallback.InvokeEvent(true);
                        }
                    }
                }
            );
        }
    }

    public void Logout()
    {
        FB.LogOut();
    }

    /// <summary>
    /// Logs a share analytics event first. It then uploads png as the multipart field "image" under
    /// the given file name, plus a "message" field, to the me/photos Graph endpoint; the outcome is
    /// only logged.
    /// </summary>
    public void PostPhoto(byte[] png, string pngName, string message)
    {
        UnityEngine.Object.FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder().SetEventCategory("GamePlay")
            .SetEventAction("ShareFacebook"));

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", png, pngName);
        wwwForm.AddField("message", message);
        FB.API("me/photos", HttpMethod.POST,
            delegate (IGraphResult result) {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    D.Log("Error Response:\n" + result.Error);
                }
                else if (!string.IsNullOrEmpty(result.RawResult))
                {
                    D.Log("Success Response:\n" + result.RawResult);
                }
                else if (result.Texture != null)
                {
                    D.Log("Success Response: texture\n");
                }
                else
                {
                    D.Log("Empty Response\n");
                }
            }, wwwForm);
    }

    /// <summary>
    /// Already-linked players get the invite dialog straight away. Others go through Login with
    /// link true, and the request is sent only if that callback later receives true.
    /// </summary>
    public void InviteFriendsOnFacebook()
    {
        if (PlayerStatus.IsFacebookUser())
        {
            SendRequest("Rocco Rocco Roshambo", string.Format("{0} wants to befriend YOU and enjoy killing minions",
                             Service.Get<ProfileService>().Self.facebookName));
        }
        else
        {
            Login(new MXAction(s =>
            {
                bool success = (bool)s[0];

                if (success)
                {
                    SendRequest("Rocco Rocco Roshambo", string.Format("{0} wants to befriend YOU and enjoy killing minions",
                     Service.Get<ProfileService>().Self.facebookName));
                }
            }), true);
        }
    }

    /// <summary>
    /// Requests the first page of the user's friends (offset 0, at most 50) and stores the id of
    /// each non-null entry.
    /// </summary>
    public void GetInGameFriends()
    {
        string query = "me/friends";

        var formData = new Dictionary<string, string>();

        formData.Add("offset", "0");
        formData.Add("limit", "50");


        FB.API(query, HttpMethod.GET, delegate (IGraphResult result) {
            if (!string.IsNullOrEmpty(result.Error))
            {
                D.Log("Error Response:\n" + result.Error);
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                D.Log("Success Response:\n" + result.RawResult);
                JSONObject json = new JSONObject(result.RawResult);
                JSONObject data = json["data"];

                // data is the Graph array of friend objects; null slots are skipped so only real
                // entries contribute an id.
                for (int i = 0; i < data.list.Count; ++i)
                {
                    if (data[i].type != JSONObject.Type.NULL)
                    {
                        m_facebookFriendsIds.Add(data[i]["id"].str);
                    }
                }
            }
            else if (result.Texture != null)
            {
                D.Log("Success Response: texture\n");
            }
            else
            {
                D.Log("Empty Response\n");
            }
        }, formData);


    }

    /// <summary>
    /// Sends the game request. Read the documentation for more information at: http://developers.facebook.com/docs/games/requests
    /// </summary>
    public void SendGameRequest(string title, string message, string[] to)
    {
        // Targets the given recipient ids directly with no filters; data is an empty JSON object
        // and the result is only logged.
        FB.AppRequest(

            message: message,
            to: to,
            filters: null,
            excludeIds: null,
            maxRecipients: null,
            data: "{}",
            title: title,
            callback: delegate (IAppRequestResult result) {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    D.Log("Error Response:\n" + result.Error);
                }
                else if (!string.IsNullOrEmpty(result.RawResult))
                {
                    D.Log("Success Response:\n" + result.RawResult);
                }
                else
                {
                    D.Log("Empty Response\n");
                }
            });
    }

    /// <summary>
    /// Opens the request dialog with no fixed recipients and filters covering both friends who use
    /// the app and friends who do not.
    /// </summary>
    void SendRequest(string title, string message)
    {
        FB.AppRequest(
            message: message,
            to: null,
            filters: new List<object>() { "app_non_users", "app_users" },
            excludeIds: null, 
            maxRecipients: null, 
            data: "{}", 
            title: title,
            callback: delegate (IAppRequestResult result) {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    D.Log("Error Response:\n" + result.Error);
                }
                else if (!string.IsNullOrEmpty(result.RawResult))
                {
                    D.Log("Success Response:\n" + result.RawResult);
                    JSONObject json = new JSONObject(result.RawResult);

                    // A send counts only when the response has a non-empty "to" array whose first
                    // element is not null; the array length is passed on as the number of
                    // recipients.
                    if (json.HasField("to") && json["to"].list.Count > 0 &&
                        json["to"][0].type != JSONObject.Type.NULL)
                    {
                        HandleSendRequestCallback(json["to"].list.Count);
                    }
                }
                else
                {
                    D.Log("Empty Response\n");
                }
            });
    }

    /// <summary>
    /// Receives the recipient count but only logs a success line.
    /// </summary>
    private void HandleSendRequestCallback(int count)
    {
        D.Log("----> Invite friend success");
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// param[0] is a boxed response code cast through int to EResponseType, and param[1] is the
    /// JSON text. Only NoError responses are examined. If the first element's result.Success is
    /// true, the player is marked as a Facebook user. After the confirm popup the profile is
    /// fetched again, the top bar refreshed and the login callback given true. Otherwise a
    /// two-button popup appears: one button does nothing and the other runs ToOverrideAccount.
    /// </summary>
    private void OnFacebookLink(object[] param)
    {
        EResponseType responseType = (EResponseType)(int)param[0];
        string responseStr = (string)param[1];

        if (responseType == EResponseType.NoError)
        {
            JSONObject response = new JSONObject(responseStr);
            if (response[0]["result"]["Success"].b)
            {
                PlayerStatus.SetAsFacebookUser(true);
                Service.Get<PopupService>().ShowError(true).OpenWith(ErrorPopupType.Two, ErrorIconType.General,
                    Text.Get("FB_Login_Confirm").FixForArabic(), string.Empty, Text.Get("FB_Override_Butt_01").FixForArabic(), string.Empty,
                    new MXAction(p =>
                    {
                        Service.Get<ProfileService>().GetSelfProfile(new MXAction<bool>(s =>
                        {
                            Service.Get<PopupService>().Topbar.SetValue();
                            m_loginCallback.InvokeEvent(true);
                        }), true, false);
                    }));
            }
            else
            {
                Service.Get<PopupService>().ShowError(true).OpenWith(ErrorPopupType.Three, ErrorIconType.General,
                    Text.Get("FB_Override_Text").FixForArabic(), Text.Get("FB_Override_Title").FixForArabic(),
                    Text.Get("FB_Override_Butt_02").FixForArabic(), Text.Get("FB_Override_Butt_01").FixForArabic(),
                    new MXAction(delegate (object[] p) { }), new MXAction(ToOverrideAccount));
            }
        }

        // The busy flag is cleared on every response, errors included, so a new Login can start.
        m_loggingFacebook = false;
    }

    /// <summary>
    /// Marks the player as a Facebook user. After the confirm popup it destroys the top bar and
    /// reloads the current scene.
    /// </summary>
    private void ToOverrideAccount(object[] param)
    {
        PlayerStatus.SetAsFacebookUser(true);
        Service.Get<PopupService>().ShowError(true).OpenWith(ErrorPopupType.Two, ErrorIconType.General,
            Text.Get("FB_Login_Confirm").FixForArabic(), string.Empty, Text.Get("FB_Override_Butt_01").FixForArabic(), string.Empty,
            new MXAction(p =>
            {
                Service.Get<PopupService>().Topbar.SelfDestroy();
                Service.Get<SceneService>().RefreshCurrentScene();
            }));
    }

    /// <summary>
    /// Counts m_initTimeout down by frame time. With the 10 set in Init this is about 600 frames at
    /// 60 fps, unless FB.Init's callback zeroes it first. Either way it then reports
    /// FB.IsInitialized through the init callback.
    /// </summary>
    private IEnumerator InitTimeoutCoroutine()
    {
        while (m_initTimeout > 0)
        {
            m_initTimeout -= Time.deltaTime;
            yield return null;
        }

        if (FB.IsInitialized)
        {
            D.Log("Facebook Initialized");
            m_initCallback.InvokeEvent(true);
        }
        else
        {
            D.Log("Facebook Initialization Failed");
            m_initCallback.InvokeEvent(false);
        }
    }

    #endregion
}
