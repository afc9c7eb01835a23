/*
 * Makes a CanvasGroup pulse by moving CurrentOpacity between BlinkFrom and BlinkTo at BlinkSpeed
 * units per second and writing it to alpha every frame. It starts descending from 0, so with
 * BlinkFrom at 0 the first frame clamps and turns upward.
 */
using System.Collections;
using UnityEngine;

public class CanvasGroupBlinker : MonoBehaviour {

    private CanvasGroup _canvasGroup;
    public float BlinkFrom;
    public float MaxStayTime;   //Максиальное время стояния на пике, нолик если не надо
    public float BlinkSpeed = 1f;
    public float BlinkTo = 1f;

    public CanvasGroup CanvasGroup {
        get {
            return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>());
        }
    }

    public float CurrentOpacity { get; private set; }
    public bool Ascending { get; private set; }

    void Start() {
        StartCoroutine(Blink());
    }

    private IEnumerator Blink() {
        while (true) {
            if (gameObject.activeInHierarchy) {
                if (Ascending) {
                    CurrentOpacity += Time.deltaTime * BlinkSpeed;
                    if (CurrentOpacity >= BlinkTo) {
                        Ascending      = false;
                        CurrentOpacity = BlinkTo;

                        // The hold happens before alpha is written, so the peak value appears only
                        // after the wait ends.
                        if (MaxStayTime > 0) {
                            yield return new WaitForSeconds(MaxStayTime);
                        }
                    }
                }  else {
                    CurrentOpacity -= Time.deltaTime * BlinkSpeed;
                    if (CurrentOpacity <= BlinkFrom) {
                        Ascending      = true;
                        CurrentOpacity = BlinkFrom;
                    }
                }

                CanvasGroup.alpha = CurrentOpacity;
            }
            
            // Yielding null advances one step per frame, which is why Time.deltaTime drives the
            // rate.
            yield return null;
        }
    }
}
