/*
 * Scrolls background pieces left every frame and moves any piece that has left the screen two
 * widths to the right. Reset lays two pieces end to end, so they form an endless strip. SetSpeed,
 * Move and SetTextures change the speed, shift the strip or swap its texture.
 */
using UnityEngine;
using UnityExtensions;

public class BackgroundLooper : MonoBehaviour 
{
	public float m_objectSize;
	public float m_loopSpeed;
	public GameObject[] m_loopObjects;

	void Start()
	{
		Reset();
	}

	void Update()
	{
		if(!enabled)
		{
			return;
		}

		foreach(GameObject loopObject in m_loopObjects)
		{
			loopObject.transform.localPosition -= new Vector3(Time.deltaTime * m_loopSpeed, 0f, 0f);
		}

		foreach(GameObject loopObject in m_loopObjects)
		{
			// A piece wraps once it is fully past the left edge: with size 1000 and screen width
			// 720, that is at x <= -860.
			if(loopObject.transform.localPosition.x <= -(m_objectSize / 2f + AspectRatio.ScreenWidth / 2f))
			{
				loopObject.transform.localPosition += new Vector3(m_objectSize * 2f, 0f, 0f);
			}
		}
    }

	public void SetSpeed(float speed)
	{
		m_loopSpeed = speed;
	}


	public void SetTextures(string textureName)
	{
		for(int i = 0; i < m_loopObjects.Length; i++)
		{
			UITexture texture = m_loopObjects[i].GetComponent<UITexture>();

			if(texture != null)
			{
				texture.SetTexture(Service.Get<AssetService>().LoadTexture(textureName));
			}

		}

	}

	public void Move(float offset)
	{
		foreach(GameObject loopObject in m_loopObjects)
        {
            loopObject.transform.localPosition += new Vector3(offset, 0f, 0f);
        }
	}

    public void Reset()
    {
		m_loopObjects[0].SetPosition(0f, float.NaN, float.NaN);
		m_loopObjects[1].SetPosition(m_objectSize, float.NaN, float.NaN);
	}
}
