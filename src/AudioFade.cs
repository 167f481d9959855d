/*
 * Fades an audio source's volume in or out over frames. Both fades share currentVolume, so each
 * continues from where the last one stopped. It starts at 0, so the first fade-in rises from
 * silence.
 */
using System.Collections;
using UnityEngine;

public class AudioFade : MonoBehaviour {
    public float audioVolumeMax;

    public AudioSource audioSource;

    private float currentVolume;

    /// <summary>
    /// functions for fade in and fade out volume
    /// </summary>
    public void FadeInVolume() {
        StartCoroutine(FadeInVolumeCoroutine());
    }

    public void FadeOutVolume() {
        StartCoroutine(FadeOutVolumeCoroutine());
    }

    private IEnumerator FadeInVolumeCoroutine() {
        // The volume rises by audioVolumeMax per second, so a full fade lasts about one second
        // whatever the maximum is. The volume is set before the step, so it ends at or just below
        // the maximum.
        while (currentVolume <= audioVolumeMax) {
            audioSource.volume = currentVolume;
            currentVolume += Time.deltaTime * audioVolumeMax;
            yield return null;
        }
        yield return null;
    }

    private IEnumerator FadeOutVolumeCoroutine() {
        while (currentVolume > 0) {
            audioSource.volume = currentVolume;
            currentVolume -= Time.deltaTime * audioVolumeMax;
            yield return null;
        }
        // Forces exact silence, because the last step can go below zero.
        audioSource.volume = 0f;
        yield return null;
    }
}
