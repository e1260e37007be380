// Stand-in for the XInputDotNetPure pad library: GetState answers the state the host set for a pad;
// no pad is connected unless the host connects one.
using System.Collections.Generic;

namespace XInputDotNetPure
{
	public enum PlayerIndex { One, Two, Three, Four }
	public enum ButtonState { Released, Pressed }

	public struct GamePadDPad { public ButtonState Up, Down, Left, Right; }
	public struct GamePadButtons { public ButtonState B, Y; }
	public struct StickValue { public float X, Y; }
	public struct GamePadThumbSticks { public StickValue Left, Right; }

	public struct GamePadState
	{
		public bool IsConnected;
		public GamePadDPad DPad;
		public GamePadButtons Buttons;
		public GamePadThumbSticks ThumbSticks;
	}

	public static class GamePad
	{
		static Dictionary<PlayerIndex, GamePadState> states = new Dictionary<PlayerIndex, GamePadState>();
		public static GamePadState GetState(PlayerIndex index) => states.GetValueOrDefault(index);
		public static void SetState(PlayerIndex index, GamePadState state) => states[index] = state;
	}
}
