/*
 * Result of an interaction dependency check: a found flag and its message.
 */
using UnityEngine;

public class InteractionDependencyValidationData{
	public bool interactionDependencyIssueFound;
	public string interactionDependencyIssueMessage;
}
