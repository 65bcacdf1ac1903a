/*
 * Adapts objective study so that a correct answer plays particles and switches the ScoreEff
 * animator to its result with a level picked from the question index. It then flashes the screen,
 * swaps the looping sound for the correct sound and schedules OnQuizAniDone by name after 1.3
 * seconds, without calling the base animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using Vuplex.WebView;

namespace Phonics
{
    public class Learn441ObjctvstudyMngr : LearnObjctvstudyMngr
    {
        protected override void OnCorrectAni()
        {
            Debug.Log("override Learn441ObjctvstudyMngr.OnCorrectAni.0" + "  crntSelIdx: " + crntSelIdx);

            effCorrect.transform.GetComponent<ParticleSystem>().Play();

            Animator anim = mainCanvas.transform.Find("ScoreEff").GetComponent<Animator>();
            anim.SetBool("isResult", true);
            // The level cycles with the index: 0 gives 2, 1 gives 3, 2 gives 4, 3 gives 2 again. A
            // negative index has a negative remainder and falls through to 4.
            if (crntSelIdx % 3 == 0)
            {
                anim.SetInteger("crctLv", 2);
            }
            else if (crntSelIdx % 3 == 1)
            {
                anim.SetInteger("crctLv", 3);
            }
            else
            {
                anim.SetInteger("crctLv", 4);
            }

            Util.FlashEffect.Play(0.8f);

            SoundManager.instance.StopLoopEffectSound();
            SoundManager.instance.OnEffectSoundPlay("eff_quiz_correct");

            Invoke("OnQuizAniDone", 1.3f);
        }
    }
}
