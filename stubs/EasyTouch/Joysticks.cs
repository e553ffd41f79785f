// Stand-in for EasyTouch Controls (ETC): the joystick control and ETCInput, in the global
// namespace as ETC has them. The host holds and releases a stick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ETCAxis
{
	public string name;
	public float axisValue;
	private ETCAxis() { }
	public ETCAxis(string name) { this.name = name; }
}

public class ETCJoystick : MonoBehaviour
{
	public ETCAxis axisX = new ETCAxis("Horizontal"), axisY = new ETCAxis("Vertical");
	public bool visible = true;
	public UnityEvent onMoveStart = new UnityEvent(), onMoveEnd = new UnityEvent(), onTouchUp = new UnityEvent();
	public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();

	private static readonly List<ETCJoystick> held = new List<ETCJoystick>();

	static ETCJoystick() { Engine.PhysicsStep += Step; }

	// Before Update each frame: every held stick reports its axes.
	private static void Step()
	{
		held.RemoveAll(s => !s);
		foreach (ETCJoystick s in held.ToArray())
			if (s.gameObject.activeInHierarchy) s.onMove.Invoke(new Vector2(s.axisX.axisValue, s.axisY.axisValue));
	}

	/// <summary>Host: a finger holds the (active) stick at this axis value; moves are raised each frame.</summary>
	internal static void HoldStick(ETCJoystick stick, Vector2 axis)
	{
		if (!stick || !stick.gameObject.activeInHierarchy) return;
		stick.axisX.axisValue = axis.x;
		stick.axisY.axisValue = axis.y;
		if (held.Contains(stick)) return;
		held.Add(stick);
		stick.onMoveStart.Invoke();
	}

	/// <summary>Host: the finger lets go: the axes return to zero and the end and up events are raised.</summary>
	internal static void ReleaseStick(ETCJoystick stick)
	{
		if (!held.Remove(stick)) return;
		stick.axisX.axisValue = stick.axisY.axisValue = 0f;
		if (!stick || !stick.gameObject.activeInHierarchy) return;
		stick.onMoveEnd.Invoke();
		stick.onTouchUp.Invoke();
	}
}

public static class ETCInput
{
	private static IEnumerable<ETCJoystick> Sticks() { return Engine.LiveObjects().SelectMany(g => g.GetComponents<ETCJoystick>()); }

	public static ETCJoystick GetControlJoystick(string ctrlName) { return Sticks().FirstOrDefault(s => s.name == ctrlName); }

	public static float GetAxis(string axisName)
	{
		foreach (ETCJoystick s in Sticks())
		{
			if (s.axisX.name == axisName) return s.axisX.axisValue;
			if (s.axisY.name == axisName) return s.axisY.axisValue;
		}
		return 0f;
	}
}
