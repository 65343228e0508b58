/*
 * Downloads photos from URLs, stores them as files in a photo folder under the app's temporary
 * cache path, and keeps decoded textures and matching materials in memory. GetName turns a URL
 * into a flat file name, which is the shared key for the local file list, the texture dictionary
 * and the material names. LoadPhoto first tries the cached file; otherwise it queues the URL and
 * starts a chain in which ContinueDownload dequeues one URL, the DownLoad coroutine fetches and
 * saves it, and ContinueDownload runs again until the queue is empty and Complete fires. Update
 * cuts off any download that runs past ten seconds and moves on. Initialize fills the list of
 * cached files once, so it should run before photos are requested.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
public class PhotoManager : MonoBehaviour
{

    public delegate void CompleteDelegate();
    public delegate void LoadingDelegate(int current, int total);

    public CompleteDelegate Complete;
    public LoadingDelegate Loading;

    /// <summary>
    /// URLs still waiting to download; AddQueue keeps out duplicates and URLs whose file is already
    /// listed as cached.
    /// </summary>
    Queue queue = new Queue();
    /// <summary>
    /// File names, as produced by GetName, known to exist in the cache folder; filled at startup
    /// and on every save.
    /// </summary>
    public List<string> localList = new List<string>();
    /// <summary>
    /// Decoded textures keyed by file name, filled only by LocalDownload, so a freshly downloaded
    /// photo is here only after it is read back from disk.
    /// </summary>
    public Dictionary<string, Texture2D> photoDB = new Dictionary<string, Texture2D>();
    public List<Material> matList = new List<Material>();

    /// <summary>
    /// Starting width and height for new textures; LoadImage resizes them to the decoded image.
    /// </summary>
    int size = 100;

    bool isLoad = false;
    bool isCheckLocal = false;
    bool isInit = false;

    /// <summary>
    /// Seconds since the current download started; DownLoad resets it and Update aborts once it
    /// passes 10.
    /// </summary>
    float timer = 0;
    /// <summary>
    /// total is the queue length at the last enqueue and count the number still queued; together
    /// they give the progress numbers.
    /// </summary>
    int total = 0;
    int count = 0;
    WWW www = null;

    static PhotoManager instance = null;

    /// <summary>
    /// The first access creates a new GameObject carrying this component, so no scene setup is
    /// needed.
    /// </summary>
    public static PhotoManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject temp = new GameObject("PhotoManager");
                instance = temp.AddComponent<PhotoManager>();
            }
            return instance;
        }
    }

    public void Initialize()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;

        Clear();
        CheckLocalPhoto();
    }

    /// <summary>
    /// Resets flags, lists and queue but does not destroy the textures it drops; only the Complete
    /// callback is cleared here, Loading stays set.
    /// </summary>
    public void Clear()
    {
        isCheckLocal = false;
        isLoad = false;
        total = 0;
        count = 0;
        Complete = null;

        localList.Clear();
        matList.Clear();
        queue.Clear();
        photoDB.Clear();
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Textures made with new must be destroyed explicitly, so each one is destroyed before the
    /// dictionary is emptied.
    /// </summary>
    public void UnLoad()
    {
        foreach (KeyValuePair<string, Texture2D> pair in photoDB)
        {
            DestroyImmediate(pair.Value);

        }

        photoDB.Clear();
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Rejects empty paths, already cached names and URLs already queued, then sets total to the
    /// new queue length.
    /// </summary>
    public void AddQueue(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        if (localList.Contains(GetName(filePath)))
        {
            return;
        }

        if (queue.Contains(filePath))
        {
            return;
        }

        queue.Enqueue(filePath);
        total = queue.Count;
    }


    /// <summary>
    /// Runs once per Clear. A file whose path contains png or jpg is deleted if it was not accessed
    /// for more than 30 days or is under 100 bytes, and is otherwise listed as cached; other files
    /// are left alone.
    /// </summary>
    void CheckLocalPhoto()
    {
        if (isCheckLocal)
        {
            return;
        }
        isCheckLocal = true;
        DateTime today = DateTime.Now;
        string[] files = Directory.GetFiles(GetPath());
        foreach (string file in files)
        {
            if (file.IndexOf("png") == -1 && file.IndexOf("jpg") == -1)
            {
                continue;
            }

            if ((today - File.GetLastAccessTime(file)).TotalDays > 30)
            {
                File.Delete(file);
            }
            else if (new FileInfo(file).Length < 100)
            {
                File.Delete(file);
            }
            else
            {
                localList.Add(GetName(file));
            }
        }
    }

    /// <summary>
    /// Deletes every file in the cache folder without touching localList or photoDB.
    /// </summary>
    void ClearLocalPhoto()
    {
        List<string> fileList = new List<string>();
        string[] files = Directory.GetFiles(GetPath());

        fileList.AddRange(files);

        for (int i = 0; i < fileList.Count; i++)
        {
            File.Delete(fileList[i]);
        }

    }



    /// <summary>
    /// Compares against full paths, so filename must be the bare name that GetName produces.
    /// </summary>
    public bool CheckLocalPhoto(string filename)
    {

        List<string> fileList = new List<string>();
        string[] files = Directory.GetFiles(GetPath());

        fileList.AddRange(files);

        return fileList.Contains(GetPath() + filename);
    }

    /// <summary>
    /// Does nothing while a chain is running; that chain still picks up newly queued URLs because
    /// ContinueDownload rereads the queue each step.
    /// </summary>
    public void StartDownload()
    {
        if (isLoad)
        {
            return;
        }
        timer = 0;
        count = 0;
        isLoad = true;
        ContinueDownload();
    }

    /// <summary>
    /// Progress is reported before each dequeue: with total 5 and 5 left Loading gets (1, 5), with
    /// 1 left it gets (5, 5). On an empty queue Complete fires, then both callbacks are dropped, so
    /// the next batch needs new ones.
    /// </summary>
    void ContinueDownload()
    {
        count = queue.Count;

        if (queue.Count > 0)
        {
            if (Loading != null)
            {
                Loading(total - count + 1, total);
            }
            StartCoroutine(DownLoad(queue.Dequeue().ToString()));
        }
        else
        {
            if (Complete != null)
            {
                Complete();
            }
            isLoad = false;

            Complete = null;
            Loading = null;
        }
    }

    /// <summary>
    /// A photo cached on disk is decoded into photoDB at once and nothing is queued; a downloaded
    /// photo is only saved, so a later call is needed to decode it.
    /// </summary>
    public void LoadPhoto(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        bool isHave = LocalDownload(GetName(url));
        if (!isHave)
        {
            AddQueue(url);
            StartDownload();
        }
    }


    /// <summary>
    /// Timeout check: after 10 seconds the running coroutine is stopped, its request disposed and
    /// the next queued URL started.
    /// </summary>
    void Update()
    {
        if (isLoad)
        {
            timer += Time.deltaTime;

            if (timer > 10)
            {
                timer = 0;
                StopAllCoroutines();
                www.Dispose();
                ContinueDownload();
            }

        }
    }

    /// <summary>
    /// Cached URLs skip the network. Both an error and a finished request move on to the next URL,
    /// and only textures wider than 10 pixels are saved, so tiny images are dropped.
    /// </summary>
    IEnumerator DownLoad(string url)
    {
        if (localList.Contains(GetName(url)))
        {
            ContinueDownload();
        }
        else
        {
            // Resetting here gives each URL its own 10 seconds before Update cuts it off.
            timer = 0;

            www = new WWW(url);
            yield return www;

            if (www.error != null)
            {
                www.Dispose();
                ContinueDownload();
            }
            else if (www.isDone)
            {
                if (www.texture != null)
                {
                    if (www.texture.width > 10)
                    {
                        SaveWWWToLocal(GetName(www.url), www.texture);
                    }
                }
                ContinueDownload();
            }
        }
    }


    /// <summary>
    /// Returns a texture only if it is in memory or can be read from its cache file now; a URL that
    /// has to be downloaded returns null and must be asked for again later.
    /// </summary>
    public Texture2D GetTexture(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return null;
        }

        string key = GetName(url);

        if (!photoDB.ContainsKey(key))
        {
            LoadPhoto(url);
        }

        if (photoDB.ContainsKey(key))
        {
            return photoDB[key];
        }

        return null;
    }


    /// <summary>
    /// Keeps one material per file name, created with the Unlit/Transparent Colored shader on first
    /// use; its texture is set only when the photo is already loaded, so the caller may get a
    /// material with no texture yet.
    /// </summary>
    public Material GetMaterial(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return null;
        }
        string key = GetName(url);
        if (!photoDB.ContainsKey(key))
        {
            LoadPhoto(url);
        }

        Material material = matList.Find((Material) =>
        {
            return Material.name == GetName(url);
        });
        if (material == null)
        {
            material = new Material(Shader.Find("Unlit/Transparent Colored"));
            matList.Add(material);
        }
        material.name = GetName(url);
        if (photoDB.ContainsKey(key))
        {
            material.mainTexture = photoDB[key];
        }

        return material;

    }


    /// <summary>
    /// Reuses a material that already shows this exact texture, otherwise creates one; a null
    /// texture gives null.
    /// </summary>
    public Material GetMaterial(Texture2D tex)
    {
        if (tex != null)
        {
            Material material = matList.Find((Material) =>
            {
                return Material.mainTexture == tex;
            });
            if (material == null)
            {
                material = new Material(Shader.Find("Unlit/Transparent Colored"));
                matList.Add(material);
            }
            material.mainTexture = tex;
            return material;
        }
        return null;
    }

    public bool HaveLocal(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        return localList.Contains(GetName(url));
    }

    /// <summary>
    /// Picks a random cached name and decodes it if needed; if its file is missing, the null
    /// texture makes the result null.
    /// </summary>
    public Material GetRandomPhoto()
    {
        if (localList.Count > 0)
        {
            string name = localList[UnityEngine.Random.Range(0, localList.Count)];

            return GetMaterial(LocalDownload(name) ? photoDB[name] : null);
        }
        return null;
    }

    /// <summary>
    /// Every photo is written as PNG bytes under its GetName file name; names already listed or
    /// already on disk are skipped, so an existing file is never overwritten.
    /// </summary>
    public void SaveWWWToLocal(string name, Texture2D photo)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        string filePath = GetPath() + name;

        if (localList.Contains(name))
        {
            return;
        }
        byte[] bytes = photo.EncodeToPNG();

        if (File.Exists(filePath))
        {
            return;
        }


        using (FileStream fstream = File.OpenWrite(filePath))
        {
            BinaryWriter writer = new BinaryWriter(fstream);
            writer.Write(bytes);
        }

        localList.Add(name);

    }

    /// <summary>
    /// Creates the folder on demand, so every caller can assume it exists.
    /// </summary>
    string GetPath()
    {
        string path = Application.temporaryCachePath + "/photo/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        return path;
    }

    public string GetName(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return string.Empty;
        }
        if (url.IndexOf("/") == -1)
        {
            url = url.Replace("@@", "/");
            url = "http://" + url;
            int last_dash_index = url.LastIndexOf('/');
            if (last_dash_index == url.Length - 1)
            {
                url = url.Substring(0, url.Length - 1);
            }
        }
        else
        {
            url = url.Replace("http://", string.Empty);
            url = url.Replace("/", "@@");
        }
        return url;
    }

    /// <summary>
    /// Returns true when the texture is already in memory or has just been decoded from its cache
    /// file into photoDB, and false only when no such file exists.
    /// </summary>
    bool LocalDownload(string filename)
    {
        if (photoDB.ContainsKey(filename))
        {
            return true;
        }
        string filePath = GetPath() + filename;
        if (!File.Exists(filePath))
        {
            return false;
        }

        FileStream fstream = File.OpenRead(filePath);
        byte[] bytes = new byte[fstream.Length];
        fstream.Read(bytes, 0, (int)fstream.Length);
        fstream.Close();

        // The size and format given here are only the starting state; LoadImage replaces the size
        // with that of the decoded bytes.
        Texture2D tex = new Texture2D(size, size, TextureFormat.ETC_RGB4, false, false);
        tex.LoadImage(bytes);

        photoDB[filename] = tex;

        return true;

    }



}
