using UnityEngine;

public class TestEventSender : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

  /// <summary>
  /// Writes a log line, then raises the test event.
  /// </summary>
  private void SendEvent() {
    Debugger.Inst.Log("Ono proizoshlo!!1");
    EventsAggregator.RiseTestEvent();
  }
}
