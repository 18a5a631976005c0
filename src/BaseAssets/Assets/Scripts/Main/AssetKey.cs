/// <summary>
/// Pairs a path with a file name, both set only by the constructor. GetKey joins them with no
/// separator.
/// </summary>
public sealed class AssetKey {
	public AssetKey(string filePath, string fileName) {
		FilePath = filePath;
		FileName = fileName;
	}

	public string FilePath {
		get;
		private set;
	}

	public string FileName {
		get;
		private set;
	}

	public string GetKey() {
		return FilePath + FileName;
	}
}
