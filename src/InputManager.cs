/*
 * Holds one shared set of input devices and answers each action query by asking every device in
 * turn, so any gamepad or the keyboard can drive menus. Devices are stored in m_devices under
 * consecutive integer keys starting at 0, and the index loops in the On overrides depend on that.
 * Update must run once per frame: it clears the last confirming device, adds any gamepads not yet
 * added plus the keyboard, then updates every device. A separate map assigns player numbers to
 * device keys, and registration and the disconnect checks work through that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    /// <summary>
    /// Handles input from the InputDevices.
    /// Keeps track of controllers, mouses, and keyboards.
    /// Also keeps track of how many to track for couch play ranges (for future games).
    /// </summary>
    public class InputManager : InputDevice
    {
        // singleton member
        static InputManager m_instance;
        // dictionary of devices
        Dictionary<int, InputDevice> m_devices;
        // dictionary of controllers currently has registered by the game
        Dictionary<int, int> m_currentRegisteredDevices;
        // dictionary of controllers that can be registered
        Dictionary<int, PlayerIndex> m_registerableControllers;
        // if the controllers are already registered
        Dictionary<int, Boolean> m_isControllerRegistered;

        // if the keyboard register should be in the game
        Boolean m_isKeyboardRegistered;

        /// <summary>
        /// Key of the device that last answered OnConfirm, or -1 when none has done so since the
        /// last Update.
        /// </summary>
        int m_lastConfirmPressed;

        // get an instance
        public static InputManager Instance
        {
            get
            {
                // Created on first access. The constructor is protected, so this property is the
                // way other classes obtain the instance.
                if (m_instance == null)
                {
                    m_instance = new InputManager();
                }

                return m_instance;
            }
        }

        // constructor
        protected InputManager()
        {
            m_lastConfirmPressed = -1;
            m_devices = new Dictionary<int, InputDevice>();
            m_currentRegisteredDevices = new Dictionary<int, int>();
            m_isKeyboardRegistered = false;

            m_registerableControllers = new Dictionary<int, PlayerIndex>();
            // Slots 0 to 3 map to the four gamepad player indexes, and
            // CheckToSeeIfNewControllerIsRegistered iterates over exactly these four.
            m_registerableControllers[0] = PlayerIndex.One;
            m_registerableControllers[1] = PlayerIndex.Two;
            m_registerableControllers[2] = PlayerIndex.Three;
            m_registerableControllers[3] = PlayerIndex.Four;

            m_isControllerRegistered = new Dictionary<int, Boolean>();
            m_isControllerRegistered[0] = false;
            m_isControllerRegistered[1] = false;
            m_isControllerRegistered[2] = false;
            m_isControllerRegistered[3] = false;
        }

        // mapping the controller number to an input device
        public InputDevice GetRegisteredDeviceNumber(int num)
        {
            // num is a player number, and the stored value is a device key into m_devices. Returns
            // null for a player with no registration.
            if (m_currentRegisteredDevices.ContainsKey(num))
            {
                return m_devices[m_currentRegisteredDevices[num]];
            }
            return null;
        }

        // get a device
        public InputDevice GetDevice(int num)
        {
            // Here num is a device key, and the device is returned only if some player is
            // currently registered to it; otherwise the result is null.
            if (m_currentRegisteredDevices.ContainsValue(num))
            {
                return m_devices[num];
            }
            return null;
        }

        // on a confirm
        public override bool OnConfirm()
        {
            // Walks keys 0 to Count-1 in order and stops at the first device that fires, so when
            // two devices press in the same frame the lower key wins and is recorded. The other On
            // overrides use the same first-match loop but do not record the device.
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnConfirm())
                {
                    m_lastConfirmPressed = i;
                    return true;
                }
            }
            return false;
        }

        public int GetLastConfirmPressed()
        {
            return m_lastConfirmPressed;
        }

        public override bool OnCancel()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnCancel())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnInteract()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnInteract())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnLaunch()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnLaunch())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnEscape()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnEscape())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnUp()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnUp())
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnDown()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                if (m_devices[i].OnDown())
                {
                    return true;
                }
            }
            return false;
        }

        protected Boolean IsControllerActivated(PlayerIndex index)
        {
            return true; // NOTE - always returns true, just incase xbox360 is plugged in late; we want all four allocated
        }

        public void ClearAndRegisterController(int desiredPlayerNumber, int currentInputDevice)
        {
            // Removes every existing player assignment first, so afterwards only
            // desiredPlayerNumber is registered.
            m_currentRegisteredDevices.Clear();
            m_currentRegisteredDevices[desiredPlayerNumber] = currentInputDevice;
        }

        // if it is disconnected
        public Boolean IsControllerDisconnected()
        {
            foreach (int key in m_currentRegisteredDevices.Keys)
            {
                // Each registered value must be a key present in m_devices, that is, from 0 up to
                // one less than the device count.
                if (!m_devices[m_currentRegisteredDevices[key]].IsConnected())
                {
                    return true;
                }
            }
            return false;
        }

        public List<string> GetDisconnectedPlayers()
        {
            List<string> names = new List<string>();
            foreach (int key in m_currentRegisteredDevices.Keys)
            {
                if (!m_devices[m_currentRegisteredDevices[key]].IsConnected())
                {
                    // Only player numbers 1 and 2 get a name, so a disconnected device registered
                    // under any other number adds nothing to the list.
                    if (key == 1)
                    {
                        names.Add("Player One");
                    }
                    else if (key == 2)
                    {
                        names.Add("Player Two");
                    }
                }
            }
            return names;
        }

        public void RegisterController(int desiredPlayerNumber, int currentInputDevice)
        {
            // Replaces any earlier device for that player number and leaves other players
            // untouched, so two players can map to the same device key.
            m_currentRegisteredDevices[desiredPlayerNumber] = currentInputDevice;
        }

        // checks to see if a controller is activated
        // automatically adds the controller
        protected void CheckToSeeIfNewControllerIsRegistered()
        {
            for (int i = 0; i < 4; i++)
            {
                // Since IsControllerActivated returns true, the first call adds all four gamepads
                // at keys 0 to 3 and the keyboard at key 4, and later calls add nothing.
                if (!m_isControllerRegistered[i] && IsControllerActivated(m_registerableControllers[i]))
                {
                    m_isControllerRegistered[i] = true;
                    // Using the current count as the new key keeps the keys consecutive from 0,
                    // which the index loops rely on.
                    m_devices[m_devices.Count] = new XboxInputDevice(m_registerableControllers[i]);
                }					
            }
            if (!m_isKeyboardRegistered)
            {
                m_isKeyboardRegistered = true;
                m_devices[m_devices.Count] = new KeyboardInputDevice();
            }
        }

        // main update for input manager
        public override void Update()
        {
            // Reset before the devices update, so GetLastConfirmPressed reflects only an OnConfirm
            // call made after this frame's Update.
            m_lastConfirmPressed = -1;
            CheckToSeeIfNewControllerIsRegistered();
            for (int i = 0; i < m_devices.Count; i++)
            {
                m_devices[i].Update();
            }
        }
    }
}
