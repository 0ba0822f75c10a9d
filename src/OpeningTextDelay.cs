/*
 * Types story lines into a UI Text one character at a time. Each line is first turned into its
 * localized form, and a typing sound plays at the start of every line. The lines run one after
 * another from Start until all are shown.
 */
using System.Collections;
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class OpeningTextDelay : MonoBehaviour
    {
        public string[] _storyText;
        private string[] _localizedText;
        public float _letterPause;
        public Text _storyTextPanel;

        void Start()
        {
            // The localized copies go into their own array, so _storyText keeps the keys as
            // entered in the inspector.
            _localizedText = new string[_storyText.Length];

            for (int i = 0; i < _storyText.Length; i++)
            {
                _localizedText[i] = (string)(LocalizableString)_storyText[i]; 
            }
            StartCoroutine(BeginText());
        }

        IEnumerator BeginText()
        {
            // Each line waits for its typing coroutine to finish before the panel is cleared for
            // the next one. As a result only one line is ever on screen.
            foreach (string message in _localizedText)
            {
                SoundManager.instance.PlaySingle(GameController.Instance.typeSound1);

                _storyTextPanel.text = string.Empty;
                yield return StartCoroutine(DelayedText(message));
            }
        }

        IEnumerator DelayedText(string storytext)
        {
            for (int i = 0; i < storytext.Length; i++)
            {
                if (i + 1 <= storytext.Length)
                {
                    _storyTextPanel.text += storytext[i];
                }

                // Each letter waits one frame and then _letterPause seconds. A 10-letter line with
                // a 0.05 pause takes at least 0.5 s plus 10 frames.
                yield return 0;
                yield return new WaitForSeconds(_letterPause);
            }
        }
    }
