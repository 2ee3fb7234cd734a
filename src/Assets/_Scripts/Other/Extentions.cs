/*
 * Extension methods that adjust a ParticleSystem's emission and main settings, each taking a local
 * copy of the module handle and setting a property on it.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
	public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		emission.enabled = enabled;
	}

	public static float GetEmissionRate(this ParticleSystem particleSystem)
	{
		// Only constantMax is read, so a curve using two constants reports its upper bound.
		return particleSystem.emission.rateOverTime.constantMax;
	}

	public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		ParticleSystem.MinMaxCurve rateOverTime = emission.rateOverTime;
		rateOverTime.constantMax = emissionRate;
		// MinMaxCurve is a struct copy, so it must be assigned back for the new rate to apply.
		emission.rateOverTime = rateOverTime;
	}

	public static void SetStartLifetime(this ParticleSystem particleSystem, float startLifetime)
	{
		ParticleSystem.MainModule main = particleSystem.main;
		main.startLifetime = startLifetime;
	}

	public static void SetStartColor(this ParticleSystem particleSystem, Color startColor)
	{
		ParticleSystem.MainModule main = particleSystem.main;
		main.startColor = startColor;
	}
}
