/*
 * In Awake, registers every direct child of each listed folder with LightController under this
 * component's lighting mode. Grandchildren are not registered.
 */
using UnityEngine;

public class LightHandler : MonoBehaviour
{
    [Tooltip("Fill with the folders containing sprite renders with lights.")]
    public Transform[] lightFolders;

    public Enums.LightingMode lightingMode;

    private void Awake()
    {
        for (int i = 0; i < lightFolders.Length; i++)
        {
            for (int j = 0; j < lightFolders[i].childCount; j++)
            {
                LightController.Instance.AddLightToList(lightFolders[i].GetChild(j).gameObject, lightingMode);
            }
        }
    }
}
