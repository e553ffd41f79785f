using UnityEngine;

namespace TankMission
{
	public class SelectTrigger : MonoBehaviour 
	{
		public ObjectList objectList;

		void OnTriggerEnter (Collider col)
		{
			// Colliders without a UIObject are ignored.
			UIObject go = col.GetComponent<UIObject> ();
			if (go)
				objectList.SetSelectingObject (go);
		}
	}
}
