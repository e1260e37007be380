/*
 * SaveStartPos stores a body's start pose, and GoToStartPos restores that pose with all motion
 * cleared. With use_physics, Pause makes the body kinematic and keeps its velocities, then
 * restores them on resume. FixedUpdate wakes any non-kinematic body every physics step, so it does
 * not fall asleep.
 */
using UnityEngine;

public class phy_obj : MonoBehaviour
{
Rigidbody body;
Vector3 start_pos;
Quaternion start_rot;

public bool use_physics;

Vector3 pause_speed;
Vector3 pause_angular_speed;

void Awake()
{
body=GetComponent<Rigidbody>();
}

void Pause(bool p)
{
if(use_physics==true)
{
if(p==true)
{
pause_speed=body.velocity;
pause_angular_speed=body.angularVelocity;
body.isKinematic=true;
}
else
{
body.isKinematic=false;
body.velocity=pause_speed;
body.angularVelocity=pause_angular_speed;
}
}
}

void FixedUpdate()
{
if(body.isKinematic==false)
{
body.WakeUp();
}
}

void SaveStartPos()
{
start_pos=transform.position;
start_rot=transform.rotation;
}

void GoToStartPos()
{
transform.position=start_pos;
transform.rotation=start_rot;

pause_speed=Vector3.zero;
pause_angular_speed=Vector3.zero;

body.velocity=Vector3.zero;
body.angularVelocity=Vector3.zero;
}
}
