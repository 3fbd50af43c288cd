/*
 * Creates one equipment slot light under a row. The slot is drawn filled when its index is below
 * the hero's reinforcement count for that stat, and as an empty groove otherwise.
 */
using UnityEngine;

public class StatusLight : MonoBehaviour 
{   
    public UISprite m_Equip_Status;
    public static StatusLight Create(Transform parent,uint heroEquipStatus,uint equipStatus)
    {
        StatusLight  statusLight = GData.dataLoadManager.LoadObject("Status_Light", "ResGUI/EquipWnd/").GetComponent<StatusLight>();
        statusLight.transform.parent = parent;
        statusLight.transform.localPosition = new Vector3(0f, 0f, -10f);
        statusLight.transform.localScale =new Vector3(1f,1f,1f);
        NGUITools.SetActive(statusLight.gameObject,true);
        // For example, reinforcement 2 fills slots 0 and 1 and leaves slot 2 and above empty; the
        // object name carries the slot index.
        if (equipStatus < heroEquipStatus)
        {
            statusLight.m_Equip_Status.spriteName = "Equip_GrGrowed";
            statusLight.m_Equip_Status.MakePixelPerfect();
            statusLight.name = "Equip_GrGrowed"+equipStatus.ToString();
        }
        else
        {
            statusLight.m_Equip_Status.spriteName = "Equip_Groove";
            statusLight.m_Equip_Status.MakePixelPerfect();
            statusLight.name = "Equip_Groove"+equipStatus.ToString();
        }
        return statusLight;
    }
}
