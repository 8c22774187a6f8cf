/*
 * Builds a fixed table of default key bindings, one slot per ActionType value, and answers queries
 * against it. Each action gets a primary key, and the camera moves also get an arrow key as a
 * second input; GetCompositeAxis combines two actions into a signed axis value.
 */
using System;
using UnityEngine;

namespace Valvara.Manager
{
    public class KeyBindingManager : Singleton<KeyBindingManager>
    {
        /// <summary>
        /// Indexed by (int)ActionType, so the enum's values must run from 0 without gaps; any
        /// action the constructor does not map stays null.
        /// </summary>
        private KeyBinding[] mBindings = new KeyBinding[Enum.GetNames(typeof(ActionType)).Length];
        /// <summary>
        /// Some keys serve several actions, such as Q for RotateLeft and Comment, or X for Card and
        /// X; each action has its own slot, so later mappings do not replace earlier ones.
        /// </summary>
        public KeyBindingManager()
        {
            AddMapping(ActionType.CameraMoveBack, KeyCode.S, KeyCode.DownArrow);
            AddMapping(ActionType.CameraMoveForward, KeyCode.W, KeyCode.UpArrow);
            AddMapping(ActionType.CameraMoveLeft, KeyCode.A, KeyCode.LeftArrow);
            AddMapping(ActionType.CameraMoveRight, KeyCode.D, KeyCode.RightArrow);
            AddMapping(ActionType.RotateLeft, KeyCode.Q);
            AddMapping(ActionType.RotateRight, KeyCode.E);
            AddMapping(ActionType.GameMenu, KeyCode.Escape);
            AddMapping(ActionType.OneSpeed, KeyCode.Alpha1);
            AddMapping(ActionType.TwoSpeed, KeyCode.Alpha2);
            AddMapping(ActionType.Comment, KeyCode.Q);
            AddMapping(ActionType.Novel, KeyCode.E);
            AddMapping(ActionType.GoOut, KeyCode.Z);
            AddMapping(ActionType.Card, KeyCode.X);
            AddMapping(ActionType.Role, KeyCode.C);
            AddMapping(ActionType.Mail, KeyCode.F);
            AddMapping(ActionType.QuickState, KeyCode.V);
            AddMapping(ActionType.Space, KeyCode.Space);
            AddMapping(ActionType.Tab, KeyCode.Tab);
            AddMapping(ActionType.Alpha5, KeyCode.Alpha5);
            AddMapping(ActionType.Alpha4, KeyCode.Alpha4);
            AddMapping(ActionType.Alpha3, KeyCode.Alpha3);
            AddMapping(ActionType.Alpha2, KeyCode.Alpha2);
            AddMapping(ActionType.Alpha1, KeyCode.Alpha1);
            AddMapping(ActionType.R, KeyCode.R);
            AddMapping(ActionType.F, KeyCode.F);
            AddMapping(ActionType.Del, KeyCode.Delete);
            AddMapping(ActionType.X, KeyCode.X);
            AddMapping(ActionType.ScreenShot, KeyCode.K);
        }

        /// <summary>
        /// Single-key actions get KeyCode.None as their second input.
        /// </summary>
        void AddMapping(ActionType actionType, KeyCode key0)
        {
            mBindings[(int)actionType] = new KeyBinding(actionType, new ActionMapping(new InputAction(key0), new InputAction(KeyCode.None)));
        }

        void AddMapping(ActionType actionType, KeyCode key0, KeyCode key1)
        {
            mBindings[(int)actionType] = new KeyBinding(actionType, new ActionMapping(new InputAction(key0), new InputAction(key1)));
        }

        /// <summary>
        /// Returns the internal array itself, so changes made through it alter the live bindings.
        /// </summary>
        public KeyBinding[] GetBindings()
        {
            return mBindings;
        }

        public KeyBinding GetBinding(ActionType actionType)
        {
            return mBindings[(int)actionType];
        }

        /// <summary>
        /// The negative action is checked first and wins when both are active: negative 1 and
        /// positive 1 give -1. Only values above zero count; otherwise 0 is returned.
        /// </summary>
        public float GetCompositeAxis(ActionType negativeAction, ActionType positiveAction)
        {
            float value = GetBinding(negativeAction).GetValue();
            if (value > 0f)
            {
                return -value;
            }

            value = GetBinding(positiveAction).GetValue();
            if (value > 0f)
            {
                return value;
            }

            return 0f;
        }
    }
}
