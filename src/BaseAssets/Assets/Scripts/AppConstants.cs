/// <summary>
/// Static configuration read by the rest of the app. SKIP_FILES holds four name suffixes. Every
/// property returns a fixed literal, so every read gives the same value: the page and social links,
/// terms and privacy links, the receipt file name, the relative "login" and "register" paths, and
/// the store listing in market-scheme and https forms. ClientVersion is 5, and HttpTask adds it to
/// the session header. AppUrl is the link opened when the server rejects the client version.
/// </summary>
public sealed class AppConstants {
	public static readonly string[] SKIP_FILES = { ".DS_Store", ".meta", ".txt", ".db" };
	
	public static string FacebookAppUrl {
		get {
			return "fb://profile/000000000000000";
		}
	}

	public static string FacebookPageUrl {
		get {
			return "https://www.facebook.com/example.page";
		}
	}

	public static string GalnovoPageUrl {
		get {
			return "http://galnovo.sg";
		}
	}

	public static string TermsUrl {
		get {
			return "http://www.lanmenix.com/terms";
		}
	}

	public static string PolicyUrl {
		get {
			return "http://www.lanmenix.com/privacy";
		}
	}

	public static string ReceiptFileName {
		get {
			return "receipts.sss";
		}
	}
	
	public static int ClientVersion {
		get {
			return 5;
		}
	}

	public static string LoginUrl {
		get {
			return "login";
		}
	}

	public static string RegisterUrl {
		get {
			return "register";
		}
	}

	public static string AppUrl {
		get {
			return "market://details?id=sg.lanmenix.rpsrunner";
		}
	}

	public static string AppUrlHttp {
		get {
			return "https://play.google.com/store/apps/details?id=sg.lanmenix.rpsrunner";
		}
	}
    
	public static string GameServerClientId {
		get {
			return "android_sg.lanmenix.rpsrunner";
		}
	}
}
