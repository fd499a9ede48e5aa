/*
 * Makes a collectible spin around its local Z axis every frame and, when DisappearMe is called,
 * runs a coroutine. The coroutine lowers the alpha of every child renderer while the object drifts
 * upward. When the alpha drops below zero the object is deactivated. The original renderer colours
 * are cached on the first fade, and each frame's alpha is capped by them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Diamond : MonoBehaviour
{
    float moveSpeed = 0.11f;
    /// <summary>
    /// Degrees per second, so the object turns 40 degrees each second whatever the frame rate.
    /// </summary>
    float rotationSpeed = 40;
    private Color[] colors;
    bool logInitialFadeSequence;
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, rotationSpeed) * Time.deltaTime);
    }
    private float MaxAlpha()
    {
        float maxAlpha = 0f;
        var renderers = GetComponentsInChildren<Renderer>();
        foreach (var item in renderers) {
            maxAlpha = Mathf.Max(maxAlpha, item.material.color.a);
        }
        return maxAlpha;
    }

    private IEnumerator FadeSequence(float fadingOutTime) { //fading positive => fade in, negative => fade out
        bool fadingOut = fadingOutTime < 0;
        // For example, -0.5 gives a speed of -2 per second, so a fully opaque object fades out in
        // about half a second.
        float fadingOutSpeed = 1f / fadingOutTime;
        var rendererObjects = GetComponentsInChildren<Renderer>();

        if (colors == null) {
            colors = new Color[rendererObjects.Length];
            for (var j = 0; j < rendererObjects.Length; j++) {
                colors[j] = rendererObjects[j].material.color;
            }
        }

        for (var j = 0; j< rendererObjects.Length; j++) {
            rendererObjects[j].enabled = true;
        }

        var alphaValue = MaxAlpha();

        if (logInitialFadeSequence && !fadingOut) {
            alphaValue = 0;
            logInitialFadeSequence = false;
        }

        while ((alphaValue >= 0 && fadingOut) || (alphaValue <= 1 && !fadingOut)) {
            alphaValue += Time.deltaTime * fadingOutSpeed;
            for (var j = 0; j < rendererObjects.Length; j++) {
                var color = colors == null ? rendererObjects[j].material.color : colors[j];
                // Taking the minimum keeps a renderer that started partly transparent from
                // becoming more opaque than its cached colour.
                color.a = Mathf.Min(color.a, alphaValue);
                color.a = Mathf.Clamp(color.a, 0f, 1f);
                rendererObjects[j].material.SetColor("_Color", color);
            }
            // Moves each frame, not each second: 0.11 up and 0.0275 along Z per frame.
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + moveSpeed, this.transform.position.z + moveSpeed/4);
            yield return null;
        }
        if (fadingOut) {
            gameObject.SetActive(false);
        }
        Debug.Log("fade sequence end : " + fadingOut);
    }

    public void DisappearMe()
    {
        StartCoroutine("FadeSequence", -0.5f);
    }
}
