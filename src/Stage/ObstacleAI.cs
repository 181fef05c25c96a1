/*
 * Drives one stage obstacle as the player approaches it. Init reads the configuration, which comes
 * from the fields, from another ObstacleAi or from a ConfigMapObjectData record. It also resets
 * runtime state and precomputes target positions and rotations. Each frame, Update compares the
 * squared distance to the player against a trigger radius for each feature and latches the motion,
 * action, animation, rotation and sound flags. Once latched, UpdateMotion and UpdateAction both
 * adjust one position copy that is written back at the end of the frame, while UpdateAnim and
 * UpdateRotation drive the Animator and the transform. item must be assigned before Init, and
 * Update does nothing while it is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleAi : MonoBehaviour
{
	public class AnimDef
	{
		public const string Idle = "idle";
		public const string Hit = "hit";
		public const string Hurt = "die";
	}

	public enum MotionTypes
	{
		Static,
		Forward,
		Backward,
		Bounce
	}

	public enum ActionTypes
	{
		None,
		KeepLeft,
		KeepRight,
		Ascend,
		Descend
	}

	public enum RotateTypes
	{
		None,
		CycleX,
		CycleY,
		CycleZ,
		AngleX,
		AngleY,
		AngleZ
	}

/// <summary>
/// ActionMoveSpeedDefault also serves as the fixed approach speed of Bounce motion in UpdateMotion.
/// </summary>
public const float MotionTriggerDistanceDefault = 100f;
public const float MotionMoveDistanceDefault = 0f;
public const float MotionSpeedDefault = 20f;
public const float ActionTriggerDistanceDefault = 40f;
public const float ActionMoveDistanceDefault = 3f;
public const float ActionMoveSpeedDefault = 10f;
public const float AnimTriggerDistanceDefault = 40f;
public const float RotationTriggerDistanceDefault = 60f;

public MotionTypes motionType;
public float motionTriggerDistance = MotionTriggerDistanceDefault;
public float motionMoveDistance = MotionMoveDistanceDefault;
public float motionSpeed = MotionSpeedDefault;

public ActionTypes actionType;
public float actionTriggerDistance = ActionTriggerDistanceDefault;
public float actionMoveDistance = ActionMoveDistanceDefault;
public float actionMoveSpeed = ActionMoveSpeedDefault;

public string animName = string.Empty;
public float animTriggerDistance = AnimTriggerDistanceDefault;

public string randomPositionX = string.Empty;

public float activeDistanceMin = 0f;
public float activeDistanceMax = 0f;

public RotateTypes rotationType;
public float rotationTriggerDistance = RotationTriggerDistanceDefault;
public float rotationAngles = 0f;

/// <summary>
/// Static, so it is shared by every instance: each Init of a Cycle rotation type adds 5 degrees and
/// wraps at 360, so cycling obstacles start at staggered angles such as 0, 5 and 10.
/// </summary>
static float m_startAngles = 0;

protected Item m_item;
protected Animator m_animator;

/// <summary>
/// Captured by the item setter only when this component is on a transform other than the item's,
/// and restored in Init so that a reused object returns to that local pose.
/// </summary>
private Vector3 m_originLocalPos = Vector3.zero;
private Quaternion m_originLocalRot = Quaternion.identity;

/// <summary>
/// World position taken in Init; Bounce motion oscillates around it.
/// </summary>
private Vector3 m_originPos = Vector3.zero;
private Vector3 m_motionDir = Vector3.zero;
/// <summary>
/// Set only when motionMoveDistance is nonzero: it is the start position with z shifted by that
/// distance, so it keeps the start x and y.
/// </summary>
private Vector3 m_motionDstPos = Vector3.zero;

/// <summary>
/// Init sets only the axis chosen by actionType, and UpdateAction reads only that axis.
/// </summary>
private Vector3 m_actionDstPos = Vector3.zero;

private Quaternion m_rotationAngles = Quaternion.identity;

/// <summary>
/// Clip names from animName, played in order; a "hit" entry sets m_animHit instead of being queued.
/// </summary>
private Queue<string> m_anims = new Queue<string>();

// state
private bool m_motionTriggered = false;
private bool m_actionTriggered = false;
private bool m_animTriggered = false;
private bool m_rotationTriggered = false;

private bool m_soundTriggered = false;
private bool m_soundPlayed = false;

private bool m_paused = false;
/// <summary>
/// Set by Init when animName lists "hit"; UpdateAnim then plays the hit clip once the item reports
/// isHit.
/// </summary>
private bool m_animHit = false;

/// <summary>
/// The largest of 200 and every trigger radius, including the item's sound radius; Update skips the
/// obstacle while it is further ahead of the player than this.
/// </summary>
private float m_triggerDistMax = 0f;

#pragma warning disable 0649

[SerializeField]
GameObject m_gamePlayEffect;

#pragma warning restore 0649

public bool paused
{
	get {
		return m_paused;
	}
	set
	{
		m_paused = value;
	}
}

public Item item
{
	get {
		return m_item;
	}
	set
	{
		m_item = value;

		// Compares against the item just assigned, so a null value would fail here.
		if (transform != m_item.transform)
		{
			m_originLocalPos = transform.localPosition;
			m_originLocalRot = transform.localRotation;
		}
	}
}

public Vector3 originPos
{
	get { return m_originPos; }
	set { m_originPos = value; }
}

public Animator animator
{
	get {
		return m_animator;
	}
}

/// <summary>
/// AlwaysAnimate keeps the Animator evaluating while off-screen, so queued clips keep advancing.
/// </summary>
protected virtual void Awake() 
{
	m_animator = GetComponent<Animator>();

	if(m_animator != null)
	{
		m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
	}
}

/// <summary>
/// Plays idle from time 0 and forces an evaluation with Update(0f), so the object carries an idle
/// pose into its next use.
/// </summary>
private void OnDisable() 
{
	if(m_animator != null)
	{
		m_animator.Play(AnimDef.Idle, -1,0f);
		m_animator.Update(0f);
	}
}

protected virtual void OnInit()
{
}

/// <summary>
/// Rebuilds all state from the configuration fields. The order matters: origin and targets are
/// taken after the random x and the pose restore.
/// </summary>
public void Init()
{
	if (!string.IsNullOrEmpty(randomPositionX))
	{
		// Picks one comma-separated entry through Utils.Rnd and moves the item to that x only if
		// the entry parses as an invariant-culture float; otherwise the position is unchanged.
		string[] strs = randomPositionX.Split(',');
		Vector3 pos = m_item.transform.position;
		if (float.TryParse(strs[Utils.Rnd(0, strs.Length)], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pos.x))
		{
			m_item.transform.position = pos;
		}
	}

	if (transform != m_item.transform)
	{
		transform.localPosition = m_originLocalPos;
		transform.localRotation = m_originLocalRot;
	}

	// motion
	m_originPos = transform.position;
	switch (motionType)
	{
	default:
	case MotionTypes.Static:
		m_motionDir = Vector3.zero;
		break;
	case MotionTypes.Forward:
		m_motionDir = Vector3.forward;
		break;
	case MotionTypes.Backward:
		m_motionDir = Vector3.back;
		break;
	case MotionTypes.Bounce:
		m_motionDir = Vector3.up;
		break;
	}
	m_motionDstPos = Vector3.zero;
	// A distance of 0 leaves the motion unbounded; UpdateMotion clamps only when the distance is
	// nonzero.
	if (motionMoveDistance != 0f)
	{
		m_motionDstPos = transform.position;
		m_motionDstPos.z += motionMoveDistance;
	}

	// action
	switch (actionType)
	{
	default:
	case ActionTypes.None:
		break;
	case ActionTypes.KeepLeft:
		// Example: start x 2 and distance 3 give a KeepLeft target of -1.
		m_actionDstPos.x = transform.position.x - actionMoveDistance;
		break;
	case ActionTypes.KeepRight:
		m_actionDstPos.x = transform.position.x + actionMoveDistance;
		break;
	case ActionTypes.Ascend:
		m_actionDstPos.y = transform.position.y + actionMoveDistance;
		break;
	case ActionTypes.Descend:
		m_actionDstPos.y = transform.position.y - actionMoveDistance;
		break;
	}

	// rotation
	switch (rotationType)
	{
	default:
	case RotateTypes.None:
		break;
	case RotateTypes.CycleX:
		// The Cycle types apply the shared staggered start angle once, then spin freely in
		// UpdateRotation.
		transform.Rotate(m_startAngles, 0 , 0);
		break;
	case RotateTypes.CycleY:
		transform.Rotate(0 , m_startAngles, 0);
		break;
	case RotateTypes.CycleZ:
		transform.Rotate(0 , 0, m_startAngles);
		break;
	case RotateTypes.AngleX:
		// The Angle types store a target local rotation that UpdateRotation turns toward after
		// triggering.
		m_rotationAngles = Quaternion.Euler(rotationAngles, 0f, 0f);
		break;
	case RotateTypes.AngleY:
		m_rotationAngles = Quaternion.Euler(0f, rotationAngles, 0f);
		break;
	case RotateTypes.AngleZ:
		m_rotationAngles = Quaternion.Euler(0f, 0f, rotationAngles);
		break;
	}
	if(rotationType == RotateTypes.CycleX || rotationType == RotateTypes.CycleY || rotationType == RotateTypes.CycleZ)
	{
		m_startAngles += 5f;
		m_startAngles %= 360f;
	}

	// clear state
	m_motionTriggered = false;
	m_actionTriggered = false;
	m_animTriggered = false;
	m_rotationTriggered = false;

	m_soundTriggered = false;
	m_soundPlayed = false;

	m_paused = false;

	m_anims.Clear();
	if (!string.IsNullOrEmpty(animName))
	{
		string[] anims = animName.Split(',');
		for (int i = 0; i < anims.Length; ++i)
		{
			if (!string.IsNullOrEmpty(anims[i]))
			{
				if (anims[i] == AnimDef.Hit)
				{
					m_animHit = true;
				}
				else
				{
					m_anims.Enqueue(anims[i]);
				}
			}
		}
	}

	// distance range
	if (activeDistanceMin > 0f || activeDistanceMax > 0f)
	{
		float tDist = Singleton<KupaoData>.Instance.GetTotalDistance();

		if ((activeDistanceMin > 0f && activeDistanceMin > tDist) ||
		    (activeDistanceMax > 0f && activeDistanceMax < tDist))
		{
			m_item.gameObject.SetActive(false);
		}
		else if (!m_item.gameObject.activeSelf)
		{
			m_item.gameObject.SetActive(true);
		}
	}

	m_triggerDistMax = Mathf.Max(200f,
		motionTriggerDistance,
		actionTriggerDistance,
		animTriggerDistance,
		rotationTriggerDistance,
		m_item.data.snd_trigger_dist);

	// Subclass hook, called last so that it sees the fully initialised state.
	OnInit();
}

/// <summary>
/// Copies configuration only, not runtime state, then reinitialises.
/// </summary>
public void Init(ObstacleAi other)
{
	motionType = other.motionType;
	motionTriggerDistance = other.motionTriggerDistance;
	motionMoveDistance = other.motionMoveDistance;
	motionSpeed = other.motionSpeed;

	actionType = other.actionType;
	actionTriggerDistance = other.actionTriggerDistance;
	actionMoveDistance = other.actionMoveDistance;
	actionMoveSpeed = other.actionMoveSpeed;

	animName = other.animName;
	animTriggerDistance = other.animTriggerDistance;

	randomPositionX = other.randomPositionX;

	activeDistanceMin = other.activeDistanceMin;
	activeDistanceMax = other.activeDistanceMax;

	rotationType = other.rotationType;
	rotationTriggerDistance = other.rotationTriggerDistance;
	rotationAngles = other.rotationAngles;

	Init();
}

public void Init(ConfigMapObjectData cmod)
{
	ConfigMapObjectData.Fields fields = cmod.fields;

	// Raw integers are cast to enums, and values outside the enum fall to the default branch of
	// the switches in Init.
	motionType = (MotionTypes)fields.motion_type;
	motionTriggerDistance = fields.motion_trigger_distance;
	motionMoveDistance = fields.motion_move_distance;
	motionSpeed = fields.motion_speed;

	actionType = (ActionTypes)fields.action_type;
	actionTriggerDistance = fields.action_trigger_distance;
	actionMoveDistance = fields.action_move_distance;
	actionMoveSpeed = fields.action_move_speed;

	animName = fields.anim_name;
	animTriggerDistance = fields.anim_trigger_distance;

	// Read from the record itself rather than from its fields.
	randomPositionX = cmod.rnd_x;

	activeDistanceMin = fields.active_distance_min;
	activeDistanceMax = fields.active_distance_max;

	rotationType = (RotateTypes)fields.rotation_type;
	rotationTriggerDistance = fields.rotation_trigger_distance;
	rotationAngles = fields.rotation_angles;

	Init();
}

protected virtual void OnRemove()
{
}

public void Remove()
{
	OnRemove();
}

/// <summary>
/// Forward and Backward move along z at motionSpeed per second. A positive distance clamps with
/// Vector3.Min and a negative one with Vector3.Max, both component-wise, so x and y are also held
/// to the start values.
/// </summary>
protected virtual void UpdateMotion(ref Vector3 pos)
{
	if (m_motionTriggered == false)
	{
		return;
	}

	if (motionType == MotionTypes.Static)
	{
		return;
	}

	if (motionType != MotionTypes.Bounce)
	{
		pos += m_motionDir * Time.deltaTime * motionSpeed;
		if (motionMoveDistance > 0f)
		{
			pos = Vector3.Min(pos, m_motionDstPos);
		}
		else if (motionMoveDistance < 0f)
		{
			pos = Vector3.Max(pos, m_motionDstPos);
		}
	}
	else
	{
		// One full sine cycle per second, driven by Time.time, so every Bounce obstacle moves in
		// phase: the target swings 0.5 units above and below the origin.
		float r = Mathf.Sin(Time.time * Mathf.PI * 2f);
		Vector3 dest = m_originPos + m_motionDir * r * 0.5f;
		pos = Vector3.MoveTowards(pos, dest, Time.deltaTime * ActionMoveSpeedDefault);
	}
}

/// <summary>
/// Moves along the chosen axis at actionMoveSpeed and clamps at m_actionDstPos, so the obstacle
/// stops and stays at the target.
/// </summary>
protected virtual void UpdateAction(ref Vector3 pos)
{
	if (m_actionTriggered == false)
	{
		return;
	}

	if (actionType == ActionTypes.None)
	{
		return;
	}

	if (actionType == ActionTypes.KeepLeft)
	{
		pos.x -= (Time.deltaTime * actionMoveSpeed);
		pos.x = Mathf.Max(m_actionDstPos.x, pos.x);
	}
	else if (actionType == ActionTypes.KeepRight)
	{
		pos.x += (Time.deltaTime * actionMoveSpeed);
		pos.x = Mathf.Min(m_actionDstPos.x, pos.x);
	}
	else if (actionType == ActionTypes.Ascend)
	{
		pos.y += (Time.deltaTime * actionMoveSpeed);
		pos.y = Mathf.Min(m_actionDstPos.y, pos.y);
	}
	else if (actionType == ActionTypes.Descend)
	{
		pos.y -= (Time.deltaTime * actionMoveSpeed);
		pos.y = Mathf.Max(m_actionDstPos.y, pos.y);
	}
}

/// <summary>
/// Priority runs from the hit clip (once the item is hit), to the queued clips after triggering, to
/// idle.
/// </summary>
protected virtual void UpdateAnim()
{
	if(m_animator != null)
	{
		AnimatorStateInfo asi = m_animator.GetCurrentAnimatorStateInfo(0);
		if(m_animHit == true && m_item.isHit == true)
		{
			// once hit, play the hit anim
			if(asi.IsName(AnimDef.Hit) == false)
			{
				m_animator.Play(AnimDef.Hit,-1,0f);
			}
		}
		else if(m_animTriggered == true)
		{
			if (m_anims.Count > 0)
			{
				// Starts the head clip if it is not already the current state; the game_play clip
				// also fires the effect as it starts.
				if(asi.IsName(m_anims.Peek()) == false)
				{
					if(m_gamePlayEffect != null)
					{
						if(m_anims.Peek().Equals("game_play"))
						{
							Utils.PlayEffect(m_gamePlayEffect,true);
						}
					}
					m_animator.Play(m_anims.Peek(),-1,0f);
				}
				else if (asi.normalizedTime >= 1f && !asi.loop)
				{
					m_anims.Dequeue();
				}
			}
		}
		else 
		{
			if(!asi.IsName(AnimDef.Idle))
			{
				m_animator.Play(AnimDef.Idle,-1,0f);
			}
		}
	}
}

/// <summary>
/// Cycle types spin at 100 degrees per second with no trigger; Angle types turn at 30 degrees per
/// second only after triggering.
/// </summary>
protected virtual void UpdateRotation()
{
	switch (rotationType)
	{
	default:
	case RotateTypes.None:
		break;
	case RotateTypes.CycleX:
		transform.Rotate(Time.deltaTime * 100f, 0f, 0f);
		break;
	case RotateTypes.CycleY:
		transform.Rotate(0f, Time.deltaTime * 100f, 0f);
		break;
	case RotateTypes.CycleZ:
		transform.Rotate(0f, 0f, Time.deltaTime * 100f);
		break;
	case RotateTypes.AngleX:
	case RotateTypes.AngleY:
	case RotateTypes.AngleZ:
		if (m_rotationTriggered)
		{
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, m_rotationAngles, Time.deltaTime * 30f);
		}
		break;
	}
}

/// <summary>
/// Plays the item's hit sound at most once per Init.
/// </summary>
protected virtual void UpdateSound()
{
	if (m_soundTriggered == false || m_soundPlayed == true)
	{
		return;
	}

	AudioManager.PlayAudio(m_item.data.hit_soundfx);

	m_soundPlayed = true;
}

private void Update()
{
	if (Player.Instance == null || m_paused || m_item == null)
	{
		return;
	}

	// 远离玩家一定距离的都不更新了	
	if (transform.position.z - Player.Instance.cachedTr.position.z > m_triggerDistMax)
	{
		return;
	}

	// Each trigger flag latches true and stays true until the next Init. Squared distances are
	// compared to avoid a square root.
	Vector3 pos = transform.position;
	float sqrDis = (Player.Instance.cachedTr.position - pos).sqrMagnitude;
	if (m_motionTriggered == false && sqrDis <= motionTriggerDistance * motionTriggerDistance) m_motionTriggered = true;
	if (m_actionTriggered == false && sqrDis <= actionTriggerDistance * actionTriggerDistance) m_actionTriggered = true;
	if (m_animTriggered == false && sqrDis <= animTriggerDistance * animTriggerDistance) m_animTriggered = true;
	if (m_rotationTriggered == false && sqrDis <= rotationTriggerDistance * rotationTriggerDistance) m_rotationTriggered = true;

	// A sound id of 0 means no sound, so the flag is never set.
	if (m_item.data.hit_soundfx != 0 && m_soundTriggered == false
		&& sqrDis <= (m_item.data.snd_trigger_dist * m_item.data.snd_trigger_dist))
	{
		m_soundTriggered = true;
	}

	// Both the motion and the action step write into the same pos copy, and the action step runs
	// second.
	UpdateMotion(ref pos);
	UpdateAction(ref pos);
	UpdateAnim();
	UpdateRotation();
	UpdateSound();

	transform.position = pos;
}
}
