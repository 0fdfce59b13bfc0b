// Stand-in for the Rewired input plug-in (ReInput, Player): written from the game's calls, not the plug-in.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        internal static StandInDevice device = new StandInDevice();
        static PlayerHelper helper = new PlayerHelper();

        /// <summary>
        /// This stub always returns true, unlike Rewired, where isReady stays false until Rewired
        /// has initialised.
        /// </summary>
        public static bool isReady { get { return true; } }
        public static PlayerHelper players { get { return helper; } }

        public static void SetAxis(string action, float value) { device.Set(action, value); }
        public static void SetButton(string action, bool down) { device.Set(action, down ? 1 : 0); }

        internal static void StandInEndFrame() { device.EndFrame(); }
        internal static void StandInReset() { device.Reset(); }

        public class PlayerHelper
        {
            List<Player> list = new List<Player>();
            public Player GetPlayer(int playerId)
            {
                while (list.Count <= playerId) list.Add(new Player(list.Count == 0 ? device : new StandInDevice()));
                return list[playerId];
            }
        }
    }

    // Player 0 reads the device the host sets; other players have none and read 0.
    public class Player
    {
        StandInDevice d;
        internal Player(StandInDevice device) { d = device; }
        public float GetAxis(string actionName) { return d.Get(actionName); }
        public bool GetButton(string actionName) { return d.Get(actionName) > 0; }
        public bool GetButtonDown(string actionName) { return d.Down(actionName); }
        public bool GetNegativeButtonDown(string actionName) { return d.NegDown(actionName); }
    }
}
