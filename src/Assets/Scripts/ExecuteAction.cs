/*
 * Holds an action either as a coroutine enumerator or as a plain delegate.
 */
using System;
using System.Collections;

public class ExecuteAction{
	public IEnumerator coroutineAction;
	public Action directAction;
}
