/*
 * Sets up the OpeningSceneController on the same GameObject with the opening script, giving
 * Characters.Puck as the speaker and the ordered lines of text.
 */
using UnityEngine;
using Localization;

public class Opening3 : MonoBehaviour {

    // Use this for initialization
    void Start()
        {
            GetComponent<OpeningSceneController>().character = Characters.Puck.ToString();
            // The braced tokens carry the names of Emote cases that
            // OpeningSceneController.EmoteActions handles, such as OPEN_PICTURE, FADE_PICTURE,
            // CLOSE_PICTURE and CLOSE_PUCK. Line order therefore sets the order in which the
            // picture opens, fades and closes.
            GetComponent<OpeningSceneController>().messages = new string[]{
                "や、初めまして。見習いくん{IDLE}",
                "ボクの名前はパック。\u3000\u3000\u3000よろしくー♪{IDLE}",
                "んん？ちょっといいかな？\u3000・・・みょんみょんみょんみょん{IDLE}",
                "へえ、きみは特殊なゲートの持ち主だね{IDLE}",
                "きみには記憶の絵画を元に戻す力があるみたいだ{IDLE}",
                "記憶の絵画・・・？{IDLE} {OPEN_PICTURE}",
                "この世界の記憶そのものだよ{IDLE}",
                "…だけど、誰かがその絵をバラバラにしたみたいだね。魔女教の仕業かな{IDLE} {FADE_PICTURE}",
                "このままだと絵に描かれた思い出が、すべて消えてなくなってしまうかもしれない{IDLE} {CLOSE_PICTURE}",
                "{CLOSE_PUCK}だからきみにはバラバラになった絵を見つけて元に戻して欲しいんだ{IDLE}",
                "詳しい方法は、青い髪のメイドさんに教えてもらってね{IDLE}"
            };
        }
}
