/*
 * Pairs an action type with a default mapping and a separate working copy. The copy is made so
 * that changes to the current mapping leave the default intact, and every input query reads the
 * copy.
 */
using UnityEngine;
namespace Valvara
{
	public class KeyBinding
	{
		private ActionType mActionType;

		private ActionMapping mDefaultMapping;

		private ActionMapping mCurrentMapping;

		public KeyBinding(ActionType actionType, ActionMapping defaultMapping)
		{
			mActionType = actionType;
			mDefaultMapping = defaultMapping;
			mCurrentMapping = new ActionMapping(defaultMapping);
		}

		public float GetValue()
		{
			return mCurrentMapping.getValue();
		}

		public bool KeyDown()
		{
			return mCurrentMapping.KeyDown();
		}

		public bool KeyUp()
		{
			return mCurrentMapping.KeyUp();
		}
	}
}
