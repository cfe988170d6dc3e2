/*
 * Wraps a particle system and an audio source as a switchable effect. Activate starts or stops
 * both and records the state that GetActive reports, PlayOnce emits a burst, and sound calls are
 * skipped when toggleSound is off.
 */
using UnityEngine;

public class MoveEffect : MonoBehaviour
{
    public ParticleSystem particles;
    public AudioSource sound;

    private bool active = false;

    public bool toggleSound = true;

    public void Activate(bool set)
    {
        if (set)
        {
            particles.Play();
            if(toggleSound)
                sound.Play();
        }
        else
        {
            particles.Stop();
            if(toggleSound)
                sound.Stop();
        }
        active = set;
    }

    public void PlayOnce(int i)
    {
        particles.Emit(i);

        if(sound && sound.clip && toggleSound)
        {
            sound.PlayOneShot(sound.clip);
        }
    }

    public bool GetActive()
    {
        return active;
    }

    public void SetPitch(float velocity)
    {
        // A speed of 80 maps to pitch 1, clamped between 0.6 and 1.9.
        sound.pitch = Mathf.Clamp(velocity / 80, 0.6f, 1.9f);
    }
    public void SetVolume(float vol)
    {
        sound.volume = vol;
    }
    public float GetVolume()
    {
        return sound.volume;
    }

}
