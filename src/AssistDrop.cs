using PrefabEvolution;
using UnityEngine;

public class AssistDrop : MonoBehaviour {

	void Start()
	{
		//beginning
	}

	void Update()
	{
		//on/within life
	}
}
