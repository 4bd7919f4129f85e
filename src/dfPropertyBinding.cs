/*
 * Contracts for a value exposing change state, and components that bind and unbind.
 */
using UnityEngine;

public interface IObservableValue
{
	object Value{
		get;
	}
	bool HasChanged{
		get;
	}
}
public interface IDataBindingComponent{
	void Bind();
	void Unbind();
}
