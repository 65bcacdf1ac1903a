/*
 * Makes one decorative mole pop up and down on its own and drop early when touched. A coroutine
 * started in Start loops forever: it waits a random 1 to 2 seconds, plays the tween forward, then
 * reverses it 2 seconds later. Update checks the first touch each frame and reverses the tween
 * when the touch lands on _body.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Phonics
{
    public class MoleMob : MonoBehaviour
    {
        [SerializeField] private DOTweenAnimation _tween;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Transform _body;

        private void Start()
        {
            StartCoroutine(OnPlaying());
        }


        private IEnumerator OnPlaying()
        {
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(1f, 2f));
                _tween.DOPlayForward();

                yield return new WaitForSeconds(2f);
                _tween.DOPlayBackwards();
            }
        }


        private void Update()
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    CheckTouch(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y,0));
                }
            }
        }

        private void CheckTouch(Vector3 pos)
        {
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(pos);
            // A 2D raycast with a zero direction returns the collider at that world point.
            RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero);
            if (hit.collider != null)
            {
                if (hit.collider.transform == _body)
                {
                    _tween.DOPlayBackwards();
                }
            }
        }
    }
}
