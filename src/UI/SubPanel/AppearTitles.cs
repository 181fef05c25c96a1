/*
 * Plays an intro: Awake loads the active role's character and a boss model under transRoleNodes,
 * then Init closes loading and sets up the camera. Update then runs a timed state machine: 5
 * seconds in, the boss plays its leave; 1 second later the player is moved to the gameplay roles
 * layer, the camera returns to Normal, and the mode is told the intro ended. On the next frame the
 * boss and this object are destroyed. Init takes the camera target from m_playerObject, which is
 * set inside the load callback; the Leave step assigns it again.
 */
using System;
using UnityEngine;

public class AppearTitles : MonoBehaviour
{
	public Transform transRoleNodes;

	private Transform m_playerObject;

	private enum State { None, Start, Leave, End }
	private State _state;

	private float _time;

	void Awake()
	{
		KupaoModeInfinite kmi = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();

		int roleId = kmi.activeRoleId;
		ConfigPlayerData data = ConfigPlayerDataMgr.Get(roleId);
		Singleton<AssetMgr>.Instance.LoadCharacter(data.model, (prefab) => {
			m_playerObject = Utils.Instantiate(prefab, transRoleNodes, false).transform;
			Player p = m_playerObject.GetComponent<Player>();
			p.baseId = roleId;
			p.cachedTr.localPosition = new Vector3(0f, 0f, 60f);
			Player.Instance.OnSwitchRole = kmi.SwitchRoleEx;
			p.Init();
		}, false);
		Singleton<AssetMgr>.Instance.LoadCharacter("storey_boss001", (prefab) => {
			Utils.Instantiate(prefab, transRoleNodes, false);
		}, false);

		Init();
	}

	void Init()
	{
		LoadingWindow.Instance.Close();
		CameraController.Instance.target = m_playerObject;
		CameraController.Instance.ChangeState("Appear", true);

		TerrainCurved.Instance.SetOffset(new Vector4[]{new Vector4(3.5f, -5.0f, 0f, 0f )});
		_state = State.Start;

		// Invoke looks up the method by its string name, so renaming CheckPlot would stop the
		// call.
		Invoke("CheckPlot", 0.1f);
	}

	void CheckPlot()
	{
		if (GuideWindow.IsTheFirstGuide())
		{
			PlotWindow.Instance().Show(ConfigPlotData.Type.FIRST_OPEN_GAME, 0);
		}
	}

	void Update()
	{
		// No timing runs until both the player object and the boss exist.
		if (m_playerObject == null || StoreyBoss.Instance == null)
		{
			return;
		}
		switch(_state)
		{
		case State.Start:
			_time += Time.deltaTime;
			if(_time > 5)
			{
				StoreyBoss.Instance.PlayLeave();
				_time = 0;
				_state = State.Leave;
			}
			break;
		case State.Leave:
			_time += Time.deltaTime;
			if(_time > 1)
			{
				// Takes the player out of the intro node so it persists after this object is
				// destroyed.
				m_playerObject.parent = LayerDefine.Instance.Roles;

				CameraController.Instance.target = m_playerObject;
				CameraController.Instance.ChangeState("Normal", false);

				KupaoModeInfinite kmi = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
				kmi.OnEndAppearTitles();

				_time = 0;
				_state = State.End;
			}
			break;
		// Destroys the boss and this object, and clears the boss singleton so no stale reference
		// remains.
		case State.End:
			_state = State.None;
			if (StoreyBoss.Instance != null)
			{
				Destroy(StoreyBoss.Instance.gameObject);
				StoreyBoss.Instance = null;
			}
			Destroy(gameObject);
			break;
		}
	}
}
