/*
 * Holds one promoted game's name, icon sprite and Android and iOS links, filled in by Unity's
 * serialization of the private fields and exposed read-only through the properties.
 */
using System;
using UnityEngine;

[Serializable]
public class CrossPromotionGameData
{
    [SerializeField] private string _name;
    [SerializeField] private Sprite _sprite;
    [SerializeField] private string _androidURL;
    [SerializeField] private string _iOSURL;

    public string Name { get { return _name; } private set { _name = value; } }
    public Sprite Sprite { get { return _sprite; } private set { _sprite = value; } }
    public string AndroidURL { get { return _androidURL; } private set { _androidURL = value; } }
    public string IOSURL { get { return _iOSURL; } private set { _iOSURL = value; } }
}
