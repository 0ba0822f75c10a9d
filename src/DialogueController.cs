/*
 * Plays a list of messages for one character, typing each letter by letter and waiting for a click
 * before the next. OnEnable resets the state, loads the character's prefab from Resources and
 * starts BeginStart, which runs TypeText and then WaitForKeyDown for each message. HandleClick is
 * the only input: it releases the wait and, when enabled, makes typing jump to the whole line.
 * Braced tags in a message play animator states on the character. After the last message is
 * clicked through, Update starts a cutscene or goes to the world menu.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class DialogueController : MonoBehaviour
{
	public UnityEngine.UI.Text textComp;
	public UnityEngine.UI.Text textName;
	public float letterPause = 0.02f;
	private IEnumerator typeTextCoroutine;
	public string[] messages;
	public int currentWorld = 0;
	public string character;
	public bool quickFinish = false;
	public bool waitingInput = false;
	public bool waitFinish = true;
	public bool enableQuickFinish = true;
	public Transform characterParent;
	public GameObject _character;
	public Vector3 _localcharScale = new Vector3(2, 2, 2);
	public GameObject nextIcon;
	public int messageIndex = 0;
	public bool dialogueFinished = false;
	public Animator anim;
	public GameObject _action;

	// Update is called once per frame
	public virtual void Update () {
		// Runs once TypeText has flagged the last message and a click has cleared waitingInput; a
		// positive currentWorld selects that world's cutscene, and zero or less goes to the menu.
		if (!waitingInput && dialogueFinished) {
			if (currentWorld > 0) {
				CutsceneController.Instance.BeginCutscene(currentWorld);
				_character.SetActive (false);
			} else {
				GotoLocation ();
			}
		}
	}

	public virtual void GotoLocation () {
		SoundManager.instance.ChangeBGM (GameController.Instance.Title_BGM);
		GameController.Instance.MainMenuShowWorlds ();
	}

	/// <summary>
	/// Clearing waitingInput ends WaitForKeyDown; clearing waitFinish stops TypeText's per-letter
	/// pacing so its quickFinish branch writes the whole line.
	/// </summary>
	public virtual void HandleClick() {
		waitingInput = false;

		if (enableQuickFinish) {
			waitFinish = false;
			quickFinish = true;
		}
	}

	void OnEnable () {
		waitFinish = true;
		quickFinish = false;
		waitingInput = false;
		dialogueFinished = false;
		messageIndex = 0;

		LoadDefaults ();

		if (_character != null) {
			Destroy (_character);
		}

		// The prefab path is built from the character field, so character must name a prefab in
		// this folder.
		_character = (GameObject)Instantiate (Resources.Load (String.Format ("Sprites/Prefabs/Characters/{0}", character.ToString()), typeof(GameObject)));

		StartCoroutine(BeginStart());
	}

	public virtual void LoadDefaults () {

	}

	IEnumerator BeginStart () {
		_character.transform.SetParent (characterParent);
		_character.transform.GetComponent<RectTransform> ().localScale = _localcharScale;
		_character.transform.position = new Vector3 (0, 0, 0);
		textComp.text = string.Empty;

		if (textName) {
			CharTitleText ();
		}

		foreach (string message in messages) {
			Localization.LocalizableString text = message;
			nextIcon.SetActive (false);
			_character.GetComponent<Animator> ().Play ("TALK");
			SoundManager.instance.PlaySingle (GameController.Instance.typeSound1);

			yield return StartCoroutine (TypeText(text));
			yield return StartCoroutine (WaitForKeyDown ());

			// Restores normal pacing for the next message.
			textComp.text = string.Empty;

			quickFinish = false;
			waitFinish = true;
			waitingInput = true;
		}
	}

	IEnumerator WaitForKeyDown() {
		while (waitingInput) {
			yield return null;
		}

		_character.GetComponent<Animator> ().Play ("TALK");
	}

	IEnumerator TypeText(string message) {
		for (int i = 0; i < message.Length; i++) {
			if (waitFinish) {
				string templateString = string.Empty;

				// Example: in "Hi{HAPPY}!" at i = 2, closePos is 6, the tag is "HAPPY" and i moves
				// to 9, so '!' is written next and the tag never appears in the text.
				if (message [i].ToString () == "{") {
					int closePos = message.Substring (i).IndexOf ("}");
					templateString = message.Substring (i + 1, closePos - 1);

					i += closePos + 1;

					// The tag is matched upper-cased against the Emote names; an unknown tag plays
					// nothing but is still left out of the text.
					bool isDefined = Enum.IsDefined (typeof(Emote), templateString.ToUpper ());
					if (isDefined) {
						Emote emoteEnum = (Emote)Enum.Parse (typeof(Emote), templateString.ToUpper ());
						EmoteActions (templateString, emoteEnum);
					}
				}

				if (i + 1 <= message.Length) {
					textComp.text += message [i];
				}

				yield return 0;
				yield return new WaitForSeconds (letterPause);
			}

			if (quickFinish) {
				// Only a tag within the last nine characters is treated as a closing emote.
				// Example: "Hello{HAPPY}" shows "Hello" and plays the state "HAPPY".
				if (message.Length >= 9 && message.IndexOf ('{', message.Length - 9) > -1) {
					textComp.text = message.Substring (0, message.IndexOf('{', message.Length - 9));
					_character.GetComponent<Animator> ().Play (message.Substring (message.Length - 9).Substring(message.Substring(message.Length - 9).IndexOf("{")).Trim ('{').TrimEnd ('}'));
				} else {
					textComp.text = message; 
				}
			}
		}

		// messageIndex counts finished messages; reaching messages.Length marks the dialogue done
		// for Update.
		nextIcon.SetActive (true);
		messageIndex++;
		waitingInput = true;

		if (messageIndex >= messages.Length) {
			dialogueFinished = true;
		}
	}

	void CharTitleText() {
		// Maps the character key to its on-screen name; a key not listed leaves the name text as
		// it was.
		switch (character) {
		case "Roswaal":
			textName.text = (Localization.LocalizableString)"ロズワール";
			break;
		case "Emilia":
			textName.text = (Localization.LocalizableString)"エミリア";
			break;
		case "Subaru":
			textName.text = (Localization.LocalizableString)"スバル";
			break;
		case "Rem":
			textName.text = (Localization.LocalizableString)"レム";
			break;
		case "RemDemon":
			textName.text = (Localization.LocalizableString)"レム";
			break;
		case "Ram":
			textName.text = (Localization.LocalizableString)"ラム";
			break;
		case "Puck":
			textName.text = (Localization.LocalizableString)"パック";
			break;
		case "Beatrice":
			textName.text = (Localization.LocalizableString)"ベアトリス";
			break;
		case "Felt":
			textName.text = (Localization.LocalizableString)"フェルト";
			break;
		case "Elsa":
			textName.text = (Localization.LocalizableString)"エルザ";
			break;
		case "Reinhard":
			textName.text = (Localization.LocalizableString)"ラインハルト";
			break;
		}
	}

	/// <summary>
	/// Each listed emote plays the animator state named by the tag exactly as written in the
	/// message, not upper-cased.
	/// </summary>
	public virtual void EmoteActions (string templateString, Emote emoteValue) {
		switch (emoteValue) {
		case Emote.ANGRY:
			_character.GetComponent<Animator> ().Play (templateString);
			break;
		case Emote.IDLE:
			_character.GetComponent<Animator> ().Play (templateString);
			break;
		case Emote.HAPPY:
			_character.GetComponent<Animator> ().Play (templateString);
			break;
		case Emote.CRY:
			_character.GetComponent<Animator> ().Play (templateString);
			break;
		case Emote.BOW:
			_character.GetComponent<Animator> ().Play (templateString);
			break;
		case Emote.TALK:
			_character.GetComponent<Animator> ().Play (templateString);
			break;
		}
	}
}
