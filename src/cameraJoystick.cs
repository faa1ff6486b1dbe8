/*
 * Turns pointer drags on a UI element into orbit input for a FreeLook camera. onDown records where
 * the press started, and each onDrag turns the movement since the previous event into a move
 * toward a target on both camera axes.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.EventSystems;
public class cameraJoystick : MonoBehaviour
{
    public float senstivityX = 100;
    public float senstivityY = 100;
    public CinemachineFreeLook cineCam;
    public Vector2 target;
    private Vector2 startPos;
    public void onDown(BaseEventData e)
    {
        PointerEventData p = e as PointerEventData;
        startPos = p.position;
    }
    public void onDrag(BaseEventData e)
    {
        PointerEventData p = e as PointerEventData;
        float xDis = p.position.x - startPos.x;
        float yDis = p.position.y - startPos.y;
        // Each event covers only 10% of the way to the target, so the axis changes by 0.1 × pixels
        // × sensitivity. At 100, a 4-pixel x drag moves the X axis by 40.
        target = new Vector2(cineCam.m_XAxis.Value + xDis * senstivityX, cineCam.m_YAxis.Value + yDis * senstivityY);
        cineCam.m_XAxis.Value = Mathf.Lerp(cineCam.m_XAxis.Value, target.x, 0.1f);
        cineCam.m_YAxis.Value = Mathf.Lerp(cineCam.m_YAxis.Value, target.y, 0.1f);
        startPos = p.position;
    }
}
