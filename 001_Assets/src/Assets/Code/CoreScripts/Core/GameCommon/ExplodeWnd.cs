/*
 * Runs a hero explode screen. The player picks a hero and sees what exploding it yields, then
 * confirms a money or point payment that is sent to the server. SetExplodeHero looks up the
 * explode data for the hero's XID and level and fills a face sprite, a row of guaranteed item
 * icons and a ring of chance item balls; two of the guaranteed slots come from items whose nSPVal
 * matches the hero's weapon or armor. m_ExplodeHeroDBData and m_ExplodeData together gate every
 * click, and m_cType carries the chosen currency from the price button through the yes/no dialog
 * into the C2M_Explode packet. PlayAnim plays the break effect, lights the balls whose item IDs it
 * receives, and ends with an alert that resets the screen through Refrash.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.NetworkTasks;
using System.Collections;

public class ExplodeWnd : GeneralWnd<ExplodeWnd>
{
    public UISprite m_ExplodeHeroFace;
    /// <summary>
    /// Slots 3 and 4 are the weapon and armor items. Click handling parses each button's GameObject
    /// name as a 1-based number, so these names must be numeric.
    /// </summary>
    public UIButton[] m_CertainlyGetItemBtn;
    public UISprite[] m_CertainlyGetItemIcon;
    /// <summary>
    /// Button names "1" to "8" map to uItem[0] to uItem[7]. PlayAnim moves button i to ItemPos[i].
    /// </summary>
    public UIButton[] m_OddsGetItemBtn;
    public UISprite[] m_OddsGetItemBG;
    public UISprite[] m_OddsGetItemIcon;
    /// <summary>
    /// These run while the screen is idle. PlayAnim disables them, and SetExplodeHero(null) and
    /// Start enable them again.
    /// </summary>
    public UITweener[] m_OddsGetItemTweeners;

    public GameObject m_Particle;
    public GameObject m_Charater_Light;
    public GameObject m_Bg_Light;
    public GameObject m_SelectExplodeBtn;
    public UILabel m_LabelMoneyPrice;
    public UILabel m_LabelPointPrice;
    public UIImageButton m_MoneyExplodeBtn;
    public UIImageButton m_PointExplodeBtn;

    public AlertHeroSelectWnd m_SelectWnd;

    private DB_HERO_DATA m_ExplodeHeroDBData;
    /// <summary>
    /// A null value here means either no hero is chosen or the chosen hero has no data for its
    /// level. The click handlers then return early.
    /// </summary>
    private _EXPLODEDATA_ m_ExplodeData;
    private DB_SHOP_ITEM_DATA m_PointData;
    private DB_SHOP_ITEM_DATA m_MoneyData;

    private int m_nMoneyPrice;
    private int m_nPointPrice;
    private bool m_bShow;

    private List<UITweener> m_GC_Tweener = new List<UITweener>();
    private List<GameObject> m_GC_Particles = new List<GameObject>();

    /// <summary>
    /// Set to 0 by the money button and 1 by the point button before the confirm dialog opens. The
    /// packet can only be posted from that dialog, so the initial 3 is never sent.
    /// </summary>
    private byte m_cType = 3;
    /// <summary>
    /// Used only for the random scale and delay of the idle sparkles in setEffectLight.
    /// </summary>
    private System.Random m_Random = new System.Random();

    /// <summary>
    /// Fixed ring positions for the eight chance item buttons. PlayAnim restores them before the
    /// break effect, because the idle tweeners may have moved the buttons.
    /// </summary>
    private Vector3[] ItemPos = new Vector3[] {
        new Vector3(0,120,0),
        new Vector3(-180,67,0),
        new Vector3(-255,-62,0),
        new Vector3(-180,-193,0),
        new Vector3(0,-245,0),
        new Vector3(180,-193,0),
        new Vector3(255,-62,0),
        new Vector3(180,67,0)
    };
    //亮点坐标
    private Vector3[] DotLightPos = new Vector3[]{
        new Vector3(-215,160,0),
        new Vector3(-315,95,0),
        new Vector3(-300,-195,0),
        new Vector3(-140,-325,0),
        new Vector3(320,-310,0),
        new Vector3(280,-190,0),
        new Vector3(300,30,0),
        new Vector3(255,115,0)
    };

    /// <summary>
    /// Wires all click handlers once. The character light starts hidden until PlayAnim fades it in,
    /// and the background sparkles start immediately.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_SelectExplodeBtn.gameObject).onClick += SelectExplodeHero;

        //按钮事件
        UIEventListener.Get(m_MoneyExplodeBtn.gameObject).onClick += EnterMoneyExplode;
        UIEventListener.Get(m_PointExplodeBtn.gameObject).onClick += EnterPointExplode;

        foreach (UIButton button in m_CertainlyGetItemBtn)
        {
            UIEventListener.Get(button.gameObject).onClick += ClickCertainlyGetItem;
        }

        foreach (UIButton button in m_OddsGetItemBtn)
        {
            UIEventListener.Get(button.gameObject).onClick += ClickOddsGetItem;
        }

        foreach (UITweener TW_Item in m_OddsGetItemTweeners)
        {
            TW_Item.enabled = true;
        }

        m_Charater_Light.SetActive(false);
        m_Bg_Light.SetActive(true);

        // Started by name, so it refers to the iterator method setEffectLight below.
        StartCoroutine("setEffectLight");
    }

    /// <summary>
    /// With a null hero, Init clears the view. Prices come from special products 9006 (point) and
    /// 9007 (money), and a product that is missing gives a price of 0.
    /// </summary>
    public void Init(DB_HERO_DATA heroDBData)
    {
        SetExplodeHero(heroDBData);

        //销毁选择武将窗口
        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }

        m_PointData = GData.PlayerParams.GetSpecialProduct(9006);
        m_MoneyData = GData.PlayerParams.GetSpecialProduct(9007);

        m_nPointPrice = m_PointData == null ? 0 : (int)m_PointData.uShopProductPrice;
        // The label shows the localized prefix followed by the number, for example the prefix then
        // "300" for a price of 300. The confirm dialog later embeds this whole label text.
        m_LabelPointPrice.text = _STRINGDATA_.GetString(102) + m_nPointPrice.ToString();
        m_nMoneyPrice = m_MoneyData == null ? 0 : (int)m_MoneyData.uShopProductPrice;
        m_LabelMoneyPrice.text = _STRINGDATA_.GetString(101) + m_nMoneyPrice.ToString();
        
    }

    /// <summary>
    /// Callback form for the hero select window. Only the first hero is used, and a null or empty
    /// list leaves the current selection untouched.
    /// </summary>
    void SetExplodeHero(List<DB_HERO_DATA> list)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }

        SetExplodeHero(list[0]);
    }

    /// <summary>
    /// Passing null resets everything, including particles and tweeners left by a previous
    /// PlayAnim. Every ball gets the unbroken Explode_Ball background, and both state fields are
    /// cleared so the buttons do nothing.
    /// </summary>
    public void SetExplodeHero(DB_HERO_DATA heroDBData)
    {
        if (heroDBData == null)
        {
            RemoveParticle();
            RemoveTweener();
            
            foreach (UITweener TW_Item in m_OddsGetItemTweeners)
            {
                TW_Item.enabled = true;
            }
            m_ExplodeHeroFace.atlas = null;

            for (int i = 0; i < m_OddsGetItemIcon.Length; i++)
            {
                m_OddsGetItemIcon[i].atlas = null;
            }
            for (int i = 0; i < m_OddsGetItemBG.Length; i++)
            {
                m_OddsGetItemBG[i].LoadAndSetIconEx("Explode_Ball", "ui11", "ResDATA/ATLAS/", true, true);
            }

            for (int i = 0; i < m_CertainlyGetItemIcon.Length; i++)
            {
                m_CertainlyGetItemIcon[i].atlas = null;
            }

            m_ExplodeHeroDBData = null;
            m_ExplodeData = null;
            return;
        }

        // A hero whose XID and level have no explode entry clears the icons like the null path,
        // but leaves particles and tweeners alone, then shows message 1410.
        m_ExplodeData = _EXPLODEDATA_.GetThisLevelData(heroDBData.uXID, heroDBData.nLevel);
        if (m_ExplodeData == null)
        {
            m_ExplodeHeroFace.atlas = null;
            for (int i = 0; i < m_OddsGetItemIcon.Length; i++)
            {
                m_OddsGetItemIcon[i].atlas = null;
            }
            for (int i = 0; i < m_OddsGetItemBG.Length; i++)
            {
                m_OddsGetItemBG[i].LoadAndSetIconEx("Explode_Ball", "ui11", "ResDATA/ATLAS/", true, true);
            }

            for (int i = 0; i < m_CertainlyGetItemIcon.Length; i++)
            {
                m_CertainlyGetItemIcon[i].atlas = null;
            }
            m_ExplodeHeroDBData = null;
            m_ExplodeData = null;
            AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1300), _STRINGDATA_.GetString(1410));
            return;
        }

        m_ExplodeHeroDBData = heroDBData;
        ProtoHero PHero = new ProtoHero(heroDBData);
        // The loader calls SetRankUpHeroIcon with PHero as its object, which applies the group's
        // vertical offset to the face.
        WWWResLoader.LoadResBack r = SetRankUpHeroIcon;
        m_ExplodeHeroFace.LoadAndSetIconEx(PHero.GroupData.uSDPicID + "w-00", PHero.GroupData.pPicPath, "ResDATA/MERC_PIC/" + PHero.GroupData.pPicPath+"/", r, PHero);

        // The loop is bounded by uCertainlyGet, so the icon array must be at least that long.
        // Slots 3 and 4 are written again below by the weapon and armor lookups.
        for (int i = 0; i < m_ExplodeData.uCertainlyGet.Length; i++)
        {
            _ITEMDATA_ data = _ITEMDATA_.GetData(m_ExplodeData.uCertainlyGet[i]);
            if (data == null)
            {
                m_CertainlyGetItemIcon[i].atlas = null;
            }
            else
            {
                m_CertainlyGetItemIcon[i].LoadAndSetIconEx(data.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                m_CertainlyGetItemIcon[i].gameObject.SetActive(true);
            }
        }

        // The loop is bounded by the icon array, so uItem needs at least as many entries. Icons
        // start at alpha 0.7, and PlayAnim raises only the obtained ones to 1.
        for (int i = 0; i < m_OddsGetItemIcon.Length; i++)
        {
            _ITEMDATA_ data = _ITEMDATA_.GetData(m_ExplodeData.uItem[i]);
            if (data == null)
            {
                m_OddsGetItemIcon[i].atlas = null;
            }
            else
            {
                m_OddsGetItemIcon[i].LoadAndSetIconEx(data.pIcon, "item_icon", "ResDATA/ICON/", true, false);
                m_OddsGetItemIcon[i].alpha = 0.7f;
                m_OddsGetItemIcon[i].gameObject.SetActive(true);
            }
        }

        // Linear scans over all item data, each keeping the first item whose nSPVal equals the
        // hero's weapon or armor value.
        _ITEMDATA_ Item1 = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().Find(x => x.nSPVal == PHero.uWeapon);
        _ITEMDATA_ Item2 = _GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().Find(x => x.nSPVal == PHero.uArmor);

        // A missing match hides the button itself, so its click handler cannot look up an absent
        // item.
        if (Item1 == null)
        {
            m_CertainlyGetItemIcon[3].atlas = null;
            m_CertainlyGetItemBtn[3].gameObject.SetActive(false);
        }
        else
        {
            m_CertainlyGetItemIcon[3].LoadAndSetIconEx(Item1.pIcon, "item_icon", "ResDATA/ICON/", true, false);
            m_CertainlyGetItemIcon[3].gameObject.SetActive(true);
            m_CertainlyGetItemBtn[3].gameObject.SetActive(true);
        }

        if (Item2 == null)
        {
            m_CertainlyGetItemIcon[4].atlas = null;
            m_CertainlyGetItemBtn[4].gameObject.SetActive(false);
        }
        else
        {
            m_CertainlyGetItemIcon[4].LoadAndSetIconEx(Item2.pIcon, "item_icon", "ResDATA/ICON/", true, false);
            m_CertainlyGetItemIcon[4].gameObject.SetActive(true);
            m_CertainlyGetItemBtn[4].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Any existing select window is closed first, so at most one is open. A back key entry is
    /// registered before a new window is created with SetExplodeHero as its callback.
    /// </summary>
    void SelectExplodeHero(GameObject go)
    {
        if (m_SelectWnd != null)
        {
            Destroy(m_SelectWnd.gameObject);
        }
        BackKeys.self.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ALERT_HERO_SELECT);
        m_SelectWnd = AlertHeroSelectWnd.Create(transform, new Vector3(0, 0, -50), HeroSelectWnd.WndSize.ROWS_4, 1, HeroSelectWnd.HeroNumType.TYPE_C, SetExplodeHero, HeroSelectWnd.FilterType.EXPLODE);
    }

    /// <summary>
    /// Used as the close callback of the final alert in PlayAnim, so the screen returns to its
    /// empty state after each explode.
    /// </summary>
    public void Refrash()
    {
        Init(null);
    }

    /// <summary>
    /// Does nothing without a valid hero. The confirm text fills format string 1405 with the money
    /// label text and currency name 1403.
    /// </summary>
    void EnterMoneyExplode(GameObject go)
    {
        if (m_ExplodeHeroDBData == null || m_ExplodeData == null)
        {
            return;
        }
        m_cType = (byte)0;

        GetExplode(string.Format(_STRINGDATA_.GetString(1405), m_LabelMoneyPrice.text, _STRINGDATA_.GetString(1403)));
    }

    void EnterPointExplode(GameObject go)
    {
        if (m_ExplodeHeroDBData == null || m_ExplodeData == null)
        {
            return;
        }
        m_cType = (byte)1;

        // The point version appends string 1406 on a new line after the formatted question.
        GetExplode(string.Format(_STRINGDATA_.GetString(1405), m_LabelPointPrice.text, _STRINGDATA_.GetString(1404)) + "\n" + _STRINGDATA_.GetString(1406));
    }

    void GetExplode(string str)
    {
        AlertYesNo.Create(transform, new Vector3(0, 0, -200), str, EnterRankUpYes);
    }
    
    /// <summary>
    /// State is checked again because it can be cleared between the price click and the
    /// confirmation, for example by ObjShow calling Init(null).
    /// </summary>
    void EnterRankUpYes()
    {
        if (m_ExplodeHeroDBData == null || m_ExplodeData == null)
        {
            return;
        }
        NetworkTask.PostPacket(new C2M_Explode() { lExplodeHeroUID = m_ExplodeHeroDBData.lUniqID, cCurrecyType = m_cType });
    }


    /// <summary>
    /// Showing the screen also closes any hero select window, sets the title, background and music,
    /// and clears the hero selection. Hiding it only deactivates the GameObject.
    /// </summary>
    public void ObjShow(bool bShow)
    {
        m_bShow = bShow;
        if (bShow)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            if (m_SelectWnd != null)
            {
                Destroy(m_SelectWnd.gameObject);
            }

            MainScreen.self.ChangeTitleAndBg(1401, "mainscreen_title_blue", "mainscreen_bg", "ui01");
            GData.soundManager.PlayBgm("05_lvup_take01");

            Init(null);
        }
        else
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the face down by the group's nOffsetY once the picture has loaded.
    /// </summary>
    void SetRankUpHeroIcon(object obj)
    {
        ProtoHero PHero = obj as ProtoHero;
        if (PHero != null)
        {
            m_ExplodeHeroFace.transform.localPosition = new Vector3(0, -PHero.GroupData.nOffsetY, 0);
        }
    }

    /// <summary>
    /// Convert.ToUInt32 throws a FormatException on a non-numeric name. Names "4" and "5" repeat
    /// the weapon and armor lookups, and any other name n reads uCertainlyGet[n-1]; for example,
    /// "2" gives uCertainlyGet[1].
    /// </summary>
    void ClickCertainlyGetItem(GameObject go)
    {
        if (m_ExplodeHeroDBData == null || m_ExplodeData == null)
        {
            return;
        }
        if (Convert.ToUInt32(go.name) == 4)
        {
            //武器 item_data之spVal对应武将数据中的武器模型编号
            ClickItem(_GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().Find(x => x.nSPVal == m_ExplodeHeroDBData.uWeapon).id);
        }
        else if (Convert.ToUInt32(go.name) == 5)
        {
            //装备 item_data之spVal对应武将数据中的装备模型编号
            ClickItem(_GAMEDATA_<uint, _ITEMDATA_>.GetDataList().ToList().Find(x => x.nSPVal == m_ExplodeHeroDBData.uArmor).id);
        }
        else
        {
            ClickItem(m_ExplodeData.uCertainlyGet[Convert.ToUInt32(go.name) -1]);
        }
    }

    /// <summary>
    /// Unlike the guaranteed-item handler, this one checks only m_ExplodeData. A button named "3"
    /// shows uItem[2].
    /// </summary>
    void ClickOddsGetItem(GameObject go)
    {
        if (m_ExplodeData == null)
        {
            return;
        }
        ClickItem(m_ExplodeData.uItem[Convert.ToUInt32(go.name) - 1]);
    }

    /// <summary>
    /// Unknown IDs are ignored. The tip window is created once and reused afterwards; type 2 items
    /// show as equipment data, others as item data. A back key entry is added on every click.
    /// </summary>
    void ClickItem(uint itemID)
    {
        _ITEMDATA_ TheData = _ITEMDATA_.GetData(itemID);
        if (TheData == null)
        {
            return;
        }

        if (ItemTipWnd.m_Self == null)
        {
            ItemTipWnd.Create(base.transform, new Vector3(0f, 0f, -150f));
            if (TheData.cType != 2)
            {
                ItemTipWnd.m_Self.SetItemData(TheData);
            }
            else
            {
                ItemTipWnd.m_Self.SetEquipData(TheData);
            }
        }
        else
        {
            NGUITools.SetActive(ItemTipWnd.m_Self.gameObject, true);
            if (TheData.cType != 2)
            {
                ItemTipWnd.m_Self.SetItemData(TheData);
            }
            else
            {
                ItemTipWnd.m_Self.SetEquipData(TheData);
            }
        }
        MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.ITEM_TIP_WND);
    }

    //取得当前拆分英雄
    public DB_HERO_DATA GetExplodeHeroData()
    {
        return m_ExplodeHeroDBData;
    }

    /// <summary>
    /// Goes through the eight dot positions once, spawning a "2000b" effect under m_Particle at
    /// each with a random scale. It then waits a random time before the next one.
    /// </summary>
    IEnumerator setEffectLight()
    {
        foreach(Vector3 pos in DotLightPos)
        {
            GameObject particleObj = GData.dataLoadManager.LoadObjectEx("2000b", "ResDATA/SKILL/PIC/");
            if (particleObj != null)
            {
                particleObj.transform.parent = m_Particle.gameObject.transform;
                particleObj.transform.localPosition = pos;
                particleObj.transform.eulerAngles = Vector3.zero;

                // Next(10, 100) returns 10 to 99, so the scale falls between 0.10 and 0.99; for
                // example, 45 gives 0.45.
                float fScale = ((float)m_Random.Next(10, 100)) / 100;

                particleObj.transform.localScale = new Vector3(fScale, fScale, 1);
                ParticleScaler.AddParticleScaler(particleObj);

                Animator animator = particleObj.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = true;
                }
            }
            particleObj.gameObject.SetActive(true);

            // The delay ranges from 0.30 to 0.99 seconds.
            float fDelatTime = ((float)m_Random.Next(30, 100)) / 100;
            yield return new WaitForSeconds(fDelatTime);
        }
    }

    /// <summary>
    /// The whole sequence takes about 3.5 seconds: reset and stop the balls, show a burst while the
    /// light fades in over 0.5s, clear the face after 1s, fade the light out and remove the burst,
    /// then mark the obtained balls and show pComment.
    /// </summary>
    public IEnumerator PlayAnim(string pComment, uint[] getItemIDs)
    {
        //回归强强
        for (int i=0; i < m_OddsGetItemBtn.Length; i++)
        {
            m_OddsGetItemBtn[i].transform.localPosition = ItemPos[i];
        }

        foreach (UITweener TW_Item in m_OddsGetItemTweeners)
        {
            TW_Item.enabled = false;
        }
        m_Charater_Light.gameObject.SetActive(true);

        //播一段粒子代替粉碎瞬时效果
        GameObject particleObj = GData.dataLoadManager.LoadObjectEx("2000", "ResDATA/SKILL/PIC/");
        if (particleObj != null)
        {
            particleObj.transform.parent = m_Particle.gameObject.transform;
            particleObj.transform.localPosition = Vector3.zero;
            particleObj.transform.eulerAngles = Vector3.zero;
            particleObj.transform.localScale = Vector3.one;
            ParticleScaler.AddParticleScaler(particleObj);

            Animator animator = particleObj.GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = true;
            }
        }
        particleObj.gameObject.SetActive(true);
        // Destroys tween components from any earlier run before adding a new one, so two alpha
        // tweens never fight over the light.
        RemoveTweener();
        TweenAlpha TA_Obj = m_Charater_Light.gameObject.AddComponent<TweenAlpha>();
        TA_Obj.from = 0;
        TA_Obj.to = 1;
        TA_Obj.duration = 0.5f;
        m_GC_Tweener.Add(TA_Obj);

        // The face is cleared only after the burst has covered it for one second.
        yield return new WaitForSeconds(1.0f);
        m_ExplodeHeroFace.atlas = null;
        RemoveTweener();
        TA_Obj = m_Charater_Light.gameObject.AddComponent<TweenAlpha>();
        TA_Obj.from = 1;
        TA_Obj.to = 0;
        TA_Obj.duration = 0.5f;
        m_GC_Tweener.Add(TA_Obj);

        //播完一段粒子删除
        DestroyImmediate(particleObj);
        yield return new WaitForSeconds(0.5f);
        // Each obtained ID is matched against the eight slots in order, and the first matching
        // slot wins. For example, an ID equal to uItem[2] adds index 2. An ID that matches no slot
        // adds nothing, and a repeated ID adds the same index twice.
        List<int> temps = new List<int>();
        foreach (uint itemID in getItemIDs)
        {
            if (itemID == m_ExplodeData.uItem[0])
            {
                temps.Add(0);
            }
            else if (itemID == m_ExplodeData.uItem[1])
            {
                temps.Add(1);
            }
            else if (itemID == m_ExplodeData.uItem[2])
            {
                temps.Add(2);
            }
            else if (itemID == m_ExplodeData.uItem[3])
            {
                temps.Add(3);
            }
            else if (itemID == m_ExplodeData.uItem[4])
            {
                temps.Add(4);
            }
            else if (itemID == m_ExplodeData.uItem[5])
            {
                temps.Add(5);
            }
            else if (itemID == m_ExplodeData.uItem[6])
            {
                temps.Add(6);
            }
            else if (itemID == m_ExplodeData.uItem[7])
            {
                temps.Add(7);
            }
        }
        
        foreach (int temp in temps)
        {
            // "2000a" is placed slightly in front (z -10) of each obtained ball.
            GameObject itemParticleObj = GData.dataLoadManager.LoadObjectEx("2000a", "ResDATA/SKILL/PIC/");
            if (itemParticleObj != null)
            {
                itemParticleObj.transform.parent = m_OddsGetItemBtn[temp].gameObject.transform;
                itemParticleObj.transform.localPosition = new Vector3(0, 0, -10);
                itemParticleObj.transform.eulerAngles = Vector3.zero;
                itemParticleObj.transform.localScale = Vector3.one;

                Animator animator = itemParticleObj.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = true;
                }
            }
            itemParticleObj.gameObject.SetActive(true);
            // Tracked so that SetExplodeHero(null) can remove these effects when the screen
            // resets.
            m_GC_Particles.Add(itemParticleObj);
        }
        
        yield return new WaitForSeconds(0.5f);
        foreach(int temp in temps)
        {
            // Obtained balls lose the 0.7 dimming and switch to the broken ball background.
            m_OddsGetItemIcon[temp].alpha = 1;
            m_OddsGetItemBG[temp].LoadAndSetIconEx("Brokn_Ball", "ui11", "ResDATA/ATLAS/", true, true);
        }

        yield return new WaitForSeconds(1f);

        // Closing this alert calls Refrash, which clears the hero and resets every slot.
        AlertWnd.Create(GData.m_MainPanel.transform, new Vector3(0, 0, -1300), pComment, Refrash);
    }

    /// <summary>
    /// Entries whose component was already destroyed compare equal to null under Unity's equality
    /// and are skipped.
    /// </summary>
    void RemoveTweener()
    {
        foreach (UITweener t in m_GC_Tweener)
        {
            if (t != null)
            {
                Destroy(t);
            }
        }
    }

    /// <summary>
    /// Entries already destroyed compare equal to null and are skipped in the same way.
    /// </summary>
    void RemoveParticle()
    {
        foreach (GameObject t in m_GC_Particles)
        {
            if (t != null)
            {
                Destroy(t);
            }
        }
    }
}
