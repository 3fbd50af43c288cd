/*
 * Downloads an announcement JPEG, named by its ID, from the resource loader's URL and shows it on
 * the texture.
 */
using System.Collections;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using UnityEngine;

public class MapAnnPicObj : MonoBehaviour
{
    public UITexture m_AnnTexture;
    public DB_SPMAP_DATA[] m_SPMapDatas;

    private string m_PicURL;

    public void SetPic(string annPicID)
    {
        m_PicURL = GData.wwwResLoader.URL + "AnnouncePic/" + annPicID + ".jpg";
        // Stopping earlier downloads means only the latest ID can set the texture; a failed
        // download leaves the previous texture in place.
        StopAllCoroutines();
        StartCoroutine("GetPic");
    }

    private IEnumerator GetPic()
    {
        WWW www = new WWW(m_PicURL);

        yield return www;
        if (www.error == null)
        {
            m_AnnTexture.mainTexture = www.texture;
        }
    }
}
