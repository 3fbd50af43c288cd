/*
 * Plays dialogue steps with one portrait on each side. Init must run before Play, because it
 * creates the two Speaker objects. Play makes the step's side talk and dims the other side.
 * Speaker.Talk loads the portrait: the first time it slides in and the comment appears when the
 * tween finishes. When the same portrait is shown again the comment appears at once, and a
 * different portrait is placed directly and the comment appears after it loads.
 * TalkPlayer.SetComment fills in the name and text and clears m_bIsPlaying.
 */
using UnityEngine;
using TELRELIN.GameData;

public class TalkPlayer : MonoBehaviour {
    #region Var
    public UISprite m_LSpeakerPic;
    public UISprite m_RSpeakerPic;
    public UILabel m_SpeakerName;
    public UILabel m_Comment;
    public TweenPosition m_LTween;
    public TweenPosition m_RTween;
    public Speaker m_LSpeak;
    public Speaker m_RSpeak;
    public _NEWHAND_ m_NewHandData;
    public bool m_bIsPlaying;
    [HideInInspector]
    public bool m_bLRIn;
    #endregion

    public void Init() {
        m_LTween.eventReceiver = gameObject;
        m_RTween.eventReceiver = gameObject;

        m_LSpeak = new Speaker( m_LSpeakerPic, m_LTween, this );
        m_RSpeak = new Speaker( m_RSpeakerPic, m_RTween, this );

        m_bLRIn = false;
    }

    /// <summary>
    /// Called both as the slide-in tween's onFinished and directly by Speaker.SetComment with that
    /// speaker's tween.
    /// </summary>
    public void SetComment(UITweener Tween) {
        // An empty speaker name falls back to the player's own name.
        m_SpeakerName.text = ( m_NewHandData.pSpeakerName == string.Empty ) ? GData.PlayerParams.m_SelfData.pName : m_NewHandData.pSpeakerName;
        m_Comment.text = m_NewHandData.pComment;
        // Clearing the callback stops the tween's later plays, such as the dimming slide in
        // SetBlack, from calling this method again.
        Tween.onFinished = null;
        m_bIsPlaying = false;
    }

    /// <summary>
    /// Steps that are null or of a type other than TALK return before m_bIsPlaying is set.
    /// </summary>
    public void Play(_NEWHAND_ NewHandData) {
        if ( null == NewHandData )
            return;

        if ( NewHandData.PlayType != _NEWHAND_.PLAY_TYPE.TALK )
            return;

        if ( !gameObject.activeInHierarchy )
            gameObject.SetActive( true );

        m_bIsPlaying = true;

        m_NewHandData = NewHandData;

        switch (NewHandData.SpeakerSide) {
            case _NEWHAND_.SPEAKER_SIDE.LEFT: {
                // The flag is checked before Talk because Talk reads it to pick the target x.
                if ( m_RSpeak.m_bNowIn )
                    m_bLRIn = true;
                m_LSpeak.Talk( NewHandData.pSpeakerPic );
                m_RSpeak.SetBlack();
                break;
            }
            case _NEWHAND_.SPEAKER_SIDE.RIGHT: {
                if ( m_LSpeak.m_bNowIn )
                    m_bLRIn = true;
                m_RSpeak.Talk( NewHandData.pSpeakerPic );
                m_LSpeak.SetBlack();
                break;
            }
        }
    }
}

public class Speaker {
    #region Var
    /// <summary>
    /// The portrait starts off to the side at (1000, 120). When m_bLRIn is set, its x becomes
    /// m_InPosx + nCenterX + 512.
    /// </summary>
    private float m_defaultPosx = 1000;
    private float m_defaultPosy = 120;
    private float m_InPosx = 200;

    /// <summary>
    /// 立绘原本的Index
    /// </summary>
    private string m_NowPicID = string.Empty;

    public TalkPlayer m_TalkPlayer;
    public UISprite m_Player;
    public TweenPosition m_Tween;
    public bool m_bNowIn;
    #endregion

    public Speaker(UISprite UISprite, TweenPosition TweenPosition, TalkPlayer TalkPlayer ) {
        m_Player = UISprite;
        m_Tween = TweenPosition;
        m_TalkPlayer = TalkPlayer;
        m_NowPicID = string.Empty;
        m_Player.transform.localPosition = new Vector3( m_defaultPosx, m_defaultPosy, -9 );
        m_HeroGroupData = null;
        m_bNowIn = false;
    }

    TELRELIN.GameData._HEROGROUPDATA_ m_HeroGroupData = null;

    /// <summary>
    /// Forward play resets the tween first, so the slide starts from `from`. Reverse play runs from
    /// the current state back toward `from`.
    /// </summary>
    public void IsPlayIn(bool bIn) {
        if ( bIn )
            m_Tween.Reset();
        m_Tween.Play( bIn );
    }

    public void Talk(string pPicID) {
        // pPicID serves both as the numeric key for _HEROGROUPDATA_ and as the folder under
        // ResDATA/MERC/. With no matching data, Talk returns and changes nothing.
        m_HeroGroupData = _GAMEDATA_<uint, _HEROGROUPDATA_>.GetData( uint.Parse( pPicID ) );

        if ( null == m_HeroGroupData )
            return;

        if ( m_NowPicID == string.Empty ) {
            // The y is shifted by nCenterY: nCenterY 900 gives 120-(1024-900)=-4. When m_bLRIn is
            // set, nCenterX -300 gives a target x of 200-300+512=412; otherwise the target x is 0.
            m_Tween.from = ( new Vector3( m_defaultPosx, m_defaultPosy - (1024 - m_HeroGroupData.nCenterY), -9 ) );

            if ( m_TalkPlayer.m_bLRIn ) {
                m_Tween.to = ( new Vector3( m_InPosx + ( m_HeroGroupData.nCenterX + 512 ), m_defaultPosy - ( 1024 - m_HeroGroupData.nCenterY ), -9 ) );
            } else {
                m_Tween.to = ( new Vector3( 0, m_defaultPosy - ( 1024 - m_HeroGroupData.nCenterY ), -9 ) );
            }

            // Zero scale keeps the portrait hidden until the icon loads and SetTween starts the
            // slide.
            m_Player.transform.localScale = new Vector3( 0, 0, 1 );
            m_Player.LoadAndSetIconEx( "large", "face", "ResDATA/MERC/" + pPicID + "/", SetTween );
        } else if ( m_NowPicID == pPicID ) {
            // The same portrait is kept and only moved to z -9, then the comment is shown at once.
            m_Player.transform.localPosition = new Vector3( m_Player.transform.localPosition.x, m_Player.transform.localPosition.y, -9 );
            SetComment( null );
        } else {
            if ( m_TalkPlayer.m_bLRIn ) {
                m_Player.transform.localPosition = new Vector3( m_InPosx + ( m_HeroGroupData.nCenterX + 512 ), m_defaultPosy - ( 1024 - m_HeroGroupData.nCenterY ), -9 );
            } else {
                m_Player.transform.localPosition = new Vector3( 0, m_defaultPosy - ( 1024 - m_HeroGroupData.nCenterY ), -9 );
            }
            m_Player.LoadAndSetIconEx( "large", "face", "ResDATA/MERC/" + pPicID + "/", SetComment );
        }

        m_NowPicID = pPicID;
        m_bNowIn = true;
    }

    private void SetTween(object obj) {
        m_Player.color = Color.white;
        // The comment appears only after the slide-in finishes.
        m_Tween.onFinished = m_TalkPlayer.SetComment;
        IsPlayIn( true );
    }

    private void SetComment(object obj) {
        m_Player.color = Color.white;
        m_TalkPlayer.SetComment( m_Tween );
    }

    public void SetBlack() {
        // Does nothing for a side that has never shown a portrait.
        if ( m_NowPicID == string.Empty || null == m_HeroGroupData )
            return;
        // The portrait is tinted dark grey and moved to z -8, while the talking side uses -9.
        m_Player.color = new Color( 0.25f, 0.25f, 0.25f );
        if ( m_TalkPlayer.m_bLRIn ) {
            // A portrait sitting at x 0 is moved aside. The tween is set from the shifted x to x 0
            // and played in reverse, so it moves to the shifted x.
            if ( m_Player.transform.localPosition.x == 0 ) {
                m_Tween.from = ( new Vector3( m_InPosx + ( m_HeroGroupData.nCenterX + 512 ), m_defaultPosy - ( 1024 - m_HeroGroupData.nCenterY ), -8 ) );
                m_Tween.to = ( new Vector3( 0, m_defaultPosy - ( 1024 - m_HeroGroupData.nCenterY ), -8 ) );
                IsPlayIn( false );
                return;
            }
        }
        m_Player.transform.localPosition = new Vector3( m_Player.transform.localPosition.x, m_Player.transform.localPosition.y, -8 );;
    }
}
