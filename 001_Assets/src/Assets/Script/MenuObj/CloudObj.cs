/*
 * Spawns one decorative cloud from a prefab under a given parent and randomises its height, depth,
 * flip, size, opacity and tween timing. It then tweens the cloud horizontally to its mirrored x
 * position. When the tween finishes, DestroyMyself asks the open PvEWnd for another cloud and then
 * removes this one.
 */
using System;
using UnityEngine;

public class CloudObj : MonoBehaviour
{
    public TweenPosition m_Tween = new TweenPosition();
    public UISprite m_Sprite = new UISprite();

    public static CloudObj Create(Transform parent, Vector3 loc, int upDivide, int downDivide, float leftDivide, float rightDivide)
    {
        System.Random r = new System.Random();
        CloudObj cloudObj = GData.dataLoadManager.LoadObject("CloudObj", "ResGUI/MapWnd/").GetComponent<CloudObj>();
        cloudObj.transform.parent = parent;

        float rotateX = r.Next(0, 2) == 0 ? 0 : 180;
        float rotateY = 0f;

        float locX = rotateY == 180 ? leftDivide : rightDivide;
        float locY = r.Next(downDivide, upDivide);
        float locZ = r.Next(0, 2) == 0 ? 1 : -48;

        // Next's upper bound is exclusive, so scale runs from 0.5 to 1.0 in steps of 0.1.
        float scale = r.Next(5, 11) / 10.0f;
        // The division is done on integers before the float conversion: Next gives 40..199, so
        // duration is a whole number from 10 to 49.
        float duration = r.Next(40, 200) / 4;

        float alpha;
        // Values 0-2 give full opacity, 3-4 give 0.7 and 5 gives 0.4, so half of all clouds are
        // opaque.
        int alphaValue = r.Next(0, 6);
        if (alphaValue < 3)
        {
            alpha = 1.0f;
        }
        else if (alphaValue < 5)
        {
            alpha = 0.7f;
        }
        else
        {
            alpha = 0.4f;
        }

        Vector3 resultScale = new Vector3(cloudObj.transform.localScale.x * scale, cloudObj.transform.localScale.y * scale, 1.0f);

        NGUITools.SetActive(cloudObj.gameObject, true);
        cloudObj.transform.localPosition = new Vector3(locX, locY, locZ);
        cloudObj.transform.Rotate(new Vector3(rotateX, rotateY, 0f));
        cloudObj.transform.localScale = resultScale;
        cloudObj.m_Sprite.alpha = alpha;

        cloudObj.m_Tween.from = cloudObj.transform.localPosition;
        // The target negates only x, so a cloud starting at x=300 drifts to x=-300 at the same
        // height and depth.
        cloudObj.m_Tween.to = new Vector3(-cloudObj.transform.localPosition.x, cloudObj.transform.localPosition.y, cloudObj.transform.localPosition.z);
        cloudObj.m_Tween.duration = duration;
        cloudObj.m_Tween.callWhenFinished = "DestroyMyself";
        cloudObj.m_Tween.delay = r.Next(0, 100) / 10.0f;
        cloudObj.m_Tween.enabled = true;

        return cloudObj;
    }

    public void DestroyMyself()
    {
        if (GeneralWnd<PvEWnd>.m_Self != null)
        {
            GeneralWnd<PvEWnd>.m_Self.CreateCloudObj(1);
        }
        DestroyObject(gameObject);
    }
}
