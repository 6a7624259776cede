// Stand-in for TouchScript (TouchScript.Gestures): a press gesture the host fires.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class PressGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Pressed;

        public void Press()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                Pressed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
