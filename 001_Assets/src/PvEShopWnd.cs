/*
 * Shows the PvE shop. ObjShow keeps or replaces the product list, filters it through MainScreen,
 * rebuilds one ShopObj per product under the grid and shows the player's PvE points. M2C_DrawCard
 * plays a card-draw animation with the back keys hidden. CloseDrawCardAnim, passed as the
 * animation's close callback, shows the back keys again and refreshes purchase windows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Oblefen.Tasks;


public class PvEShopWnd : GeneralWnd<PvEShopWnd>
{
	public UIGrid mGrid;
    public UIDraggablePanel m_DragPanel;
    public UILabel m_PvEPoint;

    private List<DB_SHOP_ITEM_DATA> aPvEProductData = new List<DB_SHOP_ITEM_DATA>();
	private bool m_bInit = false;
    private bool m_bShow = false;

    private Dictionary<uint, ShopObj> m_ShopObjList = new Dictionary<uint, ShopObj>();
    public DrawCardAnim m_DrawCardAnim;
    public SelectNumWnd m_SelectNumWnd;

    public void ObjShow(bool bShow, DB_SHOP_ITEM_DATA[] aProductDatas = null)
    {
        m_bShow = bShow;
        if (bShow)
        {
            // A null argument reuses the last list, so showing the shop again without products
            // redraws the previous ones.
            aPvEProductData = aProductDatas != null ? (from p in aProductDatas select p).ToList() : aPvEProductData;
            aPvEProductData = MainScreen.self.ScreeningProducts(aPvEProductData); 

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

	        MainScreen.self.ChangeTitleAndBg(8319u, "mainscreen_title", "mainscreen_bg", "ui01");
	        GData.soundManager.PlayBgm("05_lvup_take01", "ResDATA/BGM", false);

            CreateShopObj();
        }
        else
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    private void CreateShopObj()
    {
        //清除之前所有的商品信息
        foreach (var item in m_ShopObjList.Values)
        {
            DestroyImmediate(item.gameObject);
        }
        m_ShopObjList.Clear();


        foreach (var item in aPvEProductData)
        {
            // Entries are keyed by product ID, and Dictionary.Add throws if two products share
            // one.
            m_ShopObjList.Add(item.uShopProductID,
                ShopObj.Create(mGrid.transform, item, m_SelectNumWnd.SetData, ShopTab.PVE_SHOP, 0u));
        }
		
		m_DragPanel.ResetPosition();
		mGrid.repositionNow = true;
        m_PvEPoint.text = GData.PlayerParams.m_MyPvEBattleData.iPvEPoint.ToString();
    }

    public void M2C_DrawCard(DB_HERO_DATA[] heroDBData)
    {
        if (m_DrawCardAnim != null)
        {
            // Destroy takes effect at the end of the frame, while the new animation is created at
            // once.
            Destroy(m_DrawCardAnim.gameObject);
        }

        MainScreen.self.m_BackKeys.gameObject.SetActive(false);
        m_DrawCardAnim = DrawCardAnim.Create(transform, new Vector3(0, 0, -450f), heroDBData, CloseDrawCardAnim);
    }

    public void CloseDrawCardAnim()
    {
        MainScreen.self.m_BackKeys.gameObject.SetActive(true);

        //刷新抽卡时的代币
        MainTask.m_MainTask.RefreshAllBuyItemWnd();
    }
}
