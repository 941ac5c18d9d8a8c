/*
 * Asset type, created from the "Zone" menu, that stores a zone's name, its id and a tunnel config
 * mapping string keys to string arrays.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Zone", menuName = "Zone")]
public class UIZoneData : ScriptableObject
{
    public string name;
    public int id;
    public Tunnel_Config tunnelConfig;


    
    [Serializable]
    public class Version_Tunnel_Code : SerializableDictionary.Storage<string[]> { }

    [Serializable]
    public class Tunnel_Config : SerializableDictionary<string, string[], Version_Tunnel_Code> { }

}
