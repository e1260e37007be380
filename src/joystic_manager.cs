using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// Lives across scenes and reads game pad one every frame for the ball and the camera.
/// </summary>
public class joystic_manager : MonoBehaviour
{
public bool game_pad_conected;
public GamePadState state;

void Awake()
{
DontDestroyOnLoad(gameObject);
}

void Update()
{
state=GamePad.GetState(PlayerIndex.One);
game_pad_conected=state.IsConnected;
}
}
