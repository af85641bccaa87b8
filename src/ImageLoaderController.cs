/*
 * Shows an image in rawimage: the string "default" selects the assigned defaultImage at once, and
 * any other string is downloaded as a texture by a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

public class ImageLoaderController : MonoBehaviour
{

    public RawImage rawimage;
    public Texture2D defaultImage;

    public void defineImage(string url)
    {
        if (url.Equals("default")){
            rawimage.texture = defaultImage;
            return;
        }
        StartCoroutine(DownloadImage(url));
    }

    IEnumerator DownloadImage(string MediaUrl)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(MediaUrl);
        yield return request.SendWebRequest();
        // On failure the previous texture stays shown and only the error is logged.
        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            rawimage.texture = ((DownloadHandlerTexture)request.downloadHandler).texture;
        }
        request.Dispose();
    }

}
