/*
 * Gives the object an id. A non-empty string is used as given, a null argument is stored as null,
 * and an empty string gets a random ten-character id of letters and digits. That random id is
 * regenerated until no obj_id in the scene already holds it.
 */
using UnityEngine;

public class obj_id : MonoBehaviour
{
public string id;

public void SetID(string i)
{
if(i==string.Empty)
{
string s=GenerateID();
while(CheckID(s)==true)
{
s=GenerateID();
}

id=s;
}
else
{
id=i;
}
}

bool CheckID(string id)
{
obj_id[] os=FindObjectsOfType<obj_id>();
for(int a=0;a<os.Length;a++)
{
if(os[a].id==id)
{
return true;
}
}

return false;
}

string GenerateID()
{
string chars="ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
char[] string_chars=new char[10];
System.Random random=new System.Random();

for(int a=0;a<string_chars.Length;a++)
{
string_chars[a]=chars[random.Next(chars.Length)];
}

return new string(string_chars);
}

}
