using UnityEngine;

/// <summary>
/// ScaleTo moves 80% of the way per call. From 1 toward 1.8 it gives 1.64, then 1.768, and it is
/// called every Update frame until centering finishes.
/// </summary>
public class CostumeItem : MXDynamicSizeListItem
{
    [SerializeField]
    private GameObject m_minionParent;

    private bool m_unlocked;
    private bool m_special;

    private GameObject m_minion;

    public override int GetCurrentSize()
    {
        // The fixed width of 400 matches the ±200 centering band in CostumeController.
        return 400;
    }

    public override void InitItem(int index)
    {
        base.InitItem(index);
    }

    public override void UpdateItem()
    {
        // Every touch event on scroll view should be delegated to its parent (in this case minion button)
        base.UpdateItem();

        BetterList<int> ids = m_list.DataList as BetterList<int>;
        // m_index indexes the list's data, which is CostumeController's id list.
        int costumeId = ids[m_index];

        // Create a minion if not exist
        if (m_minion == null)
        {
            // The prefab is chosen by the id at the first update only, and later updates reuse
            // that minion.
            m_minion = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", costumeId));
            m_minion.transform.parent = m_minionParent.transform;
            m_minion.transform.localPosition = Vector3.zero;
            m_minion.transform.localScale = Vector3.one;
            m_minion.GetComponent<Minion>().Idle(RPS.Paper);

            // Change layer
            Transform[] transforms = m_minion.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in transforms)
            {
                // The layer is copied to all children, inactive ones too, so the list's camera
                // draws the whole minion.
                t.gameObject.layer = this.gameObject.layer;
            }
        }

        m_unlocked = Service.Get<ProfileService>().Self.unlockedCostumes.Contains(costumeId);

        m_special = (costumeId >= 100);

        // Change color (Change shader)
        UISprite[] sprites = m_minion.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            // Ids from 100 up are special. When locked, they get a near-black 0.01 tint instead of
            // pure black.
            sprite.color = m_unlocked ? Color.white : m_special? new Color(0.01f, 0.01f, 0.01f) : Color.black;
        }
    }

    /// <summary>
    /// Scale callback
    /// </summary>
    /// <param name="scale">Scale target</param>
    public void ScaleTo(float scale)
    {
        // Only scale minion
        m_minionParent.transform.localScale = Mathf.Lerp(m_minionParent.transform.localScale.x, scale, 0.8f) * Vector3.one;
    }
}
