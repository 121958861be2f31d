/*
 * Holds a mission's skybox type, title and description, all set together by the constructor.
 */
using UnityEngine;

public struct MissionInfo
{
    public SkyboxType skyboxType;
    public string title;
    public string description;
    public MissionInfo(SkyboxType skyType, string sztitle, string szdescription)
    {
        skyboxType = skyType;   
        title = sztitle;
        description = szdescription;
    }
}
