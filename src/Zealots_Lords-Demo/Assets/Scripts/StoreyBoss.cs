/*
 * Keeps the boss at a fixed offset from the player every frame and publishes itself through a
 * static Instance. On Start it also sets the player running and starts the missile attack
 * animation. PlayLeave cross-fades into the leave state once.
 */
using UnityEngine;

public class StoreyBoss : MonoBehaviour {

    public static StoreyBoss Instance;
    private Transform _cachedTr;
    [SerializeField]
    private Animator _animator;
    public Vector3 relativeDistance = new Vector3(0, 0, 150f);
    [SerializeField]
    private Animator _missileAnimator;
 //------------------------------------------------------------------------------
    public void PlayLeave() {
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.leave")) {
            _animator.CrossFade("Base Layer.leave", 0.1f);
            // Evaluating the animator immediately lets the cross-fade take effect in this same
            // frame.
            _animator.Update(0);
        }
    }

    private void Start() {
        Instance = this;
        _cachedTr = transform;
        _cachedTr.position = Player.Instance.cachedTr.position + relativeDistance;
        Player.Instance.PlayAnim("Base Layer.running");
        _missileAnimator.Play("Base Layer.attack");
    }

    private void Update() {
	    _cachedTr.position = Player.Instance.cachedTr.position + relativeDistance;
    }
}
