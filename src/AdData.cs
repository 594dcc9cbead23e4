using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AdData
{
    public RawImage Pic;
    public string PicUrl;
    public string Name;
    public string Desc;
    public string Category;
    public string AppUrl;
    public string Rev;

    public IEnumerator LoadPic()
    {
        WWW www = new WWW(PicUrl);
        yield return www;
        Pic.texture = www.texture;
    }
}
