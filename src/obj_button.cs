/*
 * Relays a click to the object tagged GUI: item buttons send ChoseObject with their own object,
 * category buttons send OpenCategory with their category number, and a missing receiver is
 * ignored.
 */
using UnityEngine;

public class obj_button : MonoBehaviour
{
public int obj_index;
GameObject main_obj;

public bool category_button;
public int category;

void Awake()
{
main_obj=GameObject.FindGameObjectWithTag("GUI");
}

public void Click()
{
if(category_button==false)
{
main_obj.SendMessage("ChoseObject",gameObject,SendMessageOptions.DontRequireReceiver);
}
else
{
main_obj.SendMessage("OpenCategory",category,SendMessageOptions.DontRequireReceiver);
}
}
}
