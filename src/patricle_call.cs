/*
 * Passes a particle system's stop callback on as a message named void_name, PartsStop by default,
 * to target; when parent is set, target becomes the parent object in Awake.
 */
using UnityEngine;

public class patricle_call : MonoBehaviour
{
public GameObject target;
public bool parent;
public string void_name="PartsStop";

void Awake()
{
if(parent==true)
{
target=transform.parent.gameObject;
}
}

void Update ()
{

}

public void OnParticleSystemStopped()
{
target.SendMessage(void_name,SendMessageOptions.DontRequireReceiver);
}
}
