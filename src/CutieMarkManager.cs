/*
 * Loads cutie mark textures by name and caches them in the static cutieMarks dictionary. Each
 * caller's SetCutieMark callback is queued per file name in LoadCutieMarks, so requests for the
 * same file share one load and are all invoked when it ends. The instance getter creates the
 * persistent manager and the cache, and LoadTexture runs InternalLoad as a coroutine. InternalLoad
 * serves a cached texture, or loads a disk copy and checks the web for a newer one, or downloads
 * the image and hands it to SaveTexture to write to disk.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutieMarkManager : MonoBehaviour
{
    public class CutieMarkImageLoads
    {
        public Texture2D cutieMark;
        public bool isLoaded;
    }

    public static string WEB_IMAGE_LOCATION;
    public const string DRIVE_IMAGE_LOCATION = "/cutiemarks/";

    /// <summary>
    /// Textures are keyed by file name with the .png extension, and an entry with isLoaded false
    /// marks a load in progress. The dictionary is created only by the instance getter, so loads
    /// depend on that getter having run.
    /// </summary>
    public static Dictionary<string, CutieMarkImageLoads> cutieMarks;

    
    /// <summary>
    /// Callbacks waiting for each file name. Several callers for one file are combined into one
    /// multicast delegate, and the entry is removed after they are invoked.
    /// </summary>
    private static Dictionary<string, SetCutieMark> LoadCutieMarks = new Dictionary<string, SetCutieMark>();
    private static CutieMarkManager _instance;
    public static CutieMarkManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Creates a GameObject carrying the component and keeps it across scene loads, so
                // the manager and its coroutines persist.
                GameObject cutieObj = new GameObject("Cutie Mark Manager", typeof(CutieMarkManager));
                DontDestroyOnLoad(cutieObj);
                _instance = cutieObj.GetComponent<CutieMarkManager>();
                cutieMarks = new Dictionary<string, CutieMarkImageLoads>();
                return _instance;
            }
            return _instance;
        }
    }

    private System.Collections.IEnumerator InternalLoad(string filename, CutieMarkLoader caller)
    {
        filename = filename + ".png";
        // An empty name maps to blank.png.
        if (filename == ".png")
        {
            filename = "blank.png";
        }
        if (LoadCutieMarks.ContainsKey(filename))
        {
            LoadCutieMarks[filename] += caller.SetCutieMark;
        }
        else
        {
            LoadCutieMarks.Add(filename, caller.SetCutieMark);
        }
        if (cutieMarks.ContainsKey(filename))
        {
            if (cutieMarks[filename].isLoaded)
            {
                LoadCutieMarks[filename].Invoke(cutieMarks[filename].cutieMark);
                LoadCutieMarks.Remove(filename);                
                if (LoadCutieMarks.ContainsKey(filename))
                {
                    UnityEngine.Debug.LogError("Cutie mark failed to remove the delegate after it was loaded");
                }
            }
            else
            {
                // A load for this file is already running, so the caller stays queued and is
                // invoked when that load finishes.
                yield break;
            }
        }
        else
        {
            // The placeholder entry is added before any yield, so later requests for the same file
            // queue up instead of starting a second load.
            cutieMarks.Add(filename, new CutieMarkImageLoads());

            string localFilePath = WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION + filename;
            if (System.IO.File.Exists(localFilePath))
            {
                byte[] filebytes = System.IO.File.ReadAllBytes(localFilePath);
                // LoadImage resizes the texture to the image's own size, so 256x256 is only the
                // initial size.
                Texture2D saveTexture = new Texture2D(256, 256, TextureFormat.ARGB32, true);
                saveTexture.wrapMode = TextureWrapMode.Clamp;
                saveTexture.LoadImage(filebytes);
                UEx.Texture2DX.ClearMipMapBorders(saveTexture);
                // Compress comes before Apply(false, true), because that second argument frees the
                // CPU-side copy and the texture can then no longer be changed or read.
                saveTexture.Compress(false);
                yield return null;
                saveTexture.Apply(false, true);
                cutieMarks[filename].cutieMark = saveTexture;
                cutieMarks[filename].isLoaded = true;
                // Callers get the disk copy at once but are not removed here, so those still
                // queued are invoked again below once the web check ends.
                LoadCutieMarks[filename].Invoke(saveTexture);
                if (TwilightSparkle.IsInternal)
                {
                    cutieMarks[filename].isLoaded = true;
                    LoadCutieMarks[filename].Invoke(saveTexture);
                    LoadCutieMarks.Remove(filename);
                    yield break;
                }
                HTTP.Request r = new HTTP.Request("get", WEB_IMAGE_LOCATION + filename);
                // This is a conditional request: the server is asked for the image only if it
                // changed after the file's last write time, sent in RFC 822 form.
                r.AddHeader("IF-Modified-Since", Rfc822DateTime.ToString(System.IO.File.GetLastWriteTimeUtc(localFilePath)));
                r.Send();
                while (!r.isDone)
                {
                    yield return null;
                }
                SetCutieMark waiting;
                // Only an OK response replaces the cached image. Any other result, including a
                // not-modified reply or no response, keeps the disk copy.
                if (r.response != null && r.response.message == "OK")
                {
                    saveTexture = new Texture2D(256, 256, TextureFormat.ARGB32, true);
                    saveTexture.wrapMode = TextureWrapMode.Clamp;
                    saveTexture.LoadImage(r.response.bytes);
                    string savepath = WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION + filename;
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("saving image " + savepath + " to drive");
                    }
                    yield return null;
                    if (!System.IO.Directory.Exists(WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION))
                    {
                        Debug.Log("Cutie mark cache directory didn't exist yet. creating folder");
                        System.IO.Directory.CreateDirectory(WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION);
                    }
                    yield return null;
                    // The PNG is encoded before Compress and Apply, which would leave the texture
                    // unreadable.
                    byte[] bytes = saveTexture.EncodeToPNG();
                    System.IO.FileStream fs = new System.IO.FileStream(savepath, System.IO.FileMode.Create);
                    System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs);
                    w.Write(bytes);
                    w.Close();
                    fs.Close();
                    yield return null;
                    UEx.Texture2DX.ClearMipMapBorders(saveTexture);
                    saveTexture.Compress(false);
                    yield return null;
                    saveTexture.Apply(false, true);
                    cutieMarks[filename].cutieMark = saveTexture;
                    cutieMarks[filename].isLoaded = true;
                    // A request served from the cache meanwhile has already invoked and removed
                    // the callers, so only callers still waiting are invoked.
                    if (LoadCutieMarks.TryGetValue(filename, out waiting))
                        waiting.Invoke(saveTexture);
                    LoadCutieMarks.Remove(filename);
                    yield break;
                }
                else
                {
                    cutieMarks[filename].isLoaded = true;
                    if (LoadCutieMarks.TryGetValue(filename, out waiting))
                        waiting.Invoke(saveTexture);
                    LoadCutieMarks.Remove(filename);
                    yield break;
                }
            }
            else
            {
                // With no disk copy, the image is downloaded, and SaveTexture writes it to disk
                // and finishes the load.
                WWW www = new WWW(WEB_IMAGE_LOCATION + filename);
                yield return www;
                if (www.error == null)
                {
                    StartCoroutine(SaveTexture(www, filename));
                }
                else
                {
                    // On a download error a texture is still stored and delivered, so the entry is
                    // marked loaded and queued callers are not left waiting.
                    Texture2D imageToReturn = new Texture2D(256, 256, TextureFormat.DXT5, true);
                    imageToReturn.wrapMode = TextureWrapMode.Clamp;
                    imageToReturn.mipMapBias = -0.5f;
                    Debug.LogError("Could not find cutie mark " + filename + " :" + www.error);
                    www.LoadImageIntoTexture(imageToReturn);
                    imageToReturn.Apply(true, true);
                    cutieMarks[filename].cutieMark = imageToReturn;
                    cutieMarks[filename].isLoaded = true;
                    LoadCutieMarks[filename].Invoke(imageToReturn);
                    LoadCutieMarks.Remove(filename);
                }
            }
        }
    }
    private System.Collections.IEnumerator SaveTexture(WWW www, string filename)
    {
        Texture2D saveTexture = new Texture2D(256, 256, TextureFormat.ARGB32, true);
        saveTexture.wrapMode = TextureWrapMode.Clamp;
        www.LoadImageIntoTexture(saveTexture);
        if (saveTexture.width == 8)// this means the cutie mark is not entirely a cutie mark (like loyalty marks)
        {
            Texture2D imageToReturn = new Texture2D(256, 256, TextureFormat.DXT5, true);
            imageToReturn.wrapMode = TextureWrapMode.Clamp;
            imageToReturn.mipMapBias = -0.5f;
            Debug.LogError("Could not find cutie mark " + filename);
            www.LoadImageIntoTexture(imageToReturn);
            imageToReturn.Apply(true, true);
            cutieMarks[filename].cutieMark = imageToReturn;
            cutieMarks[filename].isLoaded = true;
            LoadCutieMarks[filename].Invoke(imageToReturn);
            LoadCutieMarks.Remove(filename);
            yield break;
        }
        string savepath = WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION + filename;
        if (!System.IO.Directory.Exists(WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION))
        {
            Debug.Log("Cutie mark cache directory didn't exist yet. creating folder");
            System.IO.Directory.CreateDirectory(WebDataLoader.DRIVE_DATA_LOCATION + DRIVE_IMAGE_LOCATION);
        }
        // The image is written to disk before compression, as in the disk-copy path.
        byte[] bytes = saveTexture.EncodeToPNG();
        System.IO.FileStream fs = new System.IO.FileStream(savepath, System.IO.FileMode.Create);
        System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs);
        w.Write(bytes);
        w.Close();
        fs.Close();
        yield return null;
        UEx.Texture2DX.ClearMipMapBorders(saveTexture);
        saveTexture.Compress(false);
        yield return null;
        saveTexture.Apply(false, true);
        cutieMarks[filename].cutieMark = saveTexture;
        cutieMarks[filename].isLoaded = true;
        LoadCutieMarks[filename].Invoke(saveTexture);
        LoadCutieMarks.Remove(filename);
    }
    public void LoadTexture(string filename, CutieMarkLoader caller)
    {
        StartCoroutine(InternalLoad(filename, caller));
    }
    public static Texture2D baseImage;
    /// <summary>
    /// baseImage is a static field filled when a manager is enabled, so it stays null until one
    /// exists.
    /// </summary>
    void OnEnable()
    {
        baseImage = (Texture2D)Resources.Load("Cuties/baseTexture");
    }
}
