/*
 * Boots the game. On Awake it initialises services and ads and fills GameStatus.CostumeMap and
 * FuryMap from bundled tables. On Start it signs in to Game Center, loads shop data, restores or
 * saves the local profile, loads the game prefabs, flags the game as loaded and destroys itself.
 * GoOffline and the OnUserInfoGot success path likewise load the prefabs and destroy this object,
 * and Login can be called again from its own error popup.
 */
using UnityEngine;
using UnityExtensions;
using System.Collections.Generic;

public class Starter : MonoBehaviour {


	// Use this for initialization
	void Awake () {
        // Stays false until the prefabs are loaded at the end of Start or of the OnUserInfoGot
        // success path.
        GameStatus.GameLoaded = false;

		//init service
        Service.Init();

        ADAppstoreManager.Init();

		//load costume map
        TextAsset csv = Service.Get<AssetService>().LoadFromResource("", "CostumeMap") as TextAsset;
        BetterList<string> costumeList = csv.text.Parse("^").GetJsonFromTable(0);


		GameStatus.CostumeMap = new Dictionary<int, Costume>();
        foreach (string item in costumeList)
        {
            Costume cos = new Costume(new JSONObject(item));
            // Dictionary.Add throws on a repeated CostumeId, so each id must appear once in the
            // table.
            GameStatus.CostumeMap.Add(cos.CostumeId, cos);
        }

		//load fury upgrade map
        TextAsset upgradeCsv = Service.Get<AssetService>().LoadFromResource("", "FuryUpgrade") as TextAsset;
        BetterList<string> upgradeList = upgradeCsv.text.Parse("^").GetJsonFromTable(0);

        GameStatus.FuryMap = new Dictionary<int, Fury>();
        foreach (string item in upgradeList)
        {
            Fury up = new Fury(new JSONObject(item));
            GameStatus.FuryMap.Add(up.Level, up);
        }
    }
	
	void Start () {
        GameCenterManager.MakeAlive();
        // The callback runs whether or not sign-in worked, and achievements load either way.
        GameCenterManager.AuthenticateUser((bool authenticated) => 
        {
            D.Log("---> Login game center: " + authenticated);
            GameCenterManager.LoadAchievements();
        });


		Service.Get<ShopService>().LoadItems();

        Service.Get<ShopService>().GetLocalizedPrice();

        Service.Get<ShopService>().LoadCahcedReceipts();


		// A cached profile is loaded from PlayerPrefs; without one, the current in-memory profile
		// is saved locally instead.
		if (PlayerPrefs.HasKey("playerProfile"))
        {
			string profileCachedData = PlayerPrefs.GetString("playerProfile");
			Service.Get<ProfileService>().Self.FromJson(new JSONObject(profileCachedData));
        }
		else
		{
			Service.Get<ProfileService>().SaveProfileLocally();
		}

		Service.Get<PopupService>().Topbar.SetValue();

		Service.Get<AssetService>().LoadPrefab("Popups", "GameBG");
		Service.Get<AssetService>().LoadPrefab("Popups", "Controllers");

		Service.Get<AssetService>().LoadPrefab("Popups", "GameScene");

		GameStatus.GameLoaded = true;

		Destroy(gameObject);
    }

	void GoOffline()
	{
		Service.Get<PopupService>().Topbar.SetValue();

		Service.Get<AssetService>().LoadPrefab("Popups", "GameBG");

		Service.Get<AssetService>().LoadPrefab("Popups", "Controllers");

        Service.Get<AssetService>().LoadPrefab("Popups", "GameScene");

		// The offline sign and connection error popup appear only the first time; later calls just
		// reload the prefabs.
		if(!GameStatus.Offline)
		{
			//show popup
            Service.Get<PopupService>().Topbar.SetOfflineMode(true);

			GameStatus.Offline = true;

			Service.Get<PopupService>()
				.ShowError(true)
				.OpenWith(ErrorPopupType.Two,
						  ErrorIconType.General,
						  Text.Get("Err_Conn_01_Text").FixForArabic(),
						  Text.Get("Err_Conn_01_Title").FixForArabic(),
						  Text.Get("FB_Override_Butt_01").FixForArabic(),"OK",null,null);
		}

		Destroy(gameObject);
	}

    

	void Login()
	{

		// Only Facebook users are logged in here; for others Login does nothing.
		if (PlayerStatus.IsFacebookUser())
        {
			Service.Get<FacebookService>().Login((object[] result) =>
			{
				// result[0] carries the success flag; on failure the popup's action button calls
				// Login again, so the user can retry repeatedly.
				bool isSucceed = (bool)result[0];

				if (!isSucceed)
				{
					Service.Get<PopupService>()
					.ShowError(true)
					.OpenWith(ErrorPopupType.Two,
							  ErrorIconType.Fatal,
							  Text.Get("Err_Facebook_Error_01").FixForArabic(),
							  Text.Get("Err_Data_Error_title").FixForArabic(),
							  Text.Get("Err_Fetching_Data_Button_Retry").FixForArabic(), "",
							  (object[] p) => {
								  Login();
							  }, null);
				}
			});
        }

	}

    

	void OnUserInfoGot(object[] param)
    {
		// param holds the response type, then the raw response text; only a successful response is
		// handled, and every other type is ignored.
		EResponseType responseType = (EResponseType)param[0];
		string responseData = (string)param[1];

		switch (responseType)
		{
			case EResponseType.Successful:

				JSONObject responseJson = new JSONObject(responseData);

				if (responseJson[0]["result"]["Success"].b)
				{
					PlayerStatus.SessionId = responseJson[0]["result"]["SessionId"].str;

					D.Log("----> Session Id: " + PlayerStatus.SessionId);

                    // The user id is the last '-'-separated part of the session id, so "abc-123"
                    // gives "123".
                    string[] sessionParts = PlayerStatus.SessionId.Split('-');

                    PlayerStatus.UserId = sessionParts[sessionParts.Length - 1];

                    UtilServiceBinding.SaveUserIdToParse(PlayerStatus.UserId);

                    FindObjectOfType<AdsController>().GA.SetUserIDOverride(PlayerStatus.UserId);



					GameStatus.LoggedIn = true;

					// Once the profile fetch returns, whether or not it succeeded, the prefabs
					// load. A pending redeem token takes priority over the Halloween check, and
					// then this object is destroyed.
					Service.Get<ProfileService>().GetSelfProfile((bool success) =>
					{
                        Service.Get<PopupService>().Topbar.SetValue();

                        Service.Get<AssetService>().LoadPrefab("Popups", "GameBG");

                        Service.Get<AssetService>().LoadPrefab("Popups", "Controllers");

                        Service.Get<AssetService>().LoadPrefab("Popups", "GameScene");

                        if (!string.IsNullOrEmpty(GameStatus.RedeemToken))
                        {
                            TryToRedeemCouponWithToken();
                        }
                        else
                        {
                            TryToRedeemHalloweenCostume();
                        }


                        GameStatus.GameLoaded = true;


                        Destroy(gameObject);
                        
					}, true);
					
               	}
               	else
               	{
					Service.Get<PopupService>()
					.ShowError(true)
					.OpenWith(ErrorPopupType.Two,
							  ErrorIconType.Fatal,
							  Text.Get("Err_Data_Error_text").FixForArabic(),
							  Text.Get("Err_Data_Error_title").FixForArabic(),
							  Text.Get("Err_Fetching_Data_Button_Retry").FixForArabic(), "",
							  (object[] p) => {

								  // Clears the Facebook flag before retrying; Login only acts for
								  // Facebook users.
								  PlayerStatus.SetAsFacebookUser(false);

								  Login();
							  }, null);
				}
               break;

			default:
				break;
		}

    }

	void TryToRedeemCouponWithToken()
    {
    }

    void TryToRedeemHalloweenCostume()
    {
		// The popup shows once per run, only to a profile that lacks the costume and has hasRunned
		// set.
		if (!Service.Get<ProfileService>().Self.unlockedCostumes.Contains(GameStatus.HalloweenCostumeId)
			&& Service.Get<ProfileService>().Self.hasRunned
			&& !GameStatus.ShownHalloweenPopup)
			{
				GameStatus.ShownHalloweenPopup = true;
				Service.Get<PopupService>().ShowHalloweenPopup();
			}
		
    }

	void Test()
	{
	}
}
