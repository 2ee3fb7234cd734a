using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// One entry of a right-click menu. Both callbacks must be set through SetContainerValues before a
/// click.
/// </summary>
public class RightClickOptionContainerUI : MonoBehaviour
{
    private Button button;
    private Text optionTitleText;
    private Action optionExecutionCallback;
    private Action reloadOptionsCallback;

    public void InitializeContainer()
    {
        button = GetComponent<Button>();

        optionTitleText = GetComponentInChildren<Text>(true);

        // If this object has no Button, no click listener is attached.
        if (button != null)
        {
            button.onClick.AddListener(() =>
            {
                ExecuteOptionCallback();
            });
        }
    }

    /// <summary>
    /// Sets container info with given information.
    /// </summary>
    /// <param name="optionTitle"></param>
    /// <param name="optionExectuionCallback"></param>
    /// <param name="reloadOptionsCallback"></param>
    public void SetContainerValues(string optionTitle, Action optionExectuionCallback, Action reloadOptionsCallback)
    {
        optionTitleText.text = optionTitle;
        optionExecutionCallback = optionExectuionCallback;
        this.reloadOptionsCallback = reloadOptionsCallback;
    }

    /// <summary>
    /// Executes contained optionCallback and reloads parent right click options
    /// </summary>
    public void ExecuteOptionCallback()
    {
        // The option runs first and the parent menu reloads afterwards, so the reloaded list
        // reflects the option's effect.
        optionExecutionCallback();
        reloadOptionsCallback();
    }
}
