/*
 * A sound channel that exposes its AudioSource and can be stopped.
 */
using UnityEngine;

public interface SnIChannel
{
    AudioSource pAudioSource { get; }
    void Stop();
}
