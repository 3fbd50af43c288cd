/*
 * Dims the screen and shows an input-catching collider object, with either an instant switch or a
 * 0.3 s alpha tween. Opening activates the collider object at once. Closing disables the collider
 * at once but deactivates its object only after the fade-out, when the tween calls CloseBlock by
 * name.
 */
using UnityEngine;

public class MainScreen_MenuBottoms : MonoBehaviour {

    public UISprite         m_Black;
    public TweenAlpha       m_TA_Black;
    public BoxCollider      m_Block;

    public void SetBlock(bool bOpen, bool bImmediate = false) {
        if (bOpen) {
            m_Block.gameObject.SetActive(true);
            m_Block.enabled = true;
            if (bImmediate) {
                m_Black.alpha = 0f;
            }
            else { 
                // The tween starts from the current alpha, so reversing direction mid-fade
                // continues from where the sprite is instead of jumping.
                m_TA_Black.from = m_Black.alpha;
                m_TA_Black.to = 0.5f;
                m_TA_Black.duration = 0.3f;
                // The callback is cleared so that a pending CloseBlock from an earlier close
                // cannot fire after this open and hide the block again.
                m_TA_Black.callWhenFinished = string.Empty;
                m_TA_Black.eventReceiver = null;
                m_TA_Black.Reset();
                m_TA_Black.Play(true);
            }
        }
        else {
            m_Block.enabled = false;
            if (bImmediate)
                CloseBlock();
            else {
                m_TA_Black.from = m_Black.alpha;
                m_TA_Black.to = 0.0f;
                m_TA_Black.duration = 0.3f;
                // The tween sends this method name as a message to eventReceiver, so renaming
                // CloseBlock breaks the delayed hide.
                m_TA_Black.callWhenFinished = "CloseBlock";
                m_TA_Black.eventReceiver = gameObject;
                m_TA_Black.Reset();
                m_TA_Black.Play(true);
            }
        }
    }
    void CloseBlock() {
        m_Block.gameObject.SetActive(false);
    }
}
