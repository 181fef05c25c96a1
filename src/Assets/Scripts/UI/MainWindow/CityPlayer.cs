/*
 * Drives a main-city character's Animator on layer 0: a skill plays once, or repeats when looping,
 * and then falls back to idle. It can also freeze on a numbered pose and play the hero's voice.
 */
using UnityEngine;

// 主城角色模型
public class CityPlayer : MonoBehaviour
{
    const string Idle = "Base Layer.idle";
    const string Skill = "Base Layer.skill";

    public GameObject shadow;
    public int playerId;

    private Animator m_animator;
    private bool m_loop;

    void Awake()
    {
        m_animator = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime reaches 1 when the skill clip has played through once; it is restarted
        // from 0 when m_loop is set, otherwise idle takes over.
        if (info.IsName(Skill) && info.normalizedTime >= 1f)
        {
            m_animator.Play(m_loop ? Skill : Idle, 0, 0f);
        }
    }

    public void ShowShadow(bool show)
    {
        shadow.SetActive(show);
    }

    // 定格在第index个展示姿势（截图分享）
    public void PlayStay(int index)
    {
        // The state name is built from the index: index 2 plays "Base Layer.stay2".
        m_animator.Play("Base Layer.stay" + index, 0, 0f);
    }

    public void PlaySkill(bool sound, bool loop)
    {
        m_loop = loop;
        m_animator.Play(Skill, 0, 0f);
        if (sound)
        {
            AudioManager.PlayHeroChange(playerId);
        }
    }
}
