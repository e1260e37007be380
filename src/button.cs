/*
 * Switches a list of linked objects on or off by sending them On or Off messages when
 * non-kinematic rigidbodies enter its trigger, and swaps materials and plays a sound to show its
 * state. A plain button flips state on each new body. A triggered button takes the opposite of its
 * start state while any body is inside and returns to it when the last one leaves. StartSwitch
 * arms the trigger and GoToStartPos disarms it.
 */
using UnityEngine;
using System.Collections.Generic;

public class button : MonoBehaviour 
{
	public bool triggered;
	public bool is_on;
	public bool is_on_on_start;

	public List<SwitchObject> objs = new List<SwitchObject>();

	public bool need_change_materials=true;
	public Material on_material;
	public Material off_material;
	public Material on_light_material;
	public Material off_light_material;

	private MeshRenderer self_rend;
	private MeshRenderer trigger_light_rend;

	/// <summary>
	/// Holds the non-kinematic rigidbodies currently inside the trigger, each listed once.
	/// </summary>
	public List<Rigidbody> enter_index;

	private AudioSource aud;
	public AudioClip on_sound;
	public AudioClip off_sound;

	private Collider trigger;

	private bool pause;

	private GameObject my_button;

	void Awake()
	{
		aud = GetComponent<AudioSource>();
		if(need_change_materials)
		{
			self_rend = GetComponent<MeshRenderer>();
			
			if(triggered)
			trigger_light_rend = transform.Find("trigger_light").GetComponent<MeshRenderer>();
		}
		FindTrigger();
	}

	void FindTrigger()
	{
		// If several trigger colliders exist, the last one found is kept; if there are none,
		// trigger stays null.
		Collider[] colls = GetComponents<Collider>();

		for(int i=0;i<colls.Length;i++)
		{
			if(colls[i].isTrigger)
			{
				trigger=colls[i];
			}
		}
	}

	public void GetMyButton(GameObject g)
	{
		my_button = g;
	}

	void OnBecameVisible()
	{
		if(my_button!=null)
		{my_button.SetActive(true);
		
		}
	}

	void OnBecameInvisible()
	{
		if(my_button!=null)
		my_button.SetActive(false);
	}

	

	/// <summary>
	/// Sends each linked object its own stored start state and sets this button's state and look
	/// from is_on_on_start, without playing a sound.
	/// </summary>
	public void StartSwitch()
	{
		if(trigger!=null)
		{
			trigger.enabled = true;
		}

		for(int i=0;i<objs.Count;i++)
		{
			if(objs[i].obj!=null)
			{
				if(objs[i].is_on)
				{
					objs[i].obj.SendMessage("On", SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					objs[i].obj.SendMessage("Off", SendMessageOptions.DontRequireReceiver);
				}
				
			}
			else
			{
				// Stepping i back keeps the loop on the entry that slid into the removed slot.
				objs.Remove(objs[i]);
				i--;
			}
		}

		if(is_on_on_start)
		{
			is_on=true;
			if(need_change_materials)
			{
				self_rend.material = on_material;	
				if(triggered)
				trigger_light_rend.material = on_light_material;
			}
		}
		else
		{
			is_on=false;
			if(need_change_materials)
			{
				self_rend.material = off_material;
				if(triggered)
				trigger_light_rend.material = off_light_material;
			}
		}
	}

	/// <summary>
	/// Shows the off look without messaging linked objects or playing a sound.
	/// </summary>
	void GoToStartPos()
	{
		if(trigger!=null)
		{
			trigger.enabled = false;
		}

		enter_index.Clear();

		is_on=false;
		if(need_change_materials)
		{
			self_rend.material = off_material;
			if(triggered)
			trigger_light_rend.material = off_light_material;
		}
	}

	void Update()
	{

		if(enter_index.Count>0)
		{
			for(int i=0;i<enter_index.Count;i++)
			{
				if(enter_index[i]==null)
				{
					enter_index.RemoveAt(i);
				}
			}

			// This point is reached when the remaining bodies vanished without an exit event, and
			// the state then flips once.
			if(enter_index.Count==0)
			{
				if(is_on)
				{
					OffObjects();
				}
				else
				{
					OnObjects();
				}
			}
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		Rigidbody rb = other.GetComponent<Rigidbody>();
		 
		if(rb!=null)
		{
			if(!rb.isKinematic)
			{
				if(!enter_index.Contains(rb))
				{
					enter_index.Add(rb);

					if(!triggered)
					{
						// A button that starts off is turned on by a first body and turned off
						// again by a second.
						if (enter_index.Count>0)
						{
							if(is_on)
							{
								OffObjects();
							}
							else
							{
								OnObjects();
							}
						}
					}
					else
					{
						// Every new body re-sends the opposite of the start state, and
						// OnTriggerExit restores the start state once the list is empty.
						if(!is_on_on_start)
						{
							OnObjects();
						}
						else
						{
							OffObjects();
						}
					}

					
				}
			
			}
		}
	}

	void OnTriggerExit(Collider other) 
	{
		Rigidbody rb = other.GetComponent<Rigidbody>();
		 
		if(rb!=null)
		{
			if(!rb.isKinematic)
			{
				// Remove does nothing for a body that is not listed.
				enter_index.Remove(rb);
				if(triggered && enter_index.Count==0)
				{
					if(!is_on_on_start)
					{
						OffObjects();
					}
					else
					{
						OnObjects();
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends On to every linked object whatever its stored is_on, and prunes entries whose object
	/// is gone.
	/// </summary>
	void OnObjects()
	{
		aud.clip = on_sound;
		aud.Play();

		is_on=true;
		if(need_change_materials)
		{
			self_rend.material = on_material;
			if(triggered)
			trigger_light_rend.material = on_light_material;
		}

		for(int i=0;i<objs.Count;i++)
		{
			if(objs[i].obj!=null)
			{
				objs[i].obj.SendMessage("On", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				objs.Remove(objs[i]);
				i--;
			}
		}
	}

	void OffObjects()
	{
		aud.clip = off_sound;
		aud.Play();

		is_on=false;
		if(need_change_materials)
		{
			self_rend.material = off_material;
			if(triggered)
			trigger_light_rend.material = off_light_material;
		}
		for(int i=0;i<objs.Count;i++)
		{
			if(objs[i].obj!=null)
			{
				objs[i].obj.SendMessage("Off", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				objs.Remove(objs[i]);
				i--;
			}
		}
	}

	//Находим в сцене объекты с нужными id
	public void GetObjsByIds()
	{
		// Links each entry to a scene object whose obj_id has the same id. If several match, the
		// last one found wins, and an entry with no match keeps its current obj.
		var objs_in_scene = FindObjectsOfType<obj_id>();

		for(int i=0;i<objs_in_scene.Length;i++)
		{
			for(int j=0;j<objs.Count;j++)
			{
				if(objs[j].id==objs_in_scene[i].id)
				{
					objs[j].obj = objs_in_scene[i].gameObject;
				}
			}
		}
	}
}

//Объект, которым управляет кнопка
[System.Serializable]
public class SwitchObject
{
	public GameObject obj;
	public string id;
	/// <summary>
	/// The state that StartSwitch sends to obj.
	/// </summary>
	public bool is_on;
}
