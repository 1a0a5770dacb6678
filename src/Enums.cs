/*
 * Door flags combine bitwise, e.g. Forward|Left is 5; LocationType lists kinds of location.
 */
using System;

[Serializable]
[Flags]
public enum LocationDoors
{
    Forward = 1,
    Backward = 2,
    Left = 4,
    Right = 8,
}

[Serializable]
public enum LocationType
{
    Start,
    Arena,
    Upgrade,
    EndRoom
}
