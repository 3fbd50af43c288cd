/*
 * Shows a list of info banners. Each VariousInfoObj downloads its picture from the resource server
 * as AnnouncePic/<nPicID>.jpg and puts it on its texture when the download succeeds.
 * VariousInfoWnd.Init builds one banner per entry the first time it is called, using a
 * country-specific prefab, and places them in a draggable grid; clicking a banner opens that
 * entry's pUrl. ObjShow sends a C2M_GetVariousInfo request every time it is called, whether
 * showing or hiding.
 */
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class VariousInfoObj : MonoBehaviour
{
    public UITexture m_AnnTexture;
    public VariousInfo m_VariousInfo;

    private string m_PicURL;

    public void SetPic(VariousInfo data)
    {
        m_VariousInfo = data;
        m_PicURL = GData.wwwResLoader.URL + "AnnouncePic/" + m_VariousInfo.nPicID + ".jpg";

        // Stops an earlier download so a slower one cannot overwrite the newer picture; GetPic is
        // started by name, so renaming it breaks this.
        StopAllCoroutines();
        StartCoroutine("GetPic");
    }

    private System.Collections.IEnumerator GetPic()
    {
        WWW www = new WWW(m_PicURL);

        yield return www;

        // On failure the texture is left as it was.
        if (www.error == null)
        {
            m_AnnTexture.mainTexture = www.texture;
        }
    }
}

public class VariousInfoWnd : GeneralWnd<VariousInfoWnd>
{
    public UIDraggablePanel m_DragPanel;
    public GameObject m_DragPanelGrid;
    public UIGrid m_Table;

    public List<VariousInfoObj> m_VariousInfoObjs = new List<VariousInfoObj>();

    private bool m_bInit = false;

    
    public void Init(VariousInfo[] datas)
    {
        // Banners are built only once; later calls only re-lay the grid.
        if (m_bInit == false)
        {
            foreach (VariousInfo nextVariousInfo in datas)
            {
                VariousInfoObj newVariousInfoObj = null;
                switch (GData.GetCountry())
                {
                    case GameMainObject.Country.FY:
                    case GameMainObject.Country.TW:
                    case GameMainObject.Country.TWT:
                        newVariousInfoObj = GData.dataLoadManager.LoadObjectEx("VariousInfoObj", "ResGUI/SystemSettingWnd/", true).GetComponent<VariousInfoObj>();   
                        break;
                    case GameMainObject.Country.JP:                                            
                    case GameMainObject.Country.JPT:
                        newVariousInfoObj = GData.dataLoadManager.LoadObjectEx("VariousInfoObj_JP", "ResGUI/SystemSettingWnd/", true).GetComponent<VariousInfoObj>();
                        break;
                    case GameMainObject.Country.CH:
                    case GameMainObject.Country.CHT:
                    case GameMainObject.Country.CHL:
                        newVariousInfoObj = GData.dataLoadManager.LoadObjectEx("VariousInfoObj_CH", "ResGUI/SystemSettingWnd/", true).GetComponent<VariousInfoObj>();
                        break;                        
                    // An unlisted country leaves Init at the first entry, before anything is
                    // built, m_bInit is set or the grid is repositioned.
                    default:
                        return;
                }

                // 創立對應的Announce
                newVariousInfoObj.name = nextVariousInfo.nOrder.ToString("00000000#");
                newVariousInfoObj.gameObject.SetActive(true);
                newVariousInfoObj.transform.parent = m_DragPanelGrid.transform;
                newVariousInfoObj.transform.localPosition = new Vector3(0, -AnnounceObj.g_TotalHeight, -8);
                newVariousInfoObj.SetPic(nextVariousInfo);

                // Clicks open the entry's pUrl through OpenInfo, which reads the VariousInfo
                // stored by SetPic.
                UIEventListener.Get(newVariousInfoObj.gameObject).onClick += OpenInfo;

                // Lets a drag that starts on a banner scroll m_DragPanel.
                newVariousInfoObj.gameObject.AddComponent<UIDragPanelContents>().draggablePanel = m_DragPanel; //丟給螢幕滑動去控制
                m_VariousInfoObjs.Add(newVariousInfoObj);
            }

            m_bInit = true;
        }

        // Runs on every call, so an already built list is laid out again too.
        m_Table.Reposition();
    }
    
    void OpenInfo(GameObject go)
    {
        VariousInfoObj nextVariousInfoObj = go.GetComponent<VariousInfoObj>();
        Application.OpenURL(nextVariousInfoObj.m_VariousInfo.pUrl);
    }

    public void ObjShow(bool bShow)
    {
        // The request goes out on hide as well as on show.
        C2M_GetVariousInfo newSendMessage = new C2M_GetVariousInfo();
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(newSendMessage);

        if (bShow == true)
        {
            if (gameObject.activeSelf == false)
            {
                this.gameObject.SetActive(true);
            }

            MainScreen.self.ChangeTitleAndBg(5543, 
                                            "mainscreen_title_red",
                                            "mainscreen_bg",
                                            "ui01");
        }
        else
        {
            if (gameObject.activeSelf == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
