/*
 * Loads prefabs by path and name and hands back an inactive clone, or null when nothing is found.
 * Each load tries Resources.Load first and falls back to asset bundles held by WWWResLoader. The
 * synchronous entry points tidy the path and call LoadEx. The async entry points tidy the path and
 * start a coroutine that does the same lookup with an AssetBundleRequest, then pass the result
 * through an inner callback to the caller's delegate. bMutiPack chooses the layout: true puts the
 * prefab directly under the path in a bundle keyed by the path, while false gives each name its
 * own folder and bundle, keyed by path/name.
 */
using System.Collections;
using System.Text; 
using UnityEngine; 

public class DataLoadManager : MonoBehaviour
{
   
#region Global

    /// <summary>
    /// Created in Start when not already set, and emptied by ResetStringBuilder.
    /// </summary>
    public StringBuilder m_DataLoadStringBuilder;

#endregion

    public const string ATLAS_PATH = "ResDATA/ATLAS/";
    public const string MERC_PATH = "ResDATA/MERC/";
    public const string BATTLEBG_PATH = "ResDATA/BATTLEBG/";
    public const string RESGUI_PATH = "ResGUI/";

    /// <summary>
    /// AsyncLoadBack is the caller's completion handler for AsyncLoadObjectEx and receives the
    /// clone plus every argument the request was made with; the InnerAyncBack pair are the hops the
    /// coroutines call at the end, which here only forward to the caller's delegate.
    /// </summary>
    public delegate void AsyncLoadBack(AsyncSetIconExBack callback, GameObject res, string pIcon, string pPath, string pName, object obj, bool bMutiPack);
    public delegate void AsyncLoadBackSp(GameObject res, object obj);
    public delegate void AsyncSetIconExBack(object obj);
    public delegate void InnerAyncBack(AsyncSetIconExBack callback, AsyncLoadBack delback, GameObject res, string pIcon, string pPath, string pName, object obj, bool bMutiPack);
    public delegate void InnerAyncBackSp(AsyncLoadBackSp delback, GameObject res, object obj);

#region Method

    void Start()
    {
        if (m_DataLoadStringBuilder == null)
        {
            m_DataLoadStringBuilder = new StringBuilder();
        }
    }

    /// <summary>
    /// Returns an inactive clone or null, never the source asset, so the caller must activate it
    /// and owns its destruction. Example with bMutiPack false, dataPath "ResDATA/MERC" and dataName
    /// "Hero": Resources path "ResDATA/MERC/Hero/Hero", then bundle key "ResDATA/MERC/Hero" with
    /// entry "ResDATA/MERC/Hero/Hero.prefab".
    /// </summary>
    public GameObject LoadEx(string dataPath, string dataName,bool bMutiPack)
    {
        GameObject res = null;
        if (res == null)
        {
            try
            {
                if (bMutiPack)
                    res = (GameObject)Resources.Load(dataPath + "/" + dataName, typeof(GameObject));
                else
                    res = (GameObject)Resources.Load(dataPath + "/" + dataName + "/" + dataName, typeof(GameObject));
            }
            catch (System.Exception e)
            {
                // A throwing Resources.Load is only logged; res stays null and the bundle lookup
                // below runs.
                Debug.Log(e.ToString());
            }


        }

        if (res == null)
        {
			 
            string tocName = string.Empty;
            if (bMutiPack)
            {
                #region WWW
                // Multi-pack layout: the bundle key is dataPath alone and the entry name carries
                // the .prefab extension.
                tocName = dataPath + "/" + dataName + ".prefab";

                try
                {
                    // Exceptions here are logged like the Resources ones and leave res null, so a
                    // missing asset ends as a null return.
                    res = WWWResLoader.GetAssetGameObj(dataPath, tocName);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                }

                if (res != null)
                {
                    // The bundle asset is cloned before registering, so WWWResLoader records under
                    // the bundle key the instance handed to the caller, not the asset itself.
                    res = (GameObject)Instantiate(res);
                    res.SetActive(false);
                    WWWResLoader.AddAssetLoadObj(dataPath , res);
                } 
                #endregion

            }
            else
            {
                #region WWW
                // Single-pack layout: each name has its own folder and bundle, keyed by
                // dataPath/dataName.
                tocName = dataPath + "/" + dataName + "/" + dataName + ".prefab";

                try
                {
                    res = WWWResLoader.GetAssetGameObj(dataPath + "/" + dataName, tocName);

                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                }

                if (res != null)
                {

                    res = (GameObject)Instantiate(res);
                    res.SetActive(false);
                    WWWResLoader.AddAssetLoadObj(dataPath + "/" + dataName , res);
                }
                #endregion
            }


        }
        else
        {

            // Resources hits are cloned and deactivated the same way but are not registered with
            // WWWResLoader.
            res = (GameObject)Instantiate(res);
            res.SetActive(false);
        }

        return res;
    }


/// <summary>
/// Empties the builder without reallocating it; the builder must already exist, which Start
/// ensures.
/// </summary>
public void ResetStringBuilder()
{
    m_DataLoadStringBuilder.Length = 0;

}

/// <summary>
/// Always uses the multi-pack layout. Cleanup turns every "//" into "/" and cuts one trailing "/",
/// so "ResDATA/ATLAS//" gives "ResDATA/ATLAS"; a run of three slashes still leaves "//".
/// </summary>
public GameObject LoadObject(string pName,string pPath)
{
         pPath = pPath.Replace("//", "/");
		if(pPath.Length>0&&pPath.Substring(pPath.Length-1,1)=="/")
         pPath = pPath.Substring(0,pPath.Length-1);
    GameObject aObj=LoadEx(pPath, pName,true);
    return aObj;
}

/// <summary>
/// Same path cleanup as LoadObject, but the layout is single-pack unless bMutiPack is true.
/// </summary>
public GameObject LoadObjectEx(string pName, string pPath,bool bMutiPack = false)
{
    pPath = pPath.Replace("//", "/");

    if(pPath.Length>0&&pPath.Substring(pPath.Length-1,1)=="/")
    pPath = pPath.Substring(0,pPath.Length-1);
    GameObject aObj=LoadEx(pPath, pName, bMutiPack);
    return aObj;
}

 /// <summary>
 /// Coroutine form of LoadEx: Resources.Load stays synchronous and only the bundle branch yields.
 /// Unlike LoadEx, it reads a bundle already held by WWWResLoader and skips the bundle step when
 /// that entry or its bundle is null. innerback runs once at the end, with null when neither source
 /// has the prefab, and never runs if the coroutine is stopped first.
 /// </summary>
 public IEnumerator AsyncLoadSp(object obj,string pPath, string pName, InnerAyncBackSp innerback, AsyncLoadBackSp delback,bool bMutiPack)
    {
        GameObject res = null;
        try
        {
            if (bMutiPack)
                res = (GameObject)Resources.Load(pPath + "/" + pName, typeof(GameObject));
            else
                res = (GameObject)Resources.Load(pPath + "/" + pName + "/" + pName, typeof(GameObject));

        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }

        if (res == null)
        {
            string tocName = string.Empty;
            WWWResLoader.ResObj aResObj=null;
            if (bMutiPack)
            {
                #region WWW

                tocName = pPath + "/" + pName + ".prefab";
                aResObj = WWWResLoader.GetResObj(pPath);
                if (aResObj != null)
                {

                    // isuse stays set while the request is in flight and is cleared afterwards,
                    // even when the request yields no asset.
                    aResObj.isuse = true;

                    AssetBundle asset = aResObj.asset;
                    if (asset != null)
                    {
                        AssetBundleRequest aRequest = asset.LoadAsync(tocName, typeof(GameObject));

                        // Suspends the coroutine until the bundle has loaded the entry; other work
                        // continues in the meantime.
                        yield return aRequest;

                        if (aRequest.asset != null)
                        {
                            res = (GameObject)Instantiate(aRequest.asset);
                            res.SetActive(false);
                            WWWResLoader.AddAssetLoadObj(pPath, res);

                            UIAtlas atlas = res.GetComponent<UIAtlas>();

                            if (atlas != null)
                            {
                                if (atlas.spriteMaterial != null)
                                {
                                    // Replaces the atlas material's shader with whatever shader of
                                    // the same name Shader.Find resolves at runtime.
                                    atlas.spriteMaterial.shader = Shader.Find(atlas.spriteMaterial.shader.name);
                                }
                            }
                        }
                    }

                    aResObj.isuse = false;
                }
                #endregion

            }
            else
            {
                #region WWW

                tocName = pPath + "/" + pName + "/" + pName + ".prefab";
                aResObj = WWWResLoader.GetResObj(pPath + "/" + pName);
                if (aResObj != null)
                {
                    aResObj.isuse = true;

                    AssetBundle asset = aResObj.asset;
                    if (asset != null)
                    {
                        AssetBundleRequest aRequest = asset.LoadAsync(tocName, typeof(GameObject));

                        yield return aRequest;

                        if (aRequest.asset != null)
                        {
                            res = (GameObject)Instantiate(aRequest.asset);
                            res.SetActive(false);
                            WWWResLoader.AddAssetLoadObj(pPath + "/" + pName, res);

                            UIAtlas atlas = res.GetComponent<UIAtlas>();

                            if (atlas != null)
                            {
                                if (atlas.spriteMaterial != null)
                                {
                                    atlas.spriteMaterial.shader = Shader.Find(atlas.spriteMaterial.shader.name);
                                }
                            }
                        }
                    }

                    aResObj.isuse = false;
                }
                #endregion
            }

           
        }
        else
        {
            // On a Resources hit nothing has yielded, so innerback below runs in the same frame
            // the coroutine started.
            res = (GameObject)Instantiate(res);
            res.SetActive(false);
           
        }

        innerback(delback, res, obj);
    }

 /// <summary>
 /// Same flow as AsyncLoadSp but defaults to single-pack. pIcon, callback and bMutiPack are carried
 /// through unchanged so the final delegate receives them alongside the clone.
 /// </summary>
 public IEnumerator AsyncLoadEx(object obj, string pIcon, string pPath, string pName, InnerAyncBack innerback, AsyncLoadBack delback, AsyncSetIconExBack callback,bool bMutiPack=false)
 {
        GameObject res = null;
        try
        {
            if (bMutiPack)
                res = (GameObject)Resources.Load(pPath + "/" + pName, typeof(GameObject));
            else
                res = (GameObject)Resources.Load(pPath + "/" + pName + "/" + pName, typeof(GameObject));

        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }

        if (res == null)
        {
            string tocName = string.Empty;
            WWWResLoader.ResObj aResObj=null;
            if (bMutiPack)
            {
                #region WWW

                tocName = pPath + "/" + pName + ".prefab";
                aResObj=WWWResLoader.GetResObj(pPath);
                if (aResObj != null)
                {

                    aResObj.isuse = true;

                    AssetBundle asset = aResObj.asset;
                    if (asset != null)
                    {
                        AssetBundleRequest aRequest = asset.LoadAsync(tocName, typeof(GameObject));

                        yield return aRequest;

                        if (aRequest.asset != null)
                        {
                            res = (GameObject)Instantiate(aRequest.asset);
                            res.SetActive(false);
                            WWWResLoader.AddAssetLoadObj(pPath , res);

                            UIAtlas atlas = res.GetComponent<UIAtlas>();

                            if (atlas != null)
                            {
                                if (atlas.spriteMaterial != null)
                                {
                                    atlas.spriteMaterial.shader = Shader.Find(atlas.spriteMaterial.shader.name);
                                }
                            }
                        }
                    }

                    aResObj.isuse = false;
                }
                #endregion

            }
            else
            {
                #region WWW

                tocName = pPath + "/" + pName + "/" + pName + ".prefab";
                aResObj = WWWResLoader.GetResObj(pPath + "/" + pName);

                if (aResObj != null)
                {
                    aResObj.isuse = true;

                    AssetBundle asset = aResObj.asset;
                    if (asset != null)
                    {
                        AssetBundleRequest aRequest = asset.LoadAsync(tocName, typeof(GameObject));

                        yield return aRequest;

                        if (aRequest.asset != null)
                        {
                            res = (GameObject)Instantiate(aRequest.asset);
                            res.SetActive(false);
                            WWWResLoader.AddAssetLoadObj(pPath + "/" + pName , res);

                            UIAtlas atlas = res.GetComponent<UIAtlas>();

                            if (atlas != null)
                            {
                                if (atlas.spriteMaterial != null)
                                {
                                    atlas.spriteMaterial.shader = Shader.Find(atlas.spriteMaterial.shader.name);
                                }
                            }
                        }
                    }

                    aResObj.isuse = false;
                }
                #endregion
            }

        }
        else
        {
            res = (GameObject)Instantiate(res);
            res.SetActive(false);
        }



        innerback(callback, delback, res, pIcon, pPath, pName, obj, bMutiPack);
        }

    /// <summary>
    /// Tidies the path like LoadObject and runs AsyncLoadSp on this component, so the load stops if
    /// this GameObject is destroyed or deactivated. delback gets the clone or null plus the obj
    /// given here, which lets callers tell requests apart.
    /// </summary>
    public void AsyncLoadObjectSp(object obj, string pName, string pPath, AsyncLoadBackSp delback, bool bMutiPack = false)
{
    pPath = pPath.Replace("//", "/");
    if (pPath.Length > 0 && pPath.Substring(pPath.Length - 1, 1) == "/")
        pPath = pPath.Substring(0, pPath.Length - 1);
    InnerAyncBackSp aFunc = new InnerAyncBackSp(AsyncLoadObjectSpBack);
    StartCoroutine(AsyncLoadSp(obj, pPath, pName,aFunc, delback, bMutiPack));

}

/// <summary>
/// Async form of LoadObjectEx; AsyncLoadObjectExBack is the inner hop and passes delback the
/// callback together with the original request arguments.
/// </summary>
public void AsyncLoadObjectEx(object obj, string pIcon, string pName, string pPath, AsyncLoadBack delback, AsyncSetIconExBack callback, bool bMutiPack = false)
{
    pPath = pPath.Replace("//", "/");
    if (pPath.Length > 0 && pPath.Substring(pPath.Length - 1, 1) == "/")
        pPath = pPath.Substring(0, pPath.Length - 1);
    InnerAyncBack aFunc = new InnerAyncBack(AsyncLoadObjectExBack);
    StartCoroutine(AsyncLoadEx(obj, pIcon, pPath, pName, aFunc,delback, callback, bMutiPack));

}

public void AsyncLoadObjectSpBack(AsyncLoadBackSp delback, GameObject res, object obj)
{
    delback(res, obj);
}

public void AsyncLoadObjectExBack(AsyncSetIconExBack callback, AsyncLoadBack delback, GameObject res, string pIcon, string pPath, string pName, object obj, bool bMutiPack)
{
    delback(callback,res, pIcon, pPath, pName, obj, bMutiPack);
}
/// <summary>
/// Parents aTarget under aParent, then zeroes its local position and sets local scale to one.
/// eulerAngles sets the world rotation, so under a rotated parent the resulting local rotation is
/// not zero.
/// </summary>
public static void InitTransform(Transform aParent, Transform aTarget)
{
    aTarget.parent = aParent;
    aTarget.localPosition = Vector3.zero;
    aTarget.eulerAngles = Vector3.zero;
    aTarget.localScale = Vector3.one;
}
#endregion

}
