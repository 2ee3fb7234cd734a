/*
 * Holds version data that can be edited in the Inspector and reached through
 * Singleton<GameVersionHandler>: a build state plus major, minor and revision numbers.
 */
using UnityEngine;

public class GameVersionHandler : Singleton<GameVersionHandler>
{
    [Header("Build State")]
    public Enums.MajorGameVersionType majorVersionType;

    [Header("Major Build Number")]
    public int majorBuildNumber;
    [Header("Minor Build Number")]
    public int minorBuildNumber;
    [Header("Revision Build Number")]
    public int revisionBuildNumber;
}
