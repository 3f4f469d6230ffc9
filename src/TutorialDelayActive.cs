/*
 * Hides target when Initialize is called and shows it again after timeToActivate seconds of scaled
 * game time. It uses a coroutine, which stops if this object is disabled first.
 */
using UnityEngine;
using System.Collections;

public class TutorialDelayActive : MonoBehaviour
{
    public GameObject target;
    public float timeToActivate = 1f;

    delegate void InvokedFunction();

    public void Initialize()
    {
        target.SetActive(false);
        StartCoroutine(WaitAndInvoke(this.timeToActivate, new InvokedFunction(Show)));
    }

    void Show()
    {
        target.SetActive(true);
    }

    IEnumerator WaitAndInvoke(float secondsToWait, InvokedFunction func)
    {
        yield return new WaitForSeconds(secondsToWait);
        func();
    }
}
