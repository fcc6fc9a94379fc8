using UnityEngine;

public class Gravitron : MonoBehaviour 
{
private static Gravitron _instance;

public static Gravitron instance
{
get
{
// The first scene Gravitron found is cached. While none exists, the search runs again on each
// access.
if(_instance == null)
{
_instance = FindObjectOfType<Gravitron>();
}
return _instance;
}
}

// Use this for initialization
void Start () 
{
}

// Update is called once per frame
void Update () 
{
}
}
