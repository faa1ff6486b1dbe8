/*
 * Animates a four-arm crosshair each frame. The arm images fade toward the visible flag and the
 * center fades toward active, and all five turn red while firing. The arm distance eases between
 * idle, walking and firing spreads, then setSpaces writes it to the arms' anchored positions.
 */
using UnityEngine.UI;
using UnityEngine;

public class crosshair : MonoBehaviour
{
    public bool active = true;
    public bool visible = true;
    public bool firing;
    public bool walking;
    public float minSpace = 30;
    public float maxSpace = 50;
    public float curSpace = 1;
    private float runningSpace;
    public RectTransform up;
    public RectTransform down;
    public RectTransform left;
    public RectTransform right;
    public Image center;
    void Update()
    {
        setImgVisible(up.GetComponent<Image>(), visible);
        setImgVisible(down.GetComponent<Image>(), visible);
        setImgVisible(left.GetComponent<Image>(), visible);
        setImgVisible(right.GetComponent<Image>(), visible);
        setImgVisible(center, active);
        float lastRunningSpace = runningSpace;
        // The walking spread moves 20% of the way per frame toward minSpace while walking and
        // toward zero otherwise. With the defaults, idle settles near 30 and walking near 60.
        runningSpace = Mathf.Lerp(runningSpace, walking ? minSpace : 0, 0.2f);
        // Firing aims at twice maxSpace (100 by default), otherwise minSpace; the walking spread
        // is taken out before the lerp and added after it, so it is not fed back.
        curSpace = Mathf.Lerp(curSpace - lastRunningSpace, firing ? maxSpace*2 : minSpace ,0.5f) + runningSpace;
        setSpaces();
    }
    private void setSpaces(){
        up.anchoredPosition = new Vector2(0,curSpace);
        down.anchoredPosition = new Vector2(0,-curSpace);
        left.anchoredPosition = new Vector2(-curSpace,0);
        right.anchoredPosition = new Vector2(curSpace,0);
    }
    private void setImgVisible(Image _img, bool visibility){
        // Green and blue drop to 0 while firing, which gives red. Alpha halves its gap to the
        // target each frame, so a hidden image fades out over several frames instead of vanishing
        // at once.
        _img.color = new Color(1,firing ? 0 : 1,firing ? 0 : 1 ,Mathf.Lerp(_img.color.a,visibility ? 1 : 0 , 0.5f));
    }

    /// <summary>
    /// Update rewrites the color of the four arm images and center every frame, so a color set here
    /// does not last on those images.
    /// </summary>
    public void changeColor(Color color){
        Image[] imgs = GetComponentsInChildren<Image>();
        foreach(Image i in imgs){
            i.color = color;
        }
    }
}
