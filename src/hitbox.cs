/*
 * Tags a collider with a body-part category, and a static lookup maps each category to a fixed
 * damage value.
 */
using UnityEngine;

public class hitbox : MonoBehaviour
{
    public hitBoxType type;
    public enum hitBoxType{
        Head,
        Body,
        Arm,
        Forearm,
        Leg,
        Foreleg
    }
    /// <summary>
    /// Head gives 80, body 30, arm and leg 20, forearm and foreleg 15. The trailing 10 applies only
    /// to a value outside the six members, such as a cast integer.
    /// </summary>
    public static int getDamage(hitBoxType type){
        switch(type){
            case hitBoxType.Head:
                return 80;
            case hitBoxType.Body:
                return 30;
            case hitBoxType.Arm:
                return 20;
            case hitBoxType.Forearm:
                return 15;
            case hitBoxType.Leg:
                return 20;
            case hitBoxType.Foreleg:
                return 15;
        }
        return 10;
    }
}
