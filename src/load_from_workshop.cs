/*
 * Drives one Workshop entry in the level list. Init copies a WorkshopItem's title, id, folder and
 * image address, and a coroutine then loads the preview image into the icon. Button handlers pass
 * subscribe, download, play and info requests to the scene's main_menu, naming the item by pid.
 * main_menu calls OnSubUnsib and ItemDowloaded to swap buttons and enable the entry. Awake must
 * run before Init, because Init writes into the child components that Awake looks up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Steamworks;
using XInputDotNetPure;

public class load_from_workshop : MonoBehaviour
{
public string img_URL;
public string info_url;
public string file_folder;
public string file_name;
Image ico_image;
GameObject wait_ico;

public PublishedFileId_t pid;

GameObject download_button;
GameObject subscrible_button;
GameObject unsubscrible_button;

Image level_ico;
Text name_text; 

main_menu main_menu_script;

void Awake()
{
// Children named name, subscrible, unsubscrible, download, ico and wait must exist, or Find
// returns null and the following GetComponent or gameObject access throws.
name_text=transform.Find("name").GetComponent<Text>();
subscrible_button=transform.Find("subscrible").gameObject;
unsubscrible_button=transform.Find("unsubscrible").gameObject;
download_button=transform.Find("download").gameObject;
main_menu_script=FindObjectOfType<main_menu>();
ico_image=transform.Find("ico").GetComponent<Image>();
wait_ico=transform.Find("wait").gameObject;
}


void Update()
{

}

public void Init(WorkshopItem wi)
{
img_URL=wi.img_url;
// A non-null folder means the item is already on disk, so the entry is unlocked before its other
// fields are copied.
if(wi.folder!=null)
{
ItemDowloaded(wi);
}

name_text.text=wi.title;
file_folder=wi.folder;
pid=wi.pid;
info_url=wi.info_url;
StartCoroutine(GetImage());
}

IEnumerator GetImage()
{
using ( WWW  www=new WWW(img_URL))
{
yield return www;

Texture2D t= www.texture;
Sprite s =Sprite.Create(t,new Rect(0,0,t.width,t.height),Vector2.zero);
ico_image.sprite=s;
wait_ico.SetActive(false);
}
}

public void LoadLevel()
{
main_menu_script.LoadLevelFromWorkshop(file_folder,file_name);
}

public void SubUnsub(int s)
{
main_menu_script.SubUnsub(s,pid);
}

public void Download()
{
main_menu_script.DowloadItem(pid);
}

public void OnSubUnsib(int s)
{
// Any positive s shows the unsubscribe button; zero or a negative value shows the subscribe
// button.
if(s>0) //subscrible
{
subscrible_button.SetActive(false);
unsubscrible_button.SetActive(true);
}
else
{
unsubscrible_button.SetActive(false);
subscrible_button.SetActive(true);
}
}

public void ItemDowloaded(WorkshopItem wi)
{

file_folder=wi.folder;
file_name=wi.file_name;
download_button.SetActive(false);
ico_image.color=Color.white;
GetComponent<Button>().interactable=true;
}

public void OpenInfoURL()
{
main_menu_script.OpenWorkshopItemInfoURL(pid);
}

}
