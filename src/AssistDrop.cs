/*
 * Defines a component whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class AssistDrop : MonoBehaviour {

	void Start()
	{
	}

	void Update()
	{
	}
}
