/*
 * Rolls the player ball by pushing it along a camera-relative horizontal direction taken from keys
 * or a gamepad D-pad, caps its speed while it touches something, and plays a rolling sound scaled
 * by speed. Update builds the direction and FixedUpdate applies it, and both are skipped while
 * paused. Start and checkpoint positions are kept for respawning.
 */
using UnityEngine;

public class ball_control : MonoBehaviour {

	public float speed = 5;
	
	//Назначаем кнопки
	public KeyCode move_fwd = KeyCode.UpArrow;
	public KeyCode move_back = KeyCode.DownArrow;
	public KeyCode move_left = KeyCode.LeftArrow;
	public KeyCode move_right = KeyCode.RightArrow;
	public KeyCode alt_move_fwd = KeyCode.W;
	public KeyCode alt_move_back = KeyCode.S;
	public KeyCode alt_move_left = KeyCode.A;
	public KeyCode alt_move_right = KeyCode.D;
	
	public float max_velocity=10;

	private Rigidbody body;
	private Vector3 start_pos;
	private Vector3 check_point_pos;
	private GameObject camera_origin;
	private Vector3 input_axis;
	private Vector3 move_axis;

	private joystic_manager jm;
	private Vector3 game_pad_input_vector;

	private bool pause;
	private Vector3 pause_speed;
	private Vector3 pause_angular_speed;

	public bool can_fix_velocity;

	private AudioSource aud;
	private float vol;
	
	void Awake()
	{
		jm = FindObjectOfType<joystic_manager>();
		aud = transform.Find("roll_audio").GetComponent<AudioSource>();
		body = GetComponent<Rigidbody>();
		camera_origin = FindObjectOfType<orbit_camera>().gameObject;
	}
	
	void OnCollisionStay(Collision collision)
	{
		// This is set on every contact frame and cleared in OnCollisionExit, so FixedUpdate caps
		// the speed only while the ball touches something.
		can_fix_velocity = true;

		if (body.velocity.magnitude>0.1)
		{
			if(!aud.isPlaying)
			aud.Play();

			// At 4 units/s, vol is 0.8, which gives volume 0.08 and pitch 0.8; the pitch is then
			// held within 0.5 to 1.
			vol = 0.2f*body.velocity.magnitude;
			
			aud.volume = vol/10;
			aud.pitch = vol;

			if(aud.pitch<0.5f)
			aud.pitch=0.5f;

			if(aud.pitch>1)
			aud.pitch=1;
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		can_fix_velocity = false;
		aud.Stop();
	}

	public void SaveStartPos()
	{
		start_pos = transform.position;
		check_point_pos = start_pos;
	}
	
	public void GoToStartPos()
	{
		gameObject.GetComponent<MeshRenderer>().enabled = true;
		pause_speed = Vector3.zero;
		pause_angular_speed = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.velocity = Vector3.zero;
		body.position = start_pos;
		
		body.rotation = Quaternion.identity;
		
		// Resetting the checkpoint here makes a later GoToChecPoint return to the start.
		check_point_pos = start_pos;
	}
	
	public void GoToChecPoint()
	{
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.position = check_point_pos;
	}
	
	public void SetNewCheckPointPos(Vector3 p)
	{
		check_point_pos = p;
	}

	void Pause(bool p)
	{
		if(body==null)body = GetComponent<Rigidbody>();

		// Pausing stores the motion and makes the body kinematic so physics stops moving it;
		// unpausing restores the stored velocities.
		if(p)
		{
			pause = true;
			pause_speed = body.velocity;
			pause_angular_speed = body.angularVelocity;
			body.isKinematic = true;
		}
		else
		{
			pause = false;
			body.isKinematic = false;
			body.velocity = pause_speed;
			body.angularVelocity = pause_angular_speed;
		}
	}
	
	void Update ()
	{
		if(!pause)
		{
			Move();
			GamePadInput();

			// Keys and D-pad are summed before normalising, so the same direction on both adds no
			// extra force, and opposite inputs cancel to zero, which Normalize leaves at zero.
			move_axis = camera_origin.transform.TransformDirection(input_axis+game_pad_input_vector);
			move_axis.Normalize();
			
			// Projection comes after normalising, so a tilted camera shortens the push: with the
			// camera pitched down 30°, forward keeps about 0.87 of its length.
			move_axis = Vector3.ProjectOnPlane(move_axis, Vector3.up);
		}
	}
	
	void FixedUpdate () 
	{
		if(!pause)
		{
			body.AddForce(move_axis*speed);
			
			if(can_fix_velocity)
			body.velocity = Vector3.ClampMagnitude(body.velocity, max_velocity);
		}
	}
	
	/// <summary>
	/// Works on key-down and key-up edges, so the last key pressed on an axis wins, and releasing
	/// either key of that axis zeroes it even while the other is held.
	/// </summary>
	void Move()
	{
		if (Input.GetKeyDown(move_fwd) || Input.GetKeyDown(alt_move_fwd)) 
		{
			input_axis.z = -1;
		}	
		
		if (Input.GetKeyDown(move_back) || Input.GetKeyDown(alt_move_back)) 
		{
			input_axis.z = 1;
		}
		
		if (Input.GetKeyUp(move_fwd) || Input.GetKeyUp(move_back) || Input.GetKeyUp(alt_move_fwd) || Input.GetKeyUp(alt_move_back)) 
		{
			input_axis.z = 0;
		}
		
		if (Input.GetKeyDown(move_left) || Input.GetKeyDown(alt_move_left)) 
		{
			input_axis.x = 1;
		}

		if (Input.GetKeyDown(move_right) || Input.GetKeyDown(alt_move_right)) 
		{
			input_axis.x = -1;
		}
		
		if (Input.GetKeyUp(move_right) || Input.GetKeyUp(move_left) || Input.GetKeyUp(alt_move_right) || Input.GetKeyUp(alt_move_left)) 
		{
			input_axis.x = 0;
		}
		
	}

	/// <summary>
	/// On each axis the later check wins, so Up and Down together give z = 1 and Left and Right
	/// together give x = -1; an axis is zeroed only when both of its buttons are released.
	/// </summary>
	void GamePadInput()
	{
		if(jm.game_pad_conected)
		{
			if(jm.state.DPad.Up==XInputDotNetPure.ButtonState.Pressed)
			{
				game_pad_input_vector.z = -1;
			}

			if(jm.state.DPad.Down==XInputDotNetPure.ButtonState.Pressed)
			{
				game_pad_input_vector.z = 1;
			}

			if(jm.state.DPad.Up==XInputDotNetPure.ButtonState.Released && jm.state.DPad.Down==XInputDotNetPure.ButtonState.Released)
			{
				game_pad_input_vector.z = 0;
			}

			if(jm.state.DPad.Left==XInputDotNetPure.ButtonState.Pressed)
			{
				game_pad_input_vector.x = 1;
			}

			if(jm.state.DPad.Right==XInputDotNetPure.ButtonState.Pressed)
			{
				game_pad_input_vector.x = -1;
			}

			if(jm.state.DPad.Left==XInputDotNetPure.ButtonState.Released && jm.state.DPad.Right==XInputDotNetPure.ButtonState.Released)
			{
				game_pad_input_vector.x = 0;
			}
			

		}
	}
	

}
