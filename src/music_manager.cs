/*
 * Survives scene loads and, when a scene loads, switches its single AudioSource to the menu track,
 * the editor track or a random level track, chosen by scene name. In story_level, Update picks
 * another random level track whenever the current one ends, so level music keeps playing in
 * shuffled order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class music_manager : MonoBehaviour
{
AudioSource aud;
public AudioClip main_menu_music;
public AudioClip constructor_music;
public AudioClip[] levels_misics;

string cur_scene_name=string.Empty;

void Awake()
{
DontDestroyOnLoad(gameObject);
aud=GetComponent<AudioSource>();
SceneManager.sceneLoaded+=LoadedScene;
}

void LoadedScene(Scene s,LoadSceneMode m)
{
cur_scene_name=s.name;
if(s.name=="main_menu")
{
aud.Stop();
aud.clip=main_menu_music;
aud.Play();
}

if(s.name=="constructor")
{
aud.Stop();
aud.clip=constructor_music;
aud.Play();
}

if(s.name=="story_level")
{
aud.Stop();
aud.clip=levels_misics[Random.Range(0,levels_misics.Length)];
aud.Play();
}
}
void Update()
{
if(cur_scene_name=="story_level" && aud.isPlaying==false)
{
aud.clip=levels_misics[Random.Range(0,levels_misics.Length)];
aud.Play();
}
}
}
