using UnityEngine;

/// <summary>
/// No behaviour; the component holds no state or logic.
/// </summary>
public class objectPool : MonoBehaviour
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
