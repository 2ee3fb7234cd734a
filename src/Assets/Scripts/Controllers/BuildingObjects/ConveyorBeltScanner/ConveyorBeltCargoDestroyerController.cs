/*
 * Removes cargo at the scanner's scan point instead of passing it on: the asset is reset, dropped
 * from the airport's asset list and returned to the object pool, then a shake, light, sound and
 * particle effect plays. AnimateCargoDestruction controls timing through the shouldAnimate flag,
 * which Animate checks once per frame. While Animate runs, the scan-point node is held occupied by
 * "self" and is released when the loop exits.
 */
using System.Collections;
using UnityEngine;

public class ConveyorBeltCargoDestroyerController : ConveyorBeltScannerController
{
	protected SpriteRenderer sprite;
	protected AudioSource audioSource;
	protected ParticleSystem destructionEffect;
	protected Vector2 tempVector;
	protected bool shouldAnimate;

	private void Awake()
    {
		base.Awake();
		SubscribeToPlaced(this);
		sprite = spriteTransform.Find("Sprite").GetComponent<SpriteRenderer>();
		audioSource = transform.Find("Audio").Find("AudioSource").GetComponent<AudioSource>();
		destructionEffect = spriteTransform.Find("DestructionEffect").GetComponent<ParticleSystem>();
		// The scan point starts unoccupied so cargo can enter it; Animate occupies it only while
		// an effect is playing.
		scanPointConveyorBeltNode.conveyorBeltNode.Unoccupy("self");
	}

	public override bool InteractWithAsset(TransportableAssetController asset)
	{
		asset.ResetTransportableAssetActivity(false);
		Singleton<AirportController>.Instance.RemoveFromAssetList(asset);
		ObjectPoolController.Instance.RestoreObjectToPool(asset.gameObject);
		StartCoroutine(AnimateCargoDestruction());
		// Always reports success, so the destroyer never rejects cargo.
		return true;
	}

	protected IEnumerator AnimateCargoDestruction()
	{
		shouldAnimate = true;
		StartCoroutine(Animate());
		// Animate keeps running until this wait ends and shouldAnimate is cleared.
		yield return Utils.twoSecondWait;
		shouldAnimate = false;
	}

	protected IEnumerator Animate()
	{
		scanPointConveyorBeltNode.conveyorBeltNode.Occupy("self");
		destructionEffect.Play();
		detectionLight.gameObject.SetActive(true);
		audioSource.Play();
		while(true)
		{
			if (!shouldAnimate)
				break;
			// Jitters by up to 0.05 on each axis every frame; the sprite and the light share
			// tempVector so they shake together.
			tempVector = new Vector2(Utils.RandomRangeF(-0.05f, 0.05f), Utils.RandomRangeF(-0.05f, 0.05f));
			sprite.transform.localPosition = tempVector;
			detectionLight.transform.localPosition = new Vector3(originalDetectionLigthPosition.x + tempVector.x, originalDetectionLigthPosition.y + tempVector.y, originalDetectionLigthPosition.z);
			yield return null;
		}
		// Restores the sprite, the light position and visibility, and the audio before freeing the
		// scan point.
		sprite.transform.localPosition = Vector2.zero;
		detectionLight.transform.localPosition = originalDetectionLigthPosition;
		detectionLight.gameObject.SetActive(false);
		audioSource.Stop();
		scanPointConveyorBeltNode.conveyorBeltNode.Unoccupy("self");
	}
}
