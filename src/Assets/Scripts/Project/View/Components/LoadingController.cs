using UnityEngine;
using UnityExtensions;
using System.Collections;

/// <summary>
/// Shows m_loading only after the object has stayed enabled for 1.5 seconds.
/// </summary>
public class LoadingController : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_loading;
	
	private float m_timer = 0;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad( this );
	}
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{		
		m_loading.SetActive( false );
		
		// Counted down with Time.deltaTime, so this delay follows Time.timeScale.
		m_timer = 1.5f;

		this.StartTask( ShowLoadingCoroutine() );
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{	
		m_timer = 0;
	}
	
	/// <summary>
	/// Shows the loading coroutine.
	/// </summary>
	/// <returns>
	/// The loading coroutine.
	/// </returns>
	private IEnumerator ShowLoadingCoroutine()
	{
		while ( m_timer > 0 )
		{
			m_timer -= Time.deltaTime;
			yield return null;
		}
		
		m_loading.SetActive( true );
	}
}
