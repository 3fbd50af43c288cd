/*
 * Shows one selectable map entry: its AP cost, required hero level, name, buff icons and clear/new
 * status. When clicked, it checks the player's state before passing itself to a callback. SetMap
 * fills the labels from the map, wave and server-setting tables and stores the map ID. ClickMapObj
 * later reads that ID and the AP label text back, so SetMap must run first. Each failed check
 * shows an alert or note and stops. Only when AP, hero slots, item slots and every party's cost
 * all pass is m_OnClickMapObj invoked.
 */
using System.Linq;
using UnityEngine;
using Oblefen.Tasks;

public class MapObj : MonoBehaviour
{
    public const string MAP_ICON_PATH = "ResDATA/ICON/";
    public UILabel           m_APText;
    public UILabel           m_ChText;
    public UISprite[]        m_BuffIcon;
    public UILabel           m_MapName;
    public UISprite          m_MapStatus;
    public UISprite          m_BG;
    public uint              m_uMapID;

    public delegate void        OnClickMapObj(MapObj MapObj);
    public OnClickMapObj        m_OnClickMapObj;

    void Awake()
    {
        // Clicks on this object reach ClickMapObj through NGUI's UIEventListener, with no button
        // reference needed.
        UIEventListener.Get(gameObject).onClick += ClickMapObj;
    }

    public void ClickMapObj(GameObject go)
    {
        // A zero ID means SetMap never accepted a map, so the click does nothing.
        if(m_uMapID > 0)
        {
            //精力不够
            int nAP = GData.PlayerParams.GetAP( GData.PlayerParams.GetServerTimeTicks(), GData.PlayerParams.GetApLimit() );

            // The cost is parsed back from the label SetMap wrote, so it already includes any
            // server AP multiplier. Convert.ToInt32 throws if the label text is not a number.
            int nCostAP = System.Convert.ToInt32(m_APText.text);
            if(nCostAP > nAP)
            {
                AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                                TELRELIN.GameData._STRINGDATA_.GetString(5001),
                                RecoverAp, false);

                return;
            }

            //武将格子
            if(GData.PlayerParams.IsHeroFull())
            {
                AlertYesNo.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1500),
                                  TELRELIN.GameData._STRINGDATA_.GetString(4918), null,
                                  OpenMeltingPotWnd,
                                  TELRELIN.GameData._STRINGDATA_.GetString(46),
                                  TELRELIN.GameData._STRINGDATA_.GetString(1268));

                return;
            }

            if(GData.PlayerParams.IsItemFull())
            {
                //道具格子满提示
                MainTask.m_MainTask.SendNote(4917);
                return;
            }

            //队伍费用判断
            int nCostLimit = GData.PlayerParams.GetCostLimit();
            // Each party's cost is summed on its own, and the first party over the limit stops the
            // click. Hero IDs missing from m_HeroDatas add nothing to the sum.
            foreach(TELRELIN.Network.Protocols.GameDB.DB_PARTY Party in GData.PlayerParams.m_Party)
            {
                int nCost = 0;
                long[] aTid = {Party.lMain1, Party.lMain2, Party.lMain3, Party.lMain4, Party.lSub1, Party.lSub2};
                foreach(long lTid in aTid)
                {
                    if(GData.PlayerParams.m_HeroDatas.ContainsKey(lTid))
                    {
                        TELRELIN.GameData._HERODATA_ _data = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._HERODATA_>.GetData(GData.PlayerParams.m_HeroDatas[lTid].uXID);

                        nCost += (int)_data.uCost;
                    }
                }

                if( nCost > nCostLimit )
                {
                    MainTask.m_MainTask.SendNote(4627);
                    return;
                }
            }

            if(m_OnClickMapObj != null)
            {
                m_OnClickMapObj.Invoke(this);
            }
        }
    }

    public void SetMap(uint uMapID)
    {
        // The area is the map ID without its last two digits, e.g. map 1203 is in area 12.
        uint uAreaID = uMapID/100;
            
        TELRELIN.GameData._MAPDATA_ _MapData = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._MAPDATA_>.GetData(uMapID);

        // For an unknown map, m_uMapID keeps its old value and no label changes.
        if(null == _MapData) {
            return;
        }

        m_uMapID = uMapID;

        //AP消耗 (注意地方活动)
        TELRELIN.Network.Protocols.GameClient.GameServer.ServerSet _ServerSetData = MainScreen.self.m_ServerSet.ToList<TELRELIN.Network.Protocols.GameClient.GameServer.ServerSet>()
            .Find(data => data.uArea == uAreaID
                  && (data.lST == 0 || data.lST < GData.PlayerParams.GetServerTimeTicks())
                  && (data.lED == 0 || data.lED >= GData.PlayerParams.GetServerTimeTicks())
                  && data.uType == (uint)TELRELIN.Network.Protocols.GameClient.GameServer.ServerSet.TYPE.AP_COST_SET);

        // The first AP_COST_SET entry for this area that is active now is used, where a start or
        // end of 0 means no bound. Its dValue scales the cost, and the result is truncated, e.g.
        // 15 × 0.5 gives 7.
        if(_ServerSetData != null) {
            m_APText.text = ((int)(_MapData.nCostAP * _ServerSetData.dValue)).ToString();
        }
        else {
            m_APText.text = _MapData.nCostAP.ToString();
        }

        // The wave key is the map ID times 100 plus 1, e.g. map 1203 gives 120301. If no wave is
        // found, m_ChText keeps its old text.
        TELRELIN.GameData._WAVEDATA_ _Waved = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._WAVEDATA_>.GetData(uMapID * 100 + 1);
        if(null != _Waved) {
            m_ChText.text = TELRELIN.GameData._STRINGDATA_.GetString(177) + _Waved.nHeroLv.ToString();
        }

        m_MapName.text = _MapData.pName;

        //BUFF信息
        int nIconCount = 0;
        // Icons fill m_BuffIcon from index 0 in this fixed order, so the array needs one slot per
        // set flag. Slots that go unused keep whatever they showed before.
        if(_MapData.nosp > 0) {
            m_BuffIcon[nIconCount++].SetIconEx("nosp", "ui05", "ResDATA/ATLAS/");
        }
        if(_MapData.sleep > 0) {
            m_BuffIcon[nIconCount++].SetIconEx("sleep", "ui05", "ResDATA/ATLAS/");
        }
        if(_MapData.silent > 0) {
            m_BuffIcon[nIconCount++].SetIconEx("silent", "ui05", "ResDATA/ATLAS/");
        }
        if(_MapData.poison > 0) {
            m_BuffIcon[nIconCount++].SetIconEx("poison", "ui05", "ResDATA/ATLAS/");
        }
    }

    public void SetStatus(bool bClear)
    {
        string strClearKey = "MapClear";
        string strNewKey = "MapNew";
        
        // Chinese-region countries use their own sprite keys.
        if(GData.GetCountry() == GameMainObject.Country.CH
           || GData.GetCountry() == GameMainObject.Country.CHT
           || GData.GetCountry() == GameMainObject.Country.CHL)
        {
            strClearKey = "MapClear_CN";
            strNewKey = "MapNew_CN";
        }

        
        if(bClear) 
        {
            m_MapStatus.SetIconEx(strClearKey, "ui05", "ResDATA/ATLAS/");
            // A cleared map stops the scale tween on the icon's parent. If the parent has no
            // TweenScale, ts is null and this throws.
            TweenScale ts = m_MapStatus.gameObject.transform.parent.GetComponent<TweenScale>();
            ts.enabled = false;
        }
        else 
        {
            m_MapStatus.SetIconEx(strNewKey, "ui05", "ResDATA/ATLAS/");
        }  
    }

    //回復AP
    void RecoverAp() {
        // The recovery window opens under this entry's parent, plays its tween and is registered
        // for the back key.
        MainScreen.self.OpenRecoverApWnd(this.transform.parent.gameObject, new Vector3(0, 0, -1500));
        MainScreen.self.m_RecoverApWnd.m_Tween.Play(true);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.RECOVER_AP_WND);
    }

    //點擊前往煉魂阱
    void OpenMeltingPotWnd() {
        // Hides this entry, records the back step from the map window, closes MapWnd, then opens
        // the melting pot window.
        this.gameObject.SetActive(false);
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.MAP_WND_NOW, BackKeys.BackBtnType.HERO_MELTING_POT_WND);
        GeneralWnd<MapWnd>.DestroyWnd();
        MainScreen.self.OpenMeltingPotWnd();
    }
}
