using UnityEngine;

/// <summary>
/// Has no behaviour of its own. It works only as a component marker.
/// </summary>
public class ItemDead : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
