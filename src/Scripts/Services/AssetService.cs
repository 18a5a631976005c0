using UnityEngine;

public class AssetService : CSingleton
{
	// Instantiates the prefab Resources/<folder>/<name> as a root object of the scene; callers parent it themselves.
	public GameObject LoadPrefab(string folder, string name)
	{
		GameObject prefab = LoadFromResource(folder, name) as GameObject;
		if (prefab == null) {
			D.Warn("Prefab not found: " + folder + "/" + name);
			return null;
		}
		return Instantiate(prefab);
	}

	public Object LoadFromResource(string folder, string name)
	{
		return Resources.Load(string.IsNullOrEmpty(folder) ? name : folder + "/" + name);
	}

	public Texture LoadTexture(string name)
	{
		return Resources.Load<Texture>("Textures/" + name);
	}

	public void UnloadUnusedAssetsFromResource()
	{
		Resources.UnloadUnusedAssets();
	}
}
