/*
 * Drives a floating on-screen stick. A press moves the stick under the pointer. A drag produces an
 * input vector clamped to length 1 and moves the knob, the first child, to match. A release clears
 * input and puts the stick back at its start position.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class joystick : MonoBehaviour
{
    public GameObject joystickObj;
    public float senstivity = 100;
    private bool dragging;
    public Vector2 input;
    private Vector2 defaultJoystickPos;
    private Vector2 startPos;
    void Start(){
        // Captured once as the home position that onUp restores.
        defaultJoystickPos = joystickObj.GetComponent<RectTransform>().position;
    }
    public void onDown(BaseEventData e){
        // onDrag ignores events until this flag is set.
        dragging = true;
        PointerEventData p = e as PointerEventData;
        startPos = p.position;
        joystickObj.transform.position = p.position;
        RectTransform joystickToMove = joystickObj.transform.GetChild(0).GetComponent<RectTransform>();
        input = Vector2.zero;
        joystickToMove.localPosition = Vector2.zero;

    }
    public void onDrag(BaseEventData e){
        PointerEventData p = e as PointerEventData;
        if(dragging){
            // The offset from the press point is divided by senstivity. At 100, a 50-pixel drag
            // right gives x 0.5, and any drag longer than 100 pixels is normalized to length 1.
            Vector2 value = new Vector2((p.position.x - startPos.x)/senstivity, (p.position.y - startPos.y)/senstivity);
            input = value.magnitude > 1 ? value.normalized : value;
            // The knob moves by input times half the stick's sizeDelta, so full input reaches the
            // rect's edge. For a 200×200 stick, input (0.5,0) gives 50.
            joystickObj.transform.GetChild(0).GetComponent<RectTransform>().localPosition = input*(joystickObj.GetComponent<RectTransform>().sizeDelta/2);

        }
    }
    public void onUp(BaseEventData e){
        dragging = false;
        input = Vector2.zero;
        joystickObj.GetComponent<RectTransform>().position = defaultJoystickPos;
        joystickObj.transform.GetChild(0).GetComponent<RectTransform>().localPosition = Vector2.zero;
    }
}
