/*
 * Clicking a drop whose model is CookieAnimal1 plays FallStop at once and plays the audio on its
 * FallAudio child; other types ignore clicks.
 */
using UnityEngine;

namespace Match3
{
    public class TeacupDropController : DropController
    {
        void OnMouseDown()
        {
            if (model != null && model.type == DropType.CookieAnimal1)
            {
                animator.Play("FallStop");
                animator.Update(0f);
                transform.Find("FallAudio").GetComponent<Match3SoundComponent>().PlayAudio();
            }
        }
    }
}
