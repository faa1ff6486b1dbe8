using UnityEngine;

public class wall : MonoBehaviour
{


    /// <summary>
    /// Stores a height value.
    /// </summary>
    public float y;


    void Start()
    
        {

        }

    // Update is called once per frame
    void Update()
    {

    }
}
