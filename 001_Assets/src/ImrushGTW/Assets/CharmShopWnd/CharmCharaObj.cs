using UnityEngine;
using Oblefen.Scripts;

public class CharmCharaObj : MonoBehaviour 
{
    public UISprite m_HeroStand;
}
