/*
 * Holds per-object values set in the inspector: icon, category, name index, and flags for hiding,
 * scaling, rotating, deleting and duplicating.
 */
using UnityEngine;

public class obj_info : MonoBehaviour
{
public bool hide;
public Sprite ico;
public int category;
public int name_index;
public bool scalable;
public bool rotatable;
public bool deletable=true;
public bool can_duplicate=true;

void Start()
{

}

void Update ()
{

}
}
