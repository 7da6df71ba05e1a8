/*
 * Turns one XML-described camera effect into calls on CameraManager, chosen by the targetType
 * attribute. Init reads a few common attributes, then only those used by that type. For sprite or
 * position targets it also resolves m_TargetTransform, either to a sprite's own transform or to a
 * new marker GameObject. OnExecute issues the camera call. Lasting effects hand CameraManager the
 * EffectFinish callback, which destroys and finishes the unit when the camera is done, while
 * instant ones such as set-position or rotate-to finish at once. OnUpdate retries the sprite
 * lookup for types whose target was still missing, and Destroy removes the marker objects of the
 * move and rotate-around-position types.
 */
using UnityEngine;

public class CameraEffectUnit : EffectUnit
{
	/// <summary>
	/// Object the camera moves to, orbits, follows or looks at. For some types it is a sprite's own
	/// transform; for move-to-sprite, move-to-position, rotate-around-position and focus it is a
	/// GameObject this unit creates. While it is null for a sprite-based type, OnUpdate keeps
	/// trying to resolve it.
	/// </summary>
	private Transform m_TargetTransform;
	private int spriteID;
	/// <summary>
	/// Selects the effect, and every method branches on it. Without a targetType attribute it keeps
	/// the enum's zero value.
	/// </summary>
	private CameraMoveEffectTargetType m_nTargetType;
	/// <summary>
	/// Only move-to-sprite and move-to-position read it. EnumConstant picks the speed/acc overload
	/// of MoveToTarget, and any other value picks the overload that takes time.
	/// </summary>
	private CameraMoveType moveType;
	/// <summary>
	/// Stored after the attribute is scaled by 0.001, so an attribute of 750 becomes 0.75. The
	/// timed moves and EnumShake2 use it.
	/// </summary>
	private float time = 0;
	private Vector3 position;
	private CameraMoveEffectRotateType rotateType;
	/// <summary>
	/// Rotation amount from the rotateAngle attribute, used by both rotate-around types.
	/// </summary>
	private float angle;
	private Vector3 rotation;
	private float speed;
	private float acc;
	/// <summary>
	/// Added to a sprite's position (move-to-sprite) or to the parsed position (move-to-position)
	/// when the marker is placed. For focus it is handed to FollowPoint instead.
	/// </summary>
	private Vector3 offset = Vector3.zero;
	//相机震动
	public int m_NumberOfShakes = 0;
	/// <summary>
	/// Only EnumShake reads these shake attributes, except that EnumShake2 also reads
	/// m_ShakePositionAmount.
	/// </summary>
	public Vector3 m_ShakePositionAmount = new Vector3(0, 0, 0);
	public Vector3 m_ShakeRotationAmount = new Vector3(0, 0, 0);
	public float m_ShakeDistance;
	public float m_ShakeSpeed;
	public float m_ShakeDecay = 0;
	/// <summary>
	/// No attribute sets this; its public value goes unchanged into ShakeCamera.
	/// </summary>
	public float m_Yoffset = 0;
	//缩放距离
	public float distance = 0;
	public float amount;//摄像机黑幕透明度
	public string cameraName;
	public string animationName;
	/// <summary>
	/// Only EnumShake2 reads it, scaled by 0.001 the same way as time.
	/// </summary>
	public float delay = 0;
	/// <summary>
	/// Orbit setting for both rotate-around types. An isLookAt attribute of exactly 1 keeps it
	/// true, and any other number turns it off.
	/// </summary>
	bool isLookAt = true;	
	//战斗中执行的摄像机移动
	public int battleFlag;
	
	/// <summary>
	/// Every attribute is optional, and a missing one leaves its field at the default. A present
	/// one that does not parse makes int.Parse or float.Parse throw, except for the TryParse
	/// fields, which become 0 instead. Vector attributes need at least three comma-separated
	/// numbers, such as "0,1.5,-2"; fewer parts make the index into the split array throw.
	/// </summary>
	public override void Init( System.Xml.XmlNode data )
	{
		base.Init(data);
		if ( data.Attributes["targetType"] != null )
		{
			// The common attributes (targetType, moveType, battleFlag, cameraName) are read for
			// every type before the per-type branches.
			int type = int.Parse(data.Attributes["targetType"].Value);
			m_nTargetType = (CameraMoveEffectTargetType)type;
		}
		if ( data.Attributes["moveType"] != null )
		{
			int type = int.Parse(data.Attributes["moveType"].Value);
			moveType = (CameraMoveType)type;
		}
		if ( data.Attributes["battleFlag"] != null )
		{
			battleFlag = int.Parse(data.Attributes["battleFlag"].Value);
		}
		if ( data.Attributes["cameraName"] != null )
		{
			cameraName = data.Attributes["cameraName"].Value;
		}
		if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveToSprite )
		{
			if( data.Attributes["spriteID"] != null )
			{		
				spriteID = int.Parse( data.Attributes["spriteID"].Value );
			}
			if ( data.Attributes["offset"] != null )
			{
				string[] strOffset = data.Attributes["offset"].Value.Split(',');
				offset.x = float.Parse(strOffset[0]);
				offset.y = float.Parse(strOffset[1]);
				offset.z = float.Parse(strOffset[2]);
			}
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if ( data.Attributes["time"] != null )
			{
				time = float.Parse(data.Attributes["time"].Value);
				time *= 0.001f;
			}
			if ( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
			
			// spriteID stays 0 when the attribute is missing. The marker receives the sprite's
			// position once: a sprite at (2,0,5) with offset (0,1,0) gives a marker at (2,1,5). If
			// no sprite is found here, m_TargetTransform stays null and OnUpdate retries the
			// lookup.
			BaseSprite sprite = scene.GetSpriteByID(spriteID);
			if ( sprite != null )
			{
				GameObject go = new GameObject();
				go.transform.position = sprite.transform.position + offset;
				m_TargetTransform = go.transform;
			}
		}
		else if ( m_nTargetType == CameraMoveEffectTargetType.EnumMoveToPosition )
		{
			if( data.Attributes["position"] != null )
			{
				string[] strPos = data.Attributes["position"].Value.Split(',');
				Vector3 pos;
				pos.x = float.Parse(strPos[0]);
				pos.y = float.Parse(strPos[1]);
				pos.z = float.Parse(strPos[2]);
				// Offset is read only inside this branch. Without a position attribute no marker
				// is made, and OnExecute then issues no move.
				if ( data.Attributes["offset"] != null )
				{
					string[] strOffset = data.Attributes["offset"].Value.Split(',');
					offset.x = float.Parse(strOffset[0]);
					offset.y = float.Parse(strOffset[1]);
					offset.z = float.Parse(strOffset[2]);
				}
				GameObject go = new GameObject();
				go.transform.position = pos + offset;
				m_TargetTransform = go.transform;
			}
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if ( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
			if ( data.Attributes["time"] != null )
			{
				time = float.Parse(data.Attributes["time"].Value);
				time *= 0.001f;
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveRestore)
		{
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundTarget)
		{
			if ( data.Attributes["rotateType"] != null )
			{
				rotateType = (CameraMoveEffectRotateType)(int.Parse( data.Attributes["rotateType"].Value ));
			}
			if( data.Attributes["spriteID"] != null )
			{		
				spriteID = int.Parse( data.Attributes["spriteID"].Value );
			}
			
			// The sprite's own transform is used, so Destroy leaves it in place for this type.
			BaseSprite sprite = scene.GetSpriteByID(spriteID);
			if ( sprite != null )
			{
				m_TargetTransform = sprite.transform;
			}
			
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if( data.Attributes["rotateAngle"] != null )
			{
				angle = float.Parse(data.Attributes["rotateAngle"].Value);
			}
			if( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
			if( data.Attributes["isLookAt"] != null)
			{
				// Only the number 1 counts as true; 0 or any other integer disables look-at.
				isLookAt = (int.Parse(data.Attributes["isLookAt"].Value) == 1);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumShake)
		{
			if( data.Attributes["numberOfShakes"] != null )
			{
				m_NumberOfShakes = int.Parse(data.Attributes["numberOfShakes"].Value);
			}
			if ( data.Attributes["shakePositionAmount"] != null )
			{
				string[] strOffset = data.Attributes["shakePositionAmount"].Value.Split(',');
				Vector3 pos;
				pos.x = float.Parse(strOffset[0]);
				pos.y = float.Parse(strOffset[1]);
				pos.z = float.Parse(strOffset[2]);
				m_ShakePositionAmount = pos;
			}
			if ( data.Attributes["shakeRotationAmount"] != null )
			{
				string[] strOffset = data.Attributes["shakeRotationAmount"].Value.Split(',');
				Vector3 pos;
				pos.x = float.Parse(strOffset[0]);
				pos.y = float.Parse(strOffset[1]);
				pos.z = float.Parse(strOffset[2]);
				m_ShakeRotationAmount = pos;
			}
			if ( data.Attributes["shakeDistance"] != null )
			{
				// TryParse leaves the field at 0 when the text is not a number, instead of
				// throwing.
				float.TryParse(data.Attributes["shakeDistance"].Value, out m_ShakeDistance);
			}
			if ( data.Attributes["shakeSpeed"] != null )
			{
				float.TryParse(data.Attributes["shakeSpeed"].Value, out m_ShakeSpeed);
			}
			if ( data.Attributes["shakeDecay"] != null )
			{
				float.TryParse(data.Attributes["shakeDecay"].Value, out m_ShakeDecay);
			}
		}
		else if (m_nTargetType == CameraMoveEffectTargetType.EnumZoom)
		{			
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
			if ( data.Attributes["distance"] != null )
			{
				// As with the shake values, unparsable text leaves distance at 0.
				float.TryParse(data.Attributes["distance"].Value, out distance);
			}	
		}
		else if (m_nTargetType == CameraMoveEffectTargetType.EnumLookAtTarget)
		{
			if( data.Attributes["spriteID"] != null )
			{		
				spriteID = int.Parse( data.Attributes["spriteID"].Value );
			}
			
			BaseSprite sprite = scene.GetSpriteByID(spriteID);
			if ( sprite != null )
			{
				m_TargetTransform = sprite.transform;
			}	
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumSetToPosition)
		{
			if( data.Attributes["position"] != null )
			{
				string[] strPos = data.Attributes["position"].Value.Split(',');
				position = new Vector3();
				position.x = float.Parse(strPos[0]);
				position.y = float.Parse(strPos[1]);
				position.z = float.Parse(strPos[2]);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumRotateTo)
		{
			if( data.Attributes["rotation"] != null )
			{
				string[] strPos = data.Attributes["rotation"].Value.Split(',');
				rotation = new Vector3();
				rotation.x = float.Parse(strPos[0]);
				rotation.y = float.Parse(strPos[1]);
				rotation.z = float.Parse(strPos[2]);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveRotateTo)
		{
			if( data.Attributes["rotation"] != null )
			{
				string[] strPos = data.Attributes["rotation"].Value.Split(',');
				rotation = new Vector3();
				rotation.x = float.Parse(strPos[0]);
				rotation.y = float.Parse(strPos[1]);
				rotation.z = float.Parse(strPos[2]);
			}
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if ( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFadeTo)
		{
			if ( data.Attributes["amount"] != null )
			{
				amount = float.Parse(data.Attributes["amount"].Value);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveLookAtTarget)
		{
			if( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
			if( data.Attributes["spriteID"] != null )
			{		
				spriteID = int.Parse( data.Attributes["spriteID"].Value );
			}
			
			BaseSprite sprite = scene.GetSpriteByID(spriteID);
			if ( sprite != null )
			{
				m_TargetTransform = sprite.transform;
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFollowTarget)
		{
			if( data.Attributes["spriteID"] != null )
			{		
				spriteID = int.Parse( data.Attributes["spriteID"].Value );
			}
			
			BaseSprite sprite = scene.GetSpriteByID(spriteID);
			if ( sprite != null )
			{
				m_TargetTransform = sprite.transform;
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFocus)
		{
			if( data.Attributes["spriteID"] != null )
			{		
				spriteID = int.Parse( data.Attributes["spriteID"].Value );
			}
			if ( data.Attributes["offset"] != null )
			{
				string[] strOffset = data.Attributes["offset"].Value.Split(',');
				offset.x = float.Parse(strOffset[0]);
				offset.y = float.Parse(strOffset[1]);
				offset.z = float.Parse(strOffset[2]);
			}
			
			BaseSprite sprite =scene.GetSpriteByID(spriteID);
			if(sprite != null)
			{
				// Focus targets a new GameObject carrying a FollowPoint. Its parent is the
				// chestPoint of the sprite's BaseRenderComponent and its offset is offset, so the
				// sprite must have that component.
				BaseRenderComponent Rendercomponent = sprite.gameObject.GetComponent<BaseRenderComponent>();
				GameObject go = new GameObject();
				m_TargetTransform = go.transform;		
				FollowPoint followPoint = m_TargetTransform.gameObject.AddComponent<FollowPoint>();
				followPoint.parent = Rendercomponent.chestPoint;
				followPoint.offset = offset;
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumAnimation)
		{			
			if( data.Attributes["animationName"] != null )
			{		
				animationName = data.Attributes["animationName"].Value;
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundPosition)
		{
			if ( data.Attributes["rotateType"] != null )
			{
				rotateType = (CameraMoveEffectRotateType)(int.Parse( data.Attributes["rotateType"].Value ));
			}
			if( data.Attributes["position"] != null )
			{
				string[] strPos = data.Attributes["position"].Value.Split(',');
				position = new Vector3();
				position.x = float.Parse(strPos[0]);
				position.y = float.Parse(strPos[1]);
				position.z = float.Parse(strPos[2]);
			}
		
			// Unlike the sprite types, this marker is always created. Without a position attribute
			// it sits at (0,0,0), the default of position.
			GameObject go = new GameObject();
			m_TargetTransform = go.transform;
			m_TargetTransform.position = position;
			
			if ( data.Attributes["speed"] != null )
			{
				speed = float.Parse(data.Attributes["speed"].Value);
			}
			if( data.Attributes["rotateAngle"] != null )
			{
				angle = float.Parse(data.Attributes["rotateAngle"].Value);
			}
			if( data.Attributes["acc"] != null )
			{
				acc = float.Parse(data.Attributes["acc"].Value);
			}
			if( data.Attributes["isLookAt"] != null)
			{
				isLookAt = (int.Parse(data.Attributes["isLookAt"].Value) == 1);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumShake2)
		{
			if( data.Attributes["time"] != null )
			{
				time = float.Parse(data.Attributes["time"].Value);
				time *= 0.001f;
			}
			if( data.Attributes["delay"] != null )
			{
				delay = float.Parse(data.Attributes["delay"].Value);
				delay *= 0.001f;
			}
			
			if ( data.Attributes["shakePositionAmount"] != null )
			{
				string[] strOffset = data.Attributes["shakePositionAmount"].Value.Split(',');
				Vector3 pos;
				pos.x = float.Parse(strOffset[0]);
				pos.y = float.Parse(strOffset[1]);
				pos.z = float.Parse(strOffset[2]);
				m_ShakePositionAmount = pos;
			}
		}
	}
	
	/// <summary>
	/// Retries only for six target types, and only while m_TargetTransform is still null. Once a
	/// lookup succeeds the transform is set, so each camera call below is issued at most once from
	/// here. A target already resolved in Init is left to OnExecute, and this method then does
	/// nothing.
	/// </summary>
	public override void OnUpdate( float ElapsedSeconds )
	{
		if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveToSprite )
		{
			if ( m_TargetTransform == null )
			{
				BaseSprite sprite = scene.GetSpriteByID(spriteID);
				if ( sprite != null )
				{
					// Same marker construction as Init. It takes the sprite's position at the
					// moment the sprite is first found.
					GameObject go = new GameObject();
					go.transform.position = sprite.transform.position + offset;
					m_TargetTransform = go.transform;
				}	
				
				if( m_TargetTransform != null )
				{
					if ( moveType == CameraMoveType.EnumConstant )
					{
						CameraManager.Instance.MoveToTarget(cameraName, m_TargetTransform.gameObject, speed, acc, new CameraEffectFinishHandler(EffectFinish));
					}
					else
					{
						CameraManager.Instance.MoveToTarget(cameraName, m_TargetTransform.gameObject , time, new CameraEffectFinishHandler(EffectFinish));
					}					
				}
			}
		}
		else if( m_nTargetType ==	CameraMoveEffectTargetType.EnumRotateAroundTarget)
		{
			if ( m_TargetTransform == null )
			{
				BaseSprite sprite = scene.GetSpriteByID(spriteID);
				if ( sprite != null )
				{
					m_TargetTransform = sprite.transform;
				}
				if ( m_TargetTransform != null )
				{
					CameraManager.Instance.RotateAroundTarget(rotateType,m_TargetTransform.gameObject,speed,angle,acc,isLookAt, new CameraEffectFinishHandler(EffectFinish));
				}	
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumLookAtTarget)
		{
			if ( m_TargetTransform == null )
			{
				BaseSprite sprite = scene.GetSpriteByID(spriteID);
				if ( sprite != null )
				{
					m_TargetTransform = sprite.transform;
				}	
				
				if ( m_TargetTransform != null )
				{
					// Look-at, follow and focus are one-shot calls with no finish callback, so the
					// unit is destroyed and finished right after them.
					CameraManager.Instance.LookAtTarget(m_TargetTransform.gameObject);
					Destroy();
					Finish();
				}
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveLookAtTarget)
		{
			if ( m_TargetTransform == null )
			{
				BaseSprite sprite = scene.GetSpriteByID(spriteID);
				if ( sprite != null )
				{
					m_TargetTransform = sprite.transform;
				}
			
				if ( m_TargetTransform != null )
				{
					CameraManager.Instance.MoveLookAtTarget(m_TargetTransform.gameObject, speed, acc, new CameraEffectFinishHandler(EffectFinish));
				}
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFollowTarget)
		{
			if ( m_TargetTransform == null )
			{
				BaseSprite sprite = scene.GetSpriteByID(spriteID);
				if ( sprite != null )
				{
					m_TargetTransform = sprite.transform;
				}	
				
				if ( m_TargetTransform != null )
				{
					CameraManager.Instance.FollowTarget(cameraName, m_TargetTransform.gameObject);
					Destroy();
					Finish();
				}
			}
			
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFocus)
		{
			if ( m_TargetTransform == null )
			{
				BaseSprite sprite =scene.GetSpriteByID(spriteID);
				if(sprite != null)
				{
					BaseRenderComponent Rendercomponent = sprite.gameObject.GetComponent<BaseRenderComponent>();
					GameObject go = new GameObject();
					m_TargetTransform = go.transform;		
					FollowPoint followPoint = m_TargetTransform.gameObject.AddComponent<FollowPoint>();
					followPoint.parent = Rendercomponent.chestPoint;
					followPoint.offset = offset;				
				}
				
				if ( m_TargetTransform != null )
				{
					CameraManager.Instance.Focus(m_TargetTransform.gameObject);
					Destroy();
					Finish();
				}
			}
		}
	}
	
	/// <summary>
	/// Clears every camera effect CameraManager holds, not just this unit's, before the base cancel
	/// runs.
	/// </summary>
	override protected void OnCancel()
	{		
		CameraManager.Instance.ClearAllCameraEffect();	
		base.OnCancel();
	}
	
	override protected void OnExecute()
	{
		//战斗中要取消本次摄像机移动
		if(battleFlag == 1)
		{
			// The camp check reads the first trigger parameter as a FightSprite. If its Camp
			// property is EnumCampType.Blue, the unit ends at once without any camera call; other
			// camps continue normally.
			FightSprite sprite = (fatherTrigger.TriggerParams[0] as FightSprite);			
			PropertyItem pi = sprite.GetProperty(EnumSpriteProperties.Camp);
			EnumCampType camp = (EnumCampType)((int)pi.Content);
			if(camp == EnumCampType.Blue)
			{
				Destroy();
				Finish();
				return;
			}
		}
	
		if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveRestore )
		{
				// speed is passed as both of the first two arguments.
				CameraManager.Instance.ResetToOriginal( speed, speed, new CameraEffectFinishHandler(EffectFinish));
				base.OnExecute();
		}
		else if( m_nTargetType ==	CameraMoveEffectTargetType.EnumMoveToSprite )
		{	
			// A spriteID of -5 replaces the configured sprite with the one BattleDataManager
			// records in enemyLastDeadSpriteID. That sprite is looked up now rather than in Init,
			// and the marker is built from its current position plus offset. If the sprite is
			// missing, no camera call is made, but base.OnExecute still runs.
			if(spriteID != -5)
			{	
				if( m_TargetTransform != null && m_TargetTransform != null )
				{
					if ( moveType == CameraMoveType.EnumConstant )
					{
						CameraManager.Instance.MoveToTarget(cameraName, m_TargetTransform.gameObject, speed, acc, new CameraEffectFinishHandler(EffectFinish));
					}
					else
					{
						CameraManager.Instance.MoveToTarget(cameraName, m_TargetTransform.gameObject , time, new CameraEffectFinishHandler(EffectFinish));
					}					
				}
			}
			else
			{				
				BattleDataManager battleDM = ModuleManager.Instance.GetModule<BattleDataManager>();

				BaseSprite sprite = scene.GetSpriteByID(battleDM.enemyLastDeadSpriteID);
				
				if ( sprite != null )
				{
					GameObject go = new GameObject();
					go.transform.position = sprite.transform.position + offset;
					m_TargetTransform = go.transform;					
					if ( moveType == CameraMoveType.EnumConstant )
					{
						CameraManager.Instance.MoveToTarget(cameraName, m_TargetTransform.gameObject, speed, acc, new CameraEffectFinishHandler(EffectFinish));
					}
					else
					{
						CameraManager.Instance.MoveToTarget(cameraName, m_TargetTransform.gameObject, time, new CameraEffectFinishHandler(EffectFinish));
					}
				}
			}			
			base.OnExecute();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveToPosition)
		{
			if( m_TargetTransform != null && m_TargetTransform != null )
			{
				if ( moveType == CameraMoveType.EnumConstant )
				{
					// This type uses the MoveToTarget overloads that take no camera name.
					CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject, speed, acc, new CameraEffectFinishHandler(EffectFinish));
				}
				else
				{
					CameraManager.Instance.MoveToTarget(m_TargetTransform.gameObject , time, new CameraEffectFinishHandler(EffectFinish));
				}					
			}
			base.OnExecute();
		}
		else if( m_nTargetType ==	CameraMoveEffectTargetType.EnumRotateAroundTarget)
		{			
			if ( m_TargetTransform != null )
			{				
				CameraManager.Instance.RotateAroundTarget(rotateType,m_TargetTransform.gameObject,speed,angle,acc,isLookAt, new CameraEffectFinishHandler(EffectFinish));
			}
			base.OnExecute();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumShake)
		{
			CameraManager.Instance.ShakeCamera(cameraName, m_NumberOfShakes, m_ShakePositionAmount, m_ShakeRotationAmount, m_ShakeDistance, m_ShakeSpeed, m_ShakeDecay, m_Yoffset, new CameraEffectFinishHandler(EffectFinish));
			base.OnExecute();
		}
		else if ( m_nTargetType == CameraMoveEffectTargetType.EnumZoom)
		{
			CameraManager.Instance.Zoom(cameraName,speed,acc,distance, new CameraEffectFinishHandler(EffectFinish));
			base.OnExecute();
		}
		else if (m_nTargetType == CameraMoveEffectTargetType.EnumLookAtTarget)
		{
			// Without a resolved target only the base execute runs. OnUpdate then retries and
			// finishes the unit once the sprite appears.
			if ( m_TargetTransform != null )
			{
				CameraManager.Instance.LookAtTarget(m_TargetTransform.gameObject);
				Destroy();
				Finish();
			}
			else
			{
				base.OnExecute();
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumSetToPosition)
		{
			// Instant setters take no callback, so the unit ends here.
			CameraManager.Instance.SetToPosition(position);
			Destroy();
			Finish();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumRotateTo)
		{
			CameraManager.Instance.RotateTo(rotation);
			Destroy();
			Finish();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveRotateTo)
		{
			CameraManager.Instance.MoveRotateTo(cameraName,rotation,speed,acc, new CameraEffectFinishHandler(EffectFinish));
			base.OnExecute();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFadeTo)
		{
			// The fade duration comes from the base unit's ShowTime scaled by 0.001, not from a
			// parsed time attribute.
			CameraManager.Instance.FadeTo(amount, ShowTime * 0.001f, new CameraEffectFinishHandler(EffectFinish));
			base.OnExecute();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveLookAtTarget)
		{
			if ( m_TargetTransform != null )
			{
				CameraManager.Instance.MoveLookAtTarget(m_TargetTransform.gameObject, speed, acc, new CameraEffectFinishHandler(EffectFinish));
			}
			base.OnExecute();
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFollowTarget )
		{
			if ( m_TargetTransform != null )
			{
				CameraManager.Instance.FollowTarget(cameraName, m_TargetTransform.gameObject);
				Destroy();
				Finish();
			}
			else
			{
				//id为-1时，相机恢复正常
				if(spriteID == -1)
				{
					CameraManager.Instance.FollowTarget(cameraName, (GameObject)null);
					Destroy();
					Finish();
				}
				else
				{
					base.OnExecute();
				}
			}	
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumFocus )
		{			
			if ( m_TargetTransform != null )
			{
				CameraManager.Instance.Focus(m_TargetTransform.gameObject);
				Destroy();
				Finish();
			}
			else
			{
				//id为-1时，相机恢复正常
				if(spriteID == -1)
				{
					CameraManager.Instance.Focus(null);
					Destroy();
					Finish();
				}
				else
				{
					base.OnExecute();
				}
			}	
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumAnimation)
		{
			// Ends through EffectFinish when CameraManager reports the animation done.
			CameraManager.Instance.PlayAnimation(cameraName,animationName,new CameraEffectFinishHandler(EffectFinish));
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundPosition)
		{			
			// m_TargetTransform is always set for this type, because Init creates the marker
			// unconditionally.
			CameraManager.Instance.RotateAroundTarget(rotateType,m_TargetTransform.gameObject,speed,angle,acc,isLookAt, new CameraEffectFinishHandler(EffectFinish));
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumShake2)
		{
			// Passes the scaled time and delay together with the position amount. The rotation
			// amount and shake count are not used by this variant.
			CameraManager.Instance.ShakeCamera2(cameraName, m_ShakePositionAmount, time, delay, new CameraEffectFinishHandler(EffectFinish));
			base.OnExecute();
		}
	}
	
	/// <summary>
	/// Callback given to CameraManager for the lasting effects. It runs Destroy before Finish, the
	/// same order the immediate branches use.
	/// </summary>
	private void EffectFinish()
	{
		Destroy();
		Finish();
	}
	
	/// <summary>
	/// Destroys m_TargetTransform's GameObject only for the three types whose target is always a
	/// GameObject made by this unit. For the rotate-around-target, look-at, move-look-at and follow
	/// types the target is the sprite's own transform, which must survive.
	/// </summary>
	public override void Destroy()
	{
		if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveToSprite )
		{
			if ( m_TargetTransform != null )
			{
				GameObject.Destroy(m_TargetTransform.gameObject);
			}
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumMoveToPosition)
		{
			if ( m_TargetTransform != null )
			{
				GameObject.Destroy(m_TargetTransform.gameObject);
			}	
		}
		else if( m_nTargetType == CameraMoveEffectTargetType.EnumRotateAroundPosition)
		{
			if ( m_TargetTransform != null )
			{
				GameObject.Destroy(m_TargetTransform.gameObject);
			}
		}
		base.Destroy();
	}
}
