/*
 * Spawns a copy of obj at the child point after On plays its sound and particles. The copy appears
 * only once the effect ends, when PartsStop runs; PartsStop is the default message of
 * patricle_call. SaveStartPos and GoToStartPos switch play mode on and off, and GoToStartPos also
 * destroys every spawned copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class obj_generator : MonoBehaviour
{
public GameObject obj;
List<GameObject> created_objs=new List<GameObject>();
Transform point;
Transform root;
ParticleSystem parts;
bool can_play=true;
AudioSource aud;

bool game_on;

void Awake()
{
aud=GetComponent<AudioSource>();
parts=GetComponentInChildren<ParticleSystem>();
root=GameObject.FindGameObjectWithTag("root").transform;
point=transform.Find("point");
}

public void On()
{
if(can_play==true)
{
// Blocks retriggering until the particles stop (PartsStop).
can_play=false;
aud.Play();
parts.Play();
}
}

void PartsStop()
{
// Outside play mode the spawn is skipped.
if(game_on==true)
{
GameObject o=Instantiate(obj,point.position,point.rotation);
o.transform.SetParent(root);
created_objs.Add(o);
// SaveStartPos and then Pause(false) set the copy running, since scripts such as loader and
// phy_obj handle those messages.
o.SendMessage("SaveStartPos",SendMessageOptions.DontRequireReceiver);
o.SendMessage("Pause",false,SendMessageOptions.DontRequireReceiver);
}
can_play=true;
}

void SaveStartPos()
{
game_on=true;
}

void GoToStartPos()
{
game_on=false;
parts.Stop();
RemoveCreatedObjects();
}

void RemoveCreatedObjects()
{
for(int a=0;a<created_objs.Count;a++)
{
Destroy(created_objs[a]);
}
created_objs.Clear();
}
void Update()
{

}
}
