using UnityEngine;

public class check_point_trigger : MonoBehaviour {

	private GameObject main_gui;
	private GameObject hologram;
	private AudioSource aud;

	// Use this for initialization
	void Awake () 
	{
		aud = GetComponent<AudioSource>();
		hologram = transform.Find("hologram").gameObject;
		hologram.SetActive(false);

		main_gui = GameObject.FindGameObjectWithTag("GUI");
	}
	
	public void SetActiveHologram(bool e)
	{
		hologram.SetActive(e);
	}
	
	//Устанавливаем новый чекпоинт
	void OnTriggerEnter(Collider other) 
	{
		if(other.tag=="Player")
		{
			SetActiveHologram(true);
			aud.Play();
			// The respawn point is the hologram's position, not the trigger's; the ball that entered
			// keeps it.
			other.SendMessage("SetNewCheckPointPos", hologram.transform.position, SendMessageOptions.DontRequireReceiver);

			// Only the most recently entered checkpoint keeps its hologram.
			check_point_trigger[] cpt = FindObjectsOfType<check_point_trigger>();

			//Сбрасываем голограммы у чекпоинтов кроме активного
			for(int i=0;i<cpt.Length;i++)
			{
				if(cpt[i]!=this)
				{
					cpt[i].SetActiveHologram(false);
				}
			}
		}	
	}

	//Вызываем, когда надо сбросить чекпоинты
	public void ResetCheckpoint()
	{
		SetActiveHologram(false);
	}
}
