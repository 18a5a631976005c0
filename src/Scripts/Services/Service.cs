/*
 * Service locator that keeps one Service component on a GameObject that survives scene loads and
 * attaches each CSingleton service to it, keyed by type. Get adds a service on first request, so
 * callers need not call Add first. When the app pauses, the same object schedules a local
 * notification, and it clears them on resume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Service : MonoBehaviour
{
	public Service ()
	{
	}

	private static Service s_instance = null;
	private static GameObject s_gameObject = null;
	private static Dictionary<Type, System.Object> s_serviceMap = new Dictionary<Type, System.Object>();

	static void MakeAlive()
	{
		if(s_instance == null) 
		{
			// Reuses a Service already in the scene before creating one; either way s_gameObject
			// ends up as the instance's object.
			s_instance = FindObjectOfType(typeof(Service)) as Service;
			if(s_instance == null)
			{
				s_gameObject = new GameObject("Service");
				s_instance = s_gameObject.AddComponent<Service>();
			}
			s_gameObject = s_instance.gameObject;
		}
	}

	void Awake()
	{
		Application.targetFrameRate = 60;

		DontDestroyOnLoad (this);
	}
	
	void OnApplicationPause(bool paused)
	{
		if (paused) {
			D.SaveLog ();
			if (PlayerStatus.GeneralNoti) {
				// Players who can afford the gacha cost get the costume notice; the rest get the
				// fury or orbs notice at even odds.
				if (Get<ProfileService>().Self.coins >= GameStatus.GachaCost) {
					UtilServiceBinding.RegisterLocalNotification (UnityExtensions.GeneralExtensions.FixForArabic(Text.Get("Notice_Costume")), 129600);
				} else if (UnityEngine.Random.value > 0.5f) {
					UtilServiceBinding.RegisterLocalNotification (UnityExtensions.GeneralExtensions.FixForArabic(Text.Get("Notice_Fury")), 129600);
				} else {
					UtilServiceBinding.RegisterLocalNotification (UnityExtensions.GeneralExtensions.FixForArabic(Text.Get("Notice_Orbs")), 129600);
				}
			}
		} else {
			UtilServiceBinding.UnRegisterLocalNotifications ();
		}
	}
	
	void OnApplicationQuit()
	{
		D.SaveLog();
		s_serviceMap.Clear();
		Destroy(s_gameObject);
	}

	void Update ()
	{
	}

	public static void Init()
	{
		MakeAlive ();

		Add<AssetService> ();
		Add<SceneService> ();
		Add<SoundService> ();
		Add<ImageService> ();

		ADAppstoreManager.MakeAlive ();

		UtilServiceListener.MakeAlive ();

		Text.LoadBasicLocalizedTextFromDisk ();
	}
	
	public static T Get<T>() where T:CSingleton
	{
		MakeAlive();
		Add<T>();
		return s_serviceMap[typeof(T)] as T;
	}
	
	public static void Remove<T>() where T:CSingleton
	{
		MakeAlive();
		if(s_serviceMap.ContainsKey(typeof(T)))
		{
			System.Object service = s_serviceMap[typeof(T)];
			// Destroys the component on the shared object; a later Get creates a new one.
			Destroy(service as T);
			s_serviceMap.Remove(typeof(T));
		}		
	}
	
	public static void Add<T>() where T:CSingleton
	{
		MakeAlive();
		if(!s_serviceMap.ContainsKey(typeof(T)))
		{
			T service = s_gameObject.AddComponent<T>();
			s_serviceMap.Add (typeof(T), service);
		}
	}
}
