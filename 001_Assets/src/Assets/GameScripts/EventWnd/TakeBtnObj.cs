/*
 * Holds references to a take button's sprites and labels, plus two public flags, m_bTake and
 * m_bGet. On Awake it hides the m_BtnB and m_BtnLight sprites.
 */
using UnityEngine;

public class TakeBtnObj : MonoBehaviour 
{
    public UISprite                                       m_BtnB;
    public UISprite                                       m_BtnLight;
    //콘트롤버튼
    public UISprite                                       m_Btn;
    //버튼글자
    public UILabel                                        m_TakeLable;
    public UILabel                                        m_Lable;
    //받다.
    public bool                                           m_bTake;
    //GET
    public bool                                           m_bGet;

    private void Awake()
    {
        m_BtnB.gameObject.SetActive(false);
        m_BtnLight.gameObject.SetActive(false);
    }
}
