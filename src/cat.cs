using UnityEngine;

//Скрипт, в котором котик ведется себя
public class cat : MonoBehaviour 
{
	private bool game_start;
	private Collider[] colls;
	private Animation anim;
	private MeshRenderer[] mr;

	void Awake()
	{
		colls = GetComponentsInChildren<Collider>();
		anim = GetComponent<Animation>();
		mr = GetComponentsInChildren<MeshRenderer>();
	}
	
	/// <summary>
	/// Only BoxColliders go off at start. The other colliders stay active so the player can still
	/// touch the cat.
	/// </summary>
	void SaveStartPos()
	{
		//Выключаем колайдеры с типом BoxCollider
		for(int i=0;i<colls.Length;i++)
		{
			if(colls[i].GetType() == typeof(BoxCollider))
			{
				colls[i].enabled=false;	
			}
		}
		game_start=true;
	}
	//Возвращаем котика в исходное состояние
	void GoToStartPos()
	{
		game_start=false;
		// Turns every collider back on. A following SaveStartPos turns the box ones off again.
		ActivateCat(true);
	}

	//Вводим метод для обеспечения функционала, который нужно будет переиспользовать
	void ActivateCat(bool e)
	{
		for(int i=0;i<colls.Length;i++)
		{
			colls[i].enabled=e;	
		}

		anim.enabled = e;

		for(int i=0;i<mr.Length;i++)
		{
			mr[i].enabled = e;
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		// Collects only between SaveStartPos and GoToStartPos. The cat hides even when no
		// steam_atchvments exists.
		if(game_start && other.tag=="Player")
		{
			steam_atchvments sa = FindObjectOfType<steam_atchvments>();
			if(sa!=null)
			{sa.SetCat(this.gameObject.GetComponent<obj_id>());
				
			}

			ActivateCat(false);
		}	
	}
}
