using UnityEngine;
using System.Collections.Generic;
using OBLEFEN.Defines;
using Effect.Data;
using Effect.Function;


/// <summary>
/// 이팩트에 탑제하여 이팩트에 명령을 전달한다..
/// </summary>
public class EffectAttributes : MonoBehaviour
{
	///////////////////////////////////////////
	//Attribute Start
	///////////////////////////////////////////
	protected uint m_uSelfFlag;
	protected uint m_uBehaviourFlag;
	protected uint m_uChildFlag;

	protected uint m_uFreezeConter;
	
	protected bool m_bAttributesChange;
	protected float m_fNowTime;
	
	[HideInInspector]
	public List<Transform> m_ChildTransforms;
	[HideInInspector]
	public Transform m_ParentTransform;
	[HideInInspector]
	public Vector3 m_BaseSize;
	[HideInInspector]
	public Vector3 m_AddScale;
	
	[HideInInspector]
	public Quaternion m_BaseRotation;
	[HideInInspector]
	public Quaternion m_AddRotation;
	
	protected GameObject gameMainCamera;
	protected Vector3 m_LastPosition;
	protected Vector3 m_LastRotationAngle;
	protected Vector3 m_LastScale;
	
	[HideInInspector]
	public Vector3 m_AddChildPosition;
	[HideInInspector]
	public Vector3 m_AddChildRotationAngle;
	[HideInInspector]
	public Vector3 m_AddChildScale;
	
	[HideInInspector]
	public string	m_PlayingClipName;	//에니매이션 이름
	[HideInInspector]
	public float  	m_fAnimaSpeed;		//에니매이션 실행 속도.
	[HideInInspector]
	public bool		m_bCollide;			//충돌여부 체크 플래그.
	[HideInInspector]
	public AttributeData m_ActionDatas;	//Effect No 값 및 이뎍트 행동 구조체 변수.
	
	[HideInInspector]
	protected List<UISprite> 	m_BackupUISprites = new List<UISprite>();
	
	
	public List<UISprite> 		m_CurrentUISprites = new List<UISprite>();	//UI Sprite collect.
	protected List<UIWidget> 	m_BackupUIWidgets = new List<UIWidget>();			//UIWidget collect.
	
	public List<UIWidget>		m_CurrentUIWidgets = new List<UIWidget>();			//UIWidget collect.

	//하나의 오브젝트가 하나의 쉐이더만 적용받도록 수정하여 중복 적용에 대한 처리를
	//더이상 하지 않고.. 쉐이더 변경에 대한 처리만 하도록 한다.

	protected string m_pShaderName = string.Empty;
	
	protected List<Shader>		m_BackupShaders = new List<Shader>();		//original shader collect.
	protected List<Color>		m_BackupColors = new List<Color>();			//original color collect.
	
	public string ShaderName
	{
		get { return m_pShaderName; }
		protected set { m_pShaderName = value; }
	}
	
	Color GetColor (UIWidget s)
	{
		// A missing widget reads as black.
		if (s != null) return s.color;
		return Color.black;
	}

	void SetColor (UIWidget s, Color color)
	{
		if (s != null) s.color = color;
	}
	
	public void BackupMaterials()
	{
		// The sprite, widget, shader and color lists are filled in the same order. Later methods
		// pair them by index, and calling this again appends duplicates.
		UISprite[] sprs = gameObject.GetComponentsInChildren<UISprite>();
		
		foreach ( UISprite spr in sprs)
		{
			m_CurrentUISprites.Add(spr);
			m_BackupUISprites.Add(spr);
			m_BackupShaders.Add(spr.atlas != null && spr.atlas.spriteMaterial != null ? spr.atlas.spriteMaterial.shader : null);
		}
		
		UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
		
		foreach ( UIWidget widget in widgets)
		{
			m_CurrentUIWidgets.Add(widget);
			m_BackupUIWidgets.Add(widget);
			m_BackupColors.Add(GetColor(widget));
		}
    }
    
    public void ResetUISprite()
    {
    	for( int i = 0; i < m_CurrentUISprites.Count; i++)
    	{
				m_CurrentUISprites[i].atlas.spriteMaterial.shader = m_BackupShaders[i];
	    	m_CurrentUISprites[i].atlas.spriteMaterial.CopyPropertiesFromMaterial(m_BackupUISprites[i].atlas.spriteMaterial);
	    }
	    
	    ShaderName = string.Empty;
    }
    
    public void SetColor (Color color)
	{
		var backups = m_BackupUIWidgets.ToArray();
		var current = m_CurrentUIWidgets.ToArray();
		
		if( backups == null || current == null)
		{
			return;
		}
		
		// Backups and current lists are filled together, so their lengths match.
		for( var i = 0; i < backups.Length; i++ )	SetColor (current[i], color);
	}
	
	public void SetColor ( float r, float g, float b)
	{
		var i = 0;
		foreach (UIWidget w in m_CurrentUIWidgets)
		{
			Color c = GetColor(w);
			c.r = r;
			c.g = g;
			c.b = b;
			// The tint is relative to the original color, and alpha is multiplied too. For
			// example, original (1, 0.5, 0.5) with r=g=b=0.5 gives (0.5, 0.25, 0.25).
			SetColor (w, c * m_BackupColors[i++]);
		}
	}
	
	public void SetAlpha ( float a )
	{
		var i = 0;
		foreach (UIWidget w in m_CurrentUIWidgets)
		{
			Color c = GetColor(w);
			// Alpha is relative to the original, so an original of 0.8 with a=0.5 gives 0.4.
			c.a = a * m_BackupColors[i++].a;
			SetColor (w, c);
		}
	}
	
	public void SetShader ( string name )
	{
		Shader sd;
		
		// If a Flash variant is already active, a further flash request is ignored.
		if( name == "FY/Flash" && ShaderName.EndsWith("Flash") )	return;
		// Asking for X while "XFlash" is active changes nothing.
		if( ShaderName == name + "Flash" ) return;
		
		if( name == "FY/Flash" && ShaderName != string.Empty)
		{
			// Flash over shader A first tries "AFlash", then falls back to plain FY/Flash.
			if( ( sd = Shader.Find(ShaderName + "Flash")) != null)
			{
				ShaderName = ShaderName + "Flash";
			}
			else
			{
				sd = Shader.Find (ShaderName = name);
			}
		}
		else if ( ShaderName == "FY/Flash" )
		{
			// A new shader requested during plain flash tries its own Flash variant first.
			if( ( sd = Shader.Find(name + "Flash")) != null)
			{
				ShaderName = name + "Flash";
			}
			else
			{
				sd = Shader.Find (ShaderName = name);
			}
		}
		else
		{
			if( ShaderName == name )	return;
			sd = Shader.Find (ShaderName = name);
		}
		
		// ShaderName has already been updated even when Find fails. In that case, the sprites keep
		// their shader.
		if( sd == null)	return;
		
		foreach (UISprite spr in m_CurrentUISprites)
		{
			// The shader is set on the atlas material, not on a per-sprite copy.
			spr.atlas.spriteMaterial.shader = sd;
		}
	}
	
	public void RemoveShader ( )
	{
		ShaderName = string.Empty;
		var i = 0;
		foreach (UISprite spr in m_CurrentUISprites)
		{
			spr.atlas.spriteMaterial.shader = m_BackupShaders[i++];
		}
	}
	
	public void SetTexture ( string name, Texture texture )
	{
		foreach (UISprite spr in m_CurrentUISprites)
		{
			spr.atlas.spriteMaterial.SetTexture(name, texture);
		}
	}
	
	public void SetTextureOffset ( string name, Vector2 offset )
	{
		foreach (UISprite spr in m_CurrentUISprites)
		{
			spr.atlas.spriteMaterial.SetTextureOffset(name, offset);
		}
	}
	
	public void SetFloat ( string name, float value )
	{
		foreach (UISprite spr in m_CurrentUISprites)
		{
			spr.atlas.spriteMaterial.SetFloat(name, value);
		}
	}
	public void ResetAttributeModify()
	{
		m_uSelfFlag = 0;
		m_uFreezeConter = 0;
	}
	
	/// <summary>
	/// 이팩트의 기본 속성에 대한 셋팅 함수
	/// </summary>
	/// <param name='uAdd'>추가할 상태</param>
	/// <param name='Remove'>제거할 상태</param>
	public void AttributeModify(uint uAdd, uint Remove)
	{
		uint uHideFlag = (uint)EFFECTATTRIBUTES.EFFECT_HIDE;
		uint uPauseFlag = (uint)EFFECTATTRIBUTES.EFFECT_PAUSE;
		// bBeforePauseFlag is true while EFFECT_HIDE is clear and drives the renderers' enabled
		// state. bBeforeHideFlag is true while EFFECT_PAUSE is set and drives the animation
		// freeze.
		bool bBeforePauseFlag = (m_uSelfFlag & uHideFlag) == 0 ? true : false;
		bool bBeforeHideFlag = (m_uSelfFlag & uPauseFlag) == 0 ? false : true;
		
		//freeze를 제거 하기 전에 freeze 카운터를 한번 증감 합니다. 
		if((uAdd & uPauseFlag) != 0)
		{
			m_uFreezeConter++;
		}
		if((Remove & uPauseFlag) != 0)
		{
			m_uFreezeConter--;
		}
		
		// Bits are added before removal, so a bit present in both uAdd and Remove ends up cleared
		// whenever the removal runs.
		m_uSelfFlag |= uAdd;	//상태를 추가 한다.
		
		// Pause is counted, so it must be removed as many times as it was added before the bit
		// clears. For example, two adds give a count of 2, and only the second remove clears it.
		// While the count stays above zero, none of the bits in Remove are cleared, not just the
		// pause bit.
		if( (Remove & uPauseFlag) == 0 || m_uFreezeConter <= 0)
		{
			
			m_uSelfFlag &= ~Remove;	//상태를 제거 한다.
		}
		
		bool bCurrentPauseFlag = (m_uSelfFlag & uHideFlag) == 0 ? true : false;
		bool bCurrentHideFlag = (m_uSelfFlag & uPauseFlag) == 0 ? false : true;
		
		//설정 상태가 변경 되었다면 renderer 의 상태를 변경해준다.
		if ( bBeforePauseFlag != bCurrentPauseFlag)
		{
			Renderer rend = transform.GetComponent<Renderer>();
			Renderer[] childrend = transform.GetComponentsInChildren<Renderer>();
			if(rend != null)
			{
				rend.enabled = bCurrentPauseFlag;
			}
			
			foreach(Renderer ch in childrend)
			{
				if(ch != null)
					ch.enabled = bCurrentPauseFlag;
			}
		}
		
		//재생 상태가 변경되었다면 재생중인지를 확인 후 실행 중이라면 속도를 변경해준다.
		if( bBeforeHideFlag != bCurrentHideFlag)
		{
			EffectBillBoard ebill = transform.GetComponent<EffectBillBoard>();
			if( ebill != null)
			{
				// When a billboard is present, it handles the stop itself and the animation is
				// left untouched.
				ebill.bStop = bCurrentHideFlag;
			}
			else if(animation != null && animation.isPlaying)
			{
				if(bCurrentHideFlag)
				{
					foreach (AnimationState anim in animation)
					{
						if(anim.name.Contains(" - Queued Clone"))
							anim.speed = 0.0f;
					}
					// The current clip speed is saved before it is zeroed so that resuming
					// restores it. Queued clones are resumed at 1.0 instead of their earlier
					// speed.
					m_fAnimaSpeed = animation[m_PlayingClipName].speed;
					animation[m_PlayingClipName].speed = 0.0f;
				}
				else
				{
					foreach (AnimationState anim in animation)
					{
						if(anim.name.Contains(" - Queued Clone"))
							anim.speed = 1.0f;
					}
					
					animation[m_PlayingClipName].speed = m_fAnimaSpeed;
				}
			}
		}
	}
	
	/// <summary>
	/// 이팩트의 행동 하위 flag값 변경
	/// </summary>
	public void ResetBehaviourModify()
	{
		m_uBehaviourFlag = 0;
	}
	
	/// <summary>
	/// 이팩트 행동용 하위set속성 수정 함수.
	/// </summary>
	/// <param name='uAdd'></param>
	/// <param name='uRemove'></param>
	public void BehaviourModify(uint uAdd, uint uRemove)
	{
		
		m_uBehaviourFlag |= uAdd;				//상태를 추가 한다.
		m_uBehaviourFlag &= ~uRemove;			//상태를 제거 한다.
	}
	
	/// <summary>
	/// 기본 행동 처리에 필요한 시간 초기화
	/// </summary>
	public void ResteTime()
	{
		// Movement measures elapsed time from this point using real time, so time scale has no
		// effect on it.
		m_fNowTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// 이팩트의 자식 상속 행동 모디파이.  (상속과 상속 해제에 필요)
	/// </summary>
	public void ResetChildModify()
	{
		m_uChildFlag = 0;
	}
	
	public void ChildModify(uint uAdd, uint uRemove)
	{
		m_uChildFlag |= uAdd;				//상태를 추가 한다.
		m_uChildFlag &= ~uRemove;			//상태를 제거 한다.
	}
	
	/// <summary>
	/// 자식 이펙트 에 대한 데이터 초기화 세팅
	/// </summary>
	public void ChildDataReset()
	{
		m_LastScale = gameObject.transform.localScale;
		m_LastRotationAngle = gameObject.transform.eulerAngles;
		m_LastPosition = gameObject.transform.position;
	}
	
	/// <summary>
	/// 기본탑제 특성용 값 체크 함수
	/// </summary>
	/// <returns>
	/// true = 해당 속성 사용 추가 됨.
	/// false = 속서이 없음.
	/// </returns>
	/// <param name='Type'>체크할 특성 값</param>
	public bool GetAttributeType(EFFECTATTRIBUTES Type)
	{
		// Any overlapping bit counts, so a multi-bit Type is true if one of its bits is set.
		return ((m_uSelfFlag & (uint)Type) == 0 ? false : true);
	}
	
	/// <summary>
	/// 부가탑제 특성용 값 체크 함수
	/// </summary>
	/// <returns>
	/// true = 해당 속성 사용 추가 됨.
	/// false = 속서이 없음.
	/// </returns>
	/// <param name='Type'>체크할 특성 값</param>
	public bool GetChildType(CHILDACTIONS Type)
	{
		return ((m_uChildFlag & (uint)Type) == 0 ? false : true);
	}
	
	/// <summary>
	/// 부가탑제 특성용 값 체크 함수
	/// </summary>
	/// <returns>
	/// true = 해당 속성 사용 추가 됨.
	/// false = 속서이 없음.
	/// </returns>
	/// <param name='Type'>체크할 특성 값</param>
	public bool GetBehaviourType(EFFECTBEHAVIOUR Type)
	{
		return ((m_uBehaviourFlag & (uint)Type) == 0 ? false : true);
	}
	
	/// <summary>
	/// 초기 값 셋팅
	/// </summary>
	void Awake()
	{
		m_uSelfFlag = 0;
		m_uChildFlag = 0;
		m_uBehaviourFlag = 0;
		
		m_fAnimaSpeed = 1.0f;
		m_uFreezeConter = 0;
		
		m_ActionDatas = new AttributeData();
		m_PlayingClipName = string.Empty;
		
		m_fNowTime = Time.realtimeSinceStartup;
		m_bCollide = false;
		
		m_BaseSize 	= transform.localScale;
		m_AddScale 	= Vector3.one;
		m_BaseRotation = transform.rotation;
		m_AddRotation 	= Quaternion.identity;
		
		m_ChildTransforms = new List<Transform>();
		
		m_AddChildPosition = Vector3.zero;
		m_AddChildRotationAngle = Vector3.zero;
		m_AddChildScale = Vector3.zero;
		
		// Only sprites and widgets present at Awake are captured.
		BackupMaterials();
	}
	
	/// <summary>
	/// 초기화 된 후 필요한 값 셋팅 함수
	/// </summary>
	void Start()
	{
		// LateUpdate uses this camera, so GData.m_MainGUICamera must exist before Start.
		gameMainCamera = GData.m_MainGUICamera.gameObject;
	}
	
	void LateUpdate()
	{
		
		//부모 객체에 붙어서 같이 커지는 옵션을 사용하는 이팩트는 부모가 사이즈를
		//수정했을 때 본신의 추천값을 수정해 줍니다.
		if( ((m_uChildFlag & (uint)CHILDACTIONS.SP_CHILD_SCALE) != 0) 
		    && m_ParentTransform != null
		    && m_AddChildScale != Vector3.zero )
		  {
			// The parent's scale delta is folded in and then cleared so that each delta is applied
			// once.
			m_AddScale += m_AddChildScale;
			m_AddChildScale = Vector3.zero;
		  }
		  
		if( m_AddScale != Vector3.one )
		{
			if( ((m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_KEEP_SCALE) != 0) 
				&& animation != null)
			{
				if(animation.isPlaying)
				{
					// The scale follows the GUI camera's orthographic size over 3.5, so a size of
					// 7 doubles it. While playing, this multiplies the current scale, so the
					// factor is applied again every frame. When not playing, it starts from
					// m_BaseSize.
					transform.localScale = transform.localScale*gameMainCamera.camera.orthographicSize/3.5f;
					transform.localScale = new Vector3(transform.localScale.x*m_AddScale.x, transform.localScale.y*m_AddScale.y, transform.localScale.z*m_AddScale.z);
				}
				else
				{
					transform.localScale = m_BaseSize*gameMainCamera.camera.orthographicSize/3.5f;
					transform.localScale = new Vector3(transform.localScale.x*m_AddScale.x, transform.localScale.y*m_AddScale.y, transform.localScale.z*m_AddScale.z);
				}
			}
			else if( m_uBehaviourFlag == 0 && animation != null && animation.isPlaying)
			{
				transform.localScale = new Vector3(transform.localScale.x*m_AddScale.x, transform.localScale.y*m_AddScale.y, transform.localScale.z*m_AddScale.z);
			}
		}
		
		
		//부모에 붙어서 회전을 하는 옵션을 사용하는 이팩트는 부모가
		//회전시 함께 회전하도록 셋팅.
		if( ((m_uChildFlag & (uint)CHILDACTIONS.SP_CHILD_ROTATE) != 0) 
		    && m_ParentTransform != null
		    && m_AddChildRotationAngle != Vector3.zero )
		{
			transform.eulerAngles += m_AddChildRotationAngle;
			m_AddChildRotationAngle = Vector3.zero;
		}
		//카메라를 향해 회전.
		if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_CAMERA_BILL ) != 0 )
		{
			// The camera's world rotation is written into the local rotation. These match only
			// while the parent has no rotation.
			transform.localRotation = gameMainCamera.camera.transform.rotation;
		}
		
		
		//현재 위치에서 시작하여 설정해 놓은 축을 기준으로 회전하는 기능.
		if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_ROATE) != 0)
		{
			
			//자신의 축을 기준으로 회전,
			//[회전 축, 각도]
			if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_SELF_ROATE ) != 0)
			{
				// The rotation is angle times speed, applied every frame without time scaling. For
				// example, angle 2 and speed 3 turn 6 degrees per frame.
				transform.Rotate(m_ActionDatas.m_SelfAxis, m_ActionDatas.m_fSelfAngle * m_ActionDatas.m_fSelfRotationSpeed, Space.Self);
			}
			
			//특정 대상을 향한 회전
			//객체를 설정했을 때는 객체를 중심으로
			//위치를 설정했을 때는 해당 위치를 대상으로 회전
			//[회전 축, 객체위치 or 설정위치, 각도, 반지름]
			if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_TARGET_ROTATE) != 0 )
			{
				if( m_ActionDatas.m_WatchAt != null )
				{
					transform.RotateAround(m_ActionDatas.m_WatchAt.position, m_ActionDatas.m_TargetAxis, m_ActionDatas.m_fTargetAngle*m_ActionDatas.m_fTargetRotationSpeed);
				}
				else
				{
					transform.RotateAround(m_ActionDatas.m_WatchAtPosition, m_ActionDatas.m_TargetAxis, m_ActionDatas.m_fTargetAngle*m_ActionDatas.m_fTargetRotationSpeed);
				}
				
			}
		}
		
		//부모에 붙어서 움직임을 하는 옵션을 사용하는 이팩트는 부모가
		//움직일시 함께 이동하도록 셋팅.
		if( ((m_uChildFlag & (uint)CHILDACTIONS.SP_CHILD_MOVE) != 0) 
		    && m_ParentTransform != null
		    && m_AddChildPosition != Vector3.zero )
		{
			transform.position += m_AddChildPosition;
			m_AddChildPosition = Vector3.zero;
		}
		
		
		if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_MOVE) != 0)
		{
			//대상을 쫓아 가는 기능
			if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_TARGET_MOVE) != 0
				&& m_ActionDatas.m_WatchAt != null)
			{
				// t is speed times elapsed seconds divided by the remaining distance. For example,
				// with distance 10 and speed 5, t is 0.5 after 1s, so the effect is halfway. Lerp
				// clamps t at 1, so the effect stays on the target. The start point is fixed while
				// the target may move.
				transform.position = Vector3.Lerp(m_ActionDatas.m_MoveStart, m_ActionDatas.m_WatchAt.position + m_ActionDatas.m_PositionOffset, m_ActionDatas.m_fMoveSpeed*(Time.realtimeSinceStartup-m_fNowTime)/Vector3.Distance(m_ActionDatas.m_MoveStart, m_ActionDatas.m_WatchAt.position + m_ActionDatas.m_PositionOffset));
				if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_DIRECT) != 0 )
				{
					transform.LookAt(m_ActionDatas.m_WatchAt.position + m_ActionDatas.m_PositionOffset);
				}
			}
			else if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_DIRECT_MOVE) != 0)	//직선 이동 옵션
			{
				// This is unclamped straight motion: start + direction * speed * seconds since
				// ResteTime. The length of m_MoveDirect scales the speed.
				transform.position = m_ActionDatas.m_MoveStart + m_ActionDatas.m_MoveDirect*m_ActionDatas.m_fMoveSpeed*(Time.realtimeSinceStartup - m_fNowTime);
				if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_DIRECT) != 0)
				{
					transform.LookAt(transform.position + m_ActionDatas.m_MoveDirect);
				}
			}
		}
	}
	
	/// <summary>
	/// 매프레임 마다 처리 되며 주로 자식 이펙트에 대한 처리
	/// </summary>
	void Update()
	{
		//업데이트 중에 해당 객체를 상속 받아서 객체를 붙여 놓았다면
		//부모 이팩트의 상태에 따라서 자식 이펙트를 업데이트 한다.
		Vector3 AddParentScale = Vector3.zero;
		Vector3 AddRotationAngle = Vector3.zero;
		Vector3 AddPosition = Vector3.zero;
		
		//하위 이펙트가 없으면 아래쪽 코드 실행 필요없음.
		if( m_ChildTransforms.Count == 0)	return;
		
		// Each delta compares against the previous frame. ChildDataReset should seed these values
		// before the first child is added, or the first delta is measured from zero.
		AddParentScale = transform.localScale - m_LastScale;
		m_LastScale = transform.localScale;
		
		AddRotationAngle = transform.eulerAngles - m_LastRotationAngle;
		m_LastRotationAngle = transform.eulerAngles;
		
		
		AddPosition = transform.position - m_LastPosition;
		m_LastPosition = transform.position;
		
		foreach ( Transform t in m_ChildTransforms )
		{
			EffectAttributes cea = t.GetComponent<EffectAttributes>();
			
			//자식에 EffectAttributes가 없으면 자식 이팩트에 [EffectAttributes] 붙인다.
			if( cea == null )	cea = t.gameObject.AddComponent<EffectAttributes>();
			
			//각 데이터에 대한 셋팅
			if( cea.GetChildType(CHILDACTIONS.SP_CHILD_SCALE) == true)
			{
				// A child consumes and clears these deltas in its LateUpdate. If it has not done
				// so yet, later deltas are summed, not lost.
				if( cea.m_AddChildScale == Vector3.zero)
				{
					cea.m_AddChildScale = AddParentScale;
				}
				else
				{
					cea.m_AddChildScale += AddParentScale;
				}
				
			}
			if( cea.GetChildType(CHILDACTIONS.SP_CHILD_ROTATE) == true)
			{
				if(cea.m_AddChildRotationAngle == Vector3.zero)
				{
					cea.m_AddChildRotationAngle = AddRotationAngle;
				}
				else
				{
					cea.m_AddChildRotationAngle += AddRotationAngle;
				}
				
			}
			if( cea.GetChildType(CHILDACTIONS.SP_CHILD_MOVE) == true)
			{
				if(cea.m_AddChildPosition == Vector3.zero)
				{
					cea.m_AddChildPosition = AddPosition;
				}
				else
				{
					cea.m_AddChildPosition += AddPosition;
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		// Range checks run only while moving without rotating. A range of 0 disables them, and
		// m_bCollide stays set once true.
		if ( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_MOVE) != 0
			&& (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_ROATE) == 0 )
		{
			if((m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_TARGET_MOVE) != 0
				&& m_ActionDatas.m_WatchAt != null)
			{
				//충돌범위가 있고 범위내라면
				if( m_ActionDatas.m_fCollideRange != 0.0f
					&& Vector3.Distance(transform.position, m_ActionDatas.m_WatchAt.position + m_ActionDatas.m_PositionOffset) <= m_ActionDatas.m_fCollideRange )
				{
					m_bCollide = true;
				}
			}
			else if( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_POINT_MOVE) != 0 )
			{
				//충돌범위가 있고 범위내라면
				if( m_ActionDatas.m_fCollideRange != 0.0f
					&& Vector3.Distance(transform.position, m_ActionDatas.m_MovePosition + m_ActionDatas.m_PositionOffset) <= m_ActionDatas.m_fCollideRange)
				{
					m_bCollide = true;
				}
			}
		}
		
		//[충돌]이 필요하고 충돌여부를 check 했다면
		if( m_bCollide == true && gameObject != null && ( (m_uBehaviourFlag & (uint)EFFECTBEHAVIOUR.EFFECT_COLLIDEDESTROY) != 0) )
		{
			// The object is destroyed only when EFFECT_COLLIDEDESTROY is also set.
			Destroy (gameObject);
		}
	}
	
	void OnDestroy()
	{
		Script_Functions.objRemoveParent(gameObject);
		for( int i = 0; i < m_ChildTransforms.Count; i++)
		{
			if(m_ChildTransforms[i] == null)
				continue;
				
			EffectAttributes ea = m_ChildTransforms[i].GetComponent<EffectAttributes>();
			// Children flagged SP_CHILD_DESTROY die with this effect. The others are only detached
			// by objRemoveChilds below.
			if( ea != null && ea.GetChildType(CHILDACTIONS.SP_CHILD_DESTROY) == true)
			{
				Script_Functions.objRemoveChild(gameObject, ea.gameObject);
				Destroy(ea.gameObject);
			}
		}
		Script_Functions.objRemoveChilds(gameObject);
	}
}
