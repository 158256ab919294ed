/*
 * Cycles the renderer's material colour through red, green and blue forever. Each two-second fade
 * is a nested coroutine the loop waits on.
 */
using UnityEngine;
using System.Collections;

public class SphereDecoration : MonoBehaviour {

	void Start () {
        StartCoroutine("ChangeColor");
    }

    private IEnumerator ChangeColor() {

        while (true) {
            yield return StartCoroutine(ChangeMaterialColor(Color.red));
            yield return StartCoroutine(ChangeMaterialColor(Color.green));
            yield return StartCoroutine(ChangeMaterialColor(Color.blue));
        }
    }

    private IEnumerator ChangeMaterialColor(Color toColor) {
        Color fromColor = GetComponent<Renderer>().material.color;

        float duration = 2.0f;
        float startTime = Time.time;
        float endTime = Time.time + duration;

        // The differences are taken once from the starting colour. Each frame adds
        // deltaTime/duration of them: fading black to red with a 0.02 s frame adds 0.01 red.
        float marginR = toColor.r - fromColor.r;
        float marginG = toColor.g - fromColor.g;
        float marginB = toColor.b - fromColor.b;

        while (Time.time < endTime) {
            fromColor.r += (Time.deltaTime / duration) * marginR;
            fromColor.g += (Time.deltaTime / duration) * marginG;
            fromColor.b += (Time.deltaTime / duration) * marginB;

            GetComponent<Renderer>().material.color = fromColor;
            yield return 0;
        }
        // Snaps to the exact target, since the summed frame steps rarely land on it. Alpha is
        // never changed.
        GetComponent<Renderer>().material.color = toColor;

        yield break;
    }
}
