/*
 * Window listing the heroes a card draw can give, plus the chance of each rank. Create loads the
 * prefab once and keeps it hidden. CreateHeroBall then shows it, clears old entries and builds a
 * ball per hero and an odds row per rank. ClearList and CloseWnd destroy those entries, and
 * CloseWnd destroys the window too.
 */
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrawHeroMenuWnd : MonoBehaviour
{
	public enum DrawType
	{
		MONEY,
		LINK,
		POINT
	}

	/// <summary>
	/// Set to the most recently created window.
	/// </summary>
	public static DrawHeroMenuWnd m_Self;

	public UIGrid m_MenuBallGrid;

	public UIGrid m_DrawCardOddsGrid;

	public UIDraggablePanel m_DragPanel;

	public List<HeroMenuBall> m_HeroBallList = new List<HeroMenuBall>();

	public List<DrawCardOdds> m_DrawCardOddsList = new List<DrawCardOdds>();

	public static DrawHeroMenuWnd Create(Transform parentTrans, Vector3 localPos, byte type)
	{
		DrawHeroMenuWnd drawHeroMenuWnd = null;
		// Japanese regions use a separate prefab, but only for type 1.
		drawHeroMenuWnd = ((GData.GetCountry() != GameMainObject.Country.JP && GData.GetCountry() != GameMainObject.Country.JPT || type != 1) ? GData.dataLoadManager.LoadObject("DrawHeroMenuWnd", "ResGUI/HeroWnd/").GetComponent<DrawHeroMenuWnd>() : GData.dataLoadManager.LoadObject("DrawHeroMenuWnd_JP", "ResGUI/HeroWnd/").GetComponent<DrawHeroMenuWnd>());
		drawHeroMenuWnd.transform.parent = parentTrans;
		drawHeroMenuWnd.transform.localPosition = localPos;
		m_Self = drawHeroMenuWnd;
		NGUITools.SetActive(drawHeroMenuWnd.gameObject, state: true);
		// The window stays hidden until CreateHeroBall shows it.
		drawHeroMenuWnd.gameObject.SetActive(value: false);
		return drawHeroMenuWnd;
	}

	public void CreateHeroBall(DrawCardInfo[] drawCardList, byte drawCardType, int[] probs)
	{
		MainScreen.self.m_BackKeys.AddWnd(BackKeys.BackBtnType.NULL, BackKeys.BackBtnType.DRAW_CARD_MENU);
		base.gameObject.SetActive(value: true);
		ClearList();
		int num = 0;
		// Types 1 to 3 each pick a title. Any other value returns after clearing, so the window
		// shows no balls or odds.
		switch (drawCardType)
		{
		case 3:
			MainScreen.self.ChangeTitleAndBg(1235u, "mainscreen_title_red", "mainscreen_bg", "ui01");
			break;
		case 2:
			MainScreen.self.ChangeTitleAndBg(1236u, "mainscreen_title_red", "mainscreen_bg", "ui01");
			break;
		case 1:
			MainScreen.self.ChangeTitleAndBg(1237u, "mainscreen_title_red", "mainscreen_bg", "ui01");
			break;
		default:
			return;
		}
		DrawCardInfo[] array = drawCardList;
		foreach (DrawCardInfo drawCardInfo in array)
		{
			m_HeroBallList.Add(HeroMenuBall.Create(m_MenuBallGrid.transform, new Vector3(0f, 0f, -10f), drawCardInfo.uHeroID, drawCardInfo.nSort));
		}
		m_MenuBallGrid.repositionNow = true;
		int[] array2 = probs;
		// Sum of all weights, used as the denominator for each percentage.
		foreach (int num2 in array2)
		{
			num += num2;
		}
		if (m_DrawCardOddsGrid != null)
		{
			// Zero weights get no row, and an all-zero array adds no rows, so nothing divides by
			// zero. With weights [1, 2], rank 1 shows 33.3 and rank 2 shows 66.7, rounded to one
			// decimal.
			for (int j = 0; j < probs.Length; j++)
			{
				if (probs[j] != 0)
				{
					double dOdds = Math.Round((double)probs[j] / (double)num * 100d, 1, MidpointRounding.AwayFromZero);
					m_DrawCardOddsList.Add(DrawCardOdds.Create(m_DrawCardOddsGrid.transform, new Vector3(0f, 0f, -10f), j + 1, dOdds));
				}
			}
			m_DrawCardOddsGrid.repositionNow = true;
		}
	}

	public void ClearList()
	{
		foreach (HeroMenuBall heroBall in m_HeroBallList)
		{
			UnityEngine.Object.DestroyImmediate(heroBall.gameObject);
		}
		m_HeroBallList.Clear();
		// The odds list is only cleared when an odds grid exists, as it is only filled then.
		if (m_DrawCardOddsGrid != null)
		{
			foreach (DrawCardOdds drawCardOdds in m_DrawCardOddsList)
			{
				UnityEngine.Object.DestroyImmediate(drawCardOdds.gameObject);
			}
			m_DrawCardOddsList.Clear();
		}
	}

	public void CloseWnd()
	{
		ClearList();
		MainScreen.self.ChangeTitleAndBg(1204u, "mainscreen_title_red", "mainscreen_bg", "ui01");
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}
}
