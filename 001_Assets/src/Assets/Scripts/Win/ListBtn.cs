/*
 * Drives one list button. Init fills its icon, title and tooltip and wires a click message to a
 * target method. Hover messages swap the background sprite and start a rotation wobble that
 * ping-pongs through the tween's finish callback until the pointer leaves.
 */
using UnityEngine;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.GameData;
using System.Linq;

public class ListBtn : MonoBehaviour
{
    public UISprite m_BtnPic;  // 图片
    public UILabel m_BtnName;  // 名字
    public GameObject m_BtnObj;
    public UISprite m_BG;
    public TweenRotation m_Pic;
    public uint uFlag;

    void Start()
    {
        // Sets a 0.3 s swing between -10 and 10 degrees around Z. Because eventReceiver is this
        // object, the finish callbacks named below are delivered here.
        m_Pic.from = new Vector3(0, 0, -10);
        m_Pic.to = new Vector3(0, 0, 10);
        m_Pic.duration = 0.3f;
        m_Pic.eventReceiver = this.gameObject;
    }

    void Update()
    {

    }

    // 更新快捷按钮
    public void Init(string BtnPic, uint uTitleID, uint uTipID, string pOpenFunc, GameObject Obj)
    {
        m_BtnPic.SetIconEx(BtnPic, "main_ui", "ESTDATA/MAIN/", false);
        m_BtnName.text = _STRINGDATA_.GetString(uTitleID);

        TooltipG tool = m_BtnObj.GetComponent<TooltipG>();
        tool.m_pTipText = _STRINGDATA_.GetString(uTipID);
        tool.SetTransform(this.transform);
        tool.m_bActive = true;
        
        UIButtonMessage msg = m_BtnObj.AddComponent<UIButtonMessage>();
        msg.target = Obj;
        msg.functionName = pOpenFunc;
        msg.trigger = UIButtonMessage.Trigger.OnClick;
        msg.includeChildren = false;

        m_BtnObj.transform.localScale = new Vector3(0.65f, 0.65f, 1);
        NGUITools.SetActive(this.gameObject, true);
    }

    void MouseOnObj()
    {
        m_BG.LoadAndSetIconEx("ListBtn-h", "main_ui", "ESTDATA/MAIN/", false, false);
        m_BG.gameObject.transform.localScale = new Vector3(176, 141, 0);
        EffectLeft();
    }

    void MouseOutObj()
    {
        m_BG.LoadAndSetIconEx("ListBtn-n", "main_ui", "ESTDATA/MAIN/", false, false);
        m_BG.gameObject.transform.localScale = new Vector3(176, 141, 0);
        StopEffect();
    }

    /// <summary>
    /// EffectLeft plays the tween backward and queues EffectRight, which plays it forward and
    /// queues EffectLeft again. The picture keeps rocking until StopEffect disables the tween and
    /// resets the rotation to zero.
    /// </summary>
    void EffectLeft()
    {
        m_Pic.Play(false);
        m_Pic.callWhenFinished = "EffectRight";
    }

    void EffectRight()
    {
        m_Pic.Play(true);
        m_Pic.callWhenFinished = "EffectLeft";
    }

    void StopEffect()
    {
        m_Pic.enabled = false;
        m_Pic.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
}
