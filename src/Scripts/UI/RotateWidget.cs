/*
 * Spins this object about m_roateAxis at m_rotateSpeed degrees per second from a running timer,
 * starting on Awake if m_playOnAwake is set; Reset stops it and clears the rotation.
 */
using UnityEngine;

public class RotateWidget : MonoBehaviour
{
    //360 °/second
	public float m_rotateSpeed = 360f;
    public bool m_playOnAwake = true;

    public Vector3 m_roateAxis = new Vector3(0f, 0f, -1f);

	private float m_angle;
	private float m_time;
	private bool m_start;
	
	void Awake()
	{
		m_angle = 0f;
		m_time = 0f;

		m_start = m_playOnAwake;
    }
	
	void Update()
	{
        if (m_start)
        {
            float period = 360f / m_rotateSpeed;
            // This reduces to time times speed: at 180 per second, 0.5 seconds gives 90 degrees.
            m_angle = m_time / period * 360f;

            transform.localRotation = Quaternion.Euler(m_roateAxis * m_angle);

            m_time += Time.deltaTime;
        }
    }
	
	public void StartRotation()
	{
		m_start = true;
	}
	
	public void Stop()
	{
		m_start = false;
	}
	
	public void Reset()
	{
		m_start = false;
		m_time = 0f;
		
        transform.localRotation = Quaternion.Euler(Vector3.zero);
	}
}
