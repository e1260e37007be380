/*
 * Orbits a child camera around a target point. The rig lerps toward target_point, its Euler angles
 * come from mouse and right-stick input, and the child's local z offset sets the distance. When
 * locked, the point follows the object tagged Player; when unlocked, keys and a middle-mouse drag
 * move it freely. StartGame switches between the two modes, saving the editor position on entry
 * and returning to it on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using XInputDotNetPure;

public class orbit_camera : MonoBehaviour
{
 public Transform target;     // The usual target (ie. the player)
 public Vector3 target_point;
 public float speed=20;       // How fast the camera will catch up to its target position
 public float move_speed;
 public bool locked=true;
 public float min_dist=3;     // The minimum distance to the target
 public float max_dist=20;    // The maximum distance to the target
 public float max_angle=80;   // The maximum angle on the x axis (ie. how high we can go)
 public float min_angle=-40;  // The lowest angle on the x axis (ie. how low we can go)
 public float zoom_speed=1;

 public bool can=true;

Transform cam;
float cursor_value;

 public Vector3 dist;        // This stores our distance to our target
 public Vector3 angle;   // This stores our angle

 public float speed_rot;

 public float scrool_speed=0.1f; // How fast we move through the zoom

Vector3 saved_editor_pos;

 void Awake()
 {
jm=FindObjectOfType<joystic_manager>();
 target=GameObject.FindGameObjectWithTag("Player").transform;
target_point=target.position;
cam=transform.Find("camera");
// Starting distance; Update clamps it to min_dist..max_dist on the first frame.
dist.z=7.64f;
 }

public void ResetCamera()
{
target=GameObject.FindGameObjectWithTag("Player").transform;
target_point=target.position;
}

public void SetNewTargetPoint(Vector3 point)
{
target_point=point;
}

void LockCam(bool b)
{
locked=b;
}

int fingers_num=0;

Vector3 mouse_pos;
Vector3 old_mouse_pos;
Vector3 delta_pos;
public Texture2D norm_cursor;
public Texture2D hand_cursor;

bool in_game;

public void StartGame(bool s)
{
in_game=s;
if(s==true)
{
saved_editor_pos=transform.position;
ResetCamera();
locked=true;
}
else
{
locked=false;
SetNewTargetPoint(saved_editor_pos);
}
}

joystic_manager jm;
Vector3 game_pad_input_vector;

void GamePadInput()
{
if(jm.game_pad_conected==true)
{
// Stick X drives yaw (angle.y) and stick Y drives pitch (angle.x); B raises and Y lowers dist.z by
// 3 units per second.
game_pad_input_vector.z=jm.state.ThumbSticks.Right.X;
game_pad_input_vector.x=jm.state.ThumbSticks.Right.Y;

if(jm.state.Buttons.B==ButtonState.Pressed)
{
dist.z+=3.0f*Time.deltaTime;
}

if(jm.state.Buttons.Y==ButtonState.Pressed)
{
dist.z-=3.0f*Time.deltaTime;
}




}

}

bool pause;
public void SetPause(bool p)
{
pause=p;
}

 void Update()
 {
if(target!=null)
{
if(locked==true)
{
target_point=target.position;
}
else
{
		if(Input.GetKey("down") || Input.GetKey(KeyCode.S))
		{
		// Unscaled time keeps free movement working whatever Time.timeScale is, including zero.
		target_point+=transform.forward*move_speed*Time.unscaledDeltaTime;
		}

		if(Input.GetKey("up")|| Input.GetKey(KeyCode.W))
		{
		target_point-=transform.forward*move_speed*Time.unscaledDeltaTime;
		}

		if(Input.GetKey("left")|| Input.GetKey(KeyCode.A))
		{
		target_point+=transform.right*move_speed*Time.unscaledDeltaTime;
		}

		if(Input.GetKey("right")|| Input.GetKey(KeyCode.D))
		{
		target_point-=transform.right*move_speed*Time.unscaledDeltaTime;
		}

mouse_pos=Input.mousePosition;

if(Input.GetMouseButtonDown(2))
{
old_mouse_pos=mouse_pos;
}
if(Input.GetMouseButton(2))
{
delta_pos=(mouse_pos-old_mouse_pos)*Time.unscaledDeltaTime;
old_mouse_pos=mouse_pos;
}
if(Input.GetMouseButtonUp(2))
{
delta_pos=Vector2.zero;
}


	}

// Converts the screen delta to world space: mouse x maps to transform.right, and mouse y maps,
// inverted, to transform.up.
delta_pos=transform.right*delta_pos.x+transform.up*-delta_pos.y;
target_point+=delta_pos;

// With speed 20 at 60 fps, the rig covers a third of the remaining gap each frame; a factor of 1
// or more snaps it straight to the point.
transform.position=Vector3.Lerp(transform.position,target_point,speed*Time.deltaTime);

// Mouse look and scroll are ignored while the pointer is over UI; in the editor, turning needs the
// right button held, while in play it is always active.
if(can==true && EventSystem.current.IsPointerOverGameObject()==false)
{
	if(Input.GetMouseButton(1) && in_game==false )
	{
	 angle.x += Input.GetAxis("Mouse Y")*speed_rot;
	 angle.y += Input.GetAxis("Mouse X")*speed_rot;
	}

	if(in_game==true )
	{
	angle.x += Input.GetAxis("Mouse Y")*speed_rot;
	 angle.y += Input.GetAxis("Mouse X")*speed_rot;
	}

dist.z-=Input.mouseScrollDelta.y;
}
GamePadInput();

// Stick input is applied after mouse input at a fifth of speed_rot, and both are clamped together
// below.
angle.x-=game_pad_input_vector.x*speed_rot*0.2f;
angle.y-=game_pad_input_vector.z*speed_rot*0.2f;


// Only pitch is clamped, to min_angle..max_angle (-40 to 80 by default); yaw has no limit.
if(angle.x>max_angle){angle.x=max_angle;}
if(angle.x<min_angle){angle.x=min_angle;}
transform.eulerAngles=angle;

if(dist.z>max_dist){dist.z=max_dist;}
if(dist.z<min_dist){dist.z=min_dist;}
cam.localPosition=dist;

}
else
{
// Without a target, the Player is searched for again, and all camera movement waits until a target
// is set.
FindNewTarget();
}
}

void FindNewTarget()
{
target=GameObject.FindGameObjectWithTag("Player").transform;
}
}
