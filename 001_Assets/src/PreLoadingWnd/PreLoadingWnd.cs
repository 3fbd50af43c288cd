/*
 * Drives the pre-loading screen. Start launches SetMapHero, which waits until the preload XML is
 * done, places a hero object, picks a random hero group and starts loading its face and animation.
 * The load callbacks position and start these once their images arrive. SetTYPE and SetNumLabel
 * report loading stages and counts. ClearProgress followed by SetProgress calls tracks download
 * bytes per URL, combining finished totals with partial progress into the size label and the bar.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.GameData;
using System.Collections;

public class PreLoadingWnd : MonoBehaviour
{
    public enum WND_TYPE
    {
        DOWNLOAD_XML,
        LOAING_XML,
        PATCH,
    }

    public UILabel m_Numlabel;
    public UILabel m_Sizelabel;
    public UISprite m_ExpBar;
    public UISprite m_HeroLargeFace;
    public UILabel m_Hintlabel;
    public GameObject[] m_MoveWnd;
    [HideInInspector]
    public MapHeroObj m_MapHeroObj;

    /// <summary>
    /// Latest progress fraction per URL still downloading; an entry is removed when its URL
    /// finishes.
    /// </summary>
    public SortedList<string, float> m_ProgressList = new SortedList<string, float>();  //下载文件最大进度列表
    /// <summary>
    /// Size reported for each URL in flight, paired with m_ProgressList by key.
    /// </summary>
    public SortedList<string, long> m_SizeList = new SortedList<string, long>();        //下载文件增加大小列表
    /// <summary>
    /// Denominator of the byte bar; ClearProgress sets it to 0.
    /// </summary>
    public long m_TotalSize = 0;                                                        //下载文件最大大小
    /// <summary>
    /// Bytes of URLs reported finished, summed across calls.
    /// </summary>
    private long m_lDownloadedSize = 0;                                                 //已下载大小
    private long m_lDownloadingSize = 0;                                                //正在下载大小
    private float m_fCalTime = 0;
    public _HEROGROUPDATA_ m_heroGroupData;
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        this.m_Numlabel.text = "Loading...";
        // The coroutine is started by name, so renaming SetMapHero stops it from running.
        StartCoroutine("SetMapHero");
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator SetMapHero()
    {
        // Polls once per frame until the preload flag is set, because the hero table is read
        // below.
        while (_GAMEDATA_.m_bLoadPreXmlEnd == false)
        {
            yield return 0;
        }

        // Candidate hero group ids; one of them is drawn at random below.
        uint[] uHero = new uint[] { 11001, 11003, 11006, 11008, 11009, 11016, 11024, 31003, 31005, 31007, 31008, 51001 };

        //实例化Prefab

        this.m_MapHeroObj = GData.dataLoadManager.LoadObject("MapHeroObj", "ResGUI/MapWnd/").GetComponent<MapHeroObj>();
        ////设置m_MapHeroObj的父节点
        this.m_MapHeroObj.transform.parent = this.transform;
        this.m_MapHeroObj.transform.localPosition = new Vector3(-228f, -420f, -5f);
        this.m_MapHeroObj.transform.eulerAngles = Vector3.zero;
        //设置MapHeroObj的scale
        this.m_MapHeroObj.transform.localScale = Vector3.one;
        // The animation stays hidden until ModifyHeroObj has set it up after its image loads.
        this.m_MapHeroObj.m_UIAni.gameObject.SetActive(false);

            
        // Draws a new random id each frame until a lookup returns data. Both load callbacks read
        // m_heroGroupData.
        while ((m_heroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData(uHero[TELRELIN.Utility.GetRandomInt() % uHero.Length])) == null)
        {
            yield return 0;
        }
        //脸的图片
        m_HeroLargeFace.LoadAndSetIconEx("large", "face", "ResDATA/MERC/" + m_heroGroupData.id + "/", new WWWResLoader.LoadResBack(ModifyFace), m_HeroLargeFace.gameObject, true, false);
        //动画图片
        m_MapHeroObj.m_UIAni.targetSprite.LoadAndSetIconEx(m_heroGroupData.uSDPicID + "r-00", m_heroGroupData.pPicPath, "ResDATA/MERC_PIC/" + m_heroGroupData.pPicPath + "/",
            new WWWResLoader.LoadResBack(ModifyHeroObj), m_MapHeroObj.gameObject, true, true);

        // Picks one of 30 hint strings, with ids from 10001 through 10030.
        m_Hintlabel.text = _STRINGDATA_.GetString((uint)((TELRELIN.Utility.GetRandomInt() % 30) + 10001));
        yield return new WaitForSeconds(15);
    }

    void ModifyFace(object obj)
    {
        if (m_heroGroupData != null)
        {
            m_HeroLargeFace.pivot = UIWidget.Pivot.TopLeft;
            // Positions the face by the group's center offsets. For example, nCenterX 10 and
            // nCenterY 20 place it at (148+10, -550+20, -1) = (158, -530, -1).
            m_HeroLargeFace.transform.localPosition = new Vector3(148, -550, -1) + new Vector3(m_heroGroupData.nCenterX, m_heroGroupData.nCenterY);
        }
    }

    void ModifyHeroObj(object obj)
    {
        if (m_heroGroupData != null)
        {
            // Frames are named by the sprite id plus "r-", the same prefix as the first frame
            // loaded in SetMapHero. They play in a loop at 8 frames per second.
            m_MapHeroObj.m_UIAni.namePrefix = m_heroGroupData.uSDPicID + "r-";
            m_MapHeroObj.m_UIAni.framesPerSecond = 8;
            // Shifts the animation down by the group's nOffsetY.
            m_MapHeroObj.m_UIAni.transform.localPosition = new Vector3(0, -m_heroGroupData.nOffsetY);
            m_MapHeroObj.m_UIAni.loop = true;
            NGUITools.SetActive(m_MapHeroObj.gameObject, true);
        }
    }

    /// <summary>
    /// 设置提示类型
    /// </summary>
    /// <param name="type"></param>
    public void SetTYPE(WND_TYPE type)
    {
        switch (type)
        {
            case WND_TYPE.DOWNLOAD_XML:
                this.m_Numlabel.text = "Loading...";
                break;
            case WND_TYPE.LOAING_XML:
                this.m_Numlabel.text = "Loading FINISH";
                break;
            case WND_TYPE.PATCH:
                this.m_Numlabel.text = _STRINGDATA_.GetString((uint)StringTable.DEPLOY_DOWNLOADING);
                break;
        }
    }

    /// <summary>
    /// 设置悬浮框文本
    /// </summary>
    /// <param name="comploading">已完成加载的数量</param>
    /// <param name="totalloading">总共需要加载的数量</param>
    public void SetNumLabel(int comploading, int totalloading)
    {
        //设定进度条
        this.m_Numlabel.text = _STRINGDATA_.GetString((uint)StringTable.LOADING) + " " + comploading.ToString() + "/" + totalloading.ToString();

        // For example, 3 of 12 gives 25, which becomes a fill of 0.25.
        float progess = comploading * 100f / totalloading;
        this.m_ExpBar.fillAmount = progess / 100;
    }

    //重置进度条
    public void ClearProgress()
    {
        // Resets the byte counters and the in-flight progress, and hides the size label until
        // SetProgress reports.
        m_TotalSize = 0;
        m_lDownloadedSize = 0;
        m_lDownloadingSize = 0;

        m_ProgressList.Clear();

        // 默认不显示进度，除非有特殊需求
        m_Sizelabel.gameObject.SetActive(false);
    }

    //收到进度通知
    public void SetProgress(string pUrl, float fProgress, long lSize)
    {
        // 已经下载了部分文件，显示进度
        if (!m_Sizelabel.gameObject.active)
        {
            // The first progress report shows the label, even a report with size 0 that returns
            // right after.
            m_Sizelabel.gameObject.SetActive(true);
        }

        if (lSize == 0)
        {
            return;
        }

        // A progress of 999 marks the URL finished: it leaves both in-flight lists, and its full
        // size joins m_lDownloadedSize.
        if (fProgress == 999f)
        {
            if (m_ProgressList.ContainsKey(pUrl))
            {
                m_ProgressList.Remove(pUrl);
            }

            if (m_SizeList.ContainsKey(pUrl))
            {
                m_SizeList.Remove(pUrl);
            }

            m_lDownloadedSize += lSize;
        }
        else
        {
            // Otherwise the URL's fraction and size are stored, replacing earlier values for the
            // same URL.
            if (m_ProgressList.ContainsKey(pUrl))
            {
                m_ProgressList[pUrl] = fProgress;
            }
            else
            {
                m_ProgressList.Add(pUrl, fProgress);
            }

            if (m_SizeList.ContainsKey(pUrl))
            {
                m_SizeList[pUrl] = lSize;
            }
            else
            {
                m_SizeList.Add(pUrl, lSize);
            }
        }

        // In-flight bytes are recomputed from scratch as fraction times size per URL; for example,
        // 0.5 of 2048 adds 1024.
        m_lDownloadingSize = 0;

        foreach (string name2 in m_ProgressList.Keys)
        {
            m_lDownloadingSize += (long)(m_ProgressList[name2] * m_SizeList[name2]);
        }

        // Bytes are shown in KBytes by dividing by 1024, so 3072 bytes reads as 3 KBytes.
        m_Sizelabel.text = (m_lDownloadingSize + m_lDownloadedSize) / 1024.0f + " KBytes / " + m_TotalSize / 1024.0f + " KBytes";
        m_ExpBar.fillAmount = (float)(m_lDownloadingSize + m_lDownloadedSize) / (float)m_TotalSize;
    }
}
