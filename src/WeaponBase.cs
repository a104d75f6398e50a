using UnityEngine;

/// <summary>
/// Owner and Target are hidden from the inspector, so only code can assign them.
/// </summary>
public class WeaponBase : MonoBehaviour {

    //Кто стреляет
    [HideInInspector]
    public GameObject Owner;
    //В кого попал
    [HideInInspector]
    public GameObject Target;

    //Отскок
    public bool RigidbodyProjectile;
    //Вращение
    public Vector3 TorqueSpeedAxis;
    public GameObject TorqueObject;

    //В кого пуля может врезаться
    public string[] TargetTag = new string[] { "Enemy" };
}
