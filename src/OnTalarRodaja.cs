/*
 * Animator state behaviour that, on leaving its state, makes the scene's ArbolTalable run
 * OnCutRodaja with the player transform taken from LevelManager.
 */
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.Managers;
using UnityEngine;

public class OnTalarRodaja : StateMachineBehaviour {
	public ArbolTalable m_talable;
	public LevelManager m_manager;

	private void OnEnable() {
		// Both objects are looked up by name when the behaviour is enabled, so they must already
		// exist in the scene.
		m_talable = GameObject.Find("ArbolTalable").GetComponent<ArbolTalable>();
		m_manager = GameObject.Find("Dorothy3_Managers").GetComponent<LevelManager>();
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		m_talable.OnCutRodaja(m_manager.GetPlayerTransform());
	}
}
