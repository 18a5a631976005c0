/*
 * Fills a table from GameStatus.HeadStartStatus, one row per entry giving its wave range and head
 * start kills, then moves a marker and wave label to the row reached by the highest wave.
 */
using UnityEngine;

public class HeadStartStatusController : PopupController
{
	[SerializeField]
	private UILabel[] m_waveCompleted;

	[SerializeField]
	private UILabel[] m_headStartKills;

	[SerializeField]
	private UILabel m_wave;

	[SerializeField]
	private UISprite m_current;

	private void Awake()
	{
		int highestWave = Service.Get<ProfileService>().Self.highestWave;
		int currentIndex = 0;
		for (int i = 0; i < GameStatus.HeadStartStatus.size; i++)
		{
			if (i == GameStatus.HeadStartStatus.size - 1)
			{
				this.m_waveCompleted[i].text = string.Format(">={0}", GameStatus.HeadStartStatus[i]._1);
			}
			else
			{
				this.m_waveCompleted[i].text = string.Format("{0} - {1}", GameStatus.HeadStartStatus[i]._1, GameStatus.HeadStartStatus[i + 1]._1 - 1);
			}
			this.m_headStartKills[i].text = GameStatus.HeadStartStatus[i]._2.ToString();
			// currentIndex ends as the last row whose threshold is at or below highestWave, or 0
			// if none.
			if (highestWave >= GameStatus.HeadStartStatus[i]._1)
			{
				currentIndex = i;
			}
		}
		// Rows are 90 units apart, starting at y 161: row 2 gives y -19.
		this.m_wave.transform.localPosition = new Vector3(-336f, 161 - 90 * currentIndex, 0f);
		this.m_current.transform.localPosition = new Vector3(0f, 161 - 90 * currentIndex, 0f);
	}
}
