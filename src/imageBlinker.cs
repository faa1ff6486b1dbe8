/*
 * Pulses the Image's color between color1 and color2, blending by the sine of a phase that
 * advances by speed radians per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class imageBlinker : MonoBehaviour
{
    public Color color1 = Color.white;
    public Color color2 = new Color();
    public float speed = 2;
    public float sinA;
    float a;
    // Update is called once per frame
    void Update()
    {
        a+=Time.deltaTime*speed;
        // Wrapping at pi keeps sinA within 0 to 1. With speed 2, each pulse takes about 1.57
        // seconds.
        if(a>Mathf.PI){
            a = 0;
        }
        sinA = Mathf.Sin(a);
        GetComponent<Image>().color = new Color(color1.r + ((color2.r-color1.r)*sinA),color1.g + ((color2.g-color1.g)*sinA),color1.b + ((color2.b-color1.b)*sinA),color1.a + ((color2.a-color1.a)*sinA));
    }
}
