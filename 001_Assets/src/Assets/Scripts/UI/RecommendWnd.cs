/*
 * Shows a recommendation for an area. SetData fills in either a recommended-group text or a row of
 * recommended hero icons. A click on the confirm button or on the window itself destroys the
 * window.
 */
using UnityEngine;
using TELRELIN.GameData;

public class RecommendWnd : GeneralWnd<RecommendWnd> {
    public GameObject m_ConfirmBtn;

    public UILabel m_RecommendGroupText;

    public GameObject m_ShowHeros;

    public UIGrid m_HeroObjs;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(m_ConfirmBtn).onClick += OnClickConfirmBtn;
        // Clicking anywhere on the window also closes it.
        UIEventListener.Get(gameObject).onClick += OnClickConfirmBtn;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetData(_AREADATA_ areaData)
    {
        if (areaData == null)
        {
            return;
        }

        if (areaData.cRecommendGroup > 0 && areaData.cRecommendGroup <= 5)
        {
            // Groups 1 to 5 map to string ids 3507 to 3511; group 3 reads 3509.
            m_RecommendGroupText.text = _STRINGDATA_.GetString(3507 + (uint)areaData.cRecommendGroup - 1);
        }
        else if (areaData.uRecommendHeros > 0)
        {
            // Reached only when no group in 1 to 5 is set. The event book lists hero group ids,
            // each turned into a hero icon, and ids with no hero group record are skipped.
            _EVENTBOOKDATA_ eventBookData = _GAMEDATA_<uint, _EVENTBOOKDATA_>.GetData(areaData.uRecommendHeros);
            if (eventBookData != null && eventBookData.uIDs.Count > 0)
            {
                m_HeroObjs.gameObject.SetActive(true);
                foreach (uint uiID in eventBookData.uIDs)
                {
                    _HEROGROUPDATA_ heroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(uiID);
                    if (heroGroupData != null)
                    {
                        GiftObj.Create(m_HeroObjs.transform, Vector3.zero, false, heroGroupData.uHeroXID, 0, false);
                    }
                }

                // Lays out the grid once, after all icons have been created.
                m_HeroObjs.Reposition();
            }
        }
    }

    void OnClickConfirmBtn(GameObject obj)
    {
        GeneralWnd<RecommendWnd>.DestroyWnd();
    }
}
