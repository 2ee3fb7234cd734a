using System;
using System.Collections;

// Used to specific what action something will do
public class ActionOrder
{
	// Use this when coroutine
	public IEnumerator coroutineAction;
	// Use this when not coroutine
	public Action directAction = null;
}

// Action order for passengers
public class PassengerActionOrder : ActionOrder
{
	/// <summary>
	/// Tags the order with the passenger action it carries out.
	/// </summary>
	public Enums.PassengerAction passengerAction;
}

// Action order for employees
public class EmployeeActionOrder : ActionOrder
{
	/// <summary>
	/// Tags the order with the employee action it carries out.
	/// </summary>
	public Enums.EmployeeAction employeeAction;
}
