/*
 * Binds one game action to two InputAction slots. Each query looks at the slots in order, and the
 * first slot that fires decides the result.
 */
using UnityEngine;
namespace Valvara
{
	public class ActionMapping
	{
		private InputAction[] mInputActions;

		public ActionMapping(InputAction inputAction0, InputAction inputAction1)
		{
			mInputActions = new InputAction[2];
			mInputActions[0] = inputAction0;
			mInputActions[1] = inputAction1;
		}

		/// <summary>
		/// Makes new InputAction objects, so changing the copy leaves the source mapping untouched.
		/// </summary>
		public ActionMapping(ActionMapping actionMapping)
		{
			mInputActions = new InputAction[2];
			mInputActions[0] = new InputAction(actionMapping.mInputActions[0]);
			mInputActions[1] = new InputAction(actionMapping.mInputActions[1]);
		}

		public InputAction get(int i)
		{
			return mInputActions[i];
		}

		/// <summary>
		/// Clears every slot bound to the key, so one key can't drive this action twice.
		/// </summary>
		public void removeKey(KeyCode key)
		{
			for (int i = 0; i < mInputActions.Length; i++)
			{
				if (mInputActions[i].getKeyCode() == key)
				{
					mInputActions[i].clear();
				}
			}
		}

		public void removeAxis(InputAxis axis)
		{
			for (int i = 0; i < mInputActions.Length; i++)
			{
				if (mInputActions[i].getAxis() == axis)
				{
					mInputActions[i].clear();
				}
			}
		}

		/// <summary>
		/// Overwrites the existing slot objects instead of replacing them, so references handed out
		/// by get stay valid.
		/// </summary>
		public void copyFrom(ActionMapping actionMapping)
		{
			for (int i = 0; i < mInputActions.Length; i++)
			{
				mInputActions[i].copyFrom(actionMapping.mInputActions[i]);
			}
		}

		/// <summary>
		/// Returns the first positive slot value. For example, slot 0 idle (0) and slot 1 at 0.7
		/// gives 0.7. If no slot fires, the result is 0.
		/// </summary>
		public float getValue()
		{
			for (int i = 0; i < mInputActions.Length; i++)
			{
				float value = mInputActions[i].getValue();
				if (value > 0f)
				{
					return value;
				}
			}
			return 0f;
		}

		public bool KeyUp()
		{
			for (int i = 0; i < mInputActions.Length; i++)
			{
				if (mInputActions[i].KeyUp())
				{
					return true;
				}
			}
			return false;
		}

		public bool KeyDown()
		{
			for (int i = 0; i < mInputActions.Length; i++)
			{
				if (mInputActions[i].KeyDown())
				{
					return true;
				}
			}
			return false;
		}

		public int getActionCount()
		{
			return mInputActions.Length;
		}
	}
}
