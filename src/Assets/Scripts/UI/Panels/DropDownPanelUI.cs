/*
 * Shared base for the top-bar drop-down panels. Subclasses override UpdatePanel and ShowHidePanel,
 * and start the AnimatePanel coroutine with their own clip names. InitializePanel must run first,
 * because AnimatePanel plays clips on the Animator it caches there. The isDisplayed and
 * isAnimating flags carry the panel's state between calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class TopPanelDropDownUI : MonoBehaviour, IDropDownPanel
{
    public bool isDisplayed;
    public bool isAnimating;

    private Animator animator;

    public virtual void UpdatePanel() { }

    public virtual void ShowHidePanel(bool value) { }

    public virtual void InitializePanel() 
    {
        animator = this.transform.GetComponent<Animator>();

        if (animator == null)
        {
            UnityEngine.Debug.Log("Check connections in Drop Down panel");
        }
    }

    public bool IsDisplayed { get { return isDisplayed; } set { isDisplayed = value; } }

    public bool IsAnimating { get { return isAnimating; } set { isAnimating = value; } }

    protected virtual IEnumerator AnimatePanel(bool status, string animationClipOut, string animationClipIn, bool disableOnClose)
    {
        // If the panel is not currently animating
        if (!isAnimating)
        {
            // A request that arrives mid-transition falls through and is ignored, so show and hide
            // clips cannot overlap.
            isAnimating = true;

            // If we want to show the panel
            if (status == true)
            {
                // Content is refreshed before the show clip plays, so the panel slides in already
                // filled.
                UpdatePanel();
                animator.Play(animationClipOut);

                if (TimeController.Instance.GetCurrentTimeState() != Enums.TimeState.Pause)
                    yield return null;
            }

            // If we want to hide the panel
            else if (status == false)
            {
                animator.Play(animationClipIn);
                // The real-time wait lets the hide clip finish before deactivation, whatever the
                // game's time scale.
                yield return new WaitForSecondsRealtime(0.25f);

                if (disableOnClose)
                    this.gameObject.SetActive(false);

                HoverPanel.Instance.HidePanel();
            }

            // The flags change only after the transition, so isDisplayed keeps its old value while
            // the clip runs.
            isDisplayed = status;
            isAnimating = false;
        }
    }
}
