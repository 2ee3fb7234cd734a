/*
 * Controls the four PAPI area sprites of a runway, looked up as named children in Awake, hidden
 * from Start, and switched together by ShowPAPIAreas and HidePAPIAreas.
 */
using UnityEngine;

public class RunwayAreaManager : MonoBehaviour {
    private SpriteRenderer PAPI1;
    private SpriteRenderer PAPI2;
    private SpriteRenderer PAPI3;
    private SpriteRenderer PAPI4;

    private void Awake() {
        this.PAPI1 = transform.Find("PAPIArea1").GetComponent<SpriteRenderer>();
        this.PAPI2 = transform.Find("PAPIArea2").GetComponent<SpriteRenderer>();
        this.PAPI3 = transform.Find("PAPIArea3").GetComponent<SpriteRenderer>();
        this.PAPI4 = transform.Find("PAPIArea4").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Start runs after Awake, so all four renderers are already found when they are hidden.
    /// </summary>
    private void Start() {
        this.HidePAPIAreas();
    }

    public void HidePAPIAreas() {
        this.PAPI1.enabled = false;
        this.PAPI2.enabled = false;
        this.PAPI3.enabled = false;
        this.PAPI4.enabled = false;
    }

    public void ShowPAPIAreas() {
        this.PAPI1.enabled = true;
        this.PAPI2.enabled = true;
        this.PAPI3.enabled = true;
        this.PAPI4.enabled = true;
    }
}
