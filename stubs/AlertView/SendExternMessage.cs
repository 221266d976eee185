// Stand-in for the phone's native alert: not the real dialog. The alert is written to the log;
// the answer comes back when the host calls ButtonPressed("Ok") or ButtonPressed("Cancel") on the
// scene's ListenerBehaviour, as the native side would.
using System;
using UnityEngine;

namespace Assets.AlertView
{
    public static class SendExternMessage
    {
        public static void ShowAlert(string title, string message, string ok, string cancel)
        {
            Debug.Log("Alert: " + title + " | " + message + " [" + ok + "] [" + cancel + "]");
        }
    }
}
