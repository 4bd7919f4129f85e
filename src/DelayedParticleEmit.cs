/*
 * Turns the particle emitter's emission on after delayStartTime seconds and off after delayEndTime
 * seconds, using this object's own emitter if none is assigned.
 */
using UnityEngine;

class DelayedParticleEmit : MonoBehaviour
{
    public float delayStartTime;
    public float delayEndTime;
    public ParticleEmitter emitter;

    void Start()
    {
        if(!emitter)
            emitter = particleEmitter;

        Invoke("DelayStart", delayStartTime);
        Invoke("DelayEnd", delayEndTime);
    }

    void DelayStart()
    {
        emitter.emit = true;
    }

    void DelayEnd()
    {
        emitter.emit = false;
    }

}
