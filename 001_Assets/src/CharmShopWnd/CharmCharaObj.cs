/*
 * Holds the hero stand sprite that CharmChara positions and decorates.
 */
using UnityEngine;
using TELRELIN;

public class CharmCharaObj : MonoBehaviour 
{
    public UISprite m_HeroStand;
}
