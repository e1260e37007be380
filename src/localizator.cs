/*
 * Selects the lang and objs_lang string arrays. With auto set, English is used unless the system
 * language is Russian; otherwise lang_tupe decides, and any other value leaves the arrays
 * unchanged. The object survives scene loads.
 */
using UnityEngine;

public class localizator : MonoBehaviour
{
public string[] lang;
public string[] objs_lang;

public string[] rus;
public string[] rus_objs;

public string[] en;
public string[] en_objs;

public bool auto=true;

public string lang_tupe="en";

GameObject all_gui;


void Awake()
{
DontDestroyOnLoad(gameObject);

if(auto==true)
{
lang=en;
objs_lang=en_objs;
lang_tupe="en";
if(Application.systemLanguage==SystemLanguage.Russian)
{
lang=rus;
objs_lang=rus_objs;
lang_tupe="rus";
}
}
else
{

if(lang_tupe=="rus")
{
lang=rus;
objs_lang=rus_objs;
}

if(lang_tupe=="en")
{
lang=en;
objs_lang=en_objs;
}
}
}
}
