/*
 * Slides a child Rigidbody back and forth along a local axis between the min and max offsets from
 * its saved start position. It waits stay_time seconds at each end with its sound stopped.
 * SaveStartPos starts the cycle, GoToStartPos resets it, and Pause freezes the movement.
 */
using UnityEngine;
using XInputDotNetPure;

public class loader : MonoBehaviour
{
Rigidbody floor;
Vector3 start_pos;
public Vector3 axis;
public float max;
Vector3 floor_pos;

float pos;
int dir=-1;
public float min=-8.0f;
public float speed=3.0f;
public int direction=-1;

float stay_timer=0;
public float stay_time=2.0f;
bool stay;

bool is_on;
bool pause;
AudioSource aud;

void Awake()
{
aud=GetComponentInChildren<AudioSource>();
floor=GetComponentInChildren<Rigidbody>();
}

void SaveStartPos()
{
start_pos=floor.position;
floor_pos=start_pos;
is_on=true;
dir=direction;
}

void GoToStartPos()
{
aud.Stop();
is_on=false;
pos=0;
dir=direction;
stay=false;
stay_timer=0;
floor_pos=start_pos;
floor.position=start_pos;
}

void Pause(bool p)
{
if(p==true)
{
aud.Pause();
}
else
{
if(is_on==true && stay==false)
{
aud.Play();
}
}
pause=p;
}

void On()
{
is_on=true;
}

void Off()
{
is_on=false;
}

void Update()
{
if(is_on==true && pause==false)
{
if(stay==false)
{
if(dir==-1)
{
// With the defaults, speed 3 and min -8, the floor takes about 2.7 seconds to reach the lower end,
// then waits 2 seconds before heading toward max.
pos+=dir*speed*Time.deltaTime;
if(pos<=min)
{
pos=min;
stay=true;
aud.Stop();
dir=1;
}
floor.MovePosition(floor_pos+transform.TransformDirection(axis)*pos);
}

if(dir==1)
{
pos+=dir*speed*Time.deltaTime;
if(pos>=max)
{
pos=max;
stay=true;
aud.Stop();
dir=-1;
}
floor.MovePosition(floor_pos+transform.TransformDirection(axis)*pos);
}
}
else
{
stay_timer+=Time.deltaTime;
if(stay_timer>=stay_time)
{
aud.Play();
stay_timer=0;
stay=false;
}

}

}


}
}
