// The how-to-play popup of the menu: it explains the game and offers to play the tutorial run.
public class PlayTutorialPopupController : PopupController
{
	private MXAction m_onPlay;

	// onPlay starts the tutorial run once the popup has closed.
	public void OpenWith(MXAction onPlay)
	{
		m_onPlay = onPlay;
	}

	public void Play()
	{
		CloseWithEvent(m_onPlay);
	}
}
