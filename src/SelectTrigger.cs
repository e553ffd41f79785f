/*
 * Selects any UIObject that enters this trigger by passing it to the object list.
 */
using UnityEngine;

namespace TankMission
{
	public class SelectTrigger : MonoBehaviour 
	{
		public ObjectList objectList;

		void OnTriggerEnter (Collider col)
		{
			UIObject uiObject = col.GetComponent<UIObject> ();
			if (uiObject)
				objectList.SetSelectingObject (uiObject);
		}
	}
}
