/*
 * Moves every object tagged "Postcard" between three stored positions: where it started, a fixed
 * spot at (0,1,4), and an offset five units down and back. SetState starts one coroutine and
 * ignores calls while it runs. The coroutine eases each card from its current position over about
 * a second, then hides every card but the chosen one unless the state is Normal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuItemController : MonoBehaviour {
    class AnimationData
    {
        public GameObject go;
        public CircleButton button;
        public Vector3 startPos;
        public Vector3[] pos;
    }
    
    List<AnimationData> _animItems;
    Coroutine _coroutine;
    void Awake()
    {
        var items = GameObject.FindGameObjectsWithTag("Postcard");
        _animItems = new List<AnimationData>();
        foreach (var item in items)
        {
            var btn = item.transform.Find("MainButton").GetChild(0).GetComponent<CircleButton>();

            var p0 = item.transform.position;
            var p2 = p0 + new Vector3(0, -5, -5);
            var p1 = new Vector3(0,1,4);
            _animItems.Add(new AnimationData() { go = item, button = btn, pos = new[] { p0, p1, p2 } });
        }
    }

    public void SetState(GameObject go, AnimateItem.State state)
    {
        if (_coroutine == null)
        {
            _coroutine = StartCoroutine(AnimateCardsCoroutine(go, state));
        }
    }

    IEnumerator AnimateCardsCoroutine(GameObject go, AnimateItem.State state)
    {
        int oneIndex, manyIndex;
        // Focus brings the chosen card to (0,1,4) and sends the others away. Normal returns all
        // cards home. Any other state sends the chosen card away and the others home.
        if (state == AnimateItem.State.Focus)
        {
            oneIndex = 1; manyIndex = 2;
        }
        else if (state == AnimateItem.State.Normal)
        {
            oneIndex = 0; manyIndex = 0;
        }
        else
        {
            oneIndex = 2; manyIndex = 0;
        }

        foreach (var a in _animItems)
        {
            a.startPos = a.go.transform.position;
            // All cards are reactivated first, so cards hidden by an earlier state can animate
            // back into view.
            a.go.SetActive(true);
        }

        float t = 0f;

        do {
            // Time.deltaTime is added until t reaches 1, so the animation takes about one second
            // whatever the frame rate. The doubled SmoothStep flattens the start and end of the
            // motion.
            t = Mathf.Min(1f, t + Time.deltaTime);
            foreach (var a in _animItems)
            {
                if (a.go != go)
                    a.go.transform.position = Vector3.Lerp(a.startPos, a.pos[manyIndex], Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, t)));
                else
                    a.go.transform.position = Vector3.Lerp(a.startPos, a.pos[oneIndex], Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, t)));
            }
            yield return null;
        } while (t < 1f);

        if (state != AnimateItem.State.Normal)
        {
            foreach (var a in _animItems)
            {
                if (a.go != go)
                    a.go.SetActive(false);
            }
        }

        // Clearing the handle allows the next SetState call to start a new animation.
        _coroutine = null;
    }
}
