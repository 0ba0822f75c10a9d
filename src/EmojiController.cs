/*
 * On click, plays HAPPY or BOW at random, but only while the animator's first layer is in its IDLE
 * state.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class EmojiController : MonoBehaviour
{
	public string[] PossibleEmotes;
	public Animator _animator;

	void Start() {
		PossibleEmotes = new string[] { "HAPPY", "BOW" };
		_animator = this.gameObject.GetComponent<Animator> ();
	}

	public void OnClick () {
		// The integer upper bound is exclusive, so this gives 0 or 1.
		int nextEmote = Random.Range(0, 2);

		if(_animator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("IDLE")) {
			_animator.Play(PossibleEmotes[nextEmote]);
		}
	}
}
