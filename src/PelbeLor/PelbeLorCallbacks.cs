using UnityEngine;

namespace PelbeLor{
	// Callback for a touch, with its phase and position
	public delegate void TouchCallbackFunction(TouchPhase phase, Vector3 pos);
	
	// This is the interface that all touchable
	// objects need to implement
	public interface ITouchable{
	
		// getters
		int GetPriority();
		
		// setters
		void SetPriority(int priority);
		
		// called to notify the object of a touch
		bool NotifyTouch(TouchPhase phase, Vector3 pos);
	
		// getters
		bool IsForce();
		
		// setters
		void SetForce(bool isForce);
		
		// set the function callback
		void SetCallbackFunction(TouchCallbackFunction callback);

	}
	
	// Callbacks
	public delegate void VoidCallback ();
	/// <summary>
	/// Completion callback that carries a single yes/no result; VoidCallback serves the same role
	/// when there is no result to pass.
	/// </summary>
	public delegate void BoolCallback (bool value);
	
}
