/*
 * Declares enums for color channels, terrain shader detail levels and control texture actions.
 */
using UnityEngine;

public enum ColorChannels
{
    R,
    G,
    B,
    A
}

public enum RTPLodLevel
{
    POM_SoftShadows,
    POM_HardShadows,
    POM_NoShadows,
    PM,
    SIMPLE
}

public enum ReliefTerrainControlTexturesItems
{
    Compose,
    Acquire,
    Controlmaps
}
