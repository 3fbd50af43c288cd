/*
 * Creates one voice entry for the hero detail view. Create loads the prefab, names the entry by
 * index, sets its text from string 2200 + nIndex, and, depending on the condition type, may gray
 * it out, replace the text with a requirement message and disable its collider so it cannot be
 * clicked.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroVoiceObj : MonoBehaviour {
    public UIButton m_VoiceBtn;
    public UISprite m_Background;
    public UILabel m_Word;

    string m_pVoiceName;

    int m_NeedLevel;
    uint m_uPicid;

    public static HeroVoiceObj Create(Transform Parent, Vector3 Pos, string pVoiceName, int nNeedLevel, uint uPicid, int nIndex, CONDITION_TYPE type, DB_HERO_DATA dBHeroData) {
        HeroVoiceObj obj = GData.dataLoadManager.LoadObject("HeroVoiceObj", "ResGUI/HeroWnd/").GetComponent<HeroVoiceObj>();

        // "000#" pads the index to four digits, so 12 becomes "0012".
        obj.name = nIndex.ToString("000#");
        obj.transform.parent = Parent;
        obj.transform.localPosition = Pos;
        obj.m_NeedLevel = nNeedLevel;
        obj.m_pVoiceName = pVoiceName;
        obj.m_uPicid = uPicid;

        // With nIndex 3, the text comes from string 2203.
        uint uStringID = (uint)(2200 + nIndex);
        
        obj.m_Word.text = _STRINGDATA_.GetString(uStringID);

        switch (type) {
            case CONDITION_TYPE.NULL: {
                }
                break;
            case CONDITION_TYPE.HERO_LEVEL: {
                    // dBHeroData is read only in this case. A hero below the required level sees
                    // string 2300 formatted with that level.
                    if (dBHeroData.nLevel < nNeedLevel) {
                        obj.m_Background.SetIconEx("HeroDetail_VoiceGray", "ui04", "ResDATA/ATLAS/", true);
                        obj.m_Word.text = string.Format(_STRINGDATA_.GetString(uStringID = 2300), nNeedLevel);
                        obj.gameObject.collider.enabled = false;
                    }
                }
                break;
            case CONDITION_TYPE.VIP_LEVEL: {
                    // A VIP level of 0 or 1 locks the entry with string 2301; level 2 or higher
                    // leaves it open.
                    if (GData.PlayerParams.GetVIPLevel() <= 1) {
                        obj.m_Background.SetIconEx("HeroDetail_VoiceGray", "ui04", "ResDATA/ATLAS/", true);
                        obj.m_Word.text = _STRINGDATA_.GetString(uStringID = 2301);
                        obj.gameObject.collider.enabled = false;
                    }
                }
                break;
            default: {
                }
                break;
        }
        obj.gameObject.SetActive(true);

        return obj;
    }

    public enum CONDITION_TYPE {
        NULL,
        HERO_LEVEL,
        VIP_LEVEL,
    }
}
