using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// The level editor's script; the menu uses its level list helpers.
/// </summary>
public class constructor : MonoBehaviour
{
public static void ClearLoadScroll(GameObject scroll)
{
foreach(Transform t in scroll.transform)
{
Destroy(t.gameObject);
}
}

/// <summary>
/// One button per .lev file of the folder, in name order; a click sends method with the file's path
/// to the GUI object. Story levels past CurLevel are locked.
/// </summary>
public static void LoadLevelsList(string folder,GameObject scroll,GameObject button,string method,bool story,Color lock_color)
{
ClearLoadScroll(scroll);
GameObject gui=GameObject.FindGameObjectWithTag("GUI");
string[] files=Directory.GetFiles(folder,"*.lev");
System.Array.Sort(files,System.StringComparer.Ordinal);

for(int a=0;a<files.Length;a++)
{
string file=files[a];
GameObject o=Instantiate(button,scroll.transform);
o.transform.Find("name").GetComponent<Text>().text=Path.GetFileNameWithoutExtension(file);
o.GetComponent<Button>().onClick.AddListener(()=>gui.SendMessage(method,file));

if(story==true && a+1>PlayerPrefs.GetInt("CurLevel"))
{
o.GetComponent<Button>().interactable=false;
o.transform.Find("ico").GetComponent<Image>().color=lock_color;
}
}
}
}
