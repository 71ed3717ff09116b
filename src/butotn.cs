using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no fields or behaviour; attaching it to an object changes nothing.
/// </summary>
public class butotn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
