/*
 * Spawns a background cloud that drifts once from x=-720 to x=720 with a random height offset,
 * duration, alpha and scale, then destroys itself when the tween finishes. Front clouds sit lower;
 * rear clouds sit higher and take twice as long.
 */
using UnityEngine;
using TELRELIN;

public class BGRandomCloud : MonoBehaviour {
	
	public const float BGCLOUD_MOVE_MIN_DUR = 6f;									//雲飄游最小秒數
	public const float BGCLOUD_MOVE_MAX_DUR = 10f;									//雲飄游最大秒數
	public const float BGCLOUD_RANDOM_MIN_Y = -60f;									//雲飄游最小偏移
	public const float BGCLOUD_RANDOM_MAX_Y = 60f;									//雲飄游最大偏移
	public const float BGCLOUD_TRANS_SPEED = 2;

	public TweenPosition m_TweenPos;
	public UISprite m_CloudSP;
	public GameObject self;				//指向 自己

	/// <summary>
	/// Start and end points of the drift; the lane offset and the random offset are added to both.
	/// </summary>
	public static Vector3 vSource = new Vector3 (-720, 0, 0);
	public static Vector3 vTarget = new Vector3 (720, 0, 0);
	public static Vector3 vCloudFront = new Vector3 (0, -240, 0);
	public static Vector3 vCloudRear = new Vector3 (0, 300, 0);

	void Start () {
	}

	void Update () {
	}

	public void Create (bool bCloudFront)
	{
		self = this.gameObject;
		Vector3 vBack = Vector3.zero;
		// Random height in [-60, 60]; the same offset is used for the start and the end, so the
		// path stays level.
		Vector3 vRandOffset = new Vector3 (0, TELRELIN.Utility.GetRandomFloat (BGCLOUD_RANDOM_MIN_Y, BGCLOUD_RANDOM_MAX_Y), 0);
		float fMoveDur = TELRELIN.Utility.GetRandomFloat (BGCLOUD_MOVE_MIN_DUR, BGCLOUD_MOVE_MAX_DUR);
		m_CloudSP.alpha = TELRELIN.Utility.GetRandomFloat (0.5f, 1);
		float fScale = TELRELIN.Utility.GetRandomFloat (0.5f, 1);
		// Scales only x and y by a factor in [0.5, 1] and keeps z.
		transform.localScale = Vector3.Scale(transform.localScale, new Vector3(fScale, fScale, 1));

		if (bCloudFront)
			vBack = vCloudFront;
		else
		{
			vBack = vCloudRear;
			// Rear clouds move at half speed, e.g. 8 s becomes 16 s.
			fMoveDur *= 2;
		}

		transform.localPosition = vSource + vBack + vRandOffset;
		NGUITools.SetActive(this.gameObject, true);
		// The sprite shows only when the BATTLE_EFFECT_VALUE setting equals 1 (the default); the
		// tween runs either way, so the cloud is still destroyed.
		m_CloudSP.gameObject.SetActive (PlayerPrefs.GetFloat ( OnOffBtn.SET_WHAT.BATTLE_EFFECT_VALUE.ToString(),1f) == 1);

		m_TweenPos.ignoreTimeScale = false;
		m_TweenPos.delay = 0;
		m_TweenPos.duration = fMoveDur;
		m_TweenPos.from = vSource + vBack + vRandOffset;
		m_TweenPos.to = vTarget + vBack + vRandOffset;
		m_TweenPos.method = UITweener.Method.Linear;
		m_TweenPos.style = UITweener.Style.Once;
		m_TweenPos.eventReceiver = this.gameObject;
		// The tween calls CloudDestroy by name on this object when it ends.
		m_TweenPos.callWhenFinished = "CloudDestroy";
		m_TweenPos.enabled = true;
		m_TweenPos.Reset();
		m_TweenPos.Play(true);
	}

	/// <summary>
	/// Destroys the cloud object held in self, then this component.
	/// </summary>
	public void CloudDestroy ()
	{
		if (self != null) {
			Destroy (self);
		}
		Destroy(this);
	}
}
