/*
 * Runs a guild money-tree screen. Tapping the window asks for confirmation and posts a play
 * request. The server's reply, passed to PlayAnimWishoutGyro, starts a leaf wobble and
 * falling-coin animation, then shows a reward alert. The shared flags m_bPlay and m_bShake drive
 * the flow: m_bPlay blocks a new request while an animation runs, and StartShakeTree keeps
 * wobbling leaves while m_bShake is true. Reset restores coins, leaves, labels and flags, and it
 * runs at the end of the animation, on disable and when the window is shown. A separate path
 * samples the accelerometer for three seconds and counts direction reversals as shakes.
 */
using System.Collections;
using UnityEngine;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.NetworkTasks;

public class GuildMoneyTreeWnd : MonoBehaviour {
    /// <summary>
    /// Used by PlayCoinAnim01 as a fall speed in local units per second, so fall time is height
    /// divided by it: a coin 490 units above the ground line falls in 490 / 1960 = 0.25 s.
    /// </summary>
    private const float fGV = 1960f;

    public UISprite[] m_Coins;
    public GameObject m_LeftLeaf;
    public GameObject m_RightLeaf;
    public GameObject m_TopLeaf;
    public UISpriteAnimation m_MoneyTreeManAnim;
    public UIButton m_RuleBtn;
    public UILabel m_RemainTimes;
    public UILabel m_MoneyTreeLevel;

    /// <summary>
    /// Local y of the floor that coins fall to; both coin animations measure their drop height
    /// against it.
    /// </summary>
    private Vector3 m_GroundLine = new Vector3(0, -455, 0);
    private bool m_bPlay;
    private bool m_bShake;
    private float m_ShakeTime;
    private float accelerometerUpdateInterval = 1.0f / 60;
    private float lowPassKernelWidthInSeconds = 1.0f;
    private float m_shakeDetectionThreshold = 2.0f;
    /// <summary>
    /// Set in Start to accelerometerUpdateInterval / lowPassKernelWidthInSeconds, which is (1/60) /
    /// 1, about 0.0167.
    /// </summary>
    private float m_lowPassFilterFactor;
    private Vector3 m_lowPassValue = Vector3.zero;
    private Vector3 m_acceleration = Vector3.zero;
    private Vector3 m_deltaAcceleration = Vector3.zero;
    private Vector3 m_LastAccN = Vector3.zero;

    void Start () {
        m_lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        // Squares the threshold, so 2 becomes 4; OverThreshold compares the plain magnitude
        // against this squared value.
        m_shakeDetectionThreshold *= m_shakeDetectionThreshold;
        m_lowPassValue = Input.acceleration;
        // Clicking anywhere on the window starts a play request; PlayAnimWishoutGyro clears this
        // handler and ResetCollider adds it back.
        UIEventListener.Get(gameObject).onClick += PlayAnim;
        UIEventListener.Get(m_RuleBtn.gameObject).onClick += OnClickRuleObj;
    }

    void OnDisable()
    {
        // Stopping coroutines and resetting keeps a half-played animation from leaving coins
        // mid-air or m_bPlay stuck at true when the window reopens.
        if (Input.gyro != null)
            Input.gyro.enabled = false;
        StopAllCoroutines();
        Reset();
    }

    void OnClickRuleObj(GameObject go)
    {
        // The rule popup is parented under this window at z -1300 and filled from string-table
        // ids.
        GeneralWnd<GuildMoneyTreeRuleObj>.Create("RuleObj", "ResGUI/CommonWnd/");
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.transform.parent = transform;
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.transform.localPosition = new Vector3(0, 0, -1300);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.gameObject.SetActive(true);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.m_Title.text = TELRELIN.GameData._STRINGDATA_.GetString(5497);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.m_MuliTitle.text = TELRELIN.GameData._STRINGDATA_.GetString(4301);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.m_Content.text = TELRELIN.GameData._STRINGDATA_.GetString(5498);
        GeneralWnd<GuildMoneyTreeRuleObj>.m_Self.PlayAnim(true);
    }

    void PlayAnim(GameObject go)
    {
        // Ignores taps while an animation is running.
        if (m_bPlay)
            return;

        // SendPlay runs only if the player confirms the alert.
        AlertYesNo alert = AlertYesNo.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString(5495), SendPlay);
    }

    void SendPlay()
    {
        C2M_PlayMoneyTree c2mPacket = new C2M_PlayMoneyTree();
        // No local state changes here; the animation starts only when the server reply reaches
        // PlayAnimWishoutGyro.
        NetworkTask.PostPacket(c2mPacket);
    }

    void PlayAnimWishGyro()
    {
        StartCoroutine(CalShakeTimeWithGyro());
    }

    public void PlayAnimWishoutGyro(M2C_PlayMoneyTree ptl)
    {
        if (ptl == null)
            return;
        
        // Assigning null removes every click handler on the window, so taps during the animation
        // do nothing until the reward alert calls ResetCollider.
        UIEventListener.Get(gameObject).onClick = null;

        // Back keys stay hidden until StartShakeTree finishes.
        MainScreen.self.m_BackKeys.gameObject.SetActive(false);

        m_bPlay = true;
        // Because m_bShake is false here, the first wobble loop in StartShakeTree exits at once
        // and the coins start falling in the same frame.
        m_bShake = false;

        string strDesc = string.Empty;
        if (ptl.nAddMoney != 0)
            strDesc += string.Format(TELRELIN.GameData._STRINGDATA_.GetString(5491), ptl.nAddMoney);

        // Reads itemCount at the same index as itemXID and skips ids missing from the item table.
        // For example, nAddMoney 500 plus one known item gives a money line and then one item
        // line.
        for (int i = 0; i < ptl.itemXID.Length; i++)
        {
            _ITEMDATA_ data = _GAMEDATA_<uint, _ITEMDATA_>.GetData(ptl.itemXID[i]);
            if (data != null)
                strDesc += "\n" + string.Format(TELRELIN.GameData._STRINGDATA_.GetString(5492), data.pName + "x" + ptl.itemCount[i]);
        }

        m_MoneyTreeManAnim.namePrefix = "moneyman_shock_";
        StartCoroutine(CalShakeTime());
        StartCoroutine(StartShakeTree(strDesc));
    }

    void ResetCollider()
    {
        UIEventListener.Get(gameObject).onClick += PlayAnim;
    }

    void Reset()
    {
        foreach (UISprite s in m_Coins)
        {
            s.transform.localPosition = Vector3.zero;
            s.alpha = 1.0f;
        }

        m_LeftLeaf.transform.localPosition = Vector3.zero;
        m_RightLeaf.transform.localPosition = Vector3.zero;
        m_TopLeaf.transform.localPosition = Vector3.zero;

        m_MoneyTreeManAnim.namePrefix = "moneyman_sleepy_";

        // The CH, CHT, CHL, JP and JPT regions, and TW or TWT when the gift-buy switch is set, add
        // VIP bonus times to the remaining count; other regions show only the guild count.
        if (GData.GetCountry() == GameMainObject.Country.CH || GData.GetCountry() == GameMainObject.Country.CHT
            || GData.GetCountry() == GameMainObject.Country.CHL || GData.GetCountry() == GameMainObject.Country.JP
            || GData.GetCountry() == GameMainObject.Country.JPT)
            m_RemainTimes.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(5496), GData.PlayerParams.m_GuildMyInfo.cMoneyTreeCount
                                               + GData.PlayerParams.m_CHVIPBounsData.nMoneyTreeTimes);
        else if ((GData.GetCountry() == GameMainObject.Country.TW || GData.GetCountry() == GameMainObject.Country.TWT)
                    && GData.PlayerParams.CheckSystemSwitchFlag(TELRELIN.Network.Protocols.GameClient.GameServer.A2M_SNSwitch.SYSTEM_SWITCH_FLAG.ssf_gift_buy))
            m_RemainTimes.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(5496), GData.PlayerParams.m_GuildMyInfo.cMoneyTreeCount
                + GData.PlayerParams.m_CHVIPBounsData.nMoneyTreeTimes);
        else
            m_RemainTimes.text = string.Format(TELRELIN.GameData._STRINGDATA_.GetString(5496), GData.PlayerParams.m_GuildMyInfo.cMoneyTreeCount);

        // The level shown is the number of entries GetTotalMoneyTreeTechData returns.
        m_MoneyTreeLevel.text = TELRELIN.GameData._STRINGDATA_.GetString(177) + GData.PlayerParams.GetTotalMoneyTreeTechData().Length;

        m_bPlay = false;
        m_bShake = false;
        m_ShakeTime = 0;

        MainScreen.self.RefreshPlayerInfo();
    }

    IEnumerator CalShakeTimeWithGyro()
    {
        // Gyroscope
        Gyroscope gyro = Input.gyro;
        // With no gyroscope the player gets an alert and every coroutine on this component is
        // stopped.
        if (gyro == null)
        {
            AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1500), TELRELIN.GameData._STRINGDATA_.GetString(5483));
            StopAllCoroutines();
            yield break;
        }

        m_RemainTimes.text = string.Empty;
        gyro.enabled = true;

        // Accelerometer
        Vector3 v3LastAcc = Input.acceleration;
        float fStartTime = Time.realtimeSinceStartup;
        m_LastAccN = Input.acceleration;
        
        m_MoneyTreeManAnim.namePrefix = "moneyman_shock_";

        // A null message means StartShakeTree shows no reward alert at the end.
        StartCoroutine(StartShakeTree(null));

        m_RemainTimes.text = "start\n";

        int nShakeTimes = 0;
        fStartTime = Time.realtimeSinceStartup;
        // Samples once per frame for 3 seconds of real time and appends a text line to the label
        // for each counted shake.
        while (fStartTime + 3.0f > Time.realtimeSinceStartup)
        {
            if (OverThreshold(Input.acceleration))
            {
                nShakeTimes++;
                m_RemainTimes.text += nShakeTimes + "!! Last:" + m_LastAccN + ", This:" + Input.acceleration + "\n";
            }
            yield return new WaitForEndOfFrame();
        }

        gyro.enabled = false;

        m_ShakeTime = Time.realtimeSinceStartup - fStartTime;

        m_bShake = false;
    }

    /// <summary>
    /// Counts a sample as a shake when its magnitude reaches the threshold and its direction is 150
    /// to 180 degrees from the last counted direction. The cosine bounds are -1 and about -0.866.
    /// For example, with last (1,0,0) and sample (-5,0,0), the normalized sample is (-1,0,0) and
    /// the dot product is -1, so it counts and becomes the new last direction.
    /// </summary>
    bool OverThreshold(Vector3 acc)
    {
        float fAcc = acc.magnitude;
        if (fAcc >= m_shakeDetectionThreshold)
        {
            Vector3 currentAcc = acc / fAcc;
            float dotV = Vector3.Dot(currentAcc, m_LastAccN);

            // Writes the cosine and the angle in degrees to the label for every strong sample.
            m_RemainTimes.text += "cos v = " + dotV + ", degree = " + 180.0f / Mathf.PI * Mathf.Acos(dotV) + "\n";

            if (dotV >= Mathf.Cos(Mathf.PI) && dotV <= Mathf.Cos(150 * Mathf.PI / 180))
            {
                m_LastAccN = currentAcc;
                return true;
            }
            else if (m_LastAccN == Vector3.zero)
            {
                m_LastAccN = currentAcc;
            }
        }
        return false;
    }

    /// <summary>
    /// Waits about 0.1 s and then clears m_bShake, which ends the first wobble loop in
    /// StartShakeTree.
    /// </summary>
    IEnumerator CalShakeTime()
    {
        float fStartTime = Time.realtimeSinceStartup;
        while (fStartTime + 0.1f > Time.realtimeSinceStartup)
        {
            yield return new WaitForEndOfFrame();
        }
        m_ShakeTime = Time.realtimeSinceStartup - fStartTime;
        m_bShake = false;
    }

    IEnumerator StartShakeTree(string pMsg)
    {
        float fPlayTime = 0.33f;
        float fFreqTime = 0.33f;
        float fStartTime = Time.realtimeSinceStartup;
        Vector3 amplitude = new Vector3(5, 0, 0);

        while (m_bShake)
        {
            // t is the phase from 0 to 1 within a 0.33 s period. The left leaf swings ±5 units on
            // x, and the right and top leaves swing the opposite way.
            float t = ((Time.realtimeSinceStartup - fStartTime) % fFreqTime) / fFreqTime;
            m_LeftLeaf.transform.localPosition = Vector3.zero + amplitude * Mathf.Sin(2 * Mathf.PI * t);
            m_RightLeaf.transform.localPosition = Vector3.zero + -amplitude * Mathf.Sin(2 * Mathf.PI * t);
            m_TopLeaf.transform.localPosition = Vector3.zero + -amplitude * Mathf.Sin(2 * Mathf.PI * t);

            yield return new WaitForEndOfFrame();
        }

        // Starts ten coins in pairs with delays from 0.1 to 0.5 s, each with its own horizontal
        // speed and a lifetime of 1.0 or 1.6 s; m_Coins needs at least ten entries.
        StartCoroutine(PlayCoinAnim02(m_Coins[3].transform.parent.gameObject, m_Coins[3], 0.1f, -100, 0.3f,1.0f));
        StartCoroutine(PlayCoinAnim02(m_Coins[4].transform.parent.gameObject, m_Coins[4], 0.1f, 150, 0.3f,1.0f));
        StartCoroutine(PlayCoinAnim02(m_Coins[0].transform.parent.gameObject, m_Coins[0], 0.2f, -150, 0.3f, 1.6f));
        StartCoroutine(PlayCoinAnim02(m_Coins[8].transform.parent.gameObject, m_Coins[8], 0.2f, 50, 0.3f, 1.0f));
        StartCoroutine(PlayCoinAnim02(m_Coins[1].transform.parent.gameObject, m_Coins[1], 0.3f, 90, 0.3f, 1.6f));
        StartCoroutine(PlayCoinAnim02(m_Coins[7].transform.parent.gameObject, m_Coins[7], 0.3f, 90, 0.3f, 1.0f));
        StartCoroutine(PlayCoinAnim02(m_Coins[5].transform.parent.gameObject, m_Coins[5], 0.4f, -120, 0.3f, 1.6f));
        StartCoroutine(PlayCoinAnim02(m_Coins[2].transform.parent.gameObject, m_Coins[2], 0.4f, 50, 0.3f, 1.6f));
        StartCoroutine(PlayCoinAnim02(m_Coins[6].transform.parent.gameObject, m_Coins[6], 0.5f, 100, 0.3f, 1.6f));
        StartCoroutine(PlayCoinAnim02(m_Coins[9].transform.parent.gameObject, m_Coins[9], 0.5f, -60, 0.3f, 1.6f));

        Vector3 startPos_left = m_LeftLeaf.transform.localPosition;
        Vector3 startPos_right = m_RightLeaf.transform.localPosition;
        Vector3 startPos_top = m_TopLeaf.transform.localPosition;

        // Measured from the same fStartTime, so the wobble stops 2 s after StartShakeTree began,
        // not 2 s after the coins started.
        fPlayTime = 2.0f;
        while (fPlayTime + fStartTime >= Time.realtimeSinceStartup)
        {
            float t = ((Time.realtimeSinceStartup - fStartTime) % fFreqTime) / fFreqTime;
            m_LeftLeaf.transform.localPosition = startPos_left + amplitude * Mathf.Sin(2 * Mathf.PI * t);
            m_RightLeaf.transform.localPosition = startPos_right + -amplitude * Mathf.Sin(2 * Mathf.PI * t);
            m_TopLeaf.transform.localPosition = startPos_top + -amplitude * Mathf.Sin(2 * Mathf.PI * t);

            yield return new WaitForEndOfFrame();
        }

        // 2.0 + 0.4 = 2.4 s is later than the last coin ends (0.5 delay + 1.6 = 2.1 s), so every
        // coin has finished before the alert.
        yield return new WaitForSeconds(0.4f);

        // Closing the reward alert calls ResetCollider, which re-enables taps.
        if (pMsg != null)
            AlertWnd.Create(MainScreen.self.transform, new Vector3(0, 0, -1300), pMsg, ResetCollider, false);

        MainScreen.self.m_BackKeys.gameObject.SetActive(true);

        Reset();
    }

    /// <summary>
    /// Moves a coin in a straight line down to the ground line, then makes two bounces, each a
    /// quarter of the previous height. For a 490-unit drop, the fall takes 0.25 s, the first bounce
    /// rises 122.5 units over 0.5 s, and the second rises about 30.6 units over 0.125 s.
    /// </summary>
    IEnumerator PlayCoinAnim01(GameObject go, float fVelocityX)
    {
        if (go == null)
        {
            yield break;
        }

        Vector3 originPos = go.transform.localPosition;
        float fHeight = m_GroundLine.y - go.transform.localPosition.y;
        float fPlayTime = Mathf.Abs(fHeight) / fGV;
        float fWidth = fVelocityX * fPlayTime;

        float fStartTime = Time.realtimeSinceStartup;
        while (fStartTime + fPlayTime >= Time.realtimeSinceStartup)
        {
            float t = (Time.realtimeSinceStartup - fStartTime) / fPlayTime;
            go.transform.localPosition = originPos + new Vector3(fWidth * t, fHeight * t, 0);
            yield return new WaitForEndOfFrame();
        }

        Vector3 originPos2 = new Vector3(go.transform.localPosition.x, m_GroundLine.y, originPos.z);
        float fHeight2 = Mathf.Abs(fHeight) / 4.0f;
        float fPlayTime2 = Mathf.Abs(fHeight) / fGV * 2.0f;
        float fWidth2 = fVelocityX * fPlayTime;
        fStartTime = Time.realtimeSinceStartup;

        while (fStartTime + fPlayTime2 >= Time.realtimeSinceStartup)
        {
            float t = (Time.realtimeSinceStartup - fStartTime) / fPlayTime2;
            go.transform.localPosition = originPos2 + new Vector3(fWidth2 * t, fHeight2 * Mathf.Sin(Mathf.PI * t), 0);
            yield return new WaitForEndOfFrame();
        }

        Vector3 originPos3 = new Vector3(go.transform.localPosition.x, m_GroundLine.y, originPos2.z);
        float fHeight3 = Mathf.Abs(fHeight2) / 4.0f;
        float fPlayTime3 = Mathf.Abs(fHeight2) / fGV * 2.0f;
        float fWidth3 = fVelocityX * fPlayTime;
        fStartTime = Time.realtimeSinceStartup;

        while (fStartTime + fPlayTime3 >= Time.realtimeSinceStartup)
        {
            float t = (Time.realtimeSinceStartup - fStartTime) / fPlayTime3;
            go.transform.localPosition = originPos3 + new Vector3(fWidth3 * t, fHeight3 * Mathf.Sin(Mathf.PI * t), 0);
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Moves the coin relative to its parent and fades alpha from 1 to 0 over fTotalTime. t counts
    /// the whole fQuarterTime segments that have passed and tt is the fraction through the current
    /// one. Each segment moves x by fVelocityX. At tt 0.5 the cosine term is 0, so y is -fHeight,
    /// the ground. After that the rebound peak is scaled by 0.5 to the power t+1. With t 0 and tt
    /// 0.75, y is -H + H*0.707*0.5.
    /// </summary>
    IEnumerator PlayCoinAnim02(GameObject parent, UISprite go, float fDelayTime, float fVelocityX, float fQuarterTime, float fTotalTime)
    {
        if (go == null)
        {
            yield break;
        }

        if (fDelayTime > 0)
        {
            yield return new WaitForSeconds(fDelayTime);
        }

        // The drop height uses the parent's position, because the coin itself moves in the
        // parent's local space starting at zero.
        float fHeight = Mathf.Abs(m_GroundLine.y - parent.transform.localPosition.y);

        float fStartTime = Time.realtimeSinceStartup;
        while (fStartTime + fTotalTime >= Time.realtimeSinceStartup)
        {
            float alphaT = (Time.realtimeSinceStartup - fStartTime) / fTotalTime;
            int t = (int)((Time.realtimeSinceStartup - fStartTime) / fQuarterTime);
            float tt = ((Time.realtimeSinceStartup - fStartTime) % fQuarterTime) / fQuarterTime;
            
            go.transform.localPosition = new Vector3(fVelocityX * t + fVelocityX * tt, 
                                              -fHeight + fHeight * Mathf.Abs(Mathf.Cos(Mathf.PI * tt)) * Mathf.Pow(0.5f, (tt > 0.5f ? t + 1 : t)), 0);
            go.alpha = (1.0f - alphaT);
            
            yield return new WaitForEndOfFrame();
        }
    }

    public void ObjShow(bool bShow)
    {
        if (bShow)
        {
            if (!this.gameObject.activeSelf)
                this.gameObject.SetActive(true);

            // Sets the main screen title from string id 5404 with the green title sprite.
            MainScreen.self.ChangeTitleAndBg(5404, "mainscreen_title_green", string.Empty, string.Empty);
            // Refreshes the counts and level and clears any leftover animation state every time
            // the window is shown.
            Reset();
        }
        else
        {
            if (this.gameObject.activeSelf)
                this.gameObject.SetActive(false);
        }
    }
}
