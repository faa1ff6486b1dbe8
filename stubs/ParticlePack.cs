// Stand-in for ExtinguishableFire of Unity's particle pack, which can't be had here.
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public void Extinguish()
    {
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            ps.Stop();
    }
}
