using UnityEngine;

public struct MissionInfo
{
    public SkyboxType syboxType;
    public string title;
    public string description;
    public MissionInfo(SkyboxType skyType, string sztitle, string szdescription)
    {
        syboxType = skyType;   
        title = sztitle;
        description = szdescription;
    }
}
