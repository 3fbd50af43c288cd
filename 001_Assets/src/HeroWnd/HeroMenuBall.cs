/*
 * A menu icon for a hero type. Create loads the prefab, parents and places it, names it from its
 * rank or an explicit sort value, sets the portrait and rank sprites, and stores the hero type id.
 * Tapping the detail button builds a placeholder level-1 hero record for that type and opens
 * HeroDetailWnd, closing any detail window that is already open.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class HeroMenuBall : MonoBehaviour {
	
	public UISprite		m_Pic;
	public UISprite		m_Rank;

    public GameObject	m_DetailBtn;
	
	/// <summary>
	/// Hero type id set by Create and used by the detail button.
	/// </summary>
	private uint uXid;
	
	void Start()
	{
		UIEventListener.Get(m_DetailBtn).onClick += OpenHeroDetailWnd;
	}
	
	public static HeroMenuBall Create(Transform parentTrans, Vector3 localPos, uint XID, int sort = 0)
	{
		HeroMenuBall ball = GData.dataLoadManager.LoadObject("HeroMenuBall", "ResGUI/HeroWnd/").GetComponent<HeroMenuBall>();
        ball.transform.parent = parentTrans; 
        ball.transform.localPosition = localPos; 
		
		_HERODATA_ Herodata = _GAMEDATA_<uint, _HERODATA_>.GetData(XID);
		if(sort == 0)
		{
			// With no explicit sort value, the name encodes the rank as uint.MaxValue minus rank,
			// so a higher rank gives a smaller number. For example, rank 3 gives "4294967292".
			ball.name = (uint.MaxValue - Herodata.cRank).ToString();
		}
		else
		{
			ball.name = sort.ToString();
		}
        // The portrait is looked up by the hero's picture id under the ball image folder.
        ball.m_Pic.LoadAndSetIconEx(Herodata.uPicid.ToString(), "ball_1", "ResDATA/MERC_BALL/", false, false);
        ball.m_Rank.spriteName = _HERODATA_.GetPicName(Herodata.cRank, GData.GetCountry().ToString());

        ball.uXid = XID;

        NGUITools.SetActive(ball.gameObject, true);
		
		return ball;
	}
	
	public void OpenHeroDetailWnd(GameObject go)
	{
		DB_HERO_DATA data = CreateFakeHero(uXid);
		
		// Closes any open detail window so that only one is shown.
		if(GeneralWnd<HeroDetailWnd>.m_Self != null)
		GeneralWnd<HeroDetailWnd>.DestroyWnd();
		
		HeroDetailWnd.Create(MainScreen.self.transform.parent, new Vector3(0,0,-1350), data, true, true, false);
	}
	
	private DB_HERO_DATA CreateFakeHero(uint uHeroID)
    {
        // Returns null when the type id has no hero data.
        _HERODATA_ HeroData = _GAMEDATA_<uint, _HERODATA_>.GetData(uHeroID);
        if (HeroData == null)
        {
            return null;
        }

        DB_HERO_DATA hero = new DB_HERO_DATA();
        // Gets a unique id from the shared utility instead of using a real stored hero's id.
        hero.lUniqID = TELRELIN.Utility.lUnique;
        
        // Level 1 with no experience, owner or reinforcement; only the weapon and armour ids are
        // copied from the static hero data.
        hero.nLevel = 1;
        hero.lAccID = 0;
        hero.lExp = 0;
        hero.uFlag = 0;
        hero.uXID = uHeroID;
        hero.lDeleteTime = 0;
        hero.uGP = 0;
        hero.uWeapon = HeroData.uWeapon;
        hero.uWReinHP = 0;
        hero.uWReinATK = 0;
        hero.uWReinDEF = 0;
        hero.uWReinCRIT = 0;
        hero.uArmor = HeroData.uArmor;
        hero.uAReinHP = 0;
        hero.uAReinATK = 0;
        hero.uAReinDEF = 0;
        hero.uAReinCRIT = 0;

        return hero;
    }
}
