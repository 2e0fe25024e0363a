/*
 * Spins the object about z while it is enabled. Each coroutine pass tweens 90 degrees relative to
 * the current rotation over animateSec seconds and waits for it to finish, so with 8 seconds a
 * full turn takes 32.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class AnimateShine : MonoBehaviour
{
    public float animateSec = 8f;

    void OnEnable()
    {
        // Started by name so that OnDisable can stop it with StopCoroutine using the same name.
        StartCoroutine("CoAnimateShine");
    }

    void OnDisable()
    {
        StopCoroutine("CoAnimateShine");
    }

    IEnumerator CoAnimateShine()
    {
        while (transform.gameObject.activeSelf)
        {
            TweenParms parms = new TweenParms();
            parms.Prop("localRotation", new Holoville.HOTween.Plugins.PlugQuaternion(
                new Vector3(0, 0, 90), EaseType.Linear, true).Beyond360());
            
            yield return StartCoroutine(HOTween.To(transform, animateSec, parms).WaitForCompletion());
        }
    }
}
