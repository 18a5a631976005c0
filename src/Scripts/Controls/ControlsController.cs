using UnityEngine;
using Ext=UnityExtensions.EnumExtension;

public class ControlsController : MonoBehaviour {

	[SerializeField]
	private UISprite[] m_controlSelectionMarkers;
	[SerializeField]
	private UISprite[] m_controlFrames;
	[SerializeField]
	private GameObject[] m_controlButtons;
	
	void Awake() {
		SetSelected();
	}
	
	// Called when user selects a control to play game with
	public void OnControlSelected() {
		// The pressed object's name must be a ButtonControl name. Its int value indexes the arrays
		// below.
		PlayerStatus.UpdateControlType(Ext.ToEnum<ButtonControl>(UIEventTrigger.current.name));
		SetSelected();
	}
	
	// Provide some visual cue to the player, which of the available controls they have selected
	private void SetSelected() {
		// The frames and buttons arrays need at least as many entries as the markers, in
		// ButtonControl order.
		for (int i = 0, l = m_controlSelectionMarkers.Length; i < l; ++i) {
			if (i == Ext.ToInt(PlayerStatus.ControlType))
			{
				m_controlSelectionMarkers[i].enabled = true;
				// The selected control and its sprites are tinted white, and the others black.
				m_controlFrames[i].color = new Color(1,1,1,1);
				UISprite[] sprites = m_controlButtons[i].GetComponentsInChildren<UISprite>();
				foreach(UISprite sprite in sprites) {
						sprite.color = new Color(1,1,1,1);
				}
			}
			else {
				m_controlSelectionMarkers[i].enabled = false;
				m_controlFrames[i].color = new Color(0,0,0,1);
				UISprite[] sprites = m_controlButtons[i].GetComponentsInChildren<UISprite>();
				foreach(UISprite sprite in sprites) {
						sprite.color = new Color(0,0,0,1);
				}
			}
		}
	}
}
