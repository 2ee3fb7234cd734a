/*
 * Drives a person's Animator from gameplay calls: walking and desk work are boolean parameters,
 * sitting is a third, and tool use plays a state directly. Every call first checks a global
 * animation switch and whether this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent (typeof (Animator))]
public class PersonAnimationManager : MonoBehaviour
{
	/// <summary>
	/// Reads the game controller's flag on each call, so changing it takes effect on the next call
	/// here.
	/// </summary>
	bool CanAnimate
	{
		get {
			return !Singleton<GameController>.Instance.disablePersonAnimations;
		}
	}

	public Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// When animation is blocked, IsMoving is cleared rather than left as it was.
	/// </summary>
	public void ToggleWalk(bool walk)
	{
		if (CanAnimate && enabled)
		{
			if (walk) {
				animator.SetBool("IsMoving", true);
			} else {
				animator.SetBool("IsMoving", false);
			}
		}
		else
		{
			animator.SetBool("IsMoving", false);
		}
	}

	public void ToogleWork(bool value)
	{
		if (CanAnimate && enabled)
		{
			if (value) {
				animator.SetBool ("IsWorkingAtOfficeDesk", true);
			} else {
				animator.SetBool ("IsWorkingAtOfficeDesk", false);
			}
		}
		else
		{
			animator.SetBool("IsWorkingAtOfficeDesk", false);
		}
    }

	public void SitDown()
	{
		if (CanAnimate && enabled)
		{	
			animator.SetBool("IsSittingDown", true);
		}
    }

    public void StandUp()
	{
		if (CanAnimate && enabled)
		{
			animator.SetBool("IsSittingDown", false);
		}
    }

	public void PerformWorkAnimation( Enums.ToolType toolType )
	{
		if (CanAnimate && enabled)
		{	
			// Tool types not listed here play nothing.
			switch(toolType)
			{
				case Enums.ToolType.Hammer:
				case Enums.ToolType.Broom:
				case Enums.ToolType.Wrench:
					animator.Play("PersonToolWork");
					break;

				case Enums.ToolType.Clipboard:
					animator.Play("PersonClipBoard");
					break;
				
				case Enums.ToolType.Computer:
					animator.Play("PersonComputer");
					break;
			}
		}
    }
}
