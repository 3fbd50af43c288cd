/*
 * Shows one picture step as a chain of tween callbacks. Play fades out in 0.1 s with SetPic as the
 * finish callback, and SetPic loads the country's sprite named by pComment. Once the sprite loads,
 * PlayAlphaTrue fades back in over 1 s and PlayOver clears m_bIsPlaying. If an end callback was
 * given, NextStep then waits 1.5 s, fades out over 1 s, waits 0.9 s and calls it.
 */
using UnityEngine;
using System.Collections;
using TELRELIN.GameData;

public class PicPlayer : MonoBehaviour {
    #region Var
    public UISprite m_Pic;
    public TweenAlpha m_Tween;
    public bool m_bIsPlaying;
    public _NEWHAND_ m_NewHand;
    private EndDo m_EndDo;
    public delegate void EndDo();
    #endregion

    void Start() {
        // Tween finish callbacks are named by method string, and they are sent to this receiver.
        m_Tween.eventReceiver = gameObject;
    }

    void Update() {
    }

    public void Play(_NEWHAND_ NewHandData, EndDo endDo = null) {
        if ( !gameObject.activeInHierarchy )
            gameObject.SetActive( true );

        // Stops a pending NextStep from an earlier picture, so its fade-out and callback do not
        // run during this one.
        StopAllCoroutines();

        m_bIsPlaying = true;
        m_NewHand = NewHandData;
        m_Tween.callWhenFinished = "SetPic";
        m_Tween.duration = .1f;
        m_Tween.Play( false );
        m_EndDo = endDo;
    }

    public void SetPic() {
        // Countries without a case load nothing, so PlayAlphaTrue never runs and m_bIsPlaying
        // stays true.
        switch (GData.GetCountry()) {
            case GameMainObject.Country.TW:
            case GameMainObject.Country.TWT: {
                m_Pic.LoadAndSetIconEx( m_NewHand.pComment, "CreateRoleUI", "ResDATA/ATLAS/CreateRoleUse/", PlayAlphaTrue );
                break;
            }
            case GameMainObject.Country.CH:
            case GameMainObject.Country.CHT:
            case GameMainObject.Country.CHL: {
                m_Pic.LoadAndSetIconEx( m_NewHand.pComment, "uiWordForCH", "ResDATA/ATLAS/", PlayAlphaTrue, null, true, true );
                break;
            }
            case GameMainObject.Country.FY:
            case GameMainObject.Country.JP:
            case GameMainObject.Country.JPT: {
                m_Pic.LoadAndSetIconEx( m_NewHand.pComment, "uiWordForJP", "ResDATA/ATLAS/", PlayAlphaTrue, null, true, true );
                break;
            }
            default:
                break;
        }
    }

    public void PlayAlphaTrue(object obj) {
        m_Tween.callWhenFinished = "PlayOver";
        m_Tween.duration = 1f;
        m_Tween.Play( true );
    }

    public void PlayOver() {
        m_bIsPlaying = false;
        if ( m_EndDo != null )
            StartCoroutine( NextStep() );
    }

    IEnumerator NextStep() {
        yield return new WaitForSeconds( 1.5f );
        m_Tween.duration = 1f;
        m_Tween.Play( false );
        yield return new WaitForSeconds( .9f );
        // Re-checked because Play may have replaced m_EndDo during the waits.
        if ( m_EndDo != null )
            m_EndDo();
    }
}
