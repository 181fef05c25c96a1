/*
 * When the player enters the trigger, this shows an interlude effect under the GUI root and flips
 * the skybox object's active state.
 */
using UnityEngine;

/// <summary>
/// 块横版地图里面的一个隧道（也可以当普通的）
/// </summary>
public class MapTunnel : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_interludeFxPrefab = null;
	private GameObject m_interludeFx = null;

	void OnTriggerEnter(Collider other) 
	{
		// No second effect is spawned while the stored one is still assigned.
		if (m_interludeFxPrefab != null && m_interludeFx == null && other.gameObject.CompareTag("Player"))
		{
			m_interludeFx = Utils.Instantiate(m_interludeFxPrefab, GameMgr.Instance.GUIRoot, false);
			Utils.SafeGetComponent<AutoDestroy>(m_interludeFx).delayTime = 2f;

			Skyboxes.Instance.gameObject.SetActive(!Skyboxes.Instance.gameObject.activeSelf);
		}
	}
}
