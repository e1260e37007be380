/*
 * While switched on, pulls every Rigidbody tagged metal inside its trigger toward its own
 * position. The force has a constant size whatever the distance, because the direction is
 * normalized. Bodies join the list on trigger entry and leave it on exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class magnet : MonoBehaviour
{
public float force=10.0f;
Vector3 rel_dir;

public List<Rigidbody> metals=new List<Rigidbody>();
bool is_on;

void Awake()
{

}

void On()
{
is_on=true;
}

void Off()
{
is_on=false;
}

void FixedUpdate()
{
if(is_on==true)
{
for(int a=0;a<metals.Count;a++)
{
rel_dir=transform.position-metals[a].transform.position;
metals[a].AddForce(rel_dir.normalized*force);
}
}
}

void OnTriggerEnter(Collider other)
{
if(other.CompareTag("metal"))
{
metals.Add(other.GetComponent<Rigidbody>());
}
}

void OnTriggerExit(Collider other)
{
if(other.CompareTag("metal"))
{
if(metals.Contains(other.GetComponent<Rigidbody>())==true)
{
metals.Remove(other.GetComponent<Rigidbody>());
}
}
}

}
