using UnityEngine;
using UnityEngine.UI;

public class GameVersionLabelUI : MonoBehaviour
{
    private string versionString;

    private Text versionLabelText;

    void Awake()
    {
        versionLabelText = transform.GetComponent<Text>();

        versionString = "AIRPORT CEO ";

        // Version types not listed add no build label, leaving only the title before the number.
        switch (Singleton<GameVersionHandler>.Instance.majorVersionType)
        {
            case Enums.MajorGameVersionType.PreAlpha:
                versionString += "PRE-ALPHA BUILD v ";
                break;
            case Enums.MajorGameVersionType.Alpha:
                versionString += "ALPHA BUILD v ";
                break;
            case Enums.MajorGameVersionType.Beta:
                versionString += "BETA BUILD v ";
                break;
            case Enums.MajorGameVersionType.Full:
                versionString += "BUILD v ";
                break;
        }

        // For example, Beta with 1, 2 and 3 gives "... BETA BUILD v 1.2.3", keeping the space
        // after "v".
        versionString += Singleton<GameVersionHandler>.Instance.majorBuildNumber + "." 
            + Singleton<GameVersionHandler>.Instance.minorBuildNumber + "." 
            + Singleton<GameVersionHandler>.Instance.revisionBuildNumber;

        versionLabelText.text = versionString;
    }
}
