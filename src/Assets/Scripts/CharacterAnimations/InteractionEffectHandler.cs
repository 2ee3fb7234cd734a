/*
 * Wraps the particle system on this GameObject: SimulateEffect picks its material from the
 * isInside flag, tints it, shows it and plays it, and StopSimulation stops and hides it; Awake
 * must run first to cache the component.
 */
using UnityEngine;

public class InteractionEffectHandler : MonoBehaviour
{
    protected ParticleSystem interactionEffect;

    public void Awake()
    {
        interactionEffect = GetComponent<ParticleSystem>();
    }

    public void SimulateEffect(bool isInside, Color color)
    {
        interactionEffect.GetComponent<ParticleSystemRenderer>().material = isInside ? Singleton<DataPlaceholder>.Instance.paricleNonLitMateral : Singleton<DataPlaceholder>.Instance.particleGeneralDiffuseMaterial;

        interactionEffect.SetStartColor(color);
        interactionEffect.gameObject.SetActive(true);
        interactionEffect.Play();
    }

    public void StopSimulation()
    {
        interactionEffect.Stop();
        interactionEffect.gameObject.SetActive(false);
    }
}
