/*
 * Animates runway guide lights by lighting each child object in turn, only in the evening and at
 * night.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RunwayGuideLightManager : MonoBehaviour {
    private List<GameObject> guideLightList;
    private WaitForSeconds speed = new WaitForSeconds(.02f);

    private void Awake() {
        this.guideLightList = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            this.guideLightList.Add(transform.GetChild(i).gameObject);
            transform.GetChild(i).gameObject.SetActive(false);
        }
        this.StartCoroutine(RunGuideLights());
    }

    /// <summary>
    /// Waits one frame before the first read of TimeController. After that it lights each child in
    /// sibling order for 0.02 s, and outside evening and night it checks again every frame.
    /// </summary>
    IEnumerator RunGuideLights() {
        yield return null;
        while (true) {
            if (TimeController.Instance.GetCurrentDayState() == Enums.DayState.Night || TimeController.Instance.GetCurrentDayState() == Enums.DayState.Evening) {
                foreach (GameObject guideLight in this.guideLightList) {
                    guideLight.SetActive(true);
                    yield return this.speed;
                    guideLight.SetActive(false);
                }
            }
            yield return null;
        }
    }
}
