/*
 * Passes an EndReload call on this object to the AmmoChooseLegacy instance.
 */
using UnityEngine;

public class ReloadingHandler : MonoBehaviour {

	public void EndReload()
	{
		AmmoChooseLegacy.Instance.EndReload();
	}
}
