// Stand-in for the touch-joystick asset's EasyJoystick component: src/ calls none of its members.
using UnityEngine;

public class EasyJoystick : MonoBehaviour {
}
