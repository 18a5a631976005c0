/// <summary>
/// Claim popup that, once closed, unlocks and selects the costume GameStatus.HalloweenCostumeId,
/// saves the profile, and opens the special costume popup, whose callback jumps to that costume in
/// the costume list.
/// </summary>
public class HalloweenController : PopupController
{
	public void Claim()
	{
		this.CloseWithEvent(delegate(object[] p)
		{
			this.TryGetHalloweenCostume();
		}, string.Empty);
	}

	private void TryGetHalloweenCostume()
	{
		int halloweenCostumeId = GameStatus.HalloweenCostumeId;
		Service.Get<ProfileService>().Self.unlockedCostumes.Add(halloweenCostumeId);
		Service.Get<ProfileService>().Self.selectedCostumeId = halloweenCostumeId;
		Service.Get<PopupService>().ShowSpecialCostume().Open(delegate(object[] action)
		{
			ButtonController.FindObjectOfType<ButtonController>().OpenCostumeList(GameStatus.HalloweenCostumeId);
		});
		Service.Get<ProfileService>().SaveProfileLocally();
	}
}
