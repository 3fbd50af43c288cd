/*
 * Shows the detail panel for one workshop tech: name, icon, current level, point cost, effect text
 * and prerequisites, with a confirm button that posts a C2M_TechResearch packet.
 * WorkShopWnd.OpenWorkShopMenu activates the panel and then calls UpdateData(data, bUnlearn),
 * which stores the record and the unlearned flag that OnClickConfirm later reads. The
 * parameterless UpdateData looks up the player's highest level for the stored tech group again and
 * redraws through the same path. Cancel slides the panel out through MainScreen.ShowMenu and
 * deactivates it in the completion callback.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;
using System;
using System.Linq;

public class WorkShopMenu : MonoBehaviour
{
    public UISprite m_WorkPic;
    public UILabel m_TechNowLevel;
    public UILabel m_TechName;
    public UILabel m_CostPoint;
    public UILabel m_EffectMsg;
    public UIPanel m_DragPanel;
    public GameObject m_LevelUpBtn;
    public GameObject m_CancelBtn;
    public GameObject m_Bg;
    /// <summary>
    /// True when the shown record is the first level of a tech the player has not learned. It
    /// chooses both the packet ID in OnClickConfirm and the text branch in UpdateData.
    /// </summary>
    bool m_bUnlearn = false;
    
    /// <summary>
    /// Record last passed to UpdateData. It is null until then, and both OnClickConfirm and the
    /// parameterless UpdateData do nothing while it is null.
    /// </summary>
    _WORKSHOPDATA_ m_WorkShopData = null;

    void Start()
    {
        // Confirm, the cancel button and the background each route to a handler here, and a click
        // on the background counts as cancel.
        UIEventListener.Get(m_LevelUpBtn).onClick += OnClickConfirm;
        UIEventListener.Get(m_CancelBtn).onClick += OnClickCancel;
        UIEventListener.Get(m_Bg).onClick += OnClickCancel;
    }

    
    public void OnClickCancel(GameObject go)
    {
        // Pops the back-key stack only when this panel is the top entry, so that an entry
        // belonging to another window is not removed.
        if (MainScreen.self.m_BackKeys.GetChildType() == BackKeys.BackBtnType.WORKSHOP_MENU_WND)
        {
            MainScreen.self.m_BackKeys.RemoveOneWnd();
        }

        // Slides this panel by -700 on x, the opposite of the +700 offset that
        // WorkShopWnd.OpenWorkShopMenu uses. The panel is deactivated only after the move
        // finishes, through AfterOnClickCancel.
        MainScreen.self.ShowMenu(gameObject,
                                new Transform[] { transform},
                                Enumerable.Repeat(new Vector3(-700, 0, 0), 1).ToArray(),
                                false, false,
                                AfterOnClickCancel);
    }
    void AfterOnClickCancel(object[] objs)
    {
        gameObject.SetActive(false);
    }
    void OnClickConfirm(GameObject go)
    {
        if (m_WorkShopData == null)
            return;


        
        // For a learned tech the request is the next level's ID, e.g. id 1203 sends 1204. For an
        // unlearned tech it is the group's first level, e.g. uTech 12 sends 1201.
        NetworkTask.PostPacket(new C2M_TechResearch
        {
            uTechID = m_bUnlearn==false ? m_WorkShopData.id + 1 : m_WorkShopData.uTech*100 + 1
        });

       

    }
    public void UpdateData()
    {
        if (m_WorkShopData == null)
            return;

        // The code treats IDs as group*100 + level. If the highest learned ID has no record, the
        // group's first level is shown as unlearned, e.g. 1200 becomes 1200/100*100+1 = 1201.
        uint nMaxTechID = GData.PlayerParams.GetMaxLevelTechID(m_WorkShopData.uTech);
        
        _WORKSHOPDATA_ data = _WORKSHOPDATA_.GetData(nMaxTechID);

        if (data != null)
        {
            UpdateData(data, false);
        }
        else
        {
            UpdateData(_WORKSHOPDATA_.GetData(nMaxTechID/100*100+1), true);
        }

    }
    public void UpdateData(_WORKSHOPDATA_ workShopData, bool bUnlearn)
    {
        if (workShopData == null)
            return;

        // Removes any running SpringPanel so that a scroll animation in progress cannot move the
        // list after the position and clip range are reset below.
        SpringPanel speng = m_DragPanel.GetComponent<SpringPanel>();
        if (speng != null)
        {
           Destroy(speng);
        }
        m_DragPanel.transform.localPosition = new Vector3(0f, 0f, -30f);
        m_DragPanel.clipRange = new Vector4(0f, -124, 366, 234);

        m_WorkShopData = workShopData;
        
        m_bUnlearn = bUnlearn;

        // The next level is id + 1. A next record whose bOpen is false is treated as missing,
        // which hides the level-up button unless the tech is unlearned.
        _WORKSHOPDATA_ dataNext = _WORKSHOPDATA_.GetData(m_WorkShopData.id + 1);
        
        if (dataNext != null && dataNext.bOpen == false) dataNext = null;


        if (dataNext != null || bUnlearn)
        {
            m_LevelUpBtn.gameObject.SetActive(true);
        }
        else
        {
            m_LevelUpBtn.gameObject.SetActive(false);
        }
        _WORKSHOPDATA_ dataCheckTech = null;
        _MAPDATA_ dataCheckMap = null;

        // Base value for the effect text. Each listed cType sets it, and any other type starts
        // from 0.
        float fEffect = 0;

        //获得最大值
        switch (workShopData.cType)
        {
            case 4: //体力
                // Current AP limit minus the part reported by GetTechAPMaxAdd. The texts below
                // then add the tech bonus or the next record's fEffect on top of this base.
                fEffect += GData.PlayerParams.GetApLimit() - GData.PlayerParams.GetTechAPMaxAdd();
                break;
            case 7: //合体队武将数+1
                fEffect += 1;
                break;
            case 6: //宝石恢复一次所需时间-1秒
                // The base depends only on region, and the same region-to-value mapping is used as
                // the melting-pot warning threshold in WorkShopWnd.OnClickResetBtn2.
                if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT || GData.GetCountry() == GameMainObject.Country.CHL)
                {
                    fEffect += 100000;
                }
                else if (GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
                {
                    fEffect += 20000;
                }
                else if (GData.GetCountry() == GameMainObject.Country.JP || GData.GetCountry() == GameMainObject.Country.JPT)
                {
                    fEffect += 100000;
                }
                else
                {
                    fEffect += 20000;
                }
                break;
            case 11: //武将上限
                fEffect += GData.PlayerParams.GetHeroLimit() - GData.PlayerParams.GetTechAdd(11);
                break;
            case 12: //道具上限
                fEffect += GData.PlayerParams.GetItemLimit() - GData.PlayerParams.GetTechAdd(12);
                break;
            case 8:
                fEffect += 20f;
                break;
            case 13:
                fEffect += GData.PlayerParams.GetCostLimit() - GData.PlayerParams.GetTechAdd(13);
                break;

            default:
                break;
        }

        // Zero when there is no open next level, in which case the next-level line is not written
        // anyway.
        float nextLevelEffect = dataNext != null ? dataNext.fEffect : 0f;

        m_TechName.text = m_WorkShopData.pName;
        // The sprite name is built from pPic, e.g. pPic "3" gives work_3_on.
        m_WorkPic.spriteName = "work_" + m_WorkShopData.pPic + "_on";
        string strTemp = string.Empty;
        if (!bUnlearn)
        {
            if (dataNext != null)
            {
                dataCheckTech = _WORKSHOPDATA_.GetData(dataNext.uPreWork);
                dataCheckMap = _MAPDATA_.GetData(dataNext.uPreMap);
            }
            //效果
            fEffect += GData.PlayerParams.GetTechAdd(m_WorkShopData.cType);
            m_TechNowLevel.text = m_WorkShopData.uLv.ToString();
            m_CostPoint.text = dataNext != null ? dataNext.uNeedTechPoint.ToString() : "0";
            m_WorkPic.ChangeParentColor();
            // Values below 1 are shown as percentages: fEffect 0.15 is rounded to 0.15 and shown
            // as 15, while values of 1 or more are only rounded to two places. The next-level line
            // adds nextLevelEffect before rounding, but the percentage test looks at fEffect
            // alone.
            strTemp += _STRINGDATA_.GetString(5304) + "\n" + string.Format(m_WorkShopData.pComment, fEffect < 1 ? System.Math.Round(fEffect, 2) * 100 : System.Math.Round(fEffect, 2)) + "\n\n";
            if (dataNext != null)
                strTemp += _STRINGDATA_.GetString(5305) + "\n" + string.Format(m_WorkShopData.pComment, fEffect < 1 ? System.Math.Round(fEffect + nextLevelEffect, 2) * 100 : System.Math.Round(fEffect + nextLevelEffect, 2)) + "\n\n";

            // The prerequisite header appears only if the next level's uPreMap or uPreWork points
            // to an existing record.
            if (dataCheckMap != null || dataCheckTech != null)
                strTemp += _STRINGDATA_.GetString(5306) + "\n";

            if (dataCheckMap != null)
            {
                // Unmet prerequisites are wrapped in NGUI colour markup [FF0000]...[-]. A map
                // counts as unmet while its rate is 0, and a tech counts as unmet while it is not
                // researched.
                if (GData.PlayerParams.GetMapRate(dataCheckMap.id) == 0)
                {
                    strTemp += "[FF0000]" + string.Format(_STRINGDATA_.GetString(5307), dataCheckMap.pName)+ "\n\n[-]";
                }
                else
                {
                    strTemp += string.Format(_STRINGDATA_.GetString(5307), dataCheckMap.pName) + "\n\n";
                }
            }
            if (dataCheckTech != null)
            {
                if (GData.PlayerParams.IsTechResearch(dataCheckTech.id) == false)
                {
                    strTemp += "[FF0000]" + string.Format(_STRINGDATA_.GetString(5308), dataCheckTech.pName + "LV." + dataCheckTech.uLv)+ "\n\n[-]";
                }
                else
                {
                    strTemp += string.Format(_STRINGDATA_.GetString(5308), dataCheckTech.pName + "LV." + dataCheckTech.uLv) + "\n\n";
                }
            }

           

        }
        else
        {
            // For an unlearned tech, prerequisites come from this first-level record itself,
            // because it is the level a confirm would request.
            dataCheckTech = _WORKSHOPDATA_.GetData(m_WorkShopData.uPreWork);
            dataCheckMap = _MAPDATA_.GetData(m_WorkShopData.uPreMap);
            m_TechNowLevel.text = "0";
            // Cost comes from this record rather than from id + 1, matching the uTech*100 + 1 ID
            // that OnClickConfirm sends.
            m_CostPoint.text = m_WorkShopData.uNeedTechPoint.ToString();
            m_WorkPic.ChangeGray();
            // Only the after-research line is shown. It is built from the base plus this record's
            // fEffect, with the same below-1 percentage rule.
            strTemp += _STRINGDATA_.GetString(5305) + "\n" + string.Format(m_WorkShopData.pComment,
                fEffect < 1 ? System.Math.Round((fEffect + m_WorkShopData.fEffect), 2) * 100 :
                System.Math.Round((fEffect + m_WorkShopData.fEffect), 2)) + "\n\n";

            if (dataCheckMap != null || dataCheckTech != null)
                strTemp += _STRINGDATA_.GetString(5306) + "\n";

            if (dataCheckMap != null)
            {
                if (GData.PlayerParams.GetMapRate(dataCheckMap.id) == 0)
                {
                    strTemp += "[FF0000]" + string.Format(_STRINGDATA_.GetString(5307), dataCheckMap.pName) + "\n\n[-]";
                }
                else
                {
                    strTemp += string.Format(_STRINGDATA_.GetString(5307), dataCheckMap.pName) + "\n\n";
                }
            }
            if (dataCheckTech != null)
            {
                if (GData.PlayerParams.IsTechResearch(dataCheckTech.id) == false)
                {
                    strTemp += "[FF0000]" + string.Format(_STRINGDATA_.GetString(5308), dataCheckTech.pName + "LV." + dataCheckTech.uLv) + "\n\n[-]";
                }
                else
                {
                    strTemp += string.Format(_STRINGDATA_.GetString(5308), dataCheckTech.pName + "LV." + dataCheckTech.uLv) + "\n\n";
                }
            }

        }
        m_EffectMsg.text = strTemp;
    }


}
