/*
 * Only holds two particle system references; it defines no behaviour itself.
 */
using UnityEngine;

public class EndLevelStar : MonoBehaviour {
    public ParticleSystem Trail;
    public ParticleSystem End;
}
