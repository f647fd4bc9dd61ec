using UnityEngine;

public class TestEventListener : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Subscribing in OnEnable and removing in OnDisable keeps a disabled listener from being
	/// called.
	/// </summary>
	void OnEnable() {
		EventsAggregator.TestEvent += TestEventHandler;
	}

	void OnDisable() {
		EventsAggregator.TestEvent -= TestEventHandler;
	}

	private void TestEventHandler() {
		Debugger.Inst.Log("TestEvent Fired");
	}
}
