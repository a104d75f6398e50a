/*
 * Declares plain holders for per-scene terrain and detail distances and for ambient particle size
 * and emission ranges, plus a component with no members.
 */
using UnityEngine;
using System.Xml.Serialization;

class SceneSettings
{
    public bool sceneInitialized;
    public float detailObjectDistance;
    public float detailObjectDensity;
    public float treeDistance;
    public float nearTerrainPixelError;
    public float terrainTreesBillboardStart;
    public int maxMeshTrees;
}

class AmbientParticleSettings
{
    float minSize;
    float maxSize;
    float minEmission;
    float maxEmission;
}

class GameQualitySettings : MonoBehaviour
{
}
