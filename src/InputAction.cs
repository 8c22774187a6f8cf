/*
 * Holds one input binding, either a keyboard or joystick key or one half of a joystick axis, and
 * reads its current state from Unity's Input. Values are always in the range 0 to 1. A key reads
 * as 0 or 1, and an axis reads as the clamped magnitude in its direction. The setters clear the
 * other kind of binding, so after setKey or setAxis only one kind is bound.
 */
using UnityEngine;
namespace Valvara
{
	public class InputAction
	{
		private KeyCode mKeyCode;

		private InputAxis mAxis;

		public InputAction(InputAction action)
		{
			mKeyCode = action.mKeyCode;
			mAxis = action.mAxis;
		}

		/// <summary>
		/// Only the key is set here, and the axis keeps its default value.
		/// </summary>
		public InputAction(KeyCode keyCode)
		{
			mKeyCode = keyCode;
		}

		public InputAction(InputAxis axis)
		{
			mAxis = axis;
		}

		public KeyCode getKeyCode()
		{
			return mKeyCode;
		}

		public InputAxis getAxis()
		{
			return mAxis;
		}

		public void setKey(KeyCode keyCode)
		{
			mKeyCode = keyCode;
			mAxis = InputAxis.None;
		}

		public void setAxis(InputAxis axis)
		{
			mKeyCode = KeyCode.None;
			mAxis = axis;
		}

		public void clear()
		{
			mKeyCode = KeyCode.None;
			mAxis = InputAxis.None;
		}

		/// <summary>
		/// A whitelist of bindable keys. The range checks depend on Unity's KeyCode values being
		/// contiguous from A to Z, Alpha0 to Alpha9, Keypad0 to Keypad9, F1 to F8 and
		/// JoystickButton0 to JoystickButton19.
		/// </summary>
		public static bool isValidKey(KeyCode keyCode)
		{
			if ((keyCode >= KeyCode.A && keyCode <= KeyCode.Z) || (keyCode >= KeyCode.Alpha0 && keyCode <= KeyCode.Alpha9) || (keyCode >= KeyCode.Keypad0 && keyCode <= KeyCode.Keypad9) || (keyCode >= KeyCode.F1 && keyCode <= KeyCode.F8) || (keyCode >= KeyCode.JoystickButton0 && keyCode <= KeyCode.JoystickButton19) || keyCode == KeyCode.Tab || keyCode == KeyCode.Plus || keyCode == KeyCode.Minus || keyCode == KeyCode.LeftBracket || keyCode == KeyCode.RightBracket || keyCode == KeyCode.KeypadPlus || keyCode == KeyCode.KeypadMinus || keyCode == KeyCode.KeypadDivide || keyCode == KeyCode.KeypadMultiply || keyCode == KeyCode.KeypadPeriod || keyCode == KeyCode.Equals || keyCode == KeyCode.Delete || keyCode == KeyCode.Backspace || keyCode == KeyCode.LeftArrow || keyCode == KeyCode.RightArrow || keyCode == KeyCode.UpArrow || keyCode == KeyCode.DownArrow)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Splits each raw axis into two one-sided values. For example, a raw JoystickX of -0.6
		/// gives JoystickXNegative 0.6 and JoystickXPositive 0, because the negated or raw value is
		/// clamped to the range 0 to 1. Unknown axes give 0.
		/// </summary>
		public static float getAxis(InputAxis axis)
		{
			switch (axis)
			{
			case InputAxis.JoystickXNegative:
				return Mathf.Clamp01(0f - Input.GetAxisRaw("JoystickX"));
			case InputAxis.JoystickXPositive:
				return Mathf.Clamp01(Input.GetAxisRaw("JoystickX"));
			case InputAxis.JoystickYNegative:
				return Mathf.Clamp01(0f - Input.GetAxisRaw("JoystickY"));
			case InputAxis.JoystickYPositive:
				return Mathf.Clamp01(Input.GetAxisRaw("JoystickY"));
			case InputAxis.JoystickAxis3Negative:
				return Mathf.Clamp01(0f - Input.GetAxisRaw("JoystickAxis3"));
			case InputAxis.JoystickAxis3Positive:
				return Mathf.Clamp01(Input.GetAxisRaw("JoystickAxis3"));
			case InputAxis.JoystickAxis4Negative:
				return Mathf.Clamp01(0f - Input.GetAxisRaw("JoystickAxis4"));
			case InputAxis.JoystickAxis4Positive:
				return Mathf.Clamp01(Input.GetAxisRaw("JoystickAxis4"));
			case InputAxis.JoystickAxis5Negative:
				return Mathf.Clamp01(0f - Input.GetAxisRaw("JoystickAxis5"));
			case InputAxis.JoystickAxis5Positive:
				return Mathf.Clamp01(Input.GetAxisRaw("JoystickAxis5"));
			default:
				return 0f;
			}
		}

		public float getValue()
		{
			// A bound key takes priority, and the axis is read only when no key is set.
			if (mKeyCode != KeyCode.None)
			{
				if (Input.GetKey(mKeyCode))
				{
					return 1f;
				}
				return 0f;
			}
			if (mAxis != InputAxis.None)
			{
				return getAxis(mAxis);
			}
			return 0f;
		}

		/// <summary>
		/// Axis bindings never report a press or a release here. Only keys do.
		/// </summary>
		public bool KeyDown()
		{
			if (mKeyCode != KeyCode.None)
			{
				return Input.GetKeyDown(mKeyCode);
			}
			return false;
		}

		public bool KeyUp()
		{
			if (mKeyCode != KeyCode.None)
			{
				return Input.GetKeyUp(mKeyCode);
			}
			return false;
		}

		public void copyFrom(InputAction inputAction)
		{
			mKeyCode = inputAction.mKeyCode;
			mAxis = inputAction.mAxis;
		}
	}
}
