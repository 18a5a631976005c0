/*
 * Drives a popup with three panels that are never shown together. One shows up to three costume
 * previews, one shows a purchase offer for a costume with its store price, and one shows a
 * suggestion text. Each Show method turns on its panel and turns off the other two. It then loads
 * the costume prefab from the "Popups" group, parents it under the panel, puts it in its Paper
 * idle pose, and moves every child onto this object's layer. Last, it plays one of two entry
 * animations at random. Hide turns off all panels but leaves the previews in place.
 */
using UnityEngine;

using UnityExtensions;

public class TrialController : MonoBehaviour {
	[SerializeField]
	private GameObject m_trialSelections;

	[SerializeField]
	private GameObject m_trialOffer;

	[SerializeField]
	private GameObject m_suggestion;

	[SerializeField]
	private GameObject[] m_selections;

	[SerializeField]
	private UILabel m_name;

	[SerializeField]
	private UILabel m_price;

	[SerializeField]
	private UILabel m_text;

	[SerializeField]
	private UILabel m_offerText;

	[SerializeField]
	private Animation m_animation;

	/// <summary>
	/// Preview shared by the offer and suggestion panels, replaced on every ShowOffer or
	/// ShowSuggestion call.
	/// </summary>
	private GameObject m_offerCostume;

	/// <summary>
	/// Previews created by ShowSelections. They are destroyed and rebuilt on each call, so at most
	/// one set exists.
	/// </summary>
	private BetterList<GameObject> m_selectionCostumes = new BetterList<GameObject>();

	public void ShowSelections(BetterList<int> costumeIds) {
		m_trialSelections.SetActive(true);
		m_trialOffer.SetActive(false);
		m_suggestion.SetActive(false);

		foreach(GameObject item in m_selectionCostumes) {
			Destroy(item);
		}
		m_selectionCostumes.Clear();

		// m_selections needs at least three entries, because the hiding loop below indexes up to
		// 2. costumeIds can hold at most three ids.
		for (int i = 0, imax = costumeIds.size; i < imax; i++) {
			// The prefab name pads the id to three digits, so 7 becomes "Minion007".
			GameObject m_costume = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", costumeIds[i]));
			m_costume.transform.parent = m_selections[i].transform;
			m_costume.transform.localPosition = new Vector3(0, -65, 0);
			m_costume.transform.localScale = Vector3.one;

			m_costume.GetComponent<Minion>().Idle(RPS.Paper);

			// Inactive children are included too, so the whole preview shares this popup's layer,
			// which Unity cameras use for culling.
			foreach(Transform tran in m_costume.GetComponentsInChildren<Transform>(true)) {
				tran.gameObject.layer = gameObject.layer;
			}

			m_selectionCostumes.Add(m_costume);
		}

		// Slot centres are 710 apart (210 width plus a 500 gap) and centred on 0. Three ids give
		// -(630+1000)/2+105 = -710, so the slots sit at -710, 0 and 710. Two ids give -355 and
		// 355, and one id gives 0.
		float start = -(costumeIds.size * 210 + (costumeIds.size - 1) * 500) / 2 + 105;
		for (int i = 0, imax = costumeIds.size; i < imax; i++) {
			m_selections[i].SetActive(true);
			m_selections[i].transform.localPosition = new Vector3(start + i * 710, 0, 0);
		}
		// Slots beyond the number of ids are hidden.
		for (int i = costumeIds.size; i < 3; i++) {
			m_selections[i].SetActive(false);
		}

		m_animation.Play(Random.value > 0.5f ? "ResultBannerLeftin" : "ResultBannerRightin");
	}

	public void ShowOffer(int costumeId) {
		m_trialSelections.SetActive(false);
		m_suggestion.SetActive(false);
		m_trialOffer.SetActive(true);

		m_name.text = Text.Get("Minion_" + costumeId.ToString("000")).FixForArabic();

		// The store item id is built from the padded costume id. The price label shows the item's
		// formatted price followed by its currency code.
		string bundleId = string.Format("sg.lanmenix.rpsrunner.costume{0:000}", costumeId);
		ADAppstoreItem iapData = Service.Get<ShopService>().GetItem(bundleId);
		m_price.text = string.Format("{0} {1}", iapData.formattedPrice, iapData.currencyCode);

		// While the profile is still in trial, the regular text is shown and its blinking reset.
		// Otherwise the "_Last" text is shown and starts blinking.
		if (Service.Get<ProfileService>().Self.IsInTrial()) {
			m_offerText.text = Text.Get("Trial_Result_Text").FixForArabic();
			m_offerText.GetComponent<BlinkWidget>().Reset();
		}
		else {
			m_offerText.text = Text.Get("Trial_Result_Text_Last").FixForArabic();
			m_offerText.GetComponent<BlinkWidget>().StartBlinking();
		}

		// Removes the preview left by an earlier ShowOffer or ShowSuggestion before loading the
		// new one.
		Destroy(m_offerCostume);
		m_offerCostume = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", costumeId));
		m_offerCostume.transform.parent = m_trialOffer.transform;
		m_offerCostume.transform.localPosition = 210 * Vector3.right + 90 * Vector3.down;
		m_offerCostume.transform.localScale = Vector3.one;
		m_offerCostume.GetComponent<Minion>().Idle(RPS.Paper);

		foreach(Transform tran in m_offerCostume.GetComponentsInChildren<Transform>(true)) {
			tran.gameObject.layer = gameObject.layer;
		}

		m_animation.Play(Random.value > 0.5f ? "ResultBannerLeftin" : "ResultBannerRightin");
	}

	public void ShowSuggestion(int costumeId) {
		m_trialSelections.SetActive(false);
		m_trialOffer.SetActive(false);
		m_suggestion.SetActive(true);

		// The localized costume name is inserted into the "Popup_Costume" template.
		m_text.text = Text.Get("Popup_Costume").FormatUsing(Text.Get(string.Format("Minion_{0:000}", costumeId)).FixForArabic());
		
		Destroy(m_offerCostume);
		m_offerCostume = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", costumeId));
		m_offerCostume.transform.parent = m_suggestion.transform;
		m_offerCostume.transform.localPosition = 210 * Vector3.right + 90 * Vector3.down;
		m_offerCostume.transform.localScale = Vector3.one;
		m_offerCostume.GetComponent<Minion>().Idle(RPS.Paper);

		foreach(Transform tran in m_offerCostume.GetComponentsInChildren<Transform>(true)) {
			tran.gameObject.layer = gameObject.layer;
		}

		m_animation.Play(Random.value > 0.5f ? "ResultBannerLeftin" : "ResultBannerRightin");
	}

	/// <summary>
	/// The previews are not destroyed here. The next Show call replaces them.
	/// </summary>
	public void Hide() {
		m_trialSelections.SetActive(false);
		m_trialOffer.SetActive(false);
		m_suggestion.SetActive(false);
	}
}
