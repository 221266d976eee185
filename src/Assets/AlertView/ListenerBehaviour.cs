/*
 * Forwards an alert's answer to target: "Ok" sends the method named in ok, "Cancel" the one named
 * in cancel, and anything else is only logged.
 */
using UnityEngine;

namespace Assets.AlertView
{
    public class ListenerBehaviour : MonoBehaviour
    {
		public GameObject target;

		public string ok;
		public string cancel;

		public void ButtonPressed(string message)
		{
			Debug.Log("Alert.message = " + message);
			switch (message)
			{
				case "Ok":
                    target.SendMessage(ok);
					break;
				case "Cancel":
                    target.SendMessage(cancel);
					break;
			}

		}
    }
}
